/*
 * Scans text notes for restricted strings and can rewrite the notes that hold them. Each
 * RestrictedTextConfig describes one string, given as plain text or as a regular expression. Run
 * collects notes through a RevitElementFilter limited to the TextNote subtype and upper-cases the
 * plain text of case-insensitive configs. checkText then records one RTCresult for each note and
 * matching config, and Run stores these in a RestrictedTextResult. ParseReport, BuildItemTree and
 * Correct all read that stored list, so Run must come first. Correct applies each replacing
 * config's regex inside a single Revit transaction. The configs are saved as Config elements under
 * a Details node and rebuilt by RestrictedTextConfig.FromXML.
 */
using System;
using System.Xml;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using Autodesk.Revit.DB;
using BIMStandardsManager.Resources;
using BIMStandardsManager.Windows.CheckDetailControls;

namespace BIMStandardsManager.Checks
{
    /// <summary>
    /// A check to look for a set of restricted texts in a model
    /// and possibly fix them automatically
    /// </summary>
    [CheckAttribute("Restricted Text", "Standards")]
    class RestrictedText : Check
    {
        /// <summary>
        /// List of restricted texts to look for
        /// </summary>
        private List<RestrictedTextConfig> _configs;
        /// <summary>
        /// List of restricted texts to look for
        /// </summary>
        public List<RestrictedTextConfig> Configurations
        {
            get { return _configs; }
            set { _configs = value; }
        }

        #region Constructor
        /// <summary>
        /// Constructor for check
        /// </summary>
        /// <param name="name">Check Name</param>
        /// <param name="isCondition">Check as Condition</param>
        public RestrictedText(String name, Boolean isCondition) :
            base(name, isCondition)
        {
            // The filter is limited to the TextNote subtype. checkText still tests each element
            // with as TextNote and skips anything else.
            this._filter = new RevitElementFilter();
            RevitElementFilter ref1 = this._filter as RevitElementFilter;
            ref1.SetSubTypes(new string[] { "TextNote" });
            // %FilterSize% is not one of the tokens this class replaces. %FoundTexts% appears only
            // in the fail message, so a passing report carries no table.
            this._outputMessageFail = String.Format("<B>%CheckName%: %CheckResult%</B><BR/><BR/><P>{0} %NumFound% {1} %FilterSize% {2} </P>%FoundTexts%",
            BIMStandardsManager.Resources.CheckResources.String_ThereWere,
            BIMStandardsManager.Resources.CheckResources.String_CasesOfRestrictedTextFoundIn,
            BIMStandardsManager.Resources.CheckResources.String_TextNotesPleaseReview);
            this._outputMessagePass = String.Format("<B>%CheckName%: %CheckResult%</B><BR/><BR/><P>{0} %FilterSize% {1}</P>",
            BIMStandardsManager.Resources.CheckResources.String_ThereWereNoCasesOfRestrictedTextInNotes,
            BIMStandardsManager.Resources.CheckResources.String_NotesExamined);

            this._detailWindowControl = typeof(RestrictedTextDetails);
            this._resultsType = typeof(RestrictedTextResult);

            // Marks this check as one whose Correct can change the model, unlike the checks that
            // throw from Correct.
            this._correctable = true; 

            // A new check has no configs, so Run on it finds nothing and passes.
            this._configs = new List<RestrictedTextConfig>();
        }
        #endregion

        #region Check Methods

        /// <summary>
        /// Run checks against the model
        /// </summary>
        /// <param name="result">Results class for check ouput</param>
        public override void Run(CheckResult result)
        {
            List<RTCresult> badElements = new List<RTCresult>();
            RevitElementFilter ref1 = this._filter as RevitElementFilter;
            List<Element> elements = ref1.GetElements();
            if (elements != null)
            {
                // Case-insensitive plain matching upper-cases both sides: the config text here, in
                // place, and each note in checkText. Because the config itself changes, ToXml
                // later saves the upper-case form; running again does no further harm. This runs
                // for every case-insensitive config, Regex ones included, so their PlainText must
                // not be null.
                if (_configs != null)
                {
                    foreach(RestrictedTextConfig config in _configs)
                    {
                        if (!config.CaseSensitive)
                        {
                            config.PlainText = config.PlainText.ToUpper();
                        }
                    }
                }
                checkText(elements, badElements);
            }
            // Status depends only on whether any note matched. If the filter returns null,
            // badElements stays empty and the check passes.
            if (badElements.Count == 0)
            {
                result.Status  = CheckResult.StatusEnum.Passed;
            }
            else
            {
                result.Status = CheckResult.StatusEnum.Failed;
            }
            RestrictedTextResult ptr = result as RestrictedTextResult;
            // The result must be a RestrictedTextResult, because ParseReport, BuildItemTree and
            // Correct all read this list from it.
            ptr.BadElements = badElements;
        }

        /// <summary>
        /// Get report variables
        /// </summary>
        /// <returns>List of report variables</returns>
        public override List<ReportVariable> GetReportVariables()
        {
            List<ReportVariable> ret = base.GetReportVariables();
            // The two tokens added here must match the strings ParseReport replaces.
            ret.Add(new ReportVariable(ReportVariable.VariableTypeEnum.Value, CheckResources.String_NumberOfRestrictedTextsFound, "%NumFound%"));
            ret.Add(new ReportVariable(ReportVariable.VariableTypeEnum.Table, CheckResources.String_TableOfFoundTexts, "%FoundTexts%"));
            return ret;
        }

        /// <summary>
        /// Fill in the values to be reported
        /// </summary>
        /// <param name="result">Check results</param>
        /// <param name="report">Report</param>
        public override void ParseReport(CheckResult result, ref string report)
        {
            RestrictedTextResult rtr = result as RestrictedTextResult;

            if (report.Contains("%NumFound%"))
            {
                // Run always stores a list, so the count is read without a null check; it counts
                // matches, not distinct notes.
                report = report.Replace("%NumFound%", rtr.BadElements.Count.ToString());
            }
            if (report.Contains("%FoundTexts%"))
            {
                report = report.Replace("%FoundTexts%", buildTextTable(rtr));
            }
        }

        /// <summary>
        /// Create results tree view
        /// </summary>
        /// <param name="result">Check results</param>
        /// <param name="node">Parent Node to add to</param>
        public override void BuildItemTree(CheckResult result, TreeNode node)
        {
            RestrictedTextResult ptr = result as RestrictedTextResult;
            if ((ptr != null) && (ptr.BadElements != null))
            {
                // One node is added per note-and-config match, so a note that matches two configs
                // appears twice. The tag carries the integer element id stored in the result.
                foreach (RTCresult temp in ptr.BadElements)
                {
                    TreeNode tn = new TreeNode();

                    tn.Text = String.Format("{0}({1}): {2}", temp.TypeName, temp.Id, temp.Problem);
                    tn.Tag = temp.Id;

                    node.Nodes.Add(tn);
                }
            }
        }

        /// <summary>
        /// Automatically fix issues, if possible
        /// </summary>
        /// <param name="res">Check Results</param>
        public override void Correct(CheckResult res)
        {
            // The whole correction is one transaction named after the check. Any exception rolls
            // back every note already edited. The exception is not passed on, so the caller gets
            // no sign that nothing changed.
            Document cDoc = res.Document.GetRevitDoc();
            RestrictedTextResult ptr = res as RestrictedTextResult;
            Transaction corrTrans = new Transaction(cDoc, this.Name);
            try
            {
                corrTrans.Start();
                foreach (RTCresult temp in ptr.BadElements)
                {
                    // Only configs marked for replacement change the note.
                    if (!temp.config.Replace)
                        continue;
                    // Results hold only the integer id, so the element is fetched again. A note
                    // deleted since Run gives null and is skipped.
                    ElementId elId = new ElementId(temp.Id);
                    Element el = cDoc.GetElement(elId);
                    if (el != null)
                    {
                        TextNote note = el as TextNote;
                        if (note != null)
                        {
                            String oldText = note.Text;

                            // RegexText is used whatever the ConfigType, so plain configs also
                            // rewrite through the regex built by FromXML. Regex.Replace changes
                            // every match in the note: pattern ab with replacement X turns "ab ab"
                            // into "X X". A note with several replacing results is rewritten once
                            // per result, each time from its current text.
                            String newText = temp.config.RegexText.Replace(oldText, temp.config.Replacement);

                            note.Text = newText;

                        }
                    }
                }

                corrTrans.Commit();
                // Invalidate is reached only after a successful commit, never after a rollback.
                this._filter.Invalidate();
            }
            catch
            {
                corrTrans.RollBack();
            }
        }
        #endregion

        #region Xml Methods

        /// <summary>
        /// Save check Configuration
        /// </summary>
        /// <param name="parent">Parent Node</param>
        public override void ToXml(XmlElement parent)
        {
            base.ToXml(parent);
            // Writes one Config element per config inside Details, after the base class content;
            // FromXml reads Details/Config back in the same order.
            XmlElement settings = parent.OwnerDocument.CreateElement("Details");
            parent.AppendChild(settings);
            if (this._configs != null)
            {
                foreach (RestrictedTextConfig rec in this._configs)
                {
                    XmlElement confElement = rec.ToXML(parent.OwnerDocument);
                    settings.AppendChild(confElement);
                }
            }
        }

        /// <summary>
        /// Load Check Configuration
        /// </summary>
        /// <param name="checkNode">Check Node</param>
        public override void FromXml(XmlNode checkNode)
        {
            base.FromXml(checkNode);
            XmlNode settings = checkNode.SelectSingleNode("./Details");
            // The list is replaced, not appended to, so loading discards any earlier configs.
            // FromXml expects the Details node that ToXml always writes.
            this._configs = new List<RestrictedTextConfig>();
            XmlNodeList rec = settings.SelectNodes("./Config");
            if (rec != null)
            {
                foreach (XmlNode configNode in rec)
                {
                    RestrictedTextConfig config = new RestrictedTextConfig();
                    config.FromXML(configNode);
                    this._configs.Add(config);
                }
            }
        }


        #endregion

        #region Private methods 
        /// <summary>
        /// Look through a set of elements and compare their text to the 
        /// target words given.  Add undesireable texts to the bad list
        /// </summary>
        /// <param name="elementsToCheck">Revit objects to enumerate</param>
        /// <param name="badElements">List to fill with bad results.</param>
        private void checkText(List<Element> elementsToCheck, List<RTCresult> badElements)
        {
            foreach (Element el in elementsToCheck)
            {
                TextNote note = el as TextNote;
                if (note != null)
                {
                    // Every config is tested against every note, so one note can give several
                    // results.
                    foreach (RestrictedTextConfig conf in _configs)
                    {
                        Boolean problem = false;
                        String match = String.Empty;
                        String noteText = note.Text;
                        switch (conf.ConfigType)
                        {
                            case RestrictedTextConfig.ConfigTypeEnum.Plain:
                                if (conf.CaseSensitive)
                                {
                                    // Case-sensitive configs use an ordinal Contains on the note
                                    // as written.
                                    problem = noteText.Contains(conf.PlainText);
                                }
                                else
                                {
                                    // For example, a case-insensitive config "abc" was turned into
                                    // "ABC" by Run. The note "See Abc" becomes "SEE ABC" and
                                    // matches, and the recorded match is "ABC", not the note's own
                                    // spelling.
                                    problem = noteText.ToUpper().Contains(conf.PlainText);
                                }
                                if (problem)
                                {
                                    match = conf.PlainText;
                                }
                                break;
                            case RestrictedTextConfig.ConfigTypeEnum.Regex:
                                // IsMatch and then Match run the regex twice. Only the first match
                                // is recorded, even when the note holds several.
                                problem = conf.RegexText.IsMatch(noteText);
                                if (problem)
                                {
                                    Match mat = conf.RegexText.Match(noteText);
                                    match = mat.Value;
                                }
                                break;
                        }
                        if (problem)
                        {
                            // Each result keeps a copy of the note's id, text and X/Y location,
                            // plus the config that matched, which Correct later needs to decide
                            // whether to replace and with what. TypeName comes from the element's
                            // runtime class.
                            RTCresult temp = new RTCresult();
                            temp.Id = note.Id.IntegerValue;
                            temp.Text = noteText;
                            temp.X = note.Coord.X;
                            temp.Y = note.Coord.Y;
                            temp.Match = match;
                            temp.Problem = String.Format("'{0}' {1}", match, CheckResources.String_WasFoundInText);
                            temp.config = conf;
                            temp.TypeName = el.GetType().Name;
                            badElements.Add(temp);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Build HTML table of texts found to be non-compliant
        /// </summary>
        /// <param name="rtr">Results to add</param>
        /// <returns>HTML string to put into the report</returns>
        private static String buildTextTable(RestrictedTextResult rtr)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("<TABLE border='1'>");
            // Five columns: type, id, location, text and problem, matching the row cells below.
            sb.Append(String.Format("<TR><TH>{0}</TH><TH>{1}</TH><TH>{2}</TH><TH>{3}</TH><TH>{4}</TH></TR>",
                CommonResources.String_Type, CommonResources.String_ID, CommonResources.String_Location, CommonResources.String_Text, CommonResources.String_Problem));
            if (rtr.BadElements != null)
            {
                foreach (RTCresult temp in rtr.BadElements)
                {
                    // Coordinates are shown with one decimal place, so X 12.345 and Y 6.7 render
                    // as (12.3,6.7). The note text is inserted as is, without HTML encoding.
                    sb.AppendFormat("<TR><TD>{0}</TD><TD>{1}</TD><TD>({2:0.0},{3:0.0})</TD><TD>{4}</TD><TD>{5}</TD></TR>",
                        temp.TypeName, temp.Id, temp.X, temp.Y, temp.Text, temp.Problem);
                }
            }
            sb.Append("</TABLE>");
            return sb.ToString();
        }
        #endregion
    }

    /// <summary>
    /// Settings class for restricted texts
    /// </summary>
    public class RestrictedTextConfig
    {
        /// <summary>
        /// Configuration types
        /// </summary>
        public enum ConfigTypeEnum
        {
            /// <summary>
            /// Plain Text
            /// </summary>
            Plain,
            /// <summary>
            /// Regular Expression
            /// </summary>
            Regex
        }

        /// <summary>
        /// Config type
        /// </summary>
        private RestrictedTextConfig.ConfigTypeEnum _configType;
        /// <summary>
        /// Config type
        /// </summary>
        public RestrictedTextConfig.ConfigTypeEnum ConfigType
        {
            get { return _configType; }
            set { _configType = value; }
        }

        /// <summary>
        /// The plain text string
        /// </summary>
        private String _plainText;
        /// <summary>
        /// The plain text string
        /// </summary>
        public String PlainText
        {
            // For case-insensitive configs, Run overwrites this with its upper-case form.
            get { return _plainText; }
            set { _plainText = value; }
        }

        /// <summary>
        /// Regular Expression
        /// </summary>
        private Regex _regexText;
        /// <summary>
        /// Regular Expression
        /// </summary>
        public Regex RegexText
        {
            // Used for Regex matching in checkText and for every replacement in Correct. FromXML
            // compiles it with IgnoreCase when CaseSensitive is false.
            get { return _regexText; }
            set { _regexText = value; }
        }

        /// <summary>
        /// Case Sensitive
        /// </summary>
        private Boolean _caseSensitive;
        /// <summary>
        /// Case Sensitive
        /// </summary>
        public Boolean CaseSensitive
        {
            get { return _caseSensitive; }
            set { _caseSensitive = value; }
        }

        /// <summary>
        /// Whether the restricted text needs to be replaced
        /// </summary>
        private Boolean _replace;
        /// <summary>
        /// Whether the restricted text needs to be replaced
        /// </summary>
        public Boolean Replace
        {
            // Correct skips results whose config has this unset, so those notes are only reported.
            get { return _replace; }
            set { _replace = value; }
        }

        /// <summary>
        /// what the restricted text should be replaced with
        /// </summary>
        private String _replacement;
        /// <summary>
        /// What the restricted text should be replaced with
        /// </summary>
        public String Replacement
        {
            get { return _replacement; }
            set { _replacement = value; }
        }

        /// <summary>
        /// Save config to XML
        /// </summary>
        /// <param name="doc"></param>
        /// <returns></returns>
        public XmlElement ToXML(XmlDocument doc)
        {
            // Writes every setting as an attribute of one Config element: the type as its enum
            // name, the booleans as 1 or 0, and the regex as its pattern string. Regex.ToString
            // returns only the pattern, not its options, so FromXML rebuilds the case option from
            // caseSensitive.
            XmlElement parent = doc.CreateElement("Config");
            XmlAttribute type = doc.CreateAttribute("type");
            type.InnerText = this.ConfigType.ToString();
            parent.Attributes.Append(type);
            XmlAttribute plain = doc.CreateAttribute("plain");
            plain.InnerText = this.PlainText;
            parent.Attributes.Append(plain);
            XmlAttribute regex = doc.CreateAttribute("regex");
            regex.InnerText = this.RegexText.ToString();
            parent.Attributes.Append(regex);
            XmlAttribute caseSensitive = doc.CreateAttribute("caseSensitive");
            caseSensitive.InnerText = (this.CaseSensitive) ? "1" : "0";
            parent.Attributes.Append(caseSensitive);
            XmlAttribute Replace = doc.CreateAttribute("Replace");
            Replace.InnerText = (this.Replace) ? "1" : "0";
            parent.Attributes.Append(Replace);
            XmlAttribute replacement = doc.CreateAttribute("Replacement");
            replacement.InnerText = this.Replacement;
            parent.Attributes.Append(replacement);
            return parent;
        }

        /// <summary>
        /// Load config from XMl
        /// </summary>
        /// <param name="node">XMl to load</param>
        public void FromXML(XmlNode node)
        {
            // All six attributes are read without null checks, so each must be present, as ToXML
            // always writes them. The type must be a ConfigTypeEnum name.
            this.ConfigType = (RestrictedTextConfig.ConfigTypeEnum)Enum.Parse(typeof(RestrictedTextConfig.ConfigTypeEnum), node.Attributes["type"].InnerText);
            this.PlainText = node.Attributes["plain"].InnerText;
            this.CaseSensitive = (node.Attributes["caseSensitive"].InnerText == "1");
            // Case-insensitivity for regex matching comes only from this option. Setting
            // CaseSensitive later through the property does not rebuild RegexText.
            RegexOptions ro = RegexOptions.None;
            if (!this.CaseSensitive)
            {
                ro = RegexOptions.IgnoreCase;
            }
            String regex = node.Attributes["regex"].InnerText;
            this.RegexText = new Regex(regex, ro);
            // Any value other than "1" reads as false, matching the 1/0 form ToXML writes.
            this.Replace = (node.Attributes["Replace"].InnerText == "1");
            this.Replacement = node.Attributes["Replacement"].InnerText;
        }
    }
}
