// Stand-in for the CAD host's API, written for this project so its code can run without the host.
// Reads a model from the stand-in's own plain XML file (saved with the .rvt or .rfa ending).
//
// Units inside the file are the API's internal ones: lengths in feet, areas in square feet,
// angles in radians (except "rotation", given in degrees). A point is "x,y" or "x,y,z"; when z is
// left out it is the element's level elevation. A point list is "x,y[,z];x,y[,z];...".
// Id lists are separated by spaces. Element ids are positive; elements without one get a free id.
//
// <Model>                       the document
//   kind="project|family"       family = a family document (default project)
//   title="A.rvt"               Title (default: the file name); path = the file itself
//   units="METRIC|IMPERIAL"     DisplayUnitSystem (default METRIC)
//   category="OST_Doors"        family documents: the family's category (OwnerFamily.FamilyCategory)
//   linked="true|false"         forces IsLinked (default: linked when another open model's link type names this title)
//   activeView="id"             the ActiveView (default: first view that is no template)
// <Units><Format unitType="UT_Length" displayUnits="DUT_METERS" accuracy="0.01"/></Units>
//                               format options per UnitType; missing ones follow the unit system
// <ExternalFiles ids="id id"/>  what TransmissionData.GetAllExternalFileReferenceIds returns
// <Category id="9001" name="Sub" parent="OST_Walls"/>   a user (sub)category, positive id
// <Category builtIn="OST_Walls|-2000127" name="Walls"/> names (or adds, by number) a built-in category
// <PlanTopology level="id" phase="id">
//   <Circuit area="120" sides="4" hasRoom="true" outline="x,y;x,y;..."/>  (outline: where NewRoom places a room)
// </PlanTopology>
// Family documents only:
// <FamilyParameter name="Width" | builtIn="ALL_MODEL_DESCRIPTION"  type="Length" (ParameterType)
//   group="PG_DIMENSIONS" storage="Double" (default from type) instance="true" shared="true"
//   guid="..." readOnly="true" id="n"/>
// <FamilyType name="600 x 900" current="true"><Value param="Width" value="2.0" display="600 mm"/></FamilyType>
//
// Every other child of <Model> is an element; its tag is the element's class name in this API
// (Wall, Level, Phase, View, Room, Space, Area, RoomTag, Family, FamilySymbol, FamilyInstance,
// Group, GroupType, TextNote, Material, RevitLinkType, RevitLinkInstance, ModelCurve, Extrusion,
// AreaVolumeSettings, EnergyDataSettings, ProjectInfo, HostObject, ...). Attributes of all elements:
//   id, name, category ("OST_..." name, a built-in number, or a user category id),
//   type (type element id), level (level id), createdPhase (phase id), pinned, bbox="min;max",
//   location="x,y[,z]" and rotation (degrees) for a LocationPoint.
// Class attributes:
//   Level elevation | View type="FloorPlan" (ViewType) level phase scale printable template
//     hides="ids" (hidden in the view) shows="ids" (if given, exactly what the view shows) right up |
//   Room/Space/Area number name phase (also ROOM_PHASE) upperLevel upperOffset height; no location
//     = unplaced, a location and no <Loop> = not enclosed;
//     <Loop points="x,y;..." elements="id id ..."/>  (segment i runs from point i to i+1, bounded by element i)
//     or <Loop><Segment from="x,y" to="x,y" element="id"/></Loop>; the first loop is the outer one |
//   Family category inPlace parametric file="Door.rfa" (its family document) or a nested <Model kind="family">
//     (with neither, EditFamily gives an empty family document with one type per symbol) |
//   FamilySymbol family="id" (category defaults to the family's) |
//   FamilyInstance symbol="id" (= type) host="id" mirrored room="id" |
//   Group type="GroupType id" members="ids" | TextNote text coord="x,y,z" width |
//   Material transparency (0-100) | RevitLinkType path (SYMBOL_NAME_PARAM defaults to its file name) |
//   Wall roomBounding="true|false" (WALL_ATTR_ROOM_BOUNDING) | Opening/Rebar host="id" |
//   CurveElement classes curveType="ModelCurve|DetailCurve|SymbolicCurve|SpaceSeparation" points="..." |
//   AreaVolumeSettings computeVolumes rooms="Finish|Center|CoreBoundary|CoreCenter" spaces areas |
//   EnergyDataSettings buildingType="Office" (gbXMLBuildingType)
// Children of an element:
//   <Param builtIn="ROOM_NAME" | name="Comments"  storage="String|Integer|Double|ElementId|None"
//     value="..." display="AsValueString text" readOnly="true" type="Length" (ParameterType)
//     group="PG_DATA" shared="true" guid="..." id="n" (user parameter id)/>
//   <Visibility type="Model|ViewSpecific" coarse medium fine frontBack leftRight topBottom planCut onlyWhenCut/>
//     (family element visibility; each flag true|false)
//   <Geometry material="id">    the element's geometry (a FamilyInstance without one shows its symbol's)
//     <Solid><Face material="id"><Loop points="..."/>...</Face>...<Edge points="..."/>...</Solid>
//     <Face material="id"><Loop points="..."/></Face>    a planar face; loops are closed polygons
//     <Curve points="..."/>  <Line points="a;b"/>
//     <Instance origin="x,y,z" rotation="deg" mirrored="false"><Geometry>...</Geometry></Instance>
//   </Geometry>
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using Autodesk.Revit.DB.Analysis;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Structure;

namespace Autodesk.Revit.DB
{
    internal static class ModelLoader
    {
        private static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        private static Dictionary<string, Type> classes;

        private static Type ClassOf(string tag)
        {
            if (classes == null)
            {
                classes = typeof(Element).Assembly.GetTypes()
                    .Where(t => t.IsPublic && (t == typeof(Element) || t.IsSubclassOf(typeof(Element))))
                    .ToDictionary(t => t.Name, t => t);
            }
            Type r;
            return classes.TryGetValue(tag, out r) ? r : null;
        }

        internal static Document Load(Autodesk.Revit.ApplicationServices.Application app, string path)
        {
            XmlDocument xml = new XmlDocument();
            xml.Load(path);
            XmlElement root = xml.DocumentElement;
            if (root == null || root.Name != "Model") throw new Autodesk.Revit.Exceptions.InvalidOperationException("The file " + path + " is not a model file.");
            return Build(app, root, path, Path.GetFileName(path));
        }

        internal static TransmissionData ReadTransmission(string path)
        {
            XmlDocument xml = new XmlDocument();
            xml.Load(path);
            TransmissionData td = new TransmissionData();
            foreach (XmlElement x in Children(xml.DocumentElement, "ExternalFiles"))
                td.refs.AddRange(Ids(x.GetAttribute("ids")));
            return td;
        }

        /// <summary>Opens a family's own document, as EditFamily does.</summary>
        internal static Document LoadFamilyDocument(Family f)
        {
            // Unlike the host's EditFamily, no family is refused here: in-place families are
            // opened as well, and a family with no stated document still gets an empty one built
            // for it.
            Document doc;
            if (f.familyXml != null)
            {
                string title = f.familyXml.HasAttribute("title") ? f.familyXml.GetAttribute("title") : f.Name + ".rfa";
                doc = Build(f.Document.Application, f.familyXml, "", title);
            }
            else if (!string.IsNullOrEmpty(f.familyPath) && File.Exists(FamilyFile(f)))
            {
                XmlDocument xml = new XmlDocument();
                xml.Load(FamilyFile(f));
                doc = Build(f.Document.Application, xml.DocumentElement, Path.GetFullPath(FamilyFile(f)), Path.GetFileName(FamilyFile(f)));
            }
            else
            {
                // the model states no family document: an empty one of the family's category, one type per symbol
                XmlDocument xml = new XmlDocument();
                XmlElement root = xml.CreateElement("Model");
                root.SetAttribute("kind", "family");
                if (f.familyCategory != null) root.SetAttribute("category", f.familyCategory.Id.IntegerValue.ToString(Inv));
                foreach (ElementId id in f.GetFamilySymbolIds())
                {
                    XmlElement t = xml.CreateElement("FamilyType");
                    t.SetAttribute("name", f.Document.GetElement(id).Name);
                    root.AppendChild(t);
                }
                doc = Build(f.Document.Application, root, "", f.Name + ".rfa");
            }
            doc.IsFamilyDocument = true;
            doc.editedFamily = true;
            if (doc.app != null) doc.app.Register(doc); else Document.AllOpen.Add(doc);
            return doc;
        }

        private static string FamilyFile(Family f)
        {
            string p = f.familyPath;
            if (!Path.IsPathRooted(p) && !string.IsNullOrEmpty(f.Document.PathName))
                p = Path.Combine(Path.GetDirectoryName(f.Document.PathName), p);
            return p;
        }

        private static Document Build(Autodesk.Revit.ApplicationServices.Application app, XmlElement root, string path, string defaultTitle)
        {
            Document doc = new Document(app);
            doc.PathName = path;
            doc.Title = Attr(root, "title", defaultTitle);
            doc.IsFamilyDocument = Attr(root, "kind", "project") == "family";
            doc.units.system = EnumOf(Attr(root, "units", "METRIC"), DisplayUnit.METRIC);
            if (root.HasAttribute("linked")) doc.linked = Bool(root, "linked", false);

            foreach (XmlElement x in Children(root, "Units"))
                foreach (XmlElement f in Children(x, "Format"))
                    doc.units.options[EnumOf(f.GetAttribute("unitType"), UnitType.UT_Length)] =
                        new FormatOptions(EnumOf(f.GetAttribute("displayUnits"), DisplayUnitType.DUT_METERS), Dbl(f, "accuracy", 0.01));

            foreach (XmlElement x in Children(root, "ExternalFiles")) doc.transmission.refs.AddRange(Ids(x.GetAttribute("ids")));

            foreach (XmlElement x in Children(root, "Category"))
            {
                Categories cats = doc.Settings.Categories;
                if (x.HasAttribute("builtIn"))
                {
                    int id = CategoryNumber(x.GetAttribute("builtIn"));
                    Category c = cats.Find(id);
                    if (c == null) cats.Add(new Category { Id = new ElementId(id), Name = Attr(x, "name", id.ToString(Inv)) });
                    else if (x.HasAttribute("name")) c.Name = x.GetAttribute("name");
                }
                else
                {
                    Category parent = x.HasAttribute("parent") ? cats.Find(CategoryNumber(x.GetAttribute("parent"))) : null;
                    cats.Add(new Category { Id = new ElementId(Int(x, "id", 0)), Name = Attr(x, "name", ""), Parent = parent });
                }
            }

            // elements: first create them all (ids known), then fill them in
            List<KeyValuePair<Element, XmlElement>> made = new List<KeyValuePair<Element, XmlElement>>();
            List<XmlElement> elementXml = root.ChildNodes.OfType<XmlElement>().Where(x => ClassOf(x.Name) != null).ToList();
            int maxId = elementXml.Select(x => Int(x, "id", 0)).DefaultIfEmpty(0).Max();
            if (maxId > 0) doc.TakeId(maxId);   // auto ids come after the largest stated one
            foreach (XmlElement x in elementXml)
            {
                Element e = (Element)Activator.CreateInstance(ClassOf(x.Name), true);
                e.name = Attr(x, "name", "");
                if (e is Level) ((Level)e).elevation = Dbl(x, "elevation", 0);
                int wanted = Int(x, "id", 0);
                doc.AddElement(e, wanted);
                made.Add(new KeyValuePair<Element, XmlElement>(e, x));
            }
            foreach (var kv in made) Fill(doc, kv.Key, kv.Value);
            // family symbols and instances take their family's category unless they state one
            foreach (var kv in made.Where(m => m.Key is FamilySymbol && !m.Value.HasAttribute("category")))
                kv.Key.category = ((FamilySymbol)kv.Key).Family?.familyCategory;
            // a space's associated room is the placed room on its level that holds its location
            foreach (Space sp in made.Select(m => m.Key).OfType<Space>())
            {
                Room r = AssociatedRoom(doc, sp);
                Parameter pn = sp.EnsureParameter(BuiltInParameter.SPACE_ASSOC_ROOM_NAME, StorageType.String);
                Parameter pm = sp.EnsureParameter(BuiltInParameter.SPACE_ASSOC_ROOM_NUMBER, StorageType.String);
                if (pn.sValue == null) pn.sValue = r != null ? r.Name : "Unoccupied";   // what the host shows for a space in no room
                if (pm.sValue == null) pm.sValue = r != null ? r.Number : "Unoccupied";
                pn.readOnly = pm.readOnly = true;
            }
            foreach (var kv in made.Where(m => m.Key is FamilyInstance && !m.Value.HasAttribute("category")))
            {
                FamilySymbol sym = doc.GetElement(kv.Key.typeId) as FamilySymbol;
                kv.Key.category = sym?.category ?? sym?.Family?.familyCategory;
            }
            // instances and groups without a name are named after their type
            foreach (var kv in made.Where(m => !m.Value.HasAttribute("name") && (m.Key is Instance || m.Key is Group)))
                kv.Key.name = doc.GetElement(kv.Key.typeId)?.Name ?? "";

            foreach (XmlElement x in Children(root, "PlanTopology"))
            {
                PlanTopology t = new PlanTopology { doc = doc, levelId = IdAttr(x, "level"), phaseId = IdAttr(x, "phase") };
                foreach (XmlElement c in Children(x, "Circuit"))
                    t.circuits.Add(new PlanCircuit
                    {
                        topology = t,
                        area = Dbl(c, "area", 0),
                        sideNum = Int(c, "sides", 0),
                        roomLocated = Bool(c, "hasRoom", false),
                        outline = Points(c.GetAttribute("outline"), 0),
                    });
                doc.topologies.Add(t);
            }

            doc.activeViewId = IdAttr(root, "activeView");

            if (doc.IsFamilyDocument) BuildFamilyManager(doc, root);
            return doc;
        }

        private static void BuildFamilyManager(Document doc, XmlElement root)
        {
            // the family element of the family document itself (OwnerFamily)
            Family own = doc.AddElement(new Family { name = Path.GetFileNameWithoutExtension(doc.Title) });
            own.familyCategory = root.HasAttribute("category") ? CategoryOf(doc, root.GetAttribute("category")) : null;
            doc.ownerFamily = own;

            FamilyManager fm = new FamilyManager { doc = doc };
            doc.familyManager = fm;
            int nextUser = 1;
            foreach (XmlElement x in Children(root, "FamilyParameter"))
            {
                BuiltInParameter bip = x.HasAttribute("builtIn") ? EnumOf(x.GetAttribute("builtIn"), BuiltInParameter.INVALID) : BuiltInParameter.INVALID;
                ParameterType pt = EnumOf(Attr(x, "type", "Text"), ParameterType.Text);
                InternalDefinition d = new InternalDefinition
                {
                    Name = Attr(x, "name", bip != BuiltInParameter.INVALID ? LabelUtils.GetLabelFor(bip) : ""),
                    BuiltInParameter = bip,
                    parameterType = pt,
                    parameterGroup = EnumOf(Attr(x, "group", "INVALID"), BuiltInParameterGroup.INVALID),
                };
                StorageType st = x.HasAttribute("storage") ? EnumOf(x.GetAttribute("storage"), StorageType.String) : FamilyParameter.StorageOf(pt);
                bool shared = Bool(x, "shared", false);
                FamilyParameter fp = new FamilyParameter(d, st, Bool(x, "instance", false), shared,
                    shared ? new Guid(Attr(x, "guid", Guid.Empty.ToString())) : Guid.Empty, Int(x, "id", bip != BuiltInParameter.INVALID ? 0 : 100000 + nextUser++));
                fp.Inner.readOnly = Bool(x, "readOnly", false);
                fp.manager = fm;
                fm.parameters.Add(fp);
            }
            foreach (XmlElement x in Children(root, "FamilyType"))
            {
                FamilyType t = new FamilyType { Name = Attr(x, "name", ""), manager = fm };
                foreach (XmlElement v in Children(x, "Value"))
                {
                    FamilyParameter fp = fm.get_Parameter(v.GetAttribute("param"));
                    if (fp == null) continue;
                    string s = v.GetAttribute("value");
                    switch (fp.StorageType)
                    {
                        case StorageType.Double: t.values[fp] = double.Parse(s, Inv); break;
                        case StorageType.Integer: t.values[fp] = int.Parse(s, Inv); break;
                        case StorageType.ElementId: t.values[fp] = new ElementId(int.Parse(s, Inv)); break;
                        case StorageType.String: t.values[fp] = s; break;
                    }
                    if (v.HasAttribute("display")) t.displays[fp] = v.GetAttribute("display");
                }
                fm.types.Add(t);
                if (Bool(x, "current", false)) fm.current = t;
            }
            if (fm.types.Count == 0) fm.types.Add(new FamilyType { Name = own.Name, manager = fm });
            if (fm.current == null) fm.current = fm.types[0];
        }

        private static void Fill(Document doc, Element e, XmlElement x)
        {
            e.category = x.HasAttribute("category") ? CategoryOf(doc, x.GetAttribute("category")) : DefaultCategory(doc, e);
            if (!(e is View)) e.typeId = IdAttr(x, "type");   // a view's type is its ViewType
            e.levelId = IdAttr(x, "level");
            e.createdPhaseId = IdAttr(x, "createdPhase");
            e.pinned = Bool(x, "pinned", false);
            double z0 = LevelZ(doc, e.levelId);
            if (x.HasAttribute("location"))
                e.location = new LocationPoint(Point(x.GetAttribute("location"), z0), Dbl(x, "rotation", 0) * Math.PI / 180.0);
            if (x.HasAttribute("bbox"))
            {
                List<XYZ> b = Points(x.GetAttribute("bbox"), 0);
                e.statedBox = new BoundingBoxXYZ { Min = b[0], Max = b[1] };
            }

            View v = e as View;
            if (v != null)
            {
                v.viewType = EnumOf(Attr(x, "type", "FloorPlan"), ViewType.FloorPlan);
                v.typeId = ElementId.InvalidElementId;
                v.scale = Int(x, "scale", 100);
                v.canBePrinted = Bool(x, "printable", true);
                v.isTemplate = Bool(x, "template", false);
                v.hiddenIds = new HashSet<int>(Ids(x.GetAttribute("hides")).Select(i => i.IntegerValue));
                if (x.HasAttribute("shows")) v.shownIds = Ids(x.GetAttribute("shows")).Select(i => i.IntegerValue).ToList();
                if (x.HasAttribute("right")) v.right = Point(x.GetAttribute("right"), 0);
                if (x.HasAttribute("up")) v.up = Point(x.GetAttribute("up"), 0);
                if (x.HasAttribute("phase")) v.EnsureParameter(BuiltInParameter.VIEW_PHASE, StorageType.ElementId).idValue = IdAttr(x, "phase");
            }

            SpatialElement sp = e as SpatialElement;
            if (sp != null)
            {
                if (x.HasAttribute("number")) sp.EnsureParameter(BuiltInParameter.ROOM_NUMBER, StorageType.String).sValue = x.GetAttribute("number");
                if (x.HasAttribute("name") || sp.get_Parameter(BuiltInParameter.ROOM_NAME) == null)
                    sp.EnsureParameter(BuiltInParameter.ROOM_NAME, StorageType.String).sValue = sp.name;
                if (x.HasAttribute("phase"))
                {
                    sp.EnsureParameter(BuiltInParameter.ROOM_PHASE, StorageType.ElementId).idValue = IdAttr(x, "phase");
                    if (!x.HasAttribute("createdPhase")) sp.createdPhaseId = IdAttr(x, "phase");
                }
                if (x.HasAttribute("upperLevel")) sp.EnsureParameter(BuiltInParameter.ROOM_UPPER_LEVEL, StorageType.ElementId).idValue = IdAttr(x, "upperLevel");
                if (x.HasAttribute("upperOffset")) Length(sp.EnsureParameter(BuiltInParameter.ROOM_UPPER_OFFSET, StorageType.Double)).dValue = Dbl(x, "upperOffset", 0);
                if (x.HasAttribute("height")) Length(sp.EnsureParameter(BuiltInParameter.ROOM_HEIGHT, StorageType.Double)).dValue = Dbl(x, "height", 0);
                foreach (XmlElement l in Children(x, "Loop")) sp.loops.Add(Loop(l, z0));
                // the parameters every room and space has
                sp.EnsureParameter(BuiltInParameter.ROOM_NUMBER, StorageType.String);
                Parameter ph = sp.EnsureParameter(BuiltInParameter.ROOM_PHASE, StorageType.ElementId);
                if (!x.HasAttribute("phase")) ph.idValue = sp.createdPhaseId;
                ph.readOnly = true;
                Parameter ul = sp.EnsureParameter(BuiltInParameter.ROOM_UPPER_LEVEL, StorageType.ElementId);
                if (!x.HasAttribute("upperLevel")) ul.idValue = sp.levelId;
                Length(sp.EnsureParameter(BuiltInParameter.ROOM_UPPER_OFFSET, StorageType.Double));
                if (!x.HasAttribute("upperLevel") && !x.HasAttribute("upperOffset") && !x.HasAttribute("height"))
                    sp.get_Parameter(BuiltInParameter.ROOM_UPPER_OFFSET).dValue = 10.0;
                Parameter ht = Length(sp.EnsureParameter(BuiltInParameter.ROOM_HEIGHT, StorageType.Double));
                ht.readOnly = true;
                if (!x.HasAttribute("height")) ht.computed = sp.UnboundedHeight;
            }

            Family fam = e as Family;
            if (fam != null)
            {
                fam.familyCategory = e.category;
                fam.category = null;
                fam.isInPlace = Bool(x, "inPlace", false);
                fam.isParametric = Bool(x, "parametric", true);
                fam.familyPath = x.HasAttribute("file") ? x.GetAttribute("file") : null;
                fam.familyXml = Children(x, "Model").FirstOrDefault();
            }

            FamilySymbol fs = e as FamilySymbol;
            if (fs != null) fs.familyId = IdAttr(x, "family");

            FamilyInstance fi = e as FamilyInstance;
            if (fi != null)
            {
                if (x.HasAttribute("symbol")) fi.typeId = IdAttr(x, "symbol");
                fi.hostId = IdAttr(x, "host");
                fi.mirrored = Bool(x, "mirrored", false);
                if (x.HasAttribute("room")) fi.roomId = IdAttr(x, "room");
            }

            Group g = e as Group;
            if (g != null) g.memberIds = Ids(x.GetAttribute("members"));

            TextElement te = e as TextElement;
            if (te != null)
            {
                te.text = Attr(x, "text", "");
                te.coord = x.HasAttribute("coord") ? Point(x.GetAttribute("coord"), z0) : (e.location as LocationPoint)?.Point ?? XYZ.Zero;
                te.width = Dbl(x, "width", 0);
            }

            Material m = e as Material;
            if (m != null) m.transparency = Int(x, "transparency", 0);

            if (e is RevitLinkType && x.HasAttribute("path"))
            {
                Parameter p = e.EnsureParameter(BuiltInParameter.SYMBOL_NAME_PARAM, StorageType.String);
                p.sValue = Path.GetFileName(x.GetAttribute("path"));
                p.readOnly = true;
            }

            if (e is Wall && x.HasAttribute("roomBounding"))
            {
                Parameter p = e.EnsureParameter(BuiltInParameter.WALL_ATTR_ROOM_BOUNDING, StorageType.Integer);
                p.definition.parameterType = ParameterType.YesNo;
                p.iValue = Bool(x, "roomBounding", true) ? 1 : 0;
            }

            if (e is Opening) ((Opening)e).hostId = IdAttr(x, "host");
            if (e is Rebar) ((Rebar)e).hostId = IdAttr(x, "host");

            CurveElement ce = e as CurveElement;
            if (ce != null)
            {
                ce.curveType = x.HasAttribute("curveType") ? EnumOf(x.GetAttribute("curveType"), CurveElementType.Invalid) : DefaultCurveType(ce);
                if (x.HasAttribute("points")) ce.curve = MakeCurve(Points(x.GetAttribute("points"), z0), true);
            }

            AreaVolumeSettings av = e as AreaVolumeSettings;
            if (av != null)
            {
                av.computeVolumes = Bool(x, "computeVolumes", false);
                if (x.HasAttribute("rooms")) av.boundary[SpatialElementType.Room] = EnumOf(x.GetAttribute("rooms"), SpatialElementBoundaryLocation.Finish);
                if (x.HasAttribute("spaces")) av.boundary[SpatialElementType.Space] = EnumOf(x.GetAttribute("spaces"), SpatialElementBoundaryLocation.Finish);
                if (x.HasAttribute("areas")) av.boundary[SpatialElementType.Area] = EnumOf(x.GetAttribute("areas"), SpatialElementBoundaryLocation.Finish);
            }

            EnergyDataSettings en = e as EnergyDataSettings;
            if (en != null) en.buildingType = EnumOf(Attr(x, "buildingType", "Unspecified"), gbXMLBuildingType.Unspecified);

            int userParam = 1;
            foreach (XmlElement p in Children(x, "Param")) AddParam(doc, e, p, ref userParam);

            foreach (XmlElement vis in Children(x, "Visibility"))
            {
                e.visibility = new FamilyElementVisibility
                {
                    VisibilityType = EnumOf(Attr(vis, "type", "Model"), FamilyElementVisibilityType.Model),
                    IsShownInCoarse = Bool(vis, "coarse", true),
                    IsShownInMedium = Bool(vis, "medium", true),
                    IsShownInFine = Bool(vis, "fine", true),
                    IsShownInFrontBack = Bool(vis, "frontBack", true),
                    IsShownInLeftRight = Bool(vis, "leftRight", true),
                    IsShownInTopBottom = Bool(vis, "topBottom", true),
                    IsShownInPlanRCPCut = Bool(vis, "planCut", true),
                    IsShownOnlyWhenCut = Bool(vis, "onlyWhenCut", false),
                };
            }

            foreach (XmlElement geo in Children(x, "Geometry")) e.geometry = Geometry(doc, geo, z0);
        }

        private static Parameter Length(Parameter p)
        {
            p.definition.parameterType = ParameterType.Length;
            return p;
        }

        private static void AddParam(Document doc, Element e, XmlElement x, ref int userParam)
        {
            BuiltInParameter bip = x.HasAttribute("builtIn") ? EnumOf(x.GetAttribute("builtIn"), BuiltInParameter.INVALID) : BuiltInParameter.INVALID;
            StorageType st = x.HasAttribute("storage") ? EnumOf(x.GetAttribute("storage"), StorageType.String)
                : (bip != BuiltInParameter.INVALID ? DefaultStorage(bip) : StorageType.String);
            Parameter p = bip != BuiltInParameter.INVALID ? e.get_Parameter(bip) : e.LookupParameter(x.GetAttribute("name"));
            if (p == null || p.storage != st)
            {
                if (p != null) e.paramList.Remove(p);
                p = bip != BuiltInParameter.INVALID ? Parameter.BuiltIn(bip, st)
                    : new Parameter { storage = st, definition = new InternalDefinition { Name = x.GetAttribute("name") }, userId = 200000 + userParam++ };
                e.AddParameter(p);
            }
            if (bip != BuiltInParameter.INVALID) p.definition.Name = Attr(x, "name", LabelUtils.GetLabelFor(bip));
            p.definition.parameterType = x.HasAttribute("type") ? EnumOf(x.GetAttribute("type"), ParameterType.Invalid)
                : (bip != BuiltInParameter.INVALID ? DefaultType(bip, st) : Parameter.DefaultType(st));
            p.definition.parameterGroup = EnumOf(Attr(x, "group", "INVALID"), BuiltInParameterGroup.INVALID);
            if (x.HasAttribute("id")) p.userId = Int(x, "id", p.userId);
            p.readOnly = Bool(x, "readOnly", false);
            p.shared = Bool(x, "shared", false) || x.HasAttribute("guid");
            if (p.shared) p.guid = new Guid(Attr(x, "guid", Guid.Empty.ToString()));
            if (x.HasAttribute("display")) p.display = x.GetAttribute("display");
            string v = x.GetAttribute("value");
            if (!x.HasAttribute("value")) return;
            switch (st)
            {
                case StorageType.Double: p.dValue = double.Parse(v, Inv); break;
                case StorageType.Integer:
                    p.iValue = v == "true" ? 1 : v == "false" ? 0 : int.Parse(v, Inv); break;
                case StorageType.ElementId: p.idValue = new ElementId(int.Parse(v, Inv)); break;
                case StorageType.String: p.sValue = v; break;
            }
        }

        internal static StorageType DefaultStorage(BuiltInParameter bip)
        {
            switch (bip)
            {
                case BuiltInParameter.ROOM_HEIGHT:
                case BuiltInParameter.ROOM_UPPER_OFFSET:
                case BuiltInParameter.FAMILY_BASE_LEVEL_OFFSET_PARAM:
                case BuiltInParameter.FAMILY_TOP_LEVEL_OFFSET_PARAM:
                    return StorageType.Double;
                case BuiltInParameter.ROOM_UPPER_LEVEL:
                case BuiltInParameter.ROOM_PHASE:
                case BuiltInParameter.VIEW_PHASE:
                case BuiltInParameter.FAMILY_BASE_LEVEL_PARAM:
                case BuiltInParameter.FAMILY_TOP_LEVEL_PARAM:
                case BuiltInParameter.ELEM_TYPE_PARAM:
                case BuiltInParameter.PHASE_DEMOLISHED:
                case BuiltInParameter.ROOM_AREA_SCHEME_ID:
                    return StorageType.ElementId;
                case BuiltInParameter.WALL_ATTR_ROOM_BOUNDING:
                    return StorageType.Integer;
                case BuiltInParameter.INVALID:
                    return StorageType.None;
                default:
                    return StorageType.String;
            }
        }

        private static ParameterType DefaultType(BuiltInParameter bip, StorageType st)
        {
            if (st == StorageType.Double) return ParameterType.Length;
            if (bip == BuiltInParameter.WALL_ATTR_ROOM_BOUNDING) return ParameterType.YesNo;
            return Parameter.DefaultType(st);
        }

        internal static ElementId PhaseOf(Element e)
        {
            Parameter p = e.get_Parameter(BuiltInParameter.ROOM_PHASE);
            return p != null ? p.AsElementId() : e.CreatedPhaseId;
        }

        private static Category DefaultCategory(Document doc, Element e)
        {
            BuiltInCategory bic;
            if (e is Room) bic = BuiltInCategory.OST_Rooms;
            else if (e is Space) bic = BuiltInCategory.OST_MEPSpaces;
            else if (e is Area) bic = BuiltInCategory.OST_Areas;
            else if (e is RoomTag) bic = BuiltInCategory.OST_RoomTags;
            else if (e is Level) bic = BuiltInCategory.OST_Levels;
            else if (e is View) bic = BuiltInCategory.OST_Views;
            else if (e is Phase) bic = BuiltInCategory.OST_Phases;
            else if (e is TextNote) bic = BuiltInCategory.OST_TextNotes;
            else if (e is Material) bic = BuiltInCategory.OST_Materials;
            else if (e is Wall) bic = BuiltInCategory.OST_Walls;
            else if (e is RevitLinkInstance || e is RevitLinkType) bic = BuiltInCategory.OST_RvtLinks;
            else if (e is Group) bic = BuiltInCategory.OST_ModelGroups;
            else if (e is CurveElement) bic = BuiltInCategory.OST_Lines;
            else return null;
            return doc.Settings.Categories.get_Item(bic);
        }

        private static Room AssociatedRoom(Document doc, SpatialElement sp)
        {
            LocationPoint lp = sp.location as LocationPoint;
            if (lp == null) return null;
            foreach (Room r in doc.AllElements.OfType<Room>())
            {
                if (r.location == null || r.loops.Count == 0 || r.levelId != sp.levelId) continue;
                List<XYZ> poly = r.loops[0].Select(b => b.GetCurve().GetEndPoint(0)).ToList();
                if (Geo.InPolygon(lp.Point, poly, XYZ.BasisZ)) return r;
            }
            return null;
        }

        private static CurveElementType DefaultCurveType(CurveElement c)
        {
            if (c is CurveByPoints) return CurveElementType.CurveByPoints;
            if (c is ModelCurve) return CurveElementType.ModelCurve;
            if (c is DetailCurve) return CurveElementType.DetailCurve;
            if (c is SymbolicCurve) return CurveElementType.SymbolicCurve;
            return CurveElementType.Invalid;
        }

        private static int CategoryNumber(string s)
        {
            int n;
            if (int.TryParse(s, NumberStyles.Integer, Inv, out n)) return n;
            return (int)(BuiltInCategory)Enum.Parse(typeof(BuiltInCategory), s);
        }

        private static Category CategoryOf(Document doc, string s)
        {
            if (string.IsNullOrEmpty(s)) return null;
            int id = CategoryNumber(s);
            Categories cats = doc.Settings.Categories;
            Category c = cats.Find(id);
            if (c == null)
            {
                c = new Category { Id = new ElementId(id), Name = id < 0 ? Category.NameOf((BuiltInCategory)id) : s };
                cats.Add(c);
            }
            return c;
        }

        private static List<BoundarySegment> Loop(XmlElement l, double z0)
        {
            List<BoundarySegment> segs = new List<BoundarySegment>();
            if (l.HasAttribute("points"))
            {
                List<XYZ> pts = Points(l.GetAttribute("points"), z0);
                List<ElementId> ids = Ids(l.GetAttribute("elements"));
                for (int i = 0; i < pts.Count; i++)
                    segs.Add(new BoundarySegment(Line.CreateBound(pts[i], pts[(i + 1) % pts.Count]), i < ids.Count ? ids[i] : ElementId.InvalidElementId));
            }
            foreach (XmlElement s in Children(l, "Segment"))
                segs.Add(new BoundarySegment(Line.CreateBound(Point(s.GetAttribute("from"), z0), Point(s.GetAttribute("to"), z0)), IdAttr(s, "element")));
            return segs;
        }

        private static GeometryElement Geometry(Document doc, XmlElement x, double z0)
        {
            GeometryElement g = new GeometryElement { doc = doc, materialId = IdAttr(x, "material") };
            foreach (XmlElement c in x.ChildNodes.OfType<XmlElement>())
            {
                switch (c.Name)
                {
                    case "Solid":
                        Solid s = new Solid();
                        foreach (XmlElement f in Children(c, "Face")) s.faces.Add(Face(f, z0));
                        foreach (XmlElement ed in Children(c, "Edge")) s.edges.Add(new Edge { curve = MakeCurve(Points(ed.GetAttribute("points"), z0), true) });
                        g.objects.Add(s);
                        break;
                    case "Face": g.objects.Add(Face(c, z0)); break;
                    case "Curve": g.objects.Add(MakeCurve(Points(c.GetAttribute("points"), z0), false)); break;
                    case "Line": g.objects.Add(MakeCurve(Points(c.GetAttribute("points"), z0), true)); break;
                    case "Instance":
                        XmlElement inner = Children(c, "Geometry").FirstOrDefault();
                        g.objects.Add(new GeometryInstance
                        {
                            symbolGeometry = inner != null ? Geometry(doc, inner, 0) : new GeometryElement { doc = doc },
                            transform = Transform.Placement(Point(Attr(c, "origin", "0,0,0"), 0), Dbl(c, "rotation", 0) * Math.PI / 180.0, Bool(c, "mirrored", false)),
                        });
                        break;
                }
            }
            return g;
        }

        private static Face Face(XmlElement f, double z0)
        {
            Face face = new Face { materialId = IdAttr(f, "material") };
            foreach (XmlElement l in Children(f, "Loop"))
            {
                List<XYZ> pts = Points(l.GetAttribute("points"), z0);
                List<Edge> edges = new List<Edge>();
                for (int i = 0; i < pts.Count; i++)
                    edges.Add(new Edge { curve = Line.CreateBound(pts[i], pts[(i + 1) % pts.Count]) });
                face.loops.Add(edges);
            }
            return face;
        }

        /// <summary>A Line for two points when a line is asked for, else a Curve through the points.</summary>
        private static Curve MakeCurve(List<XYZ> pts, bool line)
        {
            if (pts.Count == 2 && line) return Line.CreateBound(pts[0], pts[1]);
            return new Curve { points = pts };
        }

        private static double LevelZ(Document doc, ElementId levelId)
        {
            Level l = doc.GetElement(levelId) as Level;
            return l != null ? l.elevation : 0;
        }

        // ---- attribute helpers ----

        private static IEnumerable<XmlElement> Children(XmlElement x, string name)
        {
            return x.ChildNodes.OfType<XmlElement>().Where(c => c.Name == name);
        }

        private static string Attr(XmlElement x, string name, string dflt) { return x.HasAttribute(name) ? x.GetAttribute(name) : dflt; }
        private static int Int(XmlElement x, string name, int dflt) { return x.HasAttribute(name) ? int.Parse(x.GetAttribute(name), Inv) : dflt; }
        private static double Dbl(XmlElement x, string name, double dflt) { return x.HasAttribute(name) ? double.Parse(x.GetAttribute(name), Inv) : dflt; }
        private static bool Bool(XmlElement x, string name, bool dflt) { return x.HasAttribute(name) ? x.GetAttribute(name).Trim().ToLowerInvariant() == "true" : dflt; }
        private static ElementId IdAttr(XmlElement x, string name) { return new ElementId(Int(x, name, -1)); }

        private static T EnumOf<T>(string s, T dflt) where T : struct
        {
            T r;
            return Enum.TryParse(s, out r) ? r : dflt;
        }

        private static List<ElementId> Ids(string s)
        {
            return (s ?? "").Split(new[] { ' ', ',', ';' }, StringSplitOptions.RemoveEmptyEntries).Select(t => new ElementId(int.Parse(t, Inv))).ToList();
        }

        private static XYZ Point(string s, double z0)
        {
            double[] v = s.Split(',').Select(t => double.Parse(t.Trim(), Inv)).ToArray();
            return new XYZ(v[0], v.Length > 1 ? v[1] : 0, v.Length > 2 ? v[2] : z0);
        }

        private static List<XYZ> Points(string s, double z0)
        {
            return (s ?? "").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(p => Point(p, z0)).ToList();
        }
    }
}
