/*
 * Counts the spaces returned by a SpaceElementFilter and passes or fails by comparing that count
 * with a stored target through one of six operators. Run stores every collected space in a
 * GenericElementResults, whatever the outcome. ParseReport, BuildItemTree and the private table
 * builders all read that stored list, so Run must fill the result before any of them is called.
 * The operator and target are the only settings this class adds; ToXml writes them under a Details
 * node and FromXml reads them back. Correction is not supported.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Xml;
using Autodesk.Revit.DB.Mechanical;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using BIMStandardsManager.Resources;
using BIMStandardsManager.Results;
using BIMStandardsManager.Windows.CheckDetailControls;

namespace BIMStandardsManager.Checks
{
    /// <summary>
    /// Check a number of spaces against a value
    /// </summary>
    [CheckAttribute("Number of Spaces", "MEP")]
    class NumberOfSpaces : Check
    {
        /// <summary>
        /// Read once from the session configuration when the class is first used, so later changes
        /// to that setting are not seen. BuildItemTree and buildElementTable both stop listing
        /// spaces when their running count reaches this value.
        /// </summary>
        private static int _maxReportedElements = SessionManager.GetInstance().ConfigFile.CheckOptions.MaxElementToReport;

        /// <summary>
        /// Operator enum
        /// </summary>
        public enum OperatorEnum
        {
            /// <summary>
            /// Each member maps to one comparison in test, with the actual count on the left and
            /// NumTarget on the right; IsNot passes for any count other than the target.
            /// </summary>
            Equals,
            GreaterThan,
            GreaterThanOrEqual,
            LessThan,
            LessThanOrEqual,
            IsNot
        }

        /// <summary>
        /// Target number
        /// </summary>
        private Int32 _numTarget;
        /// <summary>
        /// Number of spaces
        /// </summary>
        public Int32 NumTarget
        {
            get { return _numTarget; }
            set { _numTarget = value; }
        }

        /// <summary>
        /// Main operator
        /// </summary>
        private OperatorEnum _operator;
        /// <summary>
        /// Main operator
        /// </summary>
        public OperatorEnum Operator
        {
            get { return _operator; }
            set { _operator = value; }
        }

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="name">The ame of the check</param>
        /// <param name="isCondition">Whether this check is a condition</param>
        public NumberOfSpaces(string name, Boolean isCondition) : 
            base(name, isCondition)
        {
            // Run casts this field back to SpaceElementFilter with as, so it must stay that type
            // for Run to get any elements.
            this._filter = new SpaceElementFilter();

            this._detailWindowControl = typeof(NumberOfSpacesDetails);
            this._resultsType = typeof(GenericElementResults);
            // Both messages show the count through %NumSpaces%, which ParseReport fills from the
            // stored list. Only the pass message carries %SpaceTable%, so the default fail report
            // has no table of spaces.
            this._outputMessageFail = string.Format("<B>%CheckName%: %CheckResult%</B><BR/><BR/><P>{0} %NumSpaces% {1}</P>", 
                CheckResources.String_ThereWere, CheckResources.String_WhichDidNotMeetTheCriteriaofThisCheck);
            this._outputMessagePass = string.Format("<B>%CheckName%: %CheckResult%</B><BR/><BR/><P>{0} %NumSpaces% {1}</P>%SpaceTable%", 
                CheckResources.String_ThereWere, CheckResources.String_WhichMetTheCriteriaofThisCheck);
        }
        #endregion

        #region Check Methods

        /// <summary>
        /// Run a check
        /// </summary>
        /// <param name="result">Results class for check ouput</param>
        public override void Run(CheckResult result)
        {
            SpaceElementFilter spaceFilter = this._filter as SpaceElementFilter;
            List<Element> elements = spaceFilter.GetElements();

            // A null list from the filter counts as zero spaces. For example, Equals with a target
            // of 0 passes when the filter returns nothing.
            int spaceCount = 0;
            if (elements != null)
            {
                spaceCount = elements.Count;
            }
            Boolean passed = this.test(spaceCount);
            if (passed)
            {
                result.Status = CheckResult.StatusEnum.Passed;
            }
            else
            {
                result.Status = CheckResult.StatusEnum.Failed;
            }
            // Save Bad Elements
            GenericElementResults ger = (GenericElementResults)result;
            // All collected spaces are stored, not only failing ones, because the check judges the
            // count rather than each space. On a pass the list still feeds %SpaceTable% and the
            // tree. A null list is stored as is; BuildItemTree skips it, and ParseReport turns it
            // into a count of 0 and an empty table.
            ger.BadElements = elements;
        }

        /// <summary>
        /// Get Report Variables
        /// </summary>
        /// <returns>Report Variables</returns>
        public override List<ReportVariable> GetReportVariables()
        {
            // The three tokens added here must match the strings ParseReport looks for, or they
            // would be offered but never filled.
            List<ReportVariable> ret = base.GetReportVariables();

            ret.Add(new ReportVariable(ReportVariable.VariableTypeEnum.Value, CheckResources.String_NumberofSpaces, "%NumSpaces%"));
            ret.Add(new ReportVariable(ReportVariable.VariableTypeEnum.Value, CheckResources.String_TargetNumberofSpaces, "%NumTarget%"));
            ret.Add(new ReportVariable(ReportVariable.VariableTypeEnum.Table, CheckResources.String_SpaceTable, "%SpaceTable%"));

            return ret;
        }

        /// <summary>
        /// Parse Report
        /// </summary>
        /// <param name="result">Check Result</param>
        /// <param name="report">Report string</param>
        public override void ParseReport(CheckResult result, ref string report)
        {
            GenericElementResults ger = result as GenericElementResults;
            List<Element> spaces = ger.BadElements;
            // Each token is replaced only if the report contains it. With no stored list, the
            // count reads 0 and the table gets only its header row.
            if (report.Contains("%NumSpaces%"))
            {
                report = report.Replace("%NumSpaces%", spaces != null ? spaces.Count.ToString() : "0");
            }
            if (report.Contains("%NumTarget%"))
            {
                report = report.Replace("%NumTarget%", _numTarget.ToString());
            }
            if (report.Contains("%SpaceTable%"))
            {
                report = report.Replace("%SpaceTable%", buildElementTable(spaces ?? new List<Element>()));
            }
            //Check for Element tables
            if (report.Contains("%ElemTable["))
            {
                replaceElemTableTag(spaces, ref report);
            }
        }

        /// <summary>
        /// Build Item Tree
        /// </summary>
        /// <param name="result">Check Result</param>
        /// <param name="node">Node to add</param>
        public override void BuildItemTree(CheckResult result, TreeNode node)
        {
            GenericElementResults ger = result as GenericElementResults;
            if ((ger != null) && (ger.BadElements != null))
            {
                // count is incremented before the limit test. With a limit of 3 and 5 spaces,
                // nodes are added for the first two. On the third pass a closing node shows 5 - 3
                // = 2, and the method returns.
                Int32 count = 0;
                foreach (Element elem in ger.BadElements)
                {
                    count++;
                    if (count < _maxReportedElements)
                    {
                        TreeNode tn = new TreeNode();
                        // The node text uses name, number and id of the space. The tag holds only
                        // the integer element id, not the element.
                        Autodesk.Revit.DB.Mechanical.Space space = elem as Autodesk.Revit.DB.Mechanical.Space;
                        tn.Text = String.Format("{0} {1}: {2}: {3} ({4}={5})", 
                            CommonResources.String_Space,
                            space.Name, CommonResources.String_Number,
                            space.Number, 
                            CommonResources.String_ID,
                            space.Id.IntegerValue);
                        tn.Tag = elem.Id.IntegerValue;
                        node.Nodes.Add(tn);
                    }
                    else
                    {
                        TreeNode tn = new TreeNode();
                        int left = ger.BadElements.Count - count;
                        tn.Text = String.Format("{0} {1} {2}", CheckResources.String_And, left, CheckResources.String_MoreSpacesNotReported);
                        node.Nodes.Add(tn);
                        return;
                    }
                }
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Build HTML table of spaces
        /// </summary>
        /// <param name="badElements">Spaces to report</param>
        /// <returns>HTML string to put in report</returns>
        private static string buildElementTable(List<Element> badElements)
        {
            StringBuilder sb = new StringBuilder();
            // The header has four columns: ID, name, number and level, in the same order as the
            // row cells below.
            sb.Append(String.Format("<TABLE border=1><TR><TH>{0}<TH>{1}</TH></TH><TH>{2}</TH><TH>{3}</TH></TR>",
            CommonResources.String_ID, CommonResources.String_SpaceName, CommonResources.String_SpaceNumber, CommonResources.String_Level));

            Int32 count = 0;
            foreach (Element elem in badElements)
            {
                // Elements that are not a Space still advance count but produce no row.
                Space space = elem as Space;
                count++;
                if (count < _maxReportedElements)
                {
                    // When the space has no level, &nbsp; keeps the Level cell from being empty.
                    // Otherwise the level is looked up by id in the space's own document, and its
                    // name is shown.
                    string level = "&nbsp;";
                    if (space != null)
                    {
                        if (space.LevelId != ElementId.InvalidElementId)
                        {
                            level = space.Document.GetElement(space.LevelId).Name;
                        }

                        sb.AppendFormat("<TR><TD>{0}</TD><TD>{1}</TD><TD>{2}</TD><TD>{3}</TD></TR>", space.Id.IntegerValue,
                            space.Name, space.Number, level);
                    }
                }
                else
                {
                    // The remaining count adds one back for the current element. With a limit of 3
                    // and 5 spaces, rows go out for the first two, and the closing row shows 5 - 3
                    // + 1 = 3.
                    Int32 numLeft = badElements.Count - count + 1;
                    sb.Append(String.Format("<TR><TD colspan=\"4\">{0} {1} {2}</TD></TR>",CheckResources.String_And, numLeft.ToString(),CheckResources.String_MoreNotReported));
                    break;
                }
            }
            sb.Append("</TABLE>");
            return sb.ToString();
        }

        /// <summary>
        /// This report builder allows for a large set of data flexibility.
        /// The user places the elements to report in the report object as 
        ///  %ElemTable[1st Column, 2nd Column...n Column]%
        /// </summary>
        /// <param name="badElements">Elements that failed this object</param>
        /// <param name="report">The called for report</param>
        private static void replaceElemTableTag(List<Element> badElements, ref string report)
        {
            // The pattern is greedy and does not cross line breaks, so two tags on one line are
            // matched as one span, from the first %ElemTable[ to the last ]%.
            System.Text.RegularExpressions.Regex headFinder = new System.Text.RegularExpressions.Regex("%ElemTable\\[.+\\]%");
            System.Text.RegularExpressions.Match match = headFinder.Match(report);
            string fullHTMLTag = match.ToString();

            int tagInd = fullHTMLTag.IndexOf("[");
            int endTagInd = fullHTMLTag.IndexOf("]");

            // The text between the first [ and the first ] becomes the column list. For example,
            // %ElemTable[Name,Number]% gives "Name,Number", which is split into Name and Number.
            string HTMLdetails = fullHTMLTag.Substring(tagInd + 1, endTagInd - tagInd - 1);
            string[] parameterNames = HTMLdetails.Split(',');
            // The names are passed on as split, so a space after a comma stays part of the next
            // name. The table is built against the session's current model document, not the
            // elements' own documents.
            System.Data.DataTable table = Helpers.ElementTableHelper.GetTable(SessionManager.GetInstance().CurrentModel.GetRevitDoc(), badElements, parameterNames);
            string htmlTable = Helpers.ElementTableHelper.BuildHTMLTable(table);
            // Only the first matched tag is replaced, and ParseReport calls this once per report.
            report = report.Replace(fullHTMLTag, htmlTable);
        }
        #endregion

        #region Other Methods

        /// <summary>
        /// Save Check to XML
        /// </summary>
        /// <param name="parent">Parent node</param>
        public override void ToXml(XmlElement parent)
        {
            base.ToXml(parent);

            // Writes Details/Operator holding the enum name and Details/Target holding the number,
            // after the base class content; FromXml reads the same two paths.
            XmlElement settings = parent.OwnerDocument.CreateElement("Details");
            parent.AppendChild(settings);
            
            XmlNode opNode = parent.OwnerDocument.CreateElement("Operator");
            settings.AppendChild(opNode);
            opNode.InnerText = _operator.ToString();

            XmlNode targetNode = parent.OwnerDocument.CreateElement("Target");
            settings.AppendChild(targetNode);
            // Invariant culture here and in FromXml lets a saved target load the same way under
            // any regional settings.
            targetNode.InnerText = _numTarget.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Load check from XML
        /// </summary>
        /// <param name="checkNode">Check XML node</param>
        public override void FromXml(XmlNode checkNode)
        {
            base.FromXml(checkNode);

            // A missing node leaves the current value in place. An operator text that is not an
            // OperatorEnum name makes Enum.Parse throw, because it matches names case-sensitively.
            XmlNode opNode = checkNode.SelectSingleNode("./Details/Operator");
            if (opNode != null)
            {
                _operator = (OperatorEnum)Enum.Parse(typeof(OperatorEnum), opNode.InnerText);
            }

            XmlNode targetNode = checkNode.SelectSingleNode("./Details/Target");
            if (targetNode != null)
            {
                // A target that is not an integer, or is out of Int32 range, makes Convert.ToInt32
                // throw.
                _numTarget = Convert.ToInt32(targetNode.InnerText, CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Test value against check
        /// </summary>
        /// <param name="actual">Value to test</param>
        /// <returns>Whether test passed</returns>
        private Boolean test(Int32 actual)
        {
            // For example, with target 10, GreaterThan passes for 11 but not for 10, and
            // GreaterThanOrEqual passes for both.
            switch (this._operator)
            {
                case OperatorEnum.Equals:
                    return (actual == _numTarget);
                case OperatorEnum.GreaterThan:
                    return (actual > _numTarget);
                case OperatorEnum.GreaterThanOrEqual:
                    return (actual >= _numTarget);
                case OperatorEnum.IsNot:
                    return (actual != _numTarget);
                case OperatorEnum.LessThan:
                    return (actual < _numTarget);
                case OperatorEnum.LessThanOrEqual:
                    return (actual <= _numTarget);
                default:
                    // Reached only for a value cast into OperatorEnum that is none of its six
                    // named members.
                    throw new Exception(ExceptionResources.String_UnknownOperator + " " + this._operator.ToString());
            }
        }

        /// <summary>
        /// Spaces cannot be corrected by this check, so every call throws.
        /// </summary>
        public override void Correct(CheckResult res)
        {
            throw new Exception(ExceptionResources.String_TheMethodOrOperationIsNotImplemented);
        }
        #endregion

        
    }
}
