/*
 * Defines the abstract base for standards checks, combining bindable settings with saving and
 * loading as XML and with filter preparation. Setting Name, Category, Enabled, ReportOnly,
 * AllowCorrection or Notes raises PropertyChanged with that property's name, while the other
 * setters raise nothing. Callers pass the model to Prepare before Run so the element and family
 * filters are filled, and InvalidateFilters makes the next Prepare fill them again. ToXml writes
 * the simple settings as child elements, then a Conditions element with the serialized
 * Conditioner, then the filters, and FromXml reads the same paths back. The default category and
 * the kind name come from the CheckAttribute on the concrete type, with resource lookups that fall
 * back to the attribute's defaults.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml;
using BIMStandardsManager.Helpers;
using BIMStandardsManager.Resources;

namespace BIMStandardsManager
{
    /// <summary>
    /// Base of every standards check. A check is created with its name, holds its settings, its
    /// filter, its messages and its conditions, runs on a model into a CheckResult, and writes
    /// itself into its own element of a check file (ToXml/FromXml); subclasses append their Details.
    /// </summary>
    public abstract class Check : INotifyPropertyChanged
    {
        /// <summary>
        /// The values are powers of two so that modes can combine; for example, Interactive | Batch
        /// is 3 and None is 0.
        /// </summary>
        [Flags]
        public enum CheckRunMode
        {
            None = 0,
            Interactive = 1,
            Batch = 2,
            Event = 4
        }

        /// <summary>
        /// Saved by member name in ToXml and read back with Enum.Parse in FromXml, so a name that
        /// no longer exists makes loading throw.
        /// </summary>
        public enum EmbeddedFamilyMode
        {
            Both,
            FamilyOnly,
            ProjectOnly
        }

        /// <summary>
        /// Stays null unless a subclass sets it; Prepare, InvalidateFilters, ToXml and FromXml each
        /// check for null, so a check without an element filter skips filling, saving and loading
        /// one.
        /// </summary>
        protected Filter _filter;
        /// <summary>
        /// Created lazily by the FamilyFilter property; Prepare, InvalidateFilters and ToXml touch
        /// it only once it exists, while FromXml goes through the property and so creates it when
        /// the file holds a FamilyFilter/Filter node.
        /// </summary>
        protected Filter _familyFilter;
        protected Type _detailWindowControl = typeof(Windows.CheckDetailControls.NoDetailsAvailable);
        protected Type _resultsType = typeof(CheckResult);
        protected string _outputMessagePass = string.Empty;
        protected string _outputMessageFail = string.Empty;
        protected bool _correctable;
        protected List<Type> _correctionImpactedTypes = new List<Type>();

        private string _name;
        private string _category = string.Empty;
        /// <summary>
        /// Every new check gets a fresh GUID string; FromXml replaces it with the saved ID when
        /// there is one, so a reloaded check keeps its identity.
        /// </summary>
        private string _id = Guid.NewGuid().ToString();
        private string _notes = string.Empty;
        private bool _enabled = true;
        private bool _reportOnly;
        private bool _allowCorrection;
        /// <summary>
        /// Fixed by the constructor and not written to or read from XML.
        /// </summary>
        private readonly bool _isACondition;
        /// <summary>
        /// FromXml replaces this whole object when the file holds a Conditioner.
        /// </summary>
        private Conditioner _conditioner = new Conditioner();

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The attribute is read from the concrete subclass type, so a subclass without a
        /// CheckAttribute starts with an empty category; SupportsProjects starts true while the
        /// other two support flags start false.
        /// </summary>
        protected Check(string name, bool isCondition)
        {
            _name = name;
            _isACondition = isCondition;
            CheckAttribute attr = getCheckAttribute();
            if (attr != null)
                _category = displayOr(CheckAttributeHelper.GetResourceCategoryName(attr.DefaultCategory), attr.DefaultCategory);
            SupportsProjects = true;
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; notify("Name"); }
        }

        public string Category
        {
            get { return _category; }
            set { _category = value; notify("Category"); }
        }

        public string CategoryDisplay
        {
            // The stored category is looked up as a resource key; when the lookup gives null or
            // empty text, the stored text is shown unchanged.
            get { return displayOr(CheckAttributeHelper.GetResourceCategoryName(_category), _category); }
        }

        public string NameDisplay
        {
            get { return _name; }
        }

        public string EnabledDisplay
        {
            get { return FilterHelper.DisplayNameFor(_enabled); }
        }

        /// <summary>
        /// The kind of check: the display name of its CheckAttribute.
        /// </summary>
        public virtual string DisplayName
        {
            get
            {
                // The attribute is read again on every call; a subclass without one shows its
                // class name.
                CheckAttribute attr = getCheckAttribute();
                if (attr == null)
                    return GetType().Name;
                return displayOr(CheckAttributeHelper.GetResourceCheckName(attr.DefaultName), attr.DefaultName);
            }
        }

        public string ID
        {
            get { return _id; }
            // Unlike Name or Notes, setting ID raises no PropertyChanged, and the same holds for
            // Correctable and both output messages.
            set { _id = value; }
        }

        public bool Enabled
        {
            get { return _enabled; }
            set { _enabled = value; notify("Enabled"); }
        }

        public bool ReportOnly
        {
            get { return _reportOnly; }
            set { _reportOnly = value; notify("ReportOnly"); }
        }

        public bool AllowCorrection
        {
            get { return _allowCorrection; }
            set { _allowCorrection = value; notify("AllowCorrection"); }
        }

        public bool Correctable
        {
            get { return _correctable; }
            set { _correctable = value; }
        }

        public string Notes
        {
            get { return _notes; }
            set { _notes = value; notify("Notes"); }
        }

        public string OutputMessagePassed
        {
            get { return _outputMessagePass; }
            set { _outputMessagePass = value; }
        }

        public string OutputMessageFailed
        {
            get { return _outputMessageFail; }
            set { _outputMessageFail = value; }
        }

        /// <summary>
        /// Of these four, only EmbedFamilyMode is written to the check file; the Supports flags
        /// keep whatever the constructor or later code sets.
        /// </summary>
        public bool SupportsProjects { get; set; }
        public bool SupportsFamilyDocuments { get; set; }
        public bool SupportsEmbeddedFamilies { get; set; }
        public EmbeddedFamilyMode EmbedFamilyMode { get; set; }

        public Filter Filter
        {
            get { return _filter; }
        }

        /// <summary>
        /// The families whose documents an embedded-family run opens; all families unless set.
        /// </summary>
        public Filter FamilyFilter
        {
            get
            {
                // A new FamilyElementFilter has no expressions, so when it is filled it keeps
                // every family in the document.
                if (_familyFilter == null)
                    _familyFilter = new FamilyElementFilter();
                return _familyFilter;
            }
        }

        public Type DetailControl
        {
            get { return _detailWindowControl; }
        }

        public Type ResultsType
        {
            get { return _resultsType; }
        }

        public Conditioner Conditioner
        {
            get { return _conditioner; }
            set { _conditioner = value; }
        }

        public bool IsACondition
        {
            get { return _isACondition; }
        }

        public List<Type> CorrectionImpactedTypes
        {
            get { return _correctionImpactedTypes; }
        }

        /// <summary>
        /// Fills the filters on the model before Run, unless they are already filled for it.
        /// </summary>
        public void Prepare(RevitDocument model)
        {
            // A filter that is already ready is not filled again, so calling Prepare twice on the
            // same model costs one fill.
            if (_filter != null && !_filter.IsReady)
                _filter.Fill(model);
            if (_familyFilter != null && !_familyFilter.IsReady)
                _familyFilter.Fill(model);
        }

        /// <summary>
        /// Marks the filters the check has out of date, so that Prepare fills them again.
        /// </summary>
        internal void InvalidateFilters()
        {
            if (_filter != null)
                _filter.Invalidate();
            if (_familyFilter != null)
                _familyFilter.Invalidate();
        }

        /// <summary>
        /// Receives a result built for this check, normally after Prepare has filled the filters.
        /// </summary>
        public abstract void Run(CheckResult result);

        public virtual void Correct(CheckResult res)
        {
        }

        public virtual void ParseReport(CheckResult result, ref string report)
        {
        }

        public virtual void BuildItemTree(CheckResult result, TreeNode node)
        {
        }

        public virtual List<ReportVariable> GetReportVariables()
        {
            // Every check offers these three placeholders; overrides can add their own entries to
            // this list.
            List<ReportVariable> variables = new List<ReportVariable>();
            variables.Add(new ReportVariable(ReportVariable.VariableTypeEnum.Value, CheckResources.String_CheckName, "%CheckName%"));
            variables.Add(new ReportVariable(ReportVariable.VariableTypeEnum.Value, CheckResources.String_CheckResult, "%CheckResult%"));
            variables.Add(new ReportVariable(ReportVariable.VariableTypeEnum.Value, CheckResources.String_FilterSize, "%FilterSize%"));
            return variables;
        }

        /// <summary>
        /// Writes the base settings and the filters into the check's own element.
        /// </summary>
        public virtual void ToXml(XmlElement parent)
        {
            XmlDocument doc = parent.OwnerDocument;
            addXmlValue(parent, "Name", _name);
            addXmlValue(parent, "Category", _category);
            addXmlValue(parent, "ID", _id);
            // Booleans are written as "True" or "False", the same text as bool.TrueString and
            // bool.FalseString, which FromXml compares against.
            addXmlValue(parent, "Enabled", _enabled.ToString());
            addXmlValue(parent, "ReportOnly", _reportOnly.ToString());
            addXmlValue(parent, "AllowCorrection", _allowCorrection.ToString());
            addXmlValue(parent, "Notes", _notes);
            addXmlValue(parent, "OutputMessagePassed", _outputMessagePass);
            addXmlValue(parent, "OutputMessageFailed", _outputMessageFail);
            addXmlValue(parent, "EmbedFamilyMode", EmbedFamilyMode.ToString());
            // The Conditions element is always written, even when the Conditioner has nothing in
            // it.
            XmlElement cond = doc.CreateElement("Conditions");
            parent.AppendChild(cond);
            XmlHelper.Serialize2XmlElement(_conditioner, cond);
            // The element filter writes its own Filter element directly under the check element,
            // matching "./Filter" in FromXml; the family filter goes one level down inside
            // FamilyFilter, so the two Filter elements do not clash.
            if (_filter != null)
                _filter.ToXML(doc, parent);
            if (_familyFilter != null)
            {
                XmlElement fam = doc.CreateElement("FamilyFilter");
                parent.AppendChild(fam);
                _familyFilter.ToXML(doc, fam);
            }
        }

        /// <summary>
        /// Reads what ToXml wrote into the filters the constructor made.
        /// </summary>
        public virtual void FromXml(XmlNode checkNode)
        {
            // The ?? operator keeps the current values when an element is absent.
            _name = getXmlValue(checkNode, "./Name") ?? _name;
            _category = getXmlValue(checkNode, "./Category") ?? _category;
            _id = getXmlValue(checkNode, "./ID") ?? _id;
            // Only an explicit "False" disables the check, so a missing element leaves it enabled;
            // the next two need exactly "True", so lowercase "true" reads as false.
            _enabled = getXmlValue(checkNode, "./Enabled") != bool.FalseString;
            _reportOnly = getXmlValue(checkNode, "./ReportOnly") == bool.TrueString;
            _allowCorrection = getXmlValue(checkNode, "./AllowCorrection") == bool.TrueString;
            // Unlike the surrounding fields, Notes is reset to empty when the element is absent.
            _notes = getXmlValue(checkNode, "./Notes") ?? string.Empty;
            _outputMessagePass = getXmlValue(checkNode, "./OutputMessagePassed") ?? _outputMessagePass;
            _outputMessageFail = getXmlValue(checkNode, "./OutputMessageFailed") ?? _outputMessageFail;
            string mode = getXmlValue(checkNode, "./EmbedFamilyMode");
            if (mode != null)
                EmbedFamilyMode = (EmbeddedFamilyMode)Enum.Parse(typeof(EmbeddedFamilyMode), mode);
            XmlNode cond = checkNode.SelectSingleNode("./Conditions");
            // The Conditioner is replaced only when Conditions holds a Conditioner child;
            // otherwise the current one stays.
            if (cond != null && cond.SelectSingleNode("./Conditioner") != null)
                _conditioner = XmlHelper.ReadFromXmlNode<Conditioner>(cond, "./Conditioner");
            XmlNode filterNode = checkNode.SelectSingleNode("./Filter");
            // When the check has no element filter, a saved Filter node is ignored.
            if (_filter != null && filterNode != null)
                _filter.FromXML(checkNode.OwnerDocument, filterNode);
            XmlNode famNode = checkNode.SelectSingleNode("./FamilyFilter/Filter");
            // Reading through the property creates a default family filter before loading the
            // saved expressions into it.
            if (famNode != null)
                FamilyFilter.FromXML(checkNode.OwnerDocument, famNode);
        }

        /// <summary>
        /// The inner text of the node at xpath, or null when there is none.
        /// </summary>
        protected static string getXmlValue(XmlNode parent, string xpath)
        {
            XmlNode node = parent.SelectSingleNode(xpath);
            // When the xpath matches several nodes, only the first one is read.
            return node == null ? null : node.InnerText;
        }

        protected static void addXmlValue(XmlElement parent, string name, string value)
        {
            XmlElement elem = parent.OwnerDocument.CreateElement(name);
            parent.AppendChild(elem);
            elem.InnerText = value;
        }

        private CheckAttribute getCheckAttribute()
        {
            // Passing true also finds an attribute declared on a base class; when there are
            // several, the first is used.
            CheckAttribute[] attrs = (CheckAttribute[])GetType().GetCustomAttributes(typeof(CheckAttribute), true);
            return attrs.Length > 0 ? attrs[0] : null;
        }

        private static string displayOr(string display, string fallback)
        {
            return string.IsNullOrEmpty(display) ? fallback : display;
        }

        private void notify(string property)
        {
            // The event is raised only when a handler is attached.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(property));
        }
    }
}
