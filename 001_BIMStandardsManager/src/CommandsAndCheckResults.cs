/*
 * Defines result holders that pass a Check definition and a RevitDocument to the CheckResult base
 * constructor and add one list of offending items, with a different item type in each class. Each
 * class keeps its list in a private field behind a read-write property. No constructor assigns
 * that field, so the property is null until code running the check sets it. A null value therefore
 * means no list has been assigned, which is not the same as an empty result. Most classes expose
 * BadElements, while the last two expose BadViews instead.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Visual;
using Autodesk.Revit.UI;
using System.Security.Permissions;

namespace BIMStandardsManager
{
    #region Checks
    /// <summary>
    /// Public, unlike the other result classes here, which have default internal access and are
    /// visible only inside this assembly.
    /// </summary>
    public class GroupContentsResult : CheckResult
    {
        private List<GCresult> _badElements;
        /// <summary>
        /// Does no work of its own: the definition and document go straight to the CheckResult
        /// base, so any handling of them happens there.
        /// </summary>
        public GroupContentsResult(Check defintion, RevitDocument document)
            : base(defintion, document)
        { }

        /// <summary>
        /// The setter replaces the whole list reference, so a caller holding the earlier list keeps
        /// seeing its old contents.
        /// </summary>
        public List<GCresult> BadElements
        {
            get { return _badElements; }
            set { _badElements = value; }
        }
    }
    #endregion

    #region Checks
    class RestrictedTextResult : CheckResult
    {
        private List<RTCresult> _badElements;
        public RestrictedTextResult(Check defintion, RevitDocument document)
            : base(defintion, document)
        { }

        public List<RTCresult> BadElements
        {
            get { return _badElements; }
            set { _badElements = value; }
        }
    }
    #endregion

    #region Checks
    class ElementParameterCaseResult : CheckResult
    {
        private List<EPCresult> _badElements;
        public ElementParameterCaseResult(Check defintion, RevitDocument document)
            : base(defintion, document)
        { }

        public List<EPCresult> BadElements
        {
            get { return _badElements; }
            set { _badElements = value; }
        }
    }
    #endregion

    #region Checks
    class RoomHeightLevelResult : CheckResult
    {
        private List<RoomHeightResultStruct> _badElements;
        public RoomHeightLevelResult(Check defintion, RevitDocument document)
            : base(defintion, document)
        { }

        public List<RoomHeightResultStruct> BadElements
        {
            get { return _badElements; }
            set { _badElements = value; }
        }
    }
    #endregion

    #region Checks
    class RoomEnclosingRoomResult : CheckResult
    {
        private List<RoomEncloseResultStruct> _badElements;
        public RoomEnclosingRoomResult(Check defintion, RevitDocument document)
            : base(defintion, document)
        { }

        public List<RoomEncloseResultStruct> BadElements
        {
            get { return _badElements; }
            set { _badElements = value; }
        }
    }
    #endregion

    #region Checks
    class GlassCheckResult : CheckResult
    {
        private List<GlassCheckResultStruct> _badElements;
        public GlassCheckResult(Check defintion, RevitDocument document)
            : base(defintion, document)
        { }

        public List<GlassCheckResultStruct> BadElements
        {
            get { return _badElements; }
            set { _badElements = value; }
        }
    }
    #endregion

    #region Checks
    class ElementParameterResult : CheckResult
    {
        private List<EPRresult> _badElements;
        public ElementParameterResult(Check defintion, RevitDocument document)
            : base(defintion, document)
        { }

        public List<EPRresult> BadElements
        {
            get { return _badElements; }
            set { _badElements = value; }
        }
    }
    #endregion

    #region Checks
    /// <summary>
    /// Stores Revit Element objects themselves rather than a check-specific record, so no detail
    /// beyond the element travels with each entry.
    /// </summary>
    class GenericElementResults : CheckResult
    {
        private List<Element> _badElements;
        public GenericElementResults(Check defintion, RevitDocument document)
            : base(defintion, document)
        { }

        public List<Element> BadElements
        {
            get { return _badElements; }
            set { _badElements = value; }
        }
    }
    #endregion

    /// <summary>
    /// Sits outside any region block, unlike its neighbours, but has the same shape: a constructor
    /// that only forwards to the base, plus one list property.
    /// </summary>
    class PlanCircuitResults : CheckResult
    {
        private List<PlanCircuitObject> _badElements;
        public PlanCircuitResults(Check defintion, RevitDocument document)
            : base(defintion, document)
        { }

        public List<PlanCircuitObject> BadElements
        {
            get { return _badElements; }
            set { _badElements = value; }
        }
    }

    #region Checks
    class RoomBoundaryCheckResult : CheckResult
    {
        private List<RoomBoundaryresult> _badElements;
        public RoomBoundaryCheckResult(Check defintion, RevitDocument document)
            : base(defintion, document)
        { }

        public List<RoomBoundaryresult> BadElements
        {
            get { return _badElements; }
            set { _badElements = value; }
        }
    }
    #endregion

    #region Checks
    class ViewElementResult : CheckResult
    {
        /// <summary>
        /// Uses the full Autodesk.Revit.DB.View name because System.Windows.Forms, also imported,
        /// declares its own View type, and the bare name would be ambiguous.
        /// </summary>
        private List<Autodesk.Revit.DB.View> _badViews;
        public ViewElementResult(Check defintion, RevitDocument document)
            : base(defintion, document)
        { }

        public List<Autodesk.Revit.DB.View> BadViews
        {
            get { return _badViews; }
            set { _badViews = value; }
        }
    }
    #endregion

    #region Checks
    /// <summary>
    /// Works like ViewElementResult in that both expose BadViews, but this one holds VWHEresult
    /// records instead of View objects.
    /// </summary>
    class ViewsWithHiddenElementsResult : CheckResult
    {
        private List<VWHEresult> _badViews;
        public ViewsWithHiddenElementsResult(Check defintion, RevitDocument document)
            : base(defintion, document)
        { }

        public List<VWHEresult> BadViews
        {
            get { return _badViews; }
            set { _badViews = value; }
        }
    }
    #endregion
}
