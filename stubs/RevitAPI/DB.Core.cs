// Stand-in for the CAD host's API, written for this project so its code can run without the host.
// Core database types: ids, the element base class and its plain subclasses, categories,
// parameters and definitions, units, transactions and small utility classes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Autodesk.Revit
{
    /// <summary>Marks the root namespace, which the project imports without naming a type of it.</summary>
    internal static class NamespaceMarker { }
}

namespace Autodesk.Revit.DB.Visual
{
    internal static class NamespaceMarker { }
}

namespace Autodesk.Revit.DB.ExtensibleStorage
{
    internal static class NamespaceMarker { }
}

namespace Autodesk.Revit.DB.Electrical
{
    internal static class NamespaceMarker { }
}

namespace Autodesk.Revit.DB.Plumbing
{
    internal static class NamespaceMarker { }
}

namespace Autodesk.Revit.DB
{
    public class APIObject : IDisposable
    {
        internal bool readOnly;
        public virtual bool IsReadOnly { get { return readOnly; } }
        public void Dispose() { }
    }

    public class ElementId : IComparable<ElementId>, IEquatable<ElementId>
    {
        private readonly int value;
        public ElementId(int id) { value = id; }
        public int IntegerValue { get { return value; } }
        public static ElementId InvalidElementId { get { return new ElementId(-1); } }
        public int CompareTo(ElementId other) { return other == null ? 1 : value.CompareTo(other.value); }
        public bool Equals(ElementId other) { return !ReferenceEquals(other, null) && other.value == value; }
        public override bool Equals(object obj) { return Equals(obj as ElementId); }
        public override int GetHashCode() { return value; }
        public override string ToString() { return value.ToString(CultureInfo.InvariantCulture); }
        public static bool operator ==(ElementId a, ElementId b)
        {
            if (ReferenceEquals(a, null)) return ReferenceEquals(b, null);
            return a.Equals(b);
        }
        public static bool operator !=(ElementId a, ElementId b) { return !(a == b); }
    }

    /// <summary>Base of every database element. The fields are filled by the model loader.</summary>
    public class Element : IDisposable
    {
        internal List<Parameter> paramList = new List<Parameter>();
        internal ElementId typeId = ElementId.InvalidElementId;
        internal ElementId levelId = ElementId.InvalidElementId;
        internal ElementId createdPhaseId = ElementId.InvalidElementId;
        internal string name = "";
        internal Location location;
        internal Category category;
        internal GeometryElement geometry;
        internal BoundingBoxXYZ statedBox;
        internal FamilyElementVisibility visibility;
        internal bool pinned;

        public Document Document { get; internal set; }
        public ElementId Id { get; internal set; }
        public virtual string Name { get { return name; } }
        public Category Category { get { return category; } }
        public ElementId LevelId { get { return levelId; } }
        public ElementId CreatedPhaseId { get { return createdPhaseId; } }
        public Location Location { get { return location; } }
        public ParameterSet Parameters { get { return new ParameterSet(paramList.Cast<object>()); } }
        public ElementId GetTypeId() { return typeId; }
        /// <summary>
        /// Read-only in this stub; in Revit, Element.Pinned can also be set.
        /// </summary>
        public bool Pinned { get { return pinned; } }

        public Parameter get_Parameter(BuiltInParameter parameterId)
        {
            return paramList.FirstOrDefault(p => p.bip == parameterId && parameterId != BuiltInParameter.INVALID);
        }

        public Parameter get_Parameter(Definition definition)
        {
            if (definition == null) return null;
            Parameter p = paramList.FirstOrDefault(x => ReferenceEquals(x.Definition, definition));
            if (p != null) return p;
            ExternalDefinition ext = definition as ExternalDefinition;
            if (ext != null) return paramList.FirstOrDefault(x => x.shared && x.guid == ext.GUID);
            InternalDefinition intl = definition as InternalDefinition;
            if (intl != null && intl.BuiltInParameter != BuiltInParameter.INVALID) return get_Parameter(intl.BuiltInParameter);
            return paramList.FirstOrDefault(x => x.Definition.Name == definition.Name);
        }

        public Parameter LookupParameter(string name)
        {
            return paramList.FirstOrDefault(p => p.Definition.Name == name);
        }

        public bool IsHidden(View view)
        {
            return view != null && view.hiddenIds.Contains(Id.IntegerValue);
        }

        /// <summary>
        /// The view argument is never used here, so every view gives the same box. Revit returns
        /// the box as seen in the given view, and the model box when the view is null.
        /// </summary>
        public virtual BoundingBoxXYZ get_BoundingBox(View view)
        {
            if (statedBox != null) return statedBox.Copy();
            List<XYZ> pts = new List<XYZ>();
            GeometryElement g = get_Geometry(new Options());
            if (g != null) g.CollectPoints(pts, Transform.Identity);
            if (pts.Count == 0)
            {
                LocationPoint lp = location as LocationPoint;
                if (lp == null) return null;
                pts.Add(lp.Point);
            }
            return BoundingBoxXYZ.Around(pts);
        }

        /// <summary>
        /// The options are ignored and the stored geometry is returned unchanged. Revit builds the
        /// geometry from the options, such as the detail level and the view.
        /// </summary>
        public virtual GeometryElement get_Geometry(Options options)
        {
            return geometry;
        }

        public void Dispose() { }

        internal Parameter AddParameter(Parameter p)
        {
            p.owner = this;
            paramList.Add(p);
            return p;
        }

        internal Parameter EnsureParameter(BuiltInParameter bip, StorageType st)
        {
            Parameter p = get_Parameter(bip);
            if (p == null) p = AddParameter(Parameter.BuiltIn(bip, st));
            return p;
        }

        internal bool IsElementType { get { return this is ElementType; } }

        /// <summary>Visibility shared by the family-editor element classes.</summary>
        internal FamilyElementVisibility GetVis()
        {
            if (visibility == null) visibility = new FamilyElementVisibility();
            return visibility.Copy();
        }

        internal void SetVis(FamilyElementVisibility v)
        {
            FamilyElementVisibility old = visibility;
            Document?.Record(() => visibility = old);
            visibility = v?.Copy();
        }
    }

    public class ElementType : Element
    {
        public ICollection<ElementId> GetSimilarTypes()
        {
            List<ElementId> ids = new List<ElementId>();
            if (Document == null) return ids;
            FamilySymbol fs = this as FamilySymbol;
            foreach (Element e in Document.AllElements)
            {
                ElementType t = e as ElementType;
                if (t == null || t.GetType() != GetType()) continue;
                if (fs != null)
                {
                    if (((FamilySymbol)t).familyId == fs.familyId) ids.Add(t.Id);
                }
                else if ((t.Category == null && Category == null) || (t.Category != null && Category != null && t.Category.Id == Category.Id))
                {
                    ids.Add(t.Id);
                }
            }
            return ids;
        }
    }

    public class InsertableObject : ElementType { }
    public class GroupType : ElementType { }
    /// <summary>The type of a link instance; its SYMBOL_NAME_PARAM names the linked file.</summary>
    public class RevitLinkType : ElementType { }
    public class AnnotationSymbolType : FamilySymbol { }
    public class AreaTagType : FamilySymbol { }

    public class Instance : Element { }
    public class RevitLinkInstance : Instance { }
    public class AnnotationSymbol : FamilyInstance { }
    public class Mullion : FamilyInstance { }
    public class Panel : FamilyInstance { }

    public class ImportInstance : Instance
    {
        public FamilyElementVisibility GetVisibility() { return GetVis(); }
        public void SetVisibility(FamilyElementVisibility visibility) { SetVis(visibility); }
    }

    public class CombinableElement : Element { }
    public class GenericForm : CombinableElement
    {
        public FamilyElementVisibility GetVisibility() { return GetVis(); }
        public void SetVisibility(FamilyElementVisibility visibility) { SetVis(visibility); }
    }
    public class Extrusion : GenericForm { }
    public class Blend : GenericForm { }
    public class Form : GenericForm { }
    public class Revolution : GenericForm { }
    public class Sweep : GenericForm { }
    public class SweptBlend : GenericForm { }

    public class ConnectorElement : Element { }
    public class HostObject : Element { }
    public class HostedSweep : HostObject { }
    /// <summary>A wall, for room bounding (WALL_ATTR_ROOM_BOUNDING) and boundary segment ids.</summary>
    public class Wall : HostObject { }

    public class CurveElement : Element
    {
        internal CurveElementType curveType = CurveElementType.Invalid;
        internal Curve curve;

        /// <summary>Stated geometry if any, else the element's curve.</summary>
        public override GeometryElement get_Geometry(Options options)
        {
            if (geometry != null || curve == null) return geometry;
            GeometryElement g = new GeometryElement { doc = Document };
            g.objects.Add(curve);
            return g;
        }
    }
    public class CurveByPoints : CurveElement
    {
        public FamilyElementVisibility GetVisibility() { return GetVis(); }
        public void SetVisibility(FamilyElementVisibility visibility) { SetVis(visibility); }
    }
    public class DetailCurve : CurveElement { }
    public class ModelCurve : CurveElement
    {
        public FamilyElementVisibility GetVisibility() { return GetVis(); }
        public void SetVisibility(FamilyElementVisibility visibility) { SetVis(visibility); }
    }
    public class SymbolicCurve : CurveElement
    {
        public FamilyElementVisibility GetVisibility() { return GetVis(); }
        public void SetVisibility(FamilyElementVisibility visibility) { SetVis(visibility); }
    }

    public class ModelText : Element
    {
        public FamilyElementVisibility GetVisibility() { return GetVis(); }
        public void SetVisibility(FamilyElementVisibility visibility) { SetVis(visibility); }
    }

    public class ReferencePoint : Element
    {
        public FamilyElementVisibility GetVisibility() { return GetVis(); }
        public void SetVisibility(FamilyElementVisibility visibility) { SetVis(visibility); }
    }

    public class FamilyElementVisibility : APIObject
    {
        internal FamilyElementVisibility() { }
        public FamilyElementVisibilityType VisibilityType { get; internal set; }
        public bool IsShownInCoarse { get; set; } = true;
        public bool IsShownInMedium { get; set; } = true;
        public bool IsShownInFine { get; set; } = true;
        public bool IsShownInFrontBack { get; set; } = true;
        public bool IsShownInLeftRight { get; set; } = true;
        public bool IsShownInTopBottom { get; set; } = true;
        public bool IsShownInPlanRCPCut { get; set; } = true;
        public bool IsShownOnlyWhenCut { get; set; }
        internal FamilyElementVisibility Copy() { return (FamilyElementVisibility)MemberwiseClone(); }
    }

    public class Opening : Element
    {
        internal ElementId hostId = ElementId.InvalidElementId;
        public Element Host { get { return Document?.GetElement(hostId); } }
    }

    public class Level : Element
    {
        internal double elevation;
        /// <summary>
        /// Read-only in this stub; Revit's Level.Elevation can also be set.
        /// </summary>
        public double Elevation { get { return elevation; } }
    }

    public class Phase : Element { }

    public class Material : Element
    {
        internal int transparency;
        public int Transparency { get { return transparency; } }
    }

    public class Group : Element
    {
        internal List<ElementId> memberIds = new List<ElementId>();
        public GroupType GroupType { get { return Document?.GetElement(typeId) as GroupType; } }
        public IList<ElementId> GetMemberIds() { return new List<ElementId>(memberIds); }
        public ICollection<ElementId> UngroupMembers()
        {
            List<ElementId> members = new List<ElementId>(memberIds);
            Document.Delete(Id);
            return members;
        }
    }

    public class TextElement : Element
    {
        internal string text = "";
        internal XYZ coord = XYZ.Zero;
        internal double width;
        public string Text
        {
            get { return text; }
            set { string old = text; Document?.Record(() => text = old); text = value; }
        }
        public XYZ Coord { get { return coord; } }
        public double Width { get { return width; } }
    }
    public class TextNote : TextElement { }

    public class ProjectInfo : Element { }

    public class View : Element
    {
        internal HashSet<int> hiddenIds = new HashSet<int>();
        internal List<int> shownIds;
        internal ViewType viewType = ViewType.FloorPlan;
        internal bool isTemplate;
        internal int scale = 100;
        internal bool canBePrinted = true;
        internal XYZ right = new XYZ(1, 0, 0), up = new XYZ(0, 1, 0);
        public ViewType ViewType { get { return viewType; } }
        public bool IsTemplate { get { return isTemplate; } }
        public int Scale { get { return scale; } }
        public bool CanBePrinted { get { return canBePrinted; } }
        public Level GenLevel { get { return Document?.GetElement(levelId) as Level; } }
        public XYZ RightDirection { get { return right; } }
        public XYZ UpDirection { get { return up; } }
        public void UnhideElements(ICollection<ElementId> elementIds)
        {
            HashSet<int> old = new HashSet<int>(hiddenIds);
            Document?.Record(() => hiddenIds = old);
            foreach (ElementId id in elementIds) hiddenIds.Remove(id.IntegerValue);
        }
    }

    public class Location : APIObject { }

    public class LocationPoint : Location
    {
        internal LocationPoint(XYZ point, double rotation) { Point = point; Rotation = rotation; }
        public XYZ Point { get; internal set; }
        public double Rotation { get; internal set; }
    }

    public class SketchPlane : Element
    {
        internal Plane plane;
        public static SketchPlane Create(Document document, Plane plane)
        {
            SketchPlane sp = new SketchPlane { plane = plane, name = "SketchPlane" };
            document.AddElement(sp);
            return sp;
        }
    }

    public class Settings : APIObject
    {
        internal Settings(Document doc) { Categories = new Categories(doc); }
        public Categories Categories { get; private set; }
    }

    public class Category : APIObject
    {
        internal List<Category> subs = new List<Category>();
        public ElementId Id { get; internal set; }
        public string Name { get; internal set; }
        public Category Parent { get; internal set; }
        public CategoryNameMap SubCategories { get { return new CategoryNameMap(subs); } }

        /// <summary>
        /// Builds the name from the enum member's spelling. OST_ElectricalFixtures loses its prefix
        /// and gets a space before the 'F' that follows the lowercase 'l', giving "Electrical
        /// Fixtures". Revit's category names are its own labels, so they can differ; for example,
        /// OST_DuctCurves gives "Duct Curves" here but "Ducts" in Revit.
        /// </summary>
        internal static string NameOf(BuiltInCategory bic)
        {
            string s = bic.ToString();
            if (!s.StartsWith("OST_")) return s;
            s = s.Substring(4);
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (i > 0 && char.IsUpper(s[i]) && (char.IsLower(s[i - 1]) || (i + 1 < s.Length && char.IsLower(s[i + 1]) && char.IsUpper(s[i - 1]))))
                    sb.Append(' ');
                sb.Append(s[i]);
            }
            return sb.ToString();
        }
    }

    public class CategoryNameMap : APIObject, IEnumerable
    {
        internal List<Category> list;
        internal CategoryNameMap(List<Category> items) { list = items; }
        public IEnumerator GetEnumerator() { return list.GetEnumerator(); }
    }

    /// <summary>The document's top-level categories: every built-in one plus those the model adds.</summary>
    public class Categories : CategoryNameMap
    {
        internal Dictionary<int, Category> byId = new Dictionary<int, Category>();

        internal Categories(Document doc) : base(new List<Category>())
        {
            foreach (BuiltInCategory bic in Enum.GetValues(typeof(BuiltInCategory)))
            {
                if (bic == BuiltInCategory.INVALID || byId.ContainsKey((int)bic)) continue;
                Category c = new Category { Id = new ElementId((int)bic), Name = Category.NameOf(bic) };
                // model groups and profiles are found by id but are not listed among the categories
                if (bic == BuiltInCategory.OST_ModelGroups || bic == BuiltInCategory.OST_Profiles) byId[c.Id.IntegerValue] = c;
                else Add(c);
            }
        }

        internal void Add(Category c)
        {
            byId[c.Id.IntegerValue] = c;
            if (c.Parent == null) list.Add(c);
            else c.Parent.subs.Add(c);
        }

        internal Category Find(int id)
        {
            Category c;
            return byId.TryGetValue(id, out c) ? c : null;
        }

        [System.Runtime.CompilerServices.IndexerName("ItemOf")]
        public Category this[BuiltInCategory categoryId] { get { return get_Item(categoryId); } }

        public Category get_Item(BuiltInCategory categoryId) { return Find((int)categoryId); }
    }

    public abstract class Definition : APIObject
    {
        internal ParameterType parameterType;
        internal BuiltInParameterGroup parameterGroup = BuiltInParameterGroup.INVALID;
        public string Name { get; internal set; }
        public ParameterType ParameterType { get { return parameterType; } }
        public BuiltInParameterGroup ParameterGroup { get { return parameterGroup; } }
    }

    public class InternalDefinition : Definition
    {
        public BuiltInParameter BuiltInParameter { get; internal set; } = BuiltInParameter.INVALID;
    }

    public class ExternalDefinition : Definition
    {
        public Guid GUID { get; internal set; }
    }

    public class Definitions : APIObject, IEnumerable<Definition>
    {
        internal List<Definition> list = new List<Definition>();
        public IEnumerator<Definition> GetEnumerator() { return list.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return list.GetEnumerator(); }
    }

    public class DefinitionGroup : APIObject
    {
        public Definitions Definitions { get; } = new Definitions();
    }

    public class DefinitionGroups : APIObject, IEnumerable<DefinitionGroup>
    {
        internal List<DefinitionGroup> list = new List<DefinitionGroup>();
        public IEnumerator<DefinitionGroup> GetEnumerator() { return list.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return list.GetEnumerator(); }
    }

    /// <summary>
    /// A shared parameter file, in this stand-in's own plain text format: one entry a line,
    /// fields separated by tabs; "#" starts a comment.
    ///   GROUP  id  name
    ///   PARAM  guid  name  ParameterType-name  group-id
    /// </summary>
    public class DefinitionFile : APIObject
    {
        public DefinitionGroups Groups { get; } = new DefinitionGroups();

        internal static DefinitionFile Read(string path)
        {
            DefinitionFile f = new DefinitionFile();
            Dictionary<string, DefinitionGroup> groups = new Dictionary<string, DefinitionGroup>();
            foreach (string raw in System.IO.File.ReadAllLines(path))
            {
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                string[] t = line.Split('\t');
                if (t[0] == "GROUP" && t.Length >= 3)
                {
                    // The group's name in the third field is dropped, and the group is known only
                    // by its id while the file is read. Revit's DefinitionGroup carries a Name.
                    DefinitionGroup g = new DefinitionGroup();
                    groups[t[1]] = g;
                    f.Groups.list.Add(g);
                }
                else if (t[0] == "PARAM" && t.Length >= 5)
                {
                    DefinitionGroup g;
                    if (!groups.TryGetValue(t[4], out g)) continue;
                    g.Definitions.list.Add(new ExternalDefinition
                    {
                        GUID = new Guid(t[1]),
                        Name = t[2],
                        parameterType = (ParameterType)Enum.Parse(typeof(ParameterType), t[3]),
                    });
                }
            }
            return f;
        }
    }

    /// <summary>A parameter of an element. Its value is held by storage type.</summary>
    public class Parameter : APIObject
    {
        internal Element owner;
        internal Definition definition;
        internal BuiltInParameter bip = BuiltInParameter.INVALID;
        internal StorageType storage;
        internal double dValue;
        internal int iValue;
        internal string sValue;
        internal ElementId idValue = ElementId.InvalidElementId;
        internal string display;         // the display text stated by the model, kept until a Set
        internal Guid guid;
        internal bool shared;
        internal int userId;
        internal Func<double> computed;  // a value the host computes (a room's unbounded height)

        internal static Parameter BuiltIn(BuiltInParameter bip, StorageType st)
        {
            return new Parameter
            {
                bip = bip,
                storage = st,
                definition = new InternalDefinition { Name = bip.ToString(), BuiltInParameter = bip, parameterType = DefaultType(st) },
            };
        }

        internal static ParameterType DefaultType(StorageType st)
        {
            switch (st)
            {
                case StorageType.Double: return ParameterType.Number;
                case StorageType.Integer: return ParameterType.Integer;
                case StorageType.String: return ParameterType.Text;
                default: return ParameterType.Invalid;
            }
        }

        public Definition Definition { get { return definition; } }
        public StorageType StorageType { get { return storage; } }
        public ElementId Id { get { return new ElementId(bip != BuiltInParameter.INVALID ? (int)bip : userId); } }
        public bool IsShared { get { return shared; } }
        public Guid GUID
        {
            get
            {
                if (!shared) throw new Autodesk.Revit.Exceptions.InvalidOperationException("The parameter is not a shared parameter.");
                return guid;
            }
        }

        public double AsDouble() { return storage == StorageType.Double ? (computed != null ? computed() : dValue) : 0.0; }
        public int AsInteger() { return storage == StorageType.Integer ? iValue : 0; }
        public string AsString() { return storage == StorageType.String ? sValue : null; }
        public ElementId AsElementId() { return storage == StorageType.ElementId ? idValue : ElementId.InvalidElementId; }

        public string AsValueString()
        {
            if (display != null) return display;
            Document doc = owner?.Document;
            switch (storage)
            {
                case StorageType.Double: return UnitConvert.Format(doc, definition.ParameterType, AsDouble());
                case StorageType.Integer:
                    if (definition.ParameterType == ParameterType.YesNo) return iValue != 0 ? "Yes" : "No";
                    return iValue.ToString(CultureInfo.InvariantCulture);
                case StorageType.String: return sValue;
                case StorageType.ElementId:
                    Element e = doc?.GetElement(idValue);
                    return e != null ? e.Name : null;
                default: return null;
            }
        }

        /// <summary>
        /// The stub checks read-only state and storage type but never checks for an open
        /// transaction. Revit throws ModificationOutsideTransactionException when a document is
        /// changed outside a transaction.
        /// </summary>
        private bool BeginSet(StorageType wanted)
        {
            if (readOnly) throw new Autodesk.Revit.Exceptions.InvalidOperationException("The parameter is read-only.");
            if (storage != wanted) return false;
            double d = dValue; int i = iValue; string s = sValue; ElementId id = idValue; string disp = display;
            owner?.Document?.Record(() => { dValue = d; iValue = i; sValue = s; idValue = id; display = disp; });
            display = null;
            return true;
        }

        public bool Set(double value) { if (!BeginSet(StorageType.Double)) return false; dValue = value; return true; }
        public bool Set(int value) { if (!BeginSet(StorageType.Integer)) return false; iValue = value; return true; }
        public bool Set(string value) { if (!BeginSet(StorageType.String)) return false; sValue = value; return true; }
        public bool Set(ElementId value) { if (!BeginSet(StorageType.ElementId)) return false; idValue = value ?? ElementId.InvalidElementId; return true; }

        /// <summary>
        /// A double value is read only up to the first character that is not a digit, sign, point
        /// or exponent, and that number is taken in the display unit. In a metric document, "2.5 m"
        /// on a Length parameter becomes 2.5 / 0.3048 ≈ 8.2021 feet. Revit parses full unit
        /// expressions; for example, it reads 3' 6" as 3.5 feet, while this stub reads it as 3.
        /// </summary>
        public bool SetValueString(string valueString)
        {
            if (valueString == null) return false;
            switch (storage)
            {
                case StorageType.Double:
                    double d;
                    if (!UnitConvert.TryParse(owner?.Document, definition.ParameterType, valueString, out d)) return false;
                    return Set(d);
                case StorageType.Integer:
                    int i;
                    string v = valueString.Trim();
                    if (definition.ParameterType == ParameterType.YesNo && (v.Equals("yes", StringComparison.OrdinalIgnoreCase) || v.Equals("no", StringComparison.OrdinalIgnoreCase)))
                        return Set(v.Equals("yes", StringComparison.OrdinalIgnoreCase) ? 1 : 0);
                    if (!int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) return false;
                    return Set(i);
                default:
                    return false;
            }
        }
    }

    public class ParameterSet : APIObject, IEnumerable
    {
        internal List<object> list;
        internal ParameterSet(IEnumerable<object> items) { list = items.ToList(); }
        public int Size { get { return list.Count; } }
        public ParameterSetIterator ForwardIterator() { return new ParameterSetIterator(list); }
        public IEnumerator GetEnumerator() { return new ParameterSetIterator(list); }
    }

    /// <summary>A list enumerator whose Reset works; the iterators below derive from it.</summary>
    public class ListIterator : APIObject, IEnumerator
    {
        private readonly IList<object> items;
        private int pos = -1;
        internal ListIterator(IList<object> list) { items = list; }
        public bool MoveNext() { if (pos < items.Count) pos++; return pos < items.Count; }
        public void Reset() { pos = -1; }
        public object Current { get { return pos >= 0 && pos < items.Count ? items[pos] : null; } }
    }

    public class ParameterSetIterator : ListIterator { internal ParameterSetIterator(IList<object> l) : base(l) { } }

    /// <summary>Display units, internal units and conversions (lengths in feet, angles in radians).</summary>
    public class Units : APIObject
    {
        internal Dictionary<UnitType, FormatOptions> options = new Dictionary<UnitType, FormatOptions>();
        internal DisplayUnit system = DisplayUnit.METRIC;

        public FormatOptions GetFormatOptions(UnitType unitType)
        {
            FormatOptions fo;
            if (options.TryGetValue(unitType, out fo)) return fo;
            bool metric = system == DisplayUnit.METRIC;
            switch (unitType)
            {
                case UnitType.UT_Length: return new FormatOptions(metric ? DisplayUnitType.DUT_METERS : DisplayUnitType.DUT_DECIMAL_FEET, 0.01);
                case UnitType.UT_Area: return new FormatOptions(metric ? DisplayUnitType.DUT_SQUARE_METERS : DisplayUnitType.DUT_SQUARE_FEET, 0.01);
                case UnitType.UT_Volume: return new FormatOptions(metric ? DisplayUnitType.DUT_CUBIC_METERS : DisplayUnitType.DUT_CUBIC_FEET, 0.01);
                case UnitType.UT_Angle: return new FormatOptions(DisplayUnitType.DUT_DECIMAL_DEGREES, 0.01);
                case UnitType.UT_HVAC_Temperature: return new FormatOptions(metric ? DisplayUnitType.DUT_CELSIUS : DisplayUnitType.DUT_FAHRENHEIT, 1);
                // Only five unit types have defaults here, and any other type that has no stored
                // entry throws. Revit gives format options for every valid unit type.
                default: throw new Autodesk.Revit.Exceptions.ArgumentException("The unit type " + unitType + " has no format options.");
            }
        }
    }

    public class FormatOptions : APIObject
    {
        internal FormatOptions(DisplayUnitType units, double accuracy) { DisplayUnits = units; Accuracy = accuracy; }
        public DisplayUnitType DisplayUnits { get; internal set; }
        public double Accuracy { get; internal set; }
    }

    public static class UnitUtils
    {
        public static UnitGroup GetUnitGroup(UnitType unitType)
        {
            switch (unitType)
            {
                case UnitType.UT_Length: case UnitType.UT_Area: case UnitType.UT_Volume: return UnitGroup.UG_Length;
                case UnitType.UT_Angle: return UnitGroup.UG_Angle;
                default: return UnitGroup.Common;
            }
        }
    }

    internal static class UnitConvert
    {
        internal static UnitType? UnitOf(ParameterType pt)
        {
            switch (pt)
            {
                case ParameterType.Length: return UnitType.UT_Length;
                case ParameterType.Area: return UnitType.UT_Area;
                case ParameterType.Volume: return UnitType.UT_Volume;
                case ParameterType.Angle: return UnitType.UT_Angle;
                case ParameterType.HVACTemperature: return UnitType.UT_HVAC_Temperature;
                default: return null;
            }
        }

        internal static double ToDisplay(DisplayUnitType u, double v)
        {
            switch (u)
            {
                case DisplayUnitType.DUT_METERS: return v * 0.3048;
                case DisplayUnitType.DUT_SQUARE_METERS: return v * 0.09290304;
                case DisplayUnitType.DUT_CUBIC_METERS: return v * 0.028316846592;
                case DisplayUnitType.DUT_DECIMAL_DEGREES: return v * 180.0 / Math.PI;
                case DisplayUnitType.DUT_CELSIUS: return v - 273.15;
                case DisplayUnitType.DUT_FAHRENHEIT: return v * 9.0 / 5.0 - 459.67;
                default: return v;
            }
        }

        internal static double FromDisplay(DisplayUnitType u, double v)
        {
            switch (u)
            {
                case DisplayUnitType.DUT_METERS: return v / 0.3048;
                case DisplayUnitType.DUT_SQUARE_METERS: return v / 0.09290304;
                case DisplayUnitType.DUT_CUBIC_METERS: return v / 0.028316846592;
                case DisplayUnitType.DUT_DECIMAL_DEGREES: return v * Math.PI / 180.0;
                case DisplayUnitType.DUT_CELSIUS: return v + 273.15;
                case DisplayUnitType.DUT_FAHRENHEIT: return (v + 459.67) * 5.0 / 9.0;
                default: return v;
            }
        }

        internal static string Symbol(DisplayUnitType u)
        {
            switch (u)
            {
                case DisplayUnitType.DUT_METERS: return " m";
                case DisplayUnitType.DUT_DECIMAL_FEET: return "'";
                case DisplayUnitType.DUT_SQUARE_METERS: return " m²";
                case DisplayUnitType.DUT_SQUARE_FEET: return " SF";
                case DisplayUnitType.DUT_CUBIC_METERS: return " m³";
                case DisplayUnitType.DUT_CUBIC_FEET: return " CF";
                case DisplayUnitType.DUT_DECIMAL_DEGREES: return "°";
                case DisplayUnitType.DUT_CELSIUS: return " °C";
                case DisplayUnitType.DUT_FAHRENHEIT: return " °F";
                default: return "";
            }
        }

        internal static string Format(Document doc, ParameterType pt, double v)
        {
            UnitType? ut = UnitOf(pt);
            if (ut == null || doc == null) return v.ToString("0.###", CultureInfo.InvariantCulture);
            FormatOptions fo = doc.GetUnits().GetFormatOptions(ut.Value);
            double shown = ToDisplay(fo.DisplayUnits, v);
            int digits = fo.Accuracy > 0 ? Math.Max(0, (int)Math.Round(-Math.Log10(fo.Accuracy))) : 2;
            return Math.Round(shown, digits).ToString("F" + digits, CultureInfo.InvariantCulture) + Symbol(fo.DisplayUnits);
        }

        internal static bool TryParse(Document doc, ParameterType pt, string s, out double value)
        {
            value = 0;
            string t = s.Trim();
            int end = 0;
            while (end < t.Length && (char.IsDigit(t[end]) || t[end] == '.' || t[end] == '-' || t[end] == '+' || t[end] == 'e' || t[end] == 'E')) end++;
            double shown;
            if (!double.TryParse(t.Substring(0, end), NumberStyles.Float, CultureInfo.InvariantCulture, out shown)) return false;
            UnitType? ut = UnitOf(pt);
            value = (ut == null || doc == null) ? shown : FromDisplay(doc.GetUnits().GetFormatOptions(ut.Value).DisplayUnits, shown);
            return true;
        }
    }

    public static class LabelUtils
    {
        /// <summary>
        /// The label comes from the enum name. WALL_ATTR_ROOM_BOUNDING becomes "Wall Attr Room
        /// Bounding", whereas Revit's own label for that parameter is "Room Bounding".
        /// </summary>
        public static string GetLabelFor(BuiltInParameter parameterId)
        {
            string s = parameterId.ToString();
            if (s.Length > 0 && (char.IsDigit(s[0]) || s[0] == '-')) return string.Empty;
            CultureInfo ci = CultureInfo.InvariantCulture;
            return ci.TextInfo.ToTitleCase(s.Replace("_PARAM", "").Replace('_', ' ').ToLowerInvariant());
        }

        /// <summary>
        /// Returns the enum member's spelling and ignores the document. Revit returns a
        /// user-visible label instead.
        /// </summary>
        public static string GetLabelFor(Autodesk.Revit.DB.Analysis.gbXMLBuildingType buildingType, Document document)
        {
            return buildingType.ToString();
        }
    }

    /// <summary>
    /// A transaction. RollBack undoes every change made through the API since Start (the document
    /// keeps an undo log while any transaction is open). Transactions may nest in this stand-in.
    /// </summary>
    public class Transaction : IDisposable
    {
        private readonly Document doc;
        private int mark = -1;
        public Transaction(Document document) { doc = document; }
        /// <summary>
        /// The name is dropped. Revit keeps it as the undo label, and its Start() throws when no
        /// name was given, which never happens in this stub.
        /// </summary>
        public Transaction(Document document, string name) { doc = document; }
        public bool HasStarted() { return mark >= 0; }
        public TransactionStatus Start(string name) { return Start(); }
        public TransactionStatus Start()
        {
            if (mark >= 0) throw new Autodesk.Revit.Exceptions.InvalidOperationException("The transaction has already been started.");
            mark = doc.BeginUndoScope();
            return TransactionStatus.Started;
        }
        public TransactionStatus Commit()
        {
            if (mark < 0) throw new Autodesk.Revit.Exceptions.InvalidOperationException("The transaction has not been started.");
            doc.EndUndoScope(mark, false);
            mark = -1;
            return TransactionStatus.Committed;
        }
        public TransactionStatus RollBack()
        {
            if (mark < 0) throw new Autodesk.Revit.Exceptions.InvalidOperationException("The transaction has not been started.");
            doc.EndUndoScope(mark, true);
            mark = -1;
            return TransactionStatus.RolledBack;
        }
        public void Dispose()
        {
            if (mark >= 0) RollBack();
        }
    }

    public class SubTransaction : IDisposable
    {
        private readonly Transaction inner;
        /// <summary>
        /// The stub wraps its own independent Transaction, so it starts even when no outer
        /// transaction is open. Revit's SubTransaction.Start throws unless a transaction is already
        /// open on the document.
        /// </summary>
        public SubTransaction(Document document) { inner = new Transaction(document, "sub"); }
        public bool HasStarted() { return inner.HasStarted(); }
        public TransactionStatus Start() { return inner.Start(); }
        public TransactionStatus Commit() { return inner.Commit(); }
        public TransactionStatus RollBack() { return inner.RollBack(); }
        public void Dispose() { inner.Dispose(); }
    }

    public class ModelPath
    {
        internal string path;
        internal ModelPath(string p) { path = p; }
    }

    public static class ModelPathUtils
    {
        public static ModelPath ConvertUserVisiblePathToModelPath(string userVisiblePath) { return new ModelPath(userVisiblePath); }
    }

    /// <summary>The list of external files a model refers to, as its model file states it.</summary>
    public class TransmissionData
    {
        internal List<ElementId> refs = new List<ElementId>();
        public ICollection<ElementId> GetAllExternalFileReferenceIds() { return new List<ElementId>(refs); }

        public static TransmissionData ReadTransmissionData(ModelPath path)
        {
            if (path == null || string.IsNullOrEmpty(path.path)) return null;
            string full = System.IO.Path.GetFullPath(path.path);
            foreach (Document d in Document.AllOpen)
                if (!string.IsNullOrEmpty(d.PathName) && string.Equals(System.IO.Path.GetFullPath(d.PathName), full, StringComparison.OrdinalIgnoreCase))
                    return d.transmission;
            if (!System.IO.File.Exists(full)) return null;
            try { return ModelLoader.ReadTransmission(full); }
            catch (Exception) { return null; }
        }
    }
}
