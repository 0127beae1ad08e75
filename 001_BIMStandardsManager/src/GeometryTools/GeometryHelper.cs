using System.Collections.Generic;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.UI;

namespace GeometryTools
{
    /// <summary>
    /// A static class that works with Revit Geometry.
    /// 
    /// This class contains a number of methods to perform manipulations on
    /// Revit Geometry.
    /// </summary>
    static class GeometryHelper
    {
        #region Public Members
        /// <summary>
        /// Default Z vector.
        /// </summary>
        public static XYZ Z_Vector = new XYZ(0, 0, 1);

        /// <summary>
        /// Get geometry intersections of a line with elements.
        /// </summary>
        /// <param name="app"></param>
        /// <param name="point1"></param>
        /// <param name="point2"></param>
        /// <param name="elements"></param>
        /// <returns></returns>
        public static IntersectionResult[] GetIntersections(Autodesk.Revit.ApplicationServices.Application app,
            ref XYZ point1, ref XYZ point2, ElementSet elements)
        {
            List<IntersectionResult> intersections = new List<IntersectionResult>();

            // Create a line from the points.
            Line line = Line.CreateBound(point1, point2);

            // Set geometry query options.
            Options geomOptions = new Options();
            // This detail level decides which geometry the face tests see.
            geomOptions.DetailLevel = ViewDetailLevel.Medium;

            // Set out.
            if (elements == null)
            {
                // Null elements give null, the same as no hits, so callers must check for null and
                // not expect an empty array.
                return null;
            }

            // Iterate over the elements.
            foreach (Element e in elements)
            {
                // Get the element bounding box
                BoundingBoxXYZ bounds = null;
                // Rooms get a box built from their boundary and height, not from get_BoundingBox.
                if (e is Autodesk.Revit.DB.Architecture.Room)
                    bounds = GetRoomBoundingBox(e as Autodesk.Revit.DB.Architecture.Room);
                else
                {
                    // Passing null asks for the model-space box, not a box tied to a view.
                    bounds = e.get_BoundingBox(null);
                }

                // Do bounding box test.
                if (bounds != null)
                {
                    XYZ linePoint = new XYZ();

                    // Test the bounding boxes of the elements. 
                    bool hit = intersectLineWithBox2(point1,
                        point2,
                        bounds.Min, bounds.Max,
                        out linePoint);

                    // The box test is a cheap filter. Only elements whose box the segment reaches
                    // have their faces tested.
                    if (hit)
                    {
                        GeometryElement geomElement = e.get_Geometry(geomOptions);
                        testIntersectFaces(line, e, geomElement, geomOptions, intersections);
                    }
                }
            }

            // Null, not an empty array, when nothing is hit.
            if (intersections.Count == 0)
            {
                return null;
            }

            // Results are in element and face order, not by distance.
            // SortIntersectionsByDistanceFrom orders them.
            return intersections.ToArray();
        }

        /// <summary>
        /// Get elements with whose bounding box intersects a line.
        /// </summary>
        /// <param name="app"></param>
        /// <param name="point1"></param>
        /// <param name="point2"></param>
        /// <param name="elements"></param>
        /// <returns></returns>
        public static List<Element> GetBoundingBoxIntersections(Autodesk.Revit.ApplicationServices.Application app,
            ref XYZ point1, ref XYZ point2, ElementSet elements)
        {

            List<Element> intersectingElements = new List<Element>();

            // Create a line from the points.
            Line line = Line.CreateBound(point1, point2);


            // Iterate over the elements.
            foreach (Element e in elements)
            {
                // Get the element bounding box
                BoundingBoxXYZ bounds = null;
                if (e is Autodesk.Revit.DB.Architecture.Room)
                    bounds = GetRoomBoundingBox(e as Autodesk.Revit.DB.Architecture.Room);
                else
                {
                    bounds = e.get_BoundingBox(null);
                }

                // Do bounding box test.
                if (bounds != null)
                {
                    XYZ linePoint = new XYZ();

                    // Test the bounding boxes of the elements. 
                    bool hit = intersectLineWithBox2(point1,
                        point2,
                        bounds.Min, bounds.Max,
                        out linePoint);

                    if (hit)
                        intersectingElements.Add(e);
                }
            }

            // Null, not an empty list, when no box is hit.
            if (intersectingElements.Count == 0)
            {
                return null;
            }

            return intersectingElements;

        }

        /// <summary>
        /// Draw a bounding box in model space.
        /// </summary>
        /// <param name="app"></param>
        /// <param name="doc"></param>
        /// <param name="box"></param>
        /// <returns></returns>
        public static ModelCurveArray DrawBoundingBox(Autodesk.Revit.ApplicationServices.Application app,
            Document doc, BoundingBoxXYZ box)
        {
            // p1 to p4 lie on the Min.Y face and p5 to p8 on the Max.Y face. p1 is Min and p7 is
            // Max.
            XYZ p1 = box.Min;
            XYZ p2 = new XYZ(box.Max.X, box.Min.Y, box.Min.Z);
            XYZ p3 = new XYZ(box.Max.X, box.Min.Y, box.Max.Z);
            XYZ p4 = new XYZ(box.Min.X, box.Min.Y, box.Max.Z);
            XYZ p5 = new XYZ(box.Min.X, box.Max.Y, box.Min.Z);
            XYZ p6 = new XYZ(box.Max.X, box.Max.Y, box.Min.Z);
            XYZ p7 = box.Max;
            XYZ p8 = new XYZ(box.Min.X, box.Max.Y, box.Max.Z);

            // A box that is flat along an axis gives zero-length edges, which Line.CreateBound
            // rejects.
            CurveArray curves = app.Create.NewCurveArray();
            // These four edges close the loop of the Min.Y face.
            curves.Append(Line.CreateBound(p1, p2));
            curves.Append(Line.CreateBound(p2, p3));
            curves.Append(Line.CreateBound(p3, p4));
            curves.Append(Line.CreateBound(p4, p1));

            curves.Append(Line.CreateBound(p1, p5));
            curves.Append(Line.CreateBound(p5, p6));
            curves.Append(Line.CreateBound(p6, p7));
            curves.Append(Line.CreateBound(p7, p8));
            curves.Append(Line.CreateBound(p8, p5));
            curves.Append(Line.CreateBound(p5, p8));
            curves.Append(Line.CreateBound(p8, p4));
            curves.Append(Line.CreateBound(p4, p3));
            curves.Append(Line.CreateBound(p3, p7));
            curves.Append(Line.CreateBound(p7, p6));
            curves.Append(Line.CreateBound(p6, p2));

            ModelCurveArray modelCurveArry = new ModelCurveArray();
            foreach (Curve c in curves)
            {
                // Each edge gets its own sketch plane that contains it, because a model curve must
                // lie in its plane. Each call adds elements to doc.
                modelCurveArry.Append(doc.Create.NewModelCurve(c, lineSketchPlane(doc, c.GetEndPoint(0), c.GetEndPoint(1))));
            }

            return modelCurveArry;
        }

        /// <summary>
        /// Draw a line in model space.
        /// </summary>
        /// <param name="app"></param>
        /// <param name="doc"></param>
        /// <param name="p1"></param>
        /// <param name="p2"></param>
        /// <returns></returns>
        public static ModelCurve DrawLine(Autodesk.Revit.ApplicationServices.Application app,
            Document doc, ref XYZ p1, ref XYZ p2)
        {
            // p1 and p2 must be far enough apart for Line.CreateBound.
            Line l = Autodesk.Revit.DB.Line.CreateBound(p1, p2);
            SketchPlane sketchPlane = lineSketchPlane(doc, p1, p2);

            ModelCurve mc = doc.Create.NewModelCurve(l, sketchPlane);
            return mc;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Create a sketch plane that contains the line from a to b.
        /// </summary>
        private static SketchPlane lineSketchPlane(Document doc, XYZ a, XYZ b)
        {
            // A horizontal line lies in a plane with normal Z. Otherwise the cross product with Z
            // gives a vertical plane through the line. For example, a=(0,0,0) and b=(1,0,1) give
            // normal (0,-1,0).
            XYZ normal = a.Z == b.Z ? Z_Vector : b.Subtract(a).CrossProduct(Z_Vector);
            // For a vertical line the cross product is zero. Any horizontal normal then gives a
            // plane that contains the line, and X is used.
            if (normal.IsZeroLength())
                normal = XYZ.BasisX;
            // The plane passes through a and its normal is perpendicular to b-a, so the whole line
            // lies in it.
            return SketchPlane.Create(doc, Plane.CreateByNormalAndOrigin(normal.Normalize(), a));
        }

        /// <summary>
        /// Test a line against all the faces in geometry element e.
        /// </summary>
        /// <param name="line"></param>
        /// <param name="e"></param>
        /// <param name="geomElement"></param>
        /// <param name="opts"></param>
        /// <param name="intersections"></param>
        private static void testIntersectFaces(Line line, Element e, GeometryElement geomElement, Options opts,
            List<IntersectionResult> intersections)
        {
            // An element with no geometry under these options adds nothing.
            if (geomElement == null)
            {
                return;
            }

            IEnumerator<GeometryObject> gIter = geomElement.GetEnumerator();
            gIter.Reset();
            while (gIter.MoveNext())
            {
                GeometryObject geomObject = gIter.Current;

                if (geomObject is Face)
                {
                    testIntersectFace(line, geomObject as Face, e, intersections);
                }

                if (geomObject is Solid)
                {
                    Solid geomSolid = geomObject as Solid;
                    FaceArrayIterator faceIter = geomSolid.Faces.ForwardIterator();
                    while (faceIter.MoveNext())
                    {
                        Face face = faceIter.Current as Face;
                        testIntersectFace(line, face, e, intersections);
                    }
                }

                // Instance geometry is expanded and tested with the same line. Hits are still
                // recorded against the outer element e.
                if (geomObject is GeometryInstance)
                {
                    GeometryInstance geomInstance = geomObject as GeometryInstance;
                    testIntersectFaces(line, e, geomInstance.GetInstanceGeometry(), opts, intersections);
                }
            }
        }

        /// <summary>
        /// Test a line against a face.
        /// </summary> 
        /// <param name="line"></param>
        /// <param name="f"></param>
        /// <param name="e"></param>
        /// <param name="intersections"></param>
        private static void testIntersectFace(Line line, Face f, Element e, List<IntersectionResult> intersections)
        {
            IntersectionResultArray results = null;
            SetComparisonResult setComp = f.Intersect(line, out results);
            // Only Overlap counts as a hit, and only the first intersection point is kept even
            // when the line crosses the face more than once.
            if (setComp == SetComparisonResult.Overlap)
            {
                intersections.Add(new IntersectionResult(e, results[0].XYZPoint, f));
            }
        }



        /// <summary>
        /// Check for intersection of line with a box.
        /// 
        /// Lifted from the web December 5, 2011
        /// http://www.devmaster.net/wiki/Aabb_vs_segment
        /// 
        /// Probably not required.
        /// </summary>
        /// <param name="L1"></param>
        /// <param name="L2"></param>
        /// <param name="B1"></param>
        /// <param name="B2"></param>
        /// <param name="Hit"></param>
        /// <returns></returns>
        private static bool intersectLineWithBox(XYZ L1, XYZ L2, XYZ B1, XYZ B2, out XYZ Hit)
        {
            Hit = new XYZ();

            // If both ends lie beyond the same side on any axis, the segment cannot reach the box.
            if (L2.X < B1.X && L1.X < B1.X) { return false; }
            if (L2.X > B2.X && L1.X > B2.X) { return false; }
            if (L2.Y < B1.Y && L1.Y < B1.Y) { return false; }
            if (L2.Y > B2.Y && L1.Y > B2.Y) { return false; }
            if (L2.Z < B1.Z && L1.Z < B1.Z) { return false; }
            if (L2.Z > B2.Z && L1.Z > B2.Z) { return false; }
            // A start point strictly inside the box is the hit itself.
            if (L1.X > B1.X && L1.X < B2.X &&
            L1.Y > B1.Y && L1.Y < B2.Y &&
            L1.Z > B1.Z && L1.Z < B2.Z)
            {
                Hit = L1;
                return true;
            }
            // Otherwise each of the six face planes is tried. A crossing counts only if it falls
            // inside that face on the other two axes.
            if ((getIntersection(L1.X - B1.X, L2.X - B1.X, L1, L2, out Hit) && inBox(Hit, B1, B2, 1))
            || (getIntersection(L1.Y - B1.Y, L2.Y - B1.Y, L1, L2, out Hit) && inBox(Hit, B1, B2, 2))
            || (getIntersection(L1.Z - B1.Z, L2.Z - B1.Z, L1, L2, out Hit) && inBox(Hit, B1, B2, 3))
            || (getIntersection(L1.X - B2.X, L2.X - B2.X, L1, L2, out Hit) && inBox(Hit, B1, B2, 1))
            || (getIntersection(L1.Y - B2.Y, L2.Y - B2.Y, L1, L2, out Hit) && inBox(Hit, B1, B2, 2))
            || (getIntersection(L1.Z - B2.Z, L2.Z - B2.Z, L1, L2, out Hit) && inBox(Hit, B1, B2, 3)))
                return true;

            return false;
        }

        /// <summary>
        /// Check for intersection of line with a box.
        /// </summary>
        /// <param name="L1"></param>
        /// <param name="L2"></param>
        /// <param name="B1"></param>
        /// <param name="B2"></param>
        /// <param name="Hit"></param>
        /// <returns></returns>
        private static bool intersectLineWithBox2(XYZ L1, XYZ L2, XYZ B1, XYZ B2, out XYZ Hit)
        {
            // If L1 is already inside the box, fst stays 0 and Hit is L1.
            Hit = new XYZ();

            // fst and fet bound the part of the segment, as a fraction from L1 (0) to L2 (1), that
            // lies inside every axis tested so far. Each axis can only narrow this range.
            double fst = 0;
            double fet = 1;

            // Test x, y, z.
            bool overlaps = testBox(B1.X, B2.X, L1.X, L2.X, ref fst, ref fet);

            if (!overlaps)
            {
                return false;
            }

            overlaps = testBox(B1.Y, B2.Y, L1.Y, L2.Y, ref fst, ref fet);

            if (!overlaps)
            {
                return false;
            }

            overlaps = testBox(B1.Z, B2.Z, L1.Z, L2.Z, ref fst, ref fet);

            if (!overlaps)
            {
                return false;
            }

            // Hit is the entry point at fst. For example, L1=(0,0,0), L2=(10,0,0) and a box with X
            // from 2 to 4 give fst 0.2 and Hit (2,0,0).
            XYZ pxyz = L2.Subtract(L1);
            XYZ pp1 = pxyz.Multiply(fst);
            Hit = L1.Add(pp1);

            return true;
        }

        /// <summary>
        /// Clips the segment range to one axis slab [boxmin, boxmax]. Returns false when this axis
        /// alone misses or when the range becomes empty.
        /// </summary>
        private static bool testBox(double boxmin, double boxmax,
            double start, double end,
            ref double fst,
            ref double fet)
        {
            double fIn, fOut;

            // Case 1:
            if (start < end)
            {
                if (start > boxmax || end < boxmin) return false;
                double fDim = (end - start);
                // With start 0, end 10 and slab 2..4, fIn is 0.2 and fOut is 0.4.
                if (start < boxmin) fIn = (boxmin - start) / fDim;
                else fIn = 0;
                if (end > boxmax) fOut = (boxmax - start) / fDim;
                else fOut = 1;
            }
            // Case 2:
            else
            {
                // This case covers decreasing and constant coordinates. A constant coordinate
                // inside the slab leaves fIn 0 and fOut 1, so the zero fDim is never divided by.
                if (end > boxmax || start < boxmin) return false;
                double fDim = (end - start);
                if (start > boxmax) fIn = (boxmax - start) / fDim;
                else fIn = 0;
                if (end < boxmin) fOut = (boxmin - start) / fDim;
                else fOut = 1;
            }

            if (fIn > fst) fst = fIn;
            if (fOut < fet) fet = fOut;
            // Equal entry and exit still count as an overlap, so a segment that only touches the
            // box is a hit.
            if (fet < fst) return false;

            return true;
        }

        /// <summary>
        /// Get intersection of a line and the box.
        /// </summary>
        /// <param name="fdst1"></param>
        /// <param name="fdst2"></param>
        /// <param name="P1"></param>
        /// <param name="P2"></param>
        /// <param name="hit"></param>
        /// <returns></returns>
        private static bool getIntersection(double fdst1, double fdst2, XYZ P1, XYZ P2, out XYZ hit)
        {
            hit = new XYZ();
            // The two signed distances must have opposite signs, with the ends on either side of
            // the plane. Touching or same-side ends give no hit.
            if (fdst1 * fdst2 >= 0.0f) return false;
            if (fdst1 == fdst2) return false;
            // t is the fraction where the distance reaches zero. For example, -2 and 6 give t =
            // 2/8 = 0.25.
            double t = -fdst1 / (fdst2 - fdst1);
            XYZ p = P2.Subtract(P1);
            XYZ p1 = P1.Add(p.Multiply(t));
            hit = p1;
            return true;
        }

        /// <summary>
        /// Is the hit with the box?
        /// </summary>
        /// <param name="hit"></param>
        /// <param name="B1"></param>
        /// <param name="B2"></param>
        /// <param name="axis"></param>
        /// <returns></returns>
        private static bool inBox(XYZ hit, XYZ B1, XYZ B2, int axis)
        {
            // Axis 1, 2 and 3 mean the X, Y and Z planes. The other two axes are checked strictly,
            // so a hit exactly on a box edge is rejected.
            if (axis == 1 && hit.Z > B1.Z && hit.Z < B2.Z && hit.Y > B1.Y && hit.Y < B2.Y) return true;
            if (axis == 2 && hit.Z > B1.Z && hit.Z < B2.Z && hit.X > B1.X && hit.X < B2.X) return true;
            if (axis == 3 && hit.X > B1.X && hit.X < B2.X && hit.Y > B1.Y && hit.Y < B2.Y) return true;
            return false;
        }

        public static BoundingBoxXYZ GetRoomBoundingBox(Room room)
        {
            // A room with no boundary loops gets no box, and callers then skip it.
            if (room.GetBoundarySegments(BIMStandardsManager.Helpers.OptionHelper.GetRoomSapceBoundaryOptions()).Count == 0)
                return null;
            // get the boundary of the room
            IList<IList<BoundarySegment>> loops = room.GetBoundarySegments(BIMStandardsManager.Helpers.OptionHelper.GetRoomSapceBoundaryOptions());

            // Only the first loop sets X and Y.
            IList<BoundarySegment> outerLoop = loops[0];
            double minX = double.MaxValue;
            double minY = double.MaxValue;
            double minZ = double.MaxValue;
            double maxX = double.MinValue;
            double maxY = double.MinValue;
            double maxZ = double.MinValue;

            foreach (BoundarySegment seg in outerLoop)
            {
                // Tessellating lets an arc add its bulge, not just its endpoints.
                IList<XYZ> pts = seg.GetCurve().Tessellate();
                foreach (XYZ pt in pts)
                {
                    if (pt.X < minX)
                        minX = pt.X;
                    if (pt.Y < minY)
                        minY = pt.Y;
                    if (pt.Z < minZ)
                        minZ = pt.Z;
                    if (pt.X > maxX)
                        maxX = pt.X;
                    if (pt.Y > maxY)
                        maxY = pt.Y;
                    if (pt.Z > maxZ)
                        maxZ = pt.Z;
                }
            }
            // The Z values from the boundary are replaced. The box runs from the level elevation
            // up by the room height, so a level at 10 with height 9 gives Z from 10 to 19.
            Parameter p = room.get_Parameter(BuiltInParameter.ROOM_HEIGHT);
            Level level = room.Document.GetElement(room.LevelId) as Level;
            maxZ = level.Elevation + p.AsDouble();
            minZ = level.Elevation;

            BoundingBoxXYZ boundingBox = new BoundingBoxXYZ();
            boundingBox.Min = new XYZ(minX, minY, minZ);
            boundingBox.Max = new XYZ(maxX, maxY, maxZ);
            return boundingBox;
        }

        public static SortedList<double, IntersectionResult> SortIntersectionsByDistanceFrom(
            IntersectionResult[] results, ref XYZ point)
        {

            SortedList<double, IntersectionResult> sortedList = new SortedList<double, IntersectionResult>();
            foreach (IntersectionResult result in results)
            {
                double distance = result.Point.DistanceTo(point);
                // SortedList rejects duplicate keys, so an equal distance is raised by 0.000001
                // until it is unique. Two hits at 5.0 get keys 5.0 and 5.000001, so keys are not
                // always exact distances.
                while (sortedList.ContainsKey(distance))
                {
                    distance += 0.000001;
                }
                sortedList.Add(distance, result);
            }

            return sortedList;
        }

        #endregion
    }

    /// <summary>
    /// This class contains information on the nature of an intersection.
    /// </summary>
    class IntersectionResult
    {
        #region Members
        private Element _element;
        private XYZ _point;
        private Face _face;
        #endregion

        #region Constructors
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="e">An element that intersected.</param>
        /// <param name="point">Point of intersection.</param>
        public IntersectionResult(Element e, XYZ point)
        {
            _element = e;
            _point = point;
        }

        /// <summary>
        /// Constructor 2.
        /// </summary>
        /// <param name="e">An element that intersected.</param>
        /// <param name="point">Point of intersection.</param>
        /// <param name="f">The face of intersection.</param>
        public IntersectionResult(Element e, XYZ point, Face f)
        {
            _element = e;
            _point = point;
            _face = f;
        }

        #endregion

        #region Properties
        /// <summary>
        /// Get the element that intersects.
        /// </summary>
        public Element Element
        {
            get { return _element; }
        }

        /// <summary>
        /// Get the point of intersection.
        /// </summary>
        public XYZ Point
        {
            get { return _point; }
        }

        /// <summary>
        /// Get the face of intersection.
        /// </summary>
        public Face Face
        {
            // Null when the result was built without a face.
            get { return _face; }
        }

        #endregion

    }

}
