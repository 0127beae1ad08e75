// Stand-in for the CAD host's API, written for this project so its code can run without the host.
// Geometry: points, transforms, boxes, curves (polylines and lines), planar faces, solids and
// the geometry tree of an element. Only what the project's checks compute is computed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public class XYZ
    {
        public XYZ() : this(0, 0, 0) { }
        public XYZ(double x, double y, double z) { X = x; Y = y; Z = z; }
        public double X { get; private set; }
        public double Y { get; private set; }
        public double Z { get; private set; }
        /// <summary>
        /// Zero, BasisY and BasisZ, like DotProduct and GetLength below, are internal in this stub,
        /// while the host's XYZ makes them public, so code outside this assembly cannot call them;
        /// each of these properties also builds a new point on every read.
        /// </summary>
        internal static XYZ Zero { get { return new XYZ(); } }
        public static XYZ BasisX { get { return new XYZ(1, 0, 0); } }
        internal static XYZ BasisY { get { return new XYZ(0, 1, 0); } }
        internal static XYZ BasisZ { get { return new XYZ(0, 0, 1); } }

        public XYZ Add(XYZ o) { return new XYZ(X + o.X, Y + o.Y, Z + o.Z); }
        public XYZ Subtract(XYZ o) { return new XYZ(X - o.X, Y - o.Y, Z - o.Z); }
        public XYZ Multiply(double f) { return new XYZ(X * f, Y * f, Z * f); }
        public XYZ Negate() { return new XYZ(-X, -Y, -Z); }
        public XYZ CrossProduct(XYZ o) { return new XYZ(Y * o.Z - Z * o.Y, Z * o.X - X * o.Z, X * o.Y - Y * o.X); }
        public XYZ Normalize() { double l = GetLength(); return l > 0 ? Multiply(1.0 / l) : new XYZ(); }
        public double DistanceTo(XYZ o) { return Subtract(o).GetLength(); }
        public bool IsAlmostEqualTo(XYZ o) { return DistanceTo(o) < 1e-9; }
        internal double DotProduct(XYZ o) { return X * o.X + Y * o.Y + Z * o.Z; }
        internal double GetLength() { return Math.Sqrt(DotProduct(this)); }
        public bool IsZeroLength() { return GetLength() < 1e-9; }
        public override string ToString()
        {
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0:0.000000000}, {1:0.000000000}, {2:0.000000000})", X, Y, Z);
        }
    }

    public class Transform : APIObject
    {
        /// <summary>
        /// Origin, the three bases, Identity, OfPoint, OfVector and Multiply are all internal in
        /// this stub, whereas the host's Transform exposes them publicly; only code inside this
        /// assembly can read or combine transforms.
        /// </summary>
        internal Transform(XYZ origin, XYZ bx, XYZ by, XYZ bz) { Origin = origin; BasisX = bx; BasisY = by; BasisZ = bz; }
        internal XYZ Origin { get; private set; }
        internal XYZ BasisX { get; private set; }
        internal XYZ BasisY { get; private set; }
        internal XYZ BasisZ { get; private set; }
        internal static Transform Identity { get { return new Transform(XYZ.Zero, XYZ.BasisX, XYZ.BasisY, XYZ.BasisZ); } }
        internal XYZ OfPoint(XYZ p) { return Origin.Add(OfVector(p)); }
        internal XYZ OfVector(XYZ v) { return BasisX.Multiply(v.X).Add(BasisY.Multiply(v.Y)).Add(BasisZ.Multiply(v.Z)); }
        internal Transform Multiply(Transform right)
        {
            return new Transform(OfPoint(right.Origin), OfVector(right.BasisX), OfVector(right.BasisY), OfVector(right.BasisZ));
        }
        /// <summary>A placement: rotation about Z, optional mirror in X, then a move.</summary>
        internal static Transform Placement(XYZ origin, double rotation, bool mirrored)
        {
            double c = Math.Cos(rotation), s = Math.Sin(rotation);
            XYZ bx = new XYZ(c, s, 0), by = new XYZ(-s, c, 0);
            if (mirrored) bx = bx.Negate();
            return new Transform(origin ?? XYZ.Zero, bx, by, XYZ.BasisZ);
        }
    }

    public class BoundingBoxXYZ : APIObject
    {
        public BoundingBoxXYZ() { Min = XYZ.Zero; Max = XYZ.Zero; }
        public XYZ Min { get; set; }
        public XYZ Max { get; set; }
        internal BoundingBoxXYZ Copy() { return new BoundingBoxXYZ { Min = Min, Max = Max }; }
        internal static BoundingBoxXYZ Around(IEnumerable<XYZ> points)
        {
            List<XYZ> p = points.ToList();
            if (p.Count == 0) return null;
            return new BoundingBoxXYZ
            {
                Min = new XYZ(p.Min(q => q.X), p.Min(q => q.Y), p.Min(q => q.Z)),
                Max = new XYZ(p.Max(q => q.X), p.Max(q => q.Y), p.Max(q => q.Z)),
            };
        }
    }

    public class Frame : APIObject
    {
        /// <summary>
        /// The basisX and basisY arguments are ignored: only the origin and BasisZ are kept. The
        /// host's Frame keeps all three bases.
        /// </summary>
        public Frame(XYZ origin, XYZ basisX, XYZ basisY, XYZ basisZ) { Origin = origin; BasisZ = basisZ; }
        internal XYZ Origin { get; private set; }
        internal XYZ BasisZ { get; private set; }
    }

    public class Surface : APIObject { }

    public class Plane : Surface
    {
        /// <summary>
        /// Origin and Normal are internal here, while the host's Plane exposes both publicly.
        /// </summary>
        internal XYZ Origin { get; private set; }
        internal XYZ Normal { get; private set; }
        public static Plane Create(Frame frame) { return new Plane { Origin = frame.Origin, Normal = frame.BasisZ.Normalize() }; }
        public static Plane CreateByNormalAndOrigin(XYZ normal, XYZ origin) { return new Plane { Origin = origin, Normal = normal.Normalize() }; }
    }

    public class Options : APIObject
    {
        public Options() { }
        public ViewDetailLevel DetailLevel { get; set; } = ViewDetailLevel.Undefined;
        public bool ComputeReferences { get; set; }
    }

    public class GeometryObject : APIObject
    {
        internal virtual void CollectPoints(List<XYZ> into, Transform t) { }
    }

    /// <summary>An enumerator over a list whose Reset works.</summary>
    internal class ResettableEnumerator<T> : IEnumerator<T>
    {
        private readonly IList<T> items;
        private int pos = -1;
        internal ResettableEnumerator(IList<T> list) { items = list; }
        public T Current { get { return pos >= 0 && pos < items.Count ? items[pos] : default(T); } }
        object IEnumerator.Current { get { return Current; } }
        public bool MoveNext() { if (pos < items.Count) pos++; return pos < items.Count; }
        public void Reset() { pos = -1; }
        public void Dispose() { }
    }

    public class GeometryElement : GeometryObject, IEnumerable<GeometryObject>
    {
        internal List<GeometryObject> objects = new List<GeometryObject>();
        internal ElementId materialId = ElementId.InvalidElementId;
        internal Document doc;
        public Material MaterialElement { get { return doc?.GetElement(materialId) as Material; } }
        public IEnumerator<GeometryObject> GetEnumerator() { return new ResettableEnumerator<GeometryObject>(objects); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
        internal override void CollectPoints(List<XYZ> into, Transform t) { foreach (GeometryObject o in objects) o.CollectPoints(into, t); }
    }

    public class GeometryInstance : GeometryObject
    {
        internal GeometryElement symbolGeometry;
        internal Transform transform = Transform.Identity;
        public Transform Transform { get { return transform; } }
        public GeometryElement SymbolGeometry { get { return symbolGeometry; } }

        /// <summary>The symbol's geometry moved into place by the instance's transform.</summary>
        public GeometryElement GetInstanceGeometry()
        {
            GeometryElement g = new GeometryElement { doc = symbolGeometry?.doc };
            if (symbolGeometry == null) return g;
            g.materialId = symbolGeometry.materialId;
            foreach (GeometryObject o in symbolGeometry.objects) g.objects.Add(Transformed(o, transform));
            return g;
        }

        internal static GeometryObject Transformed(GeometryObject o, Transform t)
        {
            Curve c = o as Curve;
            if (c != null) return c.CreateTransformed(t);
            Face f = o as Face;
            if (f != null) return f.Transformed(t);
            Solid s = o as Solid;
            if (s != null)
            {
                Solid r = new Solid();
                foreach (Face x in s.faces) r.faces.Add(x.Transformed(t));
                foreach (Edge e in s.edges) r.edges.Add(new Edge { curve = e.curve.CreateTransformed(t) });
                return r;
            }
            GeometryInstance gi = o as GeometryInstance;
            if (gi != null) return new GeometryInstance { symbolGeometry = gi.symbolGeometry, transform = t.Multiply(gi.transform) };
            return o;
        }

        internal override void CollectPoints(List<XYZ> into, Transform t)
        {
            if (symbolGeometry != null) symbolGeometry.CollectPoints(into, t.Multiply(transform));
        }
    }

    public class Solid : GeometryObject
    {
        internal List<Face> faces = new List<Face>();
        internal List<Edge> edges = new List<Edge>();
        public FaceArray Faces { get { return new FaceArray(faces); } }
        /// <summary>The solid's edges: those the model states, or else those of its faces.</summary>
        public EdgeArray Edges
        {
            get
            {
                if (edges.Count > 0) return new EdgeArray(edges);
                return new EdgeArray(faces.SelectMany(f => f.loops.SelectMany(l => l)).ToList());
            }
        }
        internal override void CollectPoints(List<XYZ> into, Transform t)
        {
            foreach (Face f in faces) f.CollectPoints(into, t);
            foreach (Edge e in edges) e.curve.CollectPoints(into, t);
        }
    }

    public class Edge : GeometryObject
    {
        internal Curve curve;
        public double ApproximateLength { get { return curve.ApproximateLength; } }
    }

    public class EdgeArray : APIObject, IEnumerable
    {
        internal List<Edge> list;
        internal EdgeArray(List<Edge> edges) { list = edges; }
        public IEnumerator GetEnumerator() { return list.GetEnumerator(); }
    }

    public class EdgeArrayArray : APIObject, IEnumerable
    {
        internal List<EdgeArray> list;
        internal EdgeArrayArray(List<EdgeArray> loops) { list = loops; }
        public IEnumerator GetEnumerator() { return list.GetEnumerator(); }
    }

    public class FaceArray : APIObject, IEnumerable
    {
        internal List<Face> list;
        internal FaceArray(List<Face> faces) { list = faces; }
        public FaceArrayIterator ForwardIterator() { return new FaceArrayIterator(list.Cast<object>().ToList()); }
        public IEnumerator GetEnumerator() { return list.GetEnumerator(); }
    }

    public class FaceArrayIterator : ListIterator { internal FaceArrayIterator(IList<object> l) : base(l) { } }

    /// <summary>A planar face bounded by loops of edges (the first loop is the outer one).</summary>
    public class Face : GeometryObject
    {
        /// <summary>
        /// This Face is a single concrete class that only models planar faces. The host hands out
        /// subclasses of Face instead, such as PlanarFace.
        /// </summary>
        internal List<List<Edge>> loops = new List<List<Edge>>();
        internal ElementId materialId = ElementId.InvalidElementId;
        public ElementId MaterialElementId { get { return materialId; } }
        public EdgeArrayArray EdgeLoops { get { return new EdgeArrayArray(loops.Select(l => new EdgeArray(l)).ToList()); } }

        internal List<XYZ> Outline(int loop)
        {
            List<XYZ> pts = new List<XYZ>();
            foreach (Edge e in loops[loop])
            {
                IList<XYZ> t = e.curve.Tessellate();
                for (int i = 0; i < t.Count - 1; i++) pts.Add(t[i]);
            }
            return pts;
        }

        internal Face Transformed(Transform t)
        {
            Face f = new Face { materialId = materialId };
            foreach (List<Edge> l in loops) f.loops.Add(l.Select(e => new Edge { curve = e.curve.CreateTransformed(t) }).ToList());
            return f;
        }

        internal override void CollectPoints(List<XYZ> into, Transform t)
        {
            foreach (List<Edge> l in loops) foreach (Edge e in l) e.curve.CollectPoints(into, t);
        }

        /// <summary>Where the curve passes through the face: Overlap with the points, else Disjoint and null.</summary>
        public SetComparisonResult Intersect(Curve curve, out IntersectionResultArray results)
        {
            results = null;
            if (loops.Count == 0 || curve == null) return SetComparisonResult.Disjoint;
            List<XYZ> outer = Outline(0);
            if (outer.Count < 3) return SetComparisonResult.Disjoint;
            XYZ normal = XYZ.Zero;
            for (int i = 0; i < outer.Count; i++) normal = normal.Add(outer[i].CrossProduct(outer[(i + 1) % outer.Count]));
            if (normal.GetLength() < 1e-12) return SetComparisonResult.Disjoint;
            normal = normal.Normalize();
            XYZ origin = outer[0];
            List<XYZ> hits = new List<XYZ>();
            IList<XYZ> cp = curve.Tessellate();
            for (int i = 0; i < cp.Count - 1; i++)
            {
                XYZ a = cp[i], b = cp[i + 1];
                double da = a.Subtract(origin).DotProduct(normal), db = b.Subtract(origin).DotProduct(normal);
                if (Math.Abs(da - db) < 1e-12) continue;
                if ((da > 1e-9 && db > 1e-9) || (da < -1e-9 && db < -1e-9)) continue;
                XYZ p = a.Add(b.Subtract(a).Multiply(da / (da - db)));
                if (!Geo.InPolygon(p, outer, normal)) continue;
                bool inHole = false;
                for (int h = 1; h < loops.Count; h++) if (Geo.InPolygon(p, Outline(h), normal)) inHole = true;
                if (!inHole && !hits.Any(x => x.IsAlmostEqualTo(p))) hits.Add(p);
            }
            if (hits.Count == 0) return SetComparisonResult.Disjoint;
            results = new IntersectionResultArray();
            foreach (XYZ p in hits) results.list.Add(new IntersectionResult { XYZPoint = p });
            return SetComparisonResult.Overlap;
        }
    }

    /// <summary>A curve, held as the polyline through its points (a Line has two).</summary>
    public class Curve : GeometryObject
    {
        internal List<XYZ> points = new List<XYZ>();
        internal Curve() { }
        public XYZ GetEndPoint(int index)
        {
            if (index == 0) return points[0];
            if (index == 1) return points[points.Count - 1];
            throw new Autodesk.Revit.Exceptions.ArgumentException("The index must be 0 or 1.");
        }
        public double ApproximateLength
        {
            get
            {
                double l = 0;
                for (int i = 0; i < points.Count - 1; i++) l += points[i].DistanceTo(points[i + 1]);
                return l;
            }
        }
        public IList<XYZ> Tessellate() { return new List<XYZ>(points); }

        public Curve CreateTransformed(Transform transform)
        {
            Curve c = (Curve)MemberwiseClone();
            c.points = points.Select(transform.OfPoint).ToList();
            return c;
        }

        /// <summary>Where two curves meet: Overlap with the crossing points, Equal/Subset/Superset when they run together, else Disjoint and null.</summary>
        public SetComparisonResult Intersect(Curve curve, out IntersectionResultArray resultArray)
        {
            resultArray = null;
            List<XYZ> hits = new List<XYZ>();
            bool collinear = false;
            for (int i = 0; i < points.Count - 1; i++)
                for (int j = 0; j < curve.points.Count - 1; j++)
                {
                    XYZ p;
                    int r = Geo.SegmentIntersect(points[i], points[i + 1], curve.points[j], curve.points[j + 1], out p);
                    if (r == 1 && !hits.Any(x => x.IsAlmostEqualTo(p))) hits.Add(p);
                    if (r == 2) collinear = true;
                }
            if (collinear)
            {
                double a = ApproximateLength, b = curve.ApproximateLength;
                return Math.Abs(a - b) < 1e-9 ? SetComparisonResult.Equal : (a < b ? SetComparisonResult.Subset : SetComparisonResult.Superset);
            }
            if (hits.Count == 0) return SetComparisonResult.Disjoint;
            resultArray = new IntersectionResultArray();
            foreach (XYZ p in hits) resultArray.list.Add(new IntersectionResult { XYZPoint = p });
            return SetComparisonResult.Overlap;
        }

        internal override void CollectPoints(List<XYZ> into, Transform t) { foreach (XYZ p in points) into.Add(t.OfPoint(p)); }
    }

    public class Line : Curve
    {
        internal Line() { }
        public static Line CreateBound(XYZ endpoint1, XYZ endpoint2)
        {
            // Only points closer than 1e-9 are rejected, and with a plain ArgumentException. The
            // host rejects any line shorter than its short-curve tolerance
            // (Application.ShortCurveTolerance), which is far larger, so very short lines that the
            // host refuses are built here.
            if (endpoint1.DistanceTo(endpoint2) < 1e-9)
                throw new Autodesk.Revit.Exceptions.ArgumentException("The points are too close together.");
            Line l = new Line();
            l.points.Add(endpoint1);
            l.points.Add(endpoint2);
            return l;
        }
    }

    public class CurveArray : APIObject, IEnumerable
    {
        internal List<Curve> list = new List<Curve>();
        /// <summary>
        /// The constructor is internal, so code outside this assembly cannot create a CurveArray.
        /// The host's CurveArray has a public parameterless constructor.
        /// </summary>
        internal CurveArray() { }
        public void Append(Curve curve) { list.Add(curve); }
        public IEnumerator GetEnumerator() { return list.GetEnumerator(); }
    }

    public class ModelCurveArray : APIObject, IEnumerable
    {
        internal List<ModelCurve> list = new List<ModelCurve>();
        public ModelCurveArray() { }
        public void Append(ModelCurve modelCurve) { list.Add(modelCurve); }
        public IEnumerator GetEnumerator() { return list.GetEnumerator(); }
    }

    public class IntersectionResult : APIObject
    {
        public XYZ XYZPoint { get; internal set; }
    }

    public class IntersectionResultArray : APIObject, IEnumerable
    {
        internal List<IntersectionResult> list = new List<IntersectionResult>();
        public int Size { get { return list.Count; } }
        public IntersectionResult this[int index] { get { return list[index]; } }
        public IEnumerator GetEnumerator() { return list.GetEnumerator(); }
    }

    internal static class Geo
    {
        /// <summary>0 = no meeting, 1 = one point (p), 2 = collinear and overlapping.</summary>
        internal static int SegmentIntersect(XYZ a, XYZ b, XYZ c, XYZ d, out XYZ p)
        {
            p = null;
            const double eps = 1e-9;
            XYZ u = b.Subtract(a), v = d.Subtract(c), w = a.Subtract(c);
            XYZ n = u.CrossProduct(v);
            double scale = Math.Max(1.0, Math.Max(u.GetLength(), v.GetLength()));
            if (n.GetLength() < eps * scale * scale)
            {
                // parallel: collinear when c lies on a-b's line; then overlapping if the spans meet
                if (w.CrossProduct(u).GetLength() > eps * scale * scale) return 0;
                double uu = u.DotProduct(u);
                double t0 = c.Subtract(a).DotProduct(u) / uu, t1 = d.Subtract(a).DotProduct(u) / uu;
                double lo = Math.Min(t0, t1), hi = Math.Max(t0, t1);
                if (hi < -eps || lo > 1 + eps) return 0;
                if (Math.Abs(hi - 0) < eps) { p = a; return 1; }
                if (Math.Abs(lo - 1) < eps) { p = b; return 1; }
                return 2;
            }
            // coplanar test
            if (Math.Abs(w.DotProduct(n.Normalize())) > 1e-6) return 0;
            double nn = n.DotProduct(n);
            double s = c.Subtract(a).CrossProduct(v).DotProduct(n) / nn;
            double t = c.Subtract(a).CrossProduct(u).DotProduct(n) / nn;
            if (s < -eps || s > 1 + eps || t < -eps || t > 1 + eps) return 0;
            p = a.Add(u.Multiply(s));
            return 1;
        }

        /// <summary>Point-in-polygon for a polygon lying in the plane with the given normal.</summary>
        internal static bool InPolygon(XYZ p, List<XYZ> poly, XYZ normal)
        {
            double ax = Math.Abs(normal.X), ay = Math.Abs(normal.Y), az = Math.Abs(normal.Z);
            Func<XYZ, double> U, V;
            if (az >= ax && az >= ay) { U = q => q.X; V = q => q.Y; }
            else if (ay >= ax) { U = q => q.X; V = q => q.Z; }
            else { U = q => q.Y; V = q => q.Z; }
            bool inside = false;
            for (int i = 0, j = poly.Count - 1; i < poly.Count; j = i++)
            {
                double ui = U(poly[i]), vi = V(poly[i]), uj = U(poly[j]), vj = V(poly[j]);
                if ((vi > V(p)) != (vj > V(p)) && U(p) < (uj - ui) * (V(p) - vi) / (vj - vi) + ui) inside = !inside;
            }
            return inside;
        }
    }
}
