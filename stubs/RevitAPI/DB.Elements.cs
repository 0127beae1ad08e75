// Stand-in for the CAD host's API, written for this project so its code can run without the host.
// Families, family documents (FamilyManager), rooms/spaces/areas and their boundaries, plan
// topologies, document settings elements, and the element classes of the sub-namespaces.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.Architecture;

namespace Autodesk.Revit.DB
{
    public class Family : Element
    {
        internal Category familyCategory;
        internal bool isInPlace;
        internal bool isParametric = true;
        internal System.Xml.XmlElement familyXml;   // nested family document
        internal string familyPath;                 // or a family file
        internal Document openDoc;

        public Category FamilyCategory { get { return familyCategory; } }
        public bool IsInPlace { get { return isInPlace; } }
        public bool IsParametric { get { return isParametric; } }

        public ISet<ElementId> GetFamilySymbolIds()
        {
            return new HashSet<ElementId>(Document.AllElements.OfType<FamilySymbol>().Where(s => s.familyId == Id).Select(s => s.Id));
        }

        internal Document OpenFamilyDocument()
        {
            if (openDoc != null && !openDoc.closed) return openDoc;
            openDoc = ModelLoader.LoadFamilyDocument(this);
            return openDoc;
        }
    }

    public class FamilySymbol : InsertableObject
    {
        internal ElementId familyId = ElementId.InvalidElementId;
        public Family Family { get { return Document?.GetElement(familyId) as Family; } }
    }

    public class FamilyInstance : Instance
    {
        internal ElementId hostId = ElementId.InvalidElementId;
        internal ElementId roomId;
        internal bool mirrored;

        public FamilySymbol Symbol
        {
            get { return Document?.GetElement(typeId) as FamilySymbol; }
            set
            {
                ElementId old = typeId;
                Document?.Record(() => typeId = old);
                typeId = value.Id;
            }
        }
        public Element Host { get { return Document?.GetElement(hostId); } }
        public bool Mirrored { get { return mirrored; } }

        /// <summary>The room stated by the model, or else the placed room on the same level whose outer boundary holds the location point.</summary>
        public Room Room
        {
            // Unlike the host, which reports the room holding the instance in the project's last
            // phase, this stub ignores phases. It also tests the point only against the start
            // points of the outer loop's segments, so a point inside a hole of the room still
            // counts as inside.
            get
            {
                if (roomId != null) return Document?.GetElement(roomId) as Room;
                LocationPoint lp = location as LocationPoint;
                if (lp == null || Document == null) return null;
                foreach (Room r in Document.AllElements.OfType<Room>())
                {
                    if (r.location == null || r.loops.Count == 0 || r.LevelId != LevelId) continue;
                    List<XYZ> poly = r.loops[0].Select(s => s.GetCurve().GetEndPoint(0)).ToList();
                    if (Geo.InPolygon(lp.Point, poly, XYZ.BasisZ)) return r;
                }
                return null;
            }
        }

        /// <summary>Own geometry if the model gives it, else the symbol's geometry placed by the instance.</summary>
        public override GeometryElement get_Geometry(Options options)
        {
            // The options argument is ignored here. In the host, the options' detail level, view
            // and reference settings shape the geometry that comes back.
            if (geometry != null) return geometry;
            FamilySymbol s = Symbol;
            if (s == null || s.geometry == null) return null;
            LocationPoint lp = location as LocationPoint;
            GeometryElement g = new GeometryElement { doc = Document };
            g.objects.Add(new GeometryInstance
            {
                symbolGeometry = s.geometry,
                transform = Transform.Placement(lp?.Point, lp?.Rotation ?? 0, mirrored),
            });
            return g;
        }
    }

    public class FamilyManager : APIObject
    {
        internal Document doc;
        internal List<FamilyParameter> parameters = new List<FamilyParameter>();
        internal List<FamilyType> types = new List<FamilyType>();
        internal FamilyType current;

        public FamilyParameterSet Parameters { get { return new FamilyParameterSet(parameters); } }
        public FamilyTypeSet Types { get { return new FamilyTypeSet(types); } }

        public FamilyType CurrentType
        {
            get { return current; }
            set
            {
                if (value == null || !types.Contains(value)) throw new Autodesk.Revit.Exceptions.ArgumentException("The type is not a type of this family.");
                FamilyType old = current;
                doc.Record(() => current = old);
                current = value;
            }
        }

        public FamilyParameter get_Parameter(string name) { return parameters.FirstOrDefault(p => p.Definition.Name == name); }

        public FamilyParameter get_Parameter(BuiltInParameter parameterId)
        {
            return parameters.FirstOrDefault(p => p.builtIn == parameterId && parameterId != BuiltInParameter.INVALID);
        }

        public FamilyParameter AddParameter(string parameterName, BuiltInParameterGroup parameterGroup, ParameterType parameterType, bool isInstance)
        {
            if (string.IsNullOrEmpty(parameterName) || get_Parameter(parameterName) != null)
                throw new Autodesk.Revit.Exceptions.ArgumentException("A parameter named '" + parameterName + "' exists already.");
            InternalDefinition d = new InternalDefinition { Name = parameterName, parameterType = parameterType, parameterGroup = parameterGroup };
            return Add(new FamilyParameter(d, FamilyParameter.StorageOf(parameterType), isInstance, false, Guid.Empty, 0));
        }

        public FamilyParameter AddParameter(ExternalDefinition familyDefinition, BuiltInParameterGroup parameterGroup, bool isInstance)
        {
            if (familyDefinition == null || get_Parameter(familyDefinition.Name) != null)
                throw new Autodesk.Revit.Exceptions.ArgumentException("A parameter with that name exists already.");
            InternalDefinition d = new InternalDefinition { Name = familyDefinition.Name, parameterType = familyDefinition.ParameterType, parameterGroup = parameterGroup };
            return Add(new FamilyParameter(d, FamilyParameter.StorageOf(familyDefinition.ParameterType), isInstance, true, familyDefinition.GUID, 0));
        }

        internal FamilyParameter Add(FamilyParameter fp)
        {
            fp.manager = this;
            parameters.Add(fp);
            doc.Record(() => parameters.Remove(fp));
            return fp;
        }

        public void RemoveParameter(FamilyParameter familyParameter)
        {
            int i = parameters.IndexOf(familyParameter);
            if (i < 0 || familyParameter.builtIn != BuiltInParameter.INVALID)
                throw new Autodesk.Revit.Exceptions.ArgumentException("The parameter cannot be removed.");
            parameters.RemoveAt(i);
            Dictionary<FamilyType, object> values = types.Where(t => t.values.ContainsKey(familyParameter)).ToDictionary(t => t, t => t.values[familyParameter]);
            foreach (FamilyType t in types) t.values.Remove(familyParameter);
            doc.Record(() =>
            {
                parameters.Insert(Math.Min(i, parameters.Count), familyParameter);
                foreach (var kv in values) kv.Key.values[familyParameter] = kv.Value;
            });
        }

        public void MakeInstance(FamilyParameter familyParameter) { SetKind(familyParameter, true); }
        public void MakeType(FamilyParameter familyParameter) { SetKind(familyParameter, false); }

        private void SetKind(FamilyParameter fp, bool instance)
        {
            if (fp.builtIn != BuiltInParameter.INVALID) throw new Autodesk.Revit.Exceptions.InvalidOperationException("A built-in parameter cannot be changed.");
            bool old = fp.isInstance;
            doc.Record(() => fp.isInstance = old);
            fp.isInstance = instance;
        }

        private void SetValue(FamilyParameter fp, StorageType st, object value)
        {
            if (current == null) throw new Autodesk.Revit.Exceptions.InvalidOperationException("The family has no current type.");
            if (fp == null || fp.IsReadOnly) throw new Autodesk.Revit.Exceptions.ArgumentException("The parameter cannot be set.");
            if (fp.StorageType != st) throw new Autodesk.Revit.Exceptions.ArgumentException("The value's type does not match the parameter's storage type.");
            FamilyType t = current;
            bool had = t.values.ContainsKey(fp);
            object old = had ? t.values[fp] : null;
            string disp = t.displays.ContainsKey(fp) ? t.displays[fp] : null;
            doc.Record(() =>
            {
                if (had) t.values[fp] = old; else t.values.Remove(fp);
                if (disp != null) t.displays[fp] = disp;
            });
            t.values[fp] = value;
            t.displays.Remove(fp);
        }

        public void Set(FamilyParameter familyParameter, double value) { SetValue(familyParameter, StorageType.Double, value); }
        public void Set(FamilyParameter familyParameter, int value) { SetValue(familyParameter, StorageType.Integer, value); }
        public void Set(FamilyParameter familyParameter, string value) { SetValue(familyParameter, StorageType.String, value); }
        public void Set(FamilyParameter familyParameter, ElementId value) { SetValue(familyParameter, StorageType.ElementId, value); }

        public void SetValueString(FamilyParameter familyParameter, string value)
        {
            if (familyParameter == null) throw new Autodesk.Revit.Exceptions.ArgumentException("No parameter.");
            if (familyParameter.StorageType == StorageType.Double)
            {
                double d;
                if (!UnitConvert.TryParse(doc, familyParameter.Definition.ParameterType, value ?? "", out d))
                    throw new Autodesk.Revit.Exceptions.ArgumentException("The text is not a valid value.");
                Set(familyParameter, d);
            }
            else if (familyParameter.StorageType == StorageType.Integer)
            {
                int i;
                if (!int.TryParse((value ?? "").Trim(), out i)) throw new Autodesk.Revit.Exceptions.ArgumentException("The text is not a valid value.");
                Set(familyParameter, i);
            }
            else throw new Autodesk.Revit.Exceptions.InvalidOperationException("The parameter does not take a value string.");
        }
    }

    public class FamilyParameter : APIObject
    {
        // FamilySharedParameters reads this field by reflection for IsShared and GUID.
        private Parameter m_Parameter;
        internal FamilyManager manager;
        internal bool isInstance;
        internal BuiltInParameter builtIn { get { return ((InternalDefinition)m_Parameter.Definition).BuiltInParameter; } }

        internal FamilyParameter(InternalDefinition definition, StorageType storage, bool instance, bool shared, Guid guid, int id)
        {
            m_Parameter = new Parameter { definition = definition, bip = definition.BuiltInParameter, storage = storage, shared = shared, guid = guid, userId = id };
            isInstance = instance;
        }

        internal Parameter Inner { get { return m_Parameter; } }
        public Definition Definition { get { return m_Parameter.Definition; } }
        public bool IsInstance { get { return isInstance; } }
        public bool IsShared { get { return m_Parameter.IsShared; } }
        public Guid GUID { get { return m_Parameter.GUID; } }
        public StorageType StorageType { get { return m_Parameter.StorageType; } }
        public override bool IsReadOnly { get { return m_Parameter.readOnly; } }

        internal static StorageType StorageOf(ParameterType t)
        {
            switch (t)
            {
                case ParameterType.Invalid: return StorageType.None;
                case ParameterType.Text: case ParameterType.URL: return StorageType.String;
                case ParameterType.Integer: case ParameterType.YesNo: case ParameterType.NumberOfPoles: return StorageType.Integer;
                case ParameterType.Material: case ParameterType.FamilyType: return StorageType.ElementId;
                default: return StorageType.Double;
            }
        }
    }

    public class FamilyParameterSet : APIObject, IEnumerable
    {
        internal List<object> list;
        internal FamilyParameterSet(IEnumerable<FamilyParameter> items) { list = items.Cast<object>().ToList(); }
        public FamilyParameterSetIterator ForwardIterator() { return new FamilyParameterSetIterator(list); }
        public IEnumerator GetEnumerator() { return list.GetEnumerator(); }
    }

    public class FamilyParameterSetIterator : ListIterator { internal FamilyParameterSetIterator(IList<object> l) : base(l) { } }

    public class FamilyType : APIObject
    {
        internal FamilyManager manager;
        internal Dictionary<FamilyParameter, object> values = new Dictionary<FamilyParameter, object>();
        internal Dictionary<FamilyParameter, string> displays = new Dictionary<FamilyParameter, string>();
        public string Name { get; internal set; }

        private object Get(FamilyParameter fp, StorageType st)
        {
            object v;
            if (fp == null || fp.StorageType != st || !values.TryGetValue(fp, out v)) return null;
            return v;
        }

        public double? AsDouble(FamilyParameter familyParameter) { return Get(familyParameter, StorageType.Double) as double?; }
        public int? AsInteger(FamilyParameter familyParameter) { return Get(familyParameter, StorageType.Integer) as int?; }
        public string AsString(FamilyParameter familyParameter) { return Get(familyParameter, StorageType.String) as string; }
        public ElementId AsElementId(FamilyParameter familyParameter) { return Get(familyParameter, StorageType.ElementId) as ElementId; }

        public string AsValueString(FamilyParameter familyParameter)
        {
            if (familyParameter == null) return null;
            string d;
            if (displays.TryGetValue(familyParameter, out d)) return d;
            object v;
            if (!values.TryGetValue(familyParameter, out v) || v == null) return null;
            Document doc = manager?.doc;
            switch (familyParameter.StorageType)
            {
                case StorageType.Double: return UnitConvert.Format(doc, familyParameter.Definition.ParameterType, (double)v);
                case StorageType.Integer:
                    if (familyParameter.Definition.ParameterType == ParameterType.YesNo) return (int)v != 0 ? "Yes" : "No";
                    return ((int)v).ToString(System.Globalization.CultureInfo.InvariantCulture);
                case StorageType.ElementId:
                    Element e = doc?.GetElement((ElementId)v);
                    return e != null ? e.Name : null;
                default: return v.ToString();
            }
        }
    }

    public class FamilyTypeSet : APIObject, IEnumerable
    {
        internal List<object> list;
        internal FamilyTypeSet(IEnumerable<FamilyType> items) { list = items.Cast<object>().ToList(); }
        public FamilyTypeSetIterator ForwardIterator() { return new FamilyTypeSetIterator(list); }
        public IEnumerator GetEnumerator() { return list.GetEnumerator(); }
    }

    public class FamilyTypeSetIterator : ListIterator { internal FamilyTypeSetIterator(IList<object> l) : base(l) { } }

    /// <summary>A room, space or area: its number and name are the ROOM_NUMBER and ROOM_NAME parameters.</summary>
    public class SpatialElement : Element
    {
        internal List<List<BoundarySegment>> loops = new List<List<BoundarySegment>>();

        public string Number { get { return get_Parameter(BuiltInParameter.ROOM_NUMBER)?.AsString(); } }

        public override string Name
        {
            get { Parameter p = get_Parameter(BuiltInParameter.ROOM_NAME); return p != null ? p.AsString() : name; }
        }

        /// <summary>The boundary loops (the first is the outer one); empty when unplaced or not enclosed.</summary>
        public IList<IList<BoundarySegment>> GetBoundarySegments(SpatialElementBoundaryOptions options)
        {
            // The options are ignored. The host moves the boundary to the finish, centre or core
            // face that the options name, but this stub returns the same stored loops for every
            // setting.
            List<IList<BoundarySegment>> r = new List<IList<BoundarySegment>>();
            if (location == null) return r;
            foreach (List<BoundarySegment> l in loops) r.Add(new List<BoundarySegment>(l));
            return r;
        }

        /// <summary>The box around the boundary, from the level up to the room's upper limit.</summary>
        public override BoundingBoxXYZ get_BoundingBox(View view)
        {
            // The view argument is ignored. When a view is passed, the host gives the box as seen
            // in that view, while this stub gives the same model box for any view.
            if (statedBox != null) return statedBox.Copy();
            if (location == null || loops.Count == 0) return null;
            List<XYZ> pts = loops.SelectMany(l => l).SelectMany(s => s.GetCurve().Tessellate()).ToList();
            BoundingBoxXYZ b = BoundingBoxXYZ.Around(pts);
            Level lv = Document?.GetElement(levelId) as Level;
            double bottom = lv != null ? lv.Elevation : b.Min.Z;
            b.Min = new XYZ(b.Min.X, b.Min.Y, bottom);
            b.Max = new XYZ(b.Max.X, b.Max.Y, Math.Max(b.Max.Z, bottom + UnboundedHeight()));
            return b;
        }

        /// <summary>From the level to the upper limit: the upper level's elevation plus the limit offset.</summary>
        internal double UnboundedHeight()
        {
            Parameter h = get_Parameter(BuiltInParameter.ROOM_HEIGHT);
            if (h != null && h.computed == null) return h.AsDouble();
            Level lv = Document?.GetElement(levelId) as Level;
            Level up = Document?.GetElement(get_Parameter(BuiltInParameter.ROOM_UPPER_LEVEL)?.AsElementId()) as Level;
            double off = get_Parameter(BuiltInParameter.ROOM_UPPER_OFFSET)?.AsDouble() ?? 0;
            if (lv != null && up != null) return up.Elevation + off - lv.Elevation;
            return off;
        }
    }

    public class Area : SpatialElement { }
    public class SpatialElementTag : Element { }
    public class AreaTag : SpatialElementTag { }

    public class BoundarySegment : IDisposable
    {
        internal Curve curve;
        internal BoundarySegment(Curve c, ElementId id) { curve = c; ElementId = id ?? ElementId.InvalidElementId; }
        public ElementId ElementId { get; private set; }
        public Curve GetCurve() { return curve; }
        public void Dispose() { }
    }

    public class SpatialElementBoundaryOptions : APIObject
    {
        public SpatialElementBoundaryOptions() { }
        public bool StoreFreeBoundaryFaces { get; set; }
        public SpatialElementBoundaryLocation SpatialElementBoundaryLocation { get; set; } = SpatialElementBoundaryLocation.Finish;
    }

    /// <summary>A closed region of a plan topology, as the model states it (area, sides, whether a room is in it, an optional outline).</summary>
    public class PlanCircuit : APIObject
    {
        internal PlanTopology topology;
        internal double area;
        internal int sideNum;
        internal bool roomLocated;
        internal List<XYZ> outline = new List<XYZ>();
        public double Area { get { return area; } }
        public int SideNum { get { return sideNum; } }
        public bool IsRoomLocated { get { return roomLocated; } }
    }

    public class PlanCircuitSet : APIObject, IEnumerable
    {
        internal List<PlanCircuit> list;
        internal PlanCircuitSet(List<PlanCircuit> items) { list = items; }
        public IEnumerator GetEnumerator() { return list.GetEnumerator(); }
    }

    /// <summary>The plan topology of one level in one phase.</summary>
    public class PlanTopology : APIObject
    {
        internal Document doc;
        internal ElementId levelId = ElementId.InvalidElementId;
        internal ElementId phaseId = ElementId.InvalidElementId;
        internal List<PlanCircuit> circuits = new List<PlanCircuit>();
        public Level Level { get { return doc.GetElement(levelId) as Level; } }
        public Phase Phase { get { return doc.GetElement(phaseId) as Phase; } }
        public PlanCircuitSet Circuits { get { return new PlanCircuitSet(circuits); } }

        /// <summary>The placed rooms on this level and in this phase.</summary>
        public ICollection<ElementId> GetRoomIds()
        {
            return doc.AllElements.OfType<Room>()
                .Where(r => r.location != null && r.LevelId == levelId && ModelLoader.PhaseOf(r) == phaseId)
                .Select(r => r.Id).ToList();
        }
    }

    public class PlanTopologySet : APIObject, IEnumerable
    {
        internal List<object> list;
        internal PlanTopologySet(IEnumerable<object> items) { list = items.ToList(); }
        public PlanTopologySetIterator ForwardIterator() { return new PlanTopologySetIterator(list); }
        public IEnumerator GetEnumerator() { return list.GetEnumerator(); }
    }

    public class PlanTopologySetIterator : ListIterator { internal PlanTopologySetIterator(IList<object> l) : base(l) { } }

    public class AreaVolumeSettings : Element
    {
        internal bool computeVolumes;
        internal Dictionary<SpatialElementType, SpatialElementBoundaryLocation> boundary = new Dictionary<SpatialElementType, SpatialElementBoundaryLocation>();

        public static AreaVolumeSettings GetAreaVolumeSettings(Document document)
        {
            AreaVolumeSettings s = document.AllElements.OfType<AreaVolumeSettings>().FirstOrDefault();
            return s ?? document.AddElement(new AreaVolumeSettings { name = "Area and Volume Computations" });
        }

        public bool ComputeVolumes
        {
            get { return computeVolumes; }
            set { bool old = computeVolumes; Document?.Record(() => computeVolumes = old); computeVolumes = value; }
        }

        public SpatialElementBoundaryLocation GetSpatialElementBoundaryLocation(SpatialElementType spatialElementType)
        {
            SpatialElementBoundaryLocation l;
            return boundary.TryGetValue(spatialElementType, out l) ? l : SpatialElementBoundaryLocation.Finish;
        }

        public void SetSpatialElementBoundaryLocation(SpatialElementBoundaryLocation spatialElementBoundaryLocation, SpatialElementType spatialElementType)
        {
            SpatialElementBoundaryLocation old = GetSpatialElementBoundaryLocation(spatialElementType);
            Document?.Record(() => boundary[spatialElementType] = old);
            boundary[spatialElementType] = spatialElementBoundaryLocation;
        }
    }
}

namespace Autodesk.Revit.DB.Architecture
{
    public class Room : SpatialElement
    {
        /// <summary>Takes the room out of the plan: no location and no boundary, as the unplaced rooms are.</summary>
        public void Unplace()
        {
            Location oldLoc = location;
            List<List<BoundarySegment>> oldLoops = loops;
            Document?.Record(() => { location = oldLoc; loops = oldLoops; });
            location = null;
            loops = new List<List<BoundarySegment>>();
        }
    }

    public class RoomTag : SpatialElementTag { }
    public class RoomTagType : FamilySymbol { }
}

namespace Autodesk.Revit.DB.Mechanical
{
    public class Space : SpatialElement { }
    public class SpaceTag : SpatialElementTag { }
    public class SpaceTagType : FamilySymbol { }
}

namespace Autodesk.Revit.DB.Structure
{
    public class AreaReinforcementCurve : CurveElement { }
    public class AreaReinforcementType : ElementType { }
    public class PathReinforcementType : ElementType { }
    public class TrussType : FamilySymbol { }

    public class Rebar : Element
    {
        internal ElementId hostId = ElementId.InvalidElementId;
        public ElementId GetHostId() { return hostId; }
    }
}

namespace Autodesk.Revit.DB.Analysis
{
    public class EnergyDataSettings : Element
    {
        internal gbXMLBuildingType buildingType = gbXMLBuildingType.Unspecified;

        public static EnergyDataSettings GetFromDocument(Document document)
        {
            EnergyDataSettings s = document.AllElements.OfType<EnergyDataSettings>().FirstOrDefault();
            return s ?? document.AddElement(new EnergyDataSettings { name = "Energy Settings" });
        }

        public gbXMLBuildingType BuildingType
        {
            get { return buildingType; }
            set { gbXMLBuildingType old = buildingType; Document?.Record(() => buildingType = old); buildingType = value; }
        }
    }
}

namespace Autodesk.Revit.Creation
{
    using Autodesk.Revit.DB;

    public class ItemFactoryBase : APIObject { }

    public class Application : APIObject
    {
        internal Application() { }
        public CurveArray NewCurveArray() { return new CurveArray(); }
        public Options NewGeometryOptions() { return new Options(); }
    }

    public class Document : ItemFactoryBase
    {
        private readonly Autodesk.Revit.DB.Document doc;
        internal Document(Autodesk.Revit.DB.Document document) { doc = document; }

        public DetailCurve NewDetailCurve(View view, Curve geometryCurve)
        {
            // The view argument is ignored, so nothing ties the new curve to that view. The host
            // draws a detail curve in the given view and makes that view its owner.
            DetailCurve c = new DetailCurve { curveType = CurveElementType.DetailCurve, curve = geometryCurve, name = "Detail Line" };
            c.category = doc.Settings.Categories.get_Item(BuiltInCategory.OST_Lines);
            return doc.AddElement(c);
        }

        public ModelCurve NewModelCurve(Curve geometryCurve, SketchPlane sketchPlane)
        {
            // The sketch plane is neither used nor checked. The host puts the model curve on that
            // plane and throws when the curve does not lie in it.
            ModelCurve c = new ModelCurve { curveType = CurveElementType.ModelCurve, curve = geometryCurve, name = "Model Line" };
            c.category = doc.Settings.Categories.get_Item(BuiltInCategory.OST_Lines);
            return doc.AddElement(c);
        }

        public ModelCurveArray NewModelCurveArray(CurveArray geometryCurveArray, SketchPlane sketchPlane)
        {
            ModelCurveArray a = new ModelCurveArray();
            foreach (Curve c in geometryCurveArray.list) a.list.Add(NewModelCurve(c, sketchPlane));
            return a;
        }

        /// <summary>A new unplaced room in the phase.</summary>
        public Room NewRoom(Phase phase)
        {
            Room r = new Room();
            r.category = doc.Settings.Categories.get_Item(BuiltInCategory.OST_Rooms);
            doc.AddElement(r);
            r.EnsureParameter(BuiltInParameter.ROOM_NAME, StorageType.String).sValue = "Room";
            r.EnsureParameter(BuiltInParameter.ROOM_NUMBER, StorageType.String).sValue = NextNumber();
            r.EnsureParameter(BuiltInParameter.ROOM_PHASE, StorageType.ElementId).idValue = phase != null ? phase.Id : ElementId.InvalidElementId;
            r.createdPhaseId = phase != null ? phase.Id : ElementId.InvalidElementId;
            return r;
        }

        /// <summary>Places the room (or a new one) in the circuit: its location is the outline's centre and its boundary the outline.</summary>
        public Room NewRoom(Room room, PlanCircuit circuit)
        {
            if (circuit == null) throw new Autodesk.Revit.Exceptions.ArgumentException("No circuit.");
            PlanTopology topo = circuit.topology;
            if (room == null) room = NewRoom(topo.Phase);
            Room r = room;
            Location oldLoc = r.location;
            List<List<BoundarySegment>> oldLoops = r.loops;
            ElementId oldLevel = r.levelId;
            bool oldLocated = circuit.roomLocated;
            doc.Record(() => { r.location = oldLoc; r.loops = oldLoops; r.levelId = oldLevel; circuit.roomLocated = oldLocated; });
            Level lv = topo.Level;
            double z = lv != null ? lv.Elevation : 0;
            List<XYZ> pts = circuit.outline.Select(p => new XYZ(p.X, p.Y, z)).ToList();
            XYZ centre = pts.Count > 0 ? new XYZ(pts.Average(p => p.X), pts.Average(p => p.Y), z) : new XYZ(0, 0, z);
            r.location = new LocationPoint(centre, 0);
            r.levelId = topo.levelId;
            List<BoundarySegment> loop = new List<BoundarySegment>();
            for (int i = 0; i < pts.Count; i++)
                if (pts[i].DistanceTo(pts[(i + 1) % pts.Count]) > 1e-9)
                    loop.Add(new BoundarySegment(Line.CreateBound(pts[i], pts[(i + 1) % pts.Count]), ElementId.InvalidElementId));
            r.loops = loop.Count > 0 ? new List<List<BoundarySegment>> { loop } : new List<List<BoundarySegment>>();
            circuit.roomLocated = true;
            return r;
        }

        private string NextNumber()
        {
            int n = 1;
            HashSet<string> used = new HashSet<string>(doc.AllElements.OfType<Room>().Select(x => x.Number ?? ""));
            while (used.Contains(n.ToString())) n++;
            return n.ToString();
        }
    }
}
