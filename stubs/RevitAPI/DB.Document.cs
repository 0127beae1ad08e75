// Stand-in for the CAD host's API, written for this project so its code can run without the host.
// The document (an in-memory model read from a model file by ModelLoader), its undo log,
// the element collector and the element filters.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Mechanical;

namespace Autodesk.Revit.DB
{
    public class Document : IDisposable
    {
        internal static readonly List<Document> AllOpen = new List<Document>();

        private readonly List<Element> elements = new List<Element>();
        private readonly Dictionary<int, Element> byId = new Dictionary<int, Element>();
        private int nextId = 1;
        private readonly List<Action> undoLog = new List<Action>();
        private int undoDepth;

        internal Autodesk.Revit.ApplicationServices.Application app;
        internal Units units = new Units();
        internal TransmissionData transmission = new TransmissionData();
        internal Family ownerFamily;
        internal FamilyManager familyManager;
        internal ElementId activeViewId = ElementId.InvalidElementId;
        internal bool closed;
        internal bool editedFamily;     // opened by EditFamily
        internal bool? linked;
        internal List<int> selection = new List<int>();
        internal List<PlanTopology> topologies = new List<PlanTopology>();
        internal List<ElementId> lastShown = new List<ElementId>();

        internal Document(Autodesk.Revit.ApplicationServices.Application application)
        {
            app = application;
            Settings = new Settings(this);
            Create = new Autodesk.Revit.Creation.Document(this);
        }

        public string Title { get; internal set; } = "";
        public string PathName { get; internal set; } = "";
        public bool IsFamilyDocument { get; internal set; }
        public Autodesk.Revit.ApplicationServices.Application Application { get { return app; } }
        public Settings Settings { get; private set; }
        public Autodesk.Revit.Creation.Document Create { get; private set; }
        public Family OwnerFamily { get { return IsFamilyDocument ? ownerFamily : null; } }
        public DisplayUnit DisplayUnitSystem { get { return units.system; } }
        public Units GetUnits() { return units; }

        /// <summary>True when another open document links this one (a link type names its title), or when the model file says so.</summary>
        public bool IsLinked
        {
            get
            {
                if (linked.HasValue) return linked.Value;
                foreach (Document d in AllOpen)
                    if (d != this && d.LinkedTitles().Any(t => string.Equals(t, Title, StringComparison.OrdinalIgnoreCase)))
                        return true;
                return false;
            }
        }

        public FamilyManager FamilyManager { get { return IsFamilyDocument ? familyManager : null; } }

        public ProjectInfo ProjectInformation { get { return elements.OfType<ProjectInfo>().FirstOrDefault(); } }

        public PhaseArray Phases { get { return new PhaseArray(elements.OfType<Phase>().Cast<object>()); } }

        public View ActiveView
        {
            get
            {
                View v = GetElement(activeViewId) as View;
                // When no active view is set, this stub falls back to the first view that is not a
                // template, unlike Revit, which returns null when the document has no active view.
                return v ?? elements.OfType<View>().FirstOrDefault(x => !x.IsTemplate);
            }
        }

        public PlanTopologySet PlanTopologies { get { return new PlanTopologySet(topologies.Cast<object>()); } }

        public PlanTopologySet get_PlanTopologies(Phase phase)
        {
            return new PlanTopologySet(topologies.Where(t => phase != null && t.phaseId == phase.Id).Cast<object>());
        }

        public StorageType get_TypeOfStorage(BuiltInParameter parameterId)
        {
            foreach (Element e in elements)
            {
                Parameter p = e.get_Parameter(parameterId);
                if (p != null) return p.StorageType;
            }
            return ModelLoader.DefaultStorage(parameterId);
        }

        public Element GetElement(ElementId id)
        {
            if (id == null) return null;
            Element e;
            return byId.TryGetValue(id.IntegerValue, out e) ? e : null;
        }

        public ICollection<ElementId> Delete(ElementId elementId)
        {
            Element e = GetElement(elementId);
            if (e == null) throw new Autodesk.Revit.Exceptions.ArgumentException("The element does not exist in the document.");
            List<Element> doomed = new List<Element> { e };
            for (int i = 0; i < doomed.Count; i++)
            {
                Element d = doomed[i];
                foreach (Element x in elements)
                {
                    if (doomed.Contains(x)) continue;
                    bool dependent =
                        (d is Family && x is FamilySymbol && ((FamilySymbol)x).familyId == d.Id) ||
                        (d is ElementType && !(x is ElementType) && x.typeId == d.Id) ||
                        (x is FamilyInstance && ((FamilyInstance)x).hostId == d.Id) ||
                        (x is Opening && ((Opening)x).hostId == d.Id);
                    if (dependent) doomed.Add(x);
                }
            }
            foreach (Element d in doomed) RemoveElement(d);
            return doomed.Select(d => d.Id).ToList();
        }

        public Document EditFamily(Family loadedFamily)
        {
            if (loadedFamily == null || loadedFamily.Document != this)
                throw new Autodesk.Revit.Exceptions.ArgumentException("The family does not belong to this document.");
            if (IsFamilyDocument || loadedFamily.IsInPlace)
                throw new Autodesk.Revit.Exceptions.ArgumentException("The family cannot be edited.");
            return loadedFamily.OpenFamilyDocument();
        }

        public bool Close(bool saveModified)
        {
            // The saveModified argument is ignored and nothing is written to a file, unlike Revit,
            // which saves the document's changes before closing when the argument is true.
            if (closed) return false;
            closed = true;
            AllOpen.Remove(this);
            app?.docs.Remove(this);
            return true;
        }

        public void Dispose() { }

        // ---- stand-in internals ----

        internal IEnumerable<Element> AllElements { get { return elements; } }

        internal IEnumerable<string> LinkedTitles()
        {
            foreach (RevitLinkInstance li in elements.OfType<RevitLinkInstance>())
            {
                Element t = GetElement(li.typeId);
                Parameter p = t?.get_Parameter(BuiltInParameter.SYMBOL_NAME_PARAM);
                if (p != null && p.AsString() != null) yield return p.AsString();
            }
        }

        internal int TakeId(int wanted)
        {
            if (wanted > 0 && !byId.ContainsKey(wanted)) { nextId = Math.Max(nextId, wanted + 1); return wanted; }
            return nextId++;
        }

        internal T AddElement<T>(T e, int wantedId = 0) where T : Element
        {
            e.Id = new ElementId(TakeId(wantedId));
            e.Document = this;
            elements.Add(e);
            byId[e.Id.IntegerValue] = e;
            Record(() => { elements.Remove(e); byId.Remove(e.Id.IntegerValue); });
            return e;
        }

        private void RemoveElement(Element e)
        {
            int index = elements.IndexOf(e);
            if (index < 0) return;
            elements.RemoveAt(index);
            byId.Remove(e.Id.IntegerValue);
            Record(() => { elements.Insert(Math.Min(index, elements.Count), e); byId[e.Id.IntegerValue] = e; });
        }

        internal int BeginUndoScope() { undoDepth++; return undoLog.Count; }

        internal void EndUndoScope(int mark, bool rollBack)
        {
            if (rollBack)
            {
                for (int i = undoLog.Count - 1; i >= mark; i--) undoLog[i]();
                if (mark < undoLog.Count) undoLog.RemoveRange(mark, undoLog.Count - mark);
            }
            undoDepth = Math.Max(0, undoDepth - 1);
            if (undoDepth == 0) undoLog.Clear();
        }

        /// <summary>Logs how to undo a change, while a transaction is open.</summary>
        internal void Record(Action undo)
        {
            if (undoDepth > 0) undoLog.Add(undo);
        }
    }

    public class DocumentSet : APIObject, IEnumerable
    {
        internal List<Document> list;
        internal DocumentSet(IEnumerable<Document> docs) { list = docs.ToList(); }
        public int Size { get { return list.Count; } }
        public IEnumerator GetEnumerator() { return list.GetEnumerator(); }
    }

    public class ElementSet : APIObject, IEnumerable
    {
        internal List<Element> list = new List<Element>();
        public ElementSet() { }
        public bool Insert(Element element)
        {
            if (element == null || Contains(element)) return false;
            list.Add(element);
            return true;
        }
        public bool Contains(Element element)
        {
            return element != null && list.Any(e => e == element || (e.Document == element.Document && e.Id == element.Id));
        }
        public IEnumerator GetEnumerator() { return list.GetEnumerator(); }
    }

    public class PhaseArray : APIObject, IEnumerable
    {
        internal List<object> list;
        internal PhaseArray(IEnumerable<object> items) { list = items.ToList(); }
        public IEnumerator GetEnumerator() { return list.GetEnumerator(); }
    }

    /// <summary>
    /// Collects a document's elements. Every narrowing call changes this collector and returns it.
    /// </summary>
    public class FilteredElementCollector : IEnumerable<Element>
    {
        private readonly Document doc;
        private List<Element> items;

        public FilteredElementCollector(Document document)
        {
            if (document == null) throw new Autodesk.Revit.Exceptions.ArgumentException("document is null.");
            doc = document;
            items = document.AllElements.ToList();
        }

        /// <summary>The elements shown in the view: those the view lists, or else all model and annotation elements, less those it hides.</summary>
        public FilteredElementCollector(Document document, ElementId viewId)
        {
            doc = document;
            View view = document.GetElement(viewId) as View;
            if (view == null) throw new Autodesk.Revit.Exceptions.ArgumentException("viewId is not a view.");
            IEnumerable<Element> shown = view.shownIds != null
                ? view.shownIds.Select(i => document.GetElement(new ElementId(i))).Where(e => e != null)
                : document.AllElements.Where(e => ShownInViews(e, view));
            items = shown.Where(e => !view.hiddenIds.Contains(e.Id.IntegerValue)).ToList();
        }

        public FilteredElementCollector(Document document, ICollection<ElementId> elementIds)
        {
            doc = document;
            if (elementIds == null || elementIds.Count == 0) throw new Autodesk.Revit.Exceptions.ArgumentException("The input elementIds is empty.");
            HashSet<int> set = new HashSet<int>(elementIds.Select(i => i.IntegerValue));
            items = document.AllElements.Where(e => set.Contains(e.Id.IntegerValue)).ToList();
        }

        private static bool ShownInViews(Element e, View view)
        {
            if (e is ElementType || e is View || e is Family || e is Phase || e is Material || e is ProjectInfo
                || e is SketchPlane || e is AreaVolumeSettings || e is Autodesk.Revit.DB.Analysis.EnergyDataSettings)
                return false;
            if (e is Level) return view.ViewType == ViewType.Elevation || view.ViewType == ViewType.Section;
            return true;
        }

        private FilteredElementCollector Keep(Func<Element, bool> test)
        {
            items = items.Where(test).ToList();
            return this;
        }

        public FilteredElementCollector OfClass(Type type) { return Keep(e => type.IsInstanceOfType(e)); }
        public FilteredElementCollector OfCategory(BuiltInCategory category) { return WherePasses(new ElementCategoryFilter(category)); }
        public FilteredElementCollector WherePasses(ElementFilter filter) { return Keep(filter.Passes); }
        public FilteredElementCollector WhereElementIsElementType() { return Keep(e => e is ElementType); }
        public FilteredElementCollector WhereElementIsNotElementType() { return Keep(e => !(e is ElementType)); }
        public FilteredElementCollector Excluding(ICollection<ElementId> idsToExclude) { return WherePasses(new ExclusionFilter(idsToExclude)); }

        public FilteredElementCollector UnionWith(FilteredElementCollector other)
        {
            HashSet<Element> set = new HashSet<Element>(items);
            set.UnionWith(other.items);
            items = doc.AllElements.Where(set.Contains).ToList();
            return this;
        }

        public FilteredElementCollector IntersectWith(FilteredElementCollector other)
        {
            HashSet<Element> set = new HashSet<Element>(other.items);
            return Keep(set.Contains);
        }

        /// <summary>
        /// This stub returns or enumerates every collected element even when no filter has been
        /// applied, unlike Revit, which throws if a collector is read before at least one filter is
        /// applied.
        /// </summary>
        public ICollection<ElementId> ToElementIds() { return items.Select(e => e.Id).ToList(); }
        public IEnumerator<Element> GetEnumerator() { return items.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return items.GetEnumerator(); }
    }

    public abstract class ElementFilter : IDisposable
    {
        internal abstract bool Passes(Element e);
        public void Dispose() { }
    }

    public abstract class ElementQuickFilter : ElementFilter { }
    public abstract class ElementSlowFilter : ElementFilter { }

    public class ElementCategoryFilter : ElementQuickFilter
    {
        private readonly int categoryId;
        public ElementCategoryFilter(BuiltInCategory category) { categoryId = (int)category; }
        public ElementCategoryFilter(ElementId categoryId) { this.categoryId = categoryId.IntegerValue; }
        internal override bool Passes(Element e) { return e.Category != null && e.Category.Id.IntegerValue == categoryId; }
    }

    public class ElementClassFilter : ElementQuickFilter
    {
        private readonly Type type;
        public ElementClassFilter(Type type) { this.type = type; }
        internal override bool Passes(Element e) { return type.IsInstanceOfType(e); }
    }

    public class ExclusionFilter : ElementQuickFilter
    {
        private readonly HashSet<int> ids;
        public ExclusionFilter(ICollection<ElementId> idsToExclude) { ids = new HashSet<int>(idsToExclude.Select(i => i.IntegerValue)); }
        internal override bool Passes(Element e) { return !ids.Contains(e.Id.IntegerValue); }
    }

    public class CurveElementFilter : ElementQuickFilter
    {
        private readonly CurveElementType type;
        public CurveElementFilter(CurveElementType curveElementType) { type = curveElementType; }
        internal override bool Passes(Element e)
        {
            CurveElement c = e as CurveElement;
            return c != null && c.curveType == type;
        }
    }

    public class AreaFilter : ElementSlowFilter
    {
        internal override bool Passes(Element e) { return e is Area; }
    }

    public class AreaTagFilter : ElementSlowFilter
    {
        internal override bool Passes(Element e) { return e is AreaTag; }
    }
}

namespace Autodesk.Revit.DB.Architecture
{
    public class RoomFilter : ElementSlowFilter
    {
        internal override bool Passes(Element e) { return e is Room; }
    }

    public class RoomTagFilter : ElementSlowFilter
    {
        internal override bool Passes(Element e) { return e is RoomTag; }
    }
}

namespace Autodesk.Revit.DB.Mechanical
{
    public class SpaceFilter : ElementSlowFilter
    {
        internal override bool Passes(Element e) { return e is Space; }
    }

    public class SpaceTagFilter : ElementSlowFilter
    {
        internal override bool Passes(Element e) { return e is SpaceTag; }
    }
}
