/*
 * Counts the elements returned by a family element filter and passes or fails the check by
 * comparing that count with a stored target through the chosen operator. Run stores the filtered
 * elements on the GenericElementResults object it is given. ParseReport and BuildItemTree then
 * read them back from that result, so Run must execute first. Listings in both the tree and the
 * HTML tables are capped by a configured maximum. The operator and target are persisted as
 * Details/Operator and Details/Target, and Correct offers no correction.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.Xml;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using BIMStandardsManager.Helpers;
using BIMStandardsManager.Resources;
using BIMStandardsManager.Windows.CheckDetailControls;
using System.Globalization;

namespace BIMStandardsManager.Checks
{
    /// <summary>
    /// Class used to defined a Check 
    /// checking how many number of Families of a type is used in a Model
    /// Extends Check base class
    /// <remarks>Properties Inherited from base class... Check</remarks>
    /// </summary>
    [CheckAttribute( ttip: "Number of Families", checkGroup:"Standards")]
    public class NumberOfFamilies : Check
    {
        /// <summary>
        /// ENUM of Operator used to evaluate a result against _numTarget
        /// </summary>
        public enum OperatorEnum { Equals, GreaterThan, GreaterThanOrEqual, LessThan, LessThanOrEqual, IsNot };
        
        /// <summary>
        /// count with which to test
        /// </summary>
        private int _numTarget;
        /// <summary>
        /// count with which to test
        /// </summary>
        public int NumTarget
        {
            get { return _numTarget; }
            set { _numTarget = value; }
        }

        private OperatorEnum _operator;
        public OperatorEnum Operator
        {
            get { return _operator; }
            set { _operator = value; }
        }

        /// <summary>
        /// Read once from the session configuration when the class is first initialized. Later
        /// changes to the configured maximum are therefore not picked up by this type.
        /// </summary>
        private static int _maxReportedElements = SessionManager.GetInstance().ConfigFile.CheckOptions.MaxElementToReport;

        #region Ctor
        /// <summary>
        /// Constructor of this NumberOfFamilies Class
        /// </summary>
        /// <param name="name">Name of the Check</param>
        /// <param name="isCondition">Whether the check is a Condition</param>
        public NumberOfFamilies(String name, Boolean isCondition)
            : base(name, isCondition)
        {
            _filter = new FamilyElementFilter();
            _detailWindowControl = typeof(NumberOfFamiliesDetails);
            _resultsType = typeof(GenericElementResults);

            _outputMessageFail = String.Format("<B>%CheckName%: %CheckResult%</B><BR/><BR/><P>{0} %NumFamilies% {1}</P>",
                                  CheckResources.String_ThereWere,
                                   CheckResources.String_WhichDidNotMeetTheCriteriaofThisCheck);

            _outputMessagePass = String.Format("<B>%CheckName%: %CheckResult%</B><BR/><BR/><P>{0} %NumFamilies% {1}</P>%FamilyTable%",
                                   CheckResources.String_ThereWere,
                                   CheckResources.String_WhichMetTheCriteriaofThisCheck);

        }
        #endregion

        #region BaseClass Overrides
        /// <summary>
        /// Overrides the base class Run method with approriate Check algorithm
        /// </summary>
        /// <param name="result">Result object associated with this Check</param>
        public override void Run(CheckResult result)
        {
            // Every element the filter returns counts toward the total, whether the check then
            // passes or fails. A null list counts as zero.
            FamilyElementFilter filter = _filter as FamilyElementFilter;

            List<Element> badElements = filter.GetElements();

            int actual = 0;
            if (badElements != null)
                actual = badElements.Count;

            bool pass = test(actual);
            if (pass)
            {
                result.Status = CheckResult.StatusEnum.Passed;
            }
            else
            {
                result.Status = CheckResult.StatusEnum.Failed;
            }

            // The direct cast throws InvalidCastException unless the result is a
            // GenericElementResults, the type named by _resultsType in the constructor. The list
            // is stored even on a pass so the report and tree can show it.
            GenericElementResults g = (GenericElementResults)result;
            g.BadElements = badElements;
        }

        public override List<ReportVariable> GetReportVariables()
        {
            List<ReportVariable> list = base.GetReportVariables();
            list.Add(new ReportVariable(ReportVariable.VariableTypeEnum.Value, CheckResources.String_NumberofFamilies, "%NumFamilies%"));
            list.Add(new ReportVariable(ReportVariable.VariableTypeEnum.Value, CheckResources.String_TargetNumberofFamilies, "%NumTarget%"));
            list.Add(new ReportVariable(ReportVariable.VariableTypeEnum.Table, CheckResources.String_FamilyTable, "%FamilyTable%"));
            return list;

        }

        /// <summary>
        /// Each placeholder is replaced only when it appears in the template. The count and the
        /// family table treat a null element list as empty.
        /// </summary>
        public override void ParseReport(CheckResult result, ref string report)
        {
            GenericElementResults g = result as GenericElementResults;
            List<Element> badElements = g.BadElements;

            if (report.Contains("%NumFamilies%") )
            {
                report = report.Replace("%NumFamilies%", badElements == null ? "0" : badElements.Count.ToString());
            }
            if (report.Contains("%NumTarget%"))
            {
                report = report.Replace("%NumTarget%", _numTarget.ToString());
            }

            if (report.Contains("%FamilyTable%"))
            {
                report = report.Replace("%FamilyTable%", buildElementTable(badElements ?? new List<Element>()));
            }
            // A custom column table is written in the template as %ElemTable[param1,param2]% and
            // is expanded by replaceElemTableTag.
            if (report.Contains("%ElemTable["))
            {
                replaceElemTableTag(badElements, ref report);
            }
        }

        /// <summary>
        /// Adds one child node per element, up to the configured limit. With a limit of 3 and five
        /// elements, nodes are created for the first two (cnt 1 and 2). At cnt 3 a summary node
        /// showing 5 − 3 = 2 is added and the method returns.
        /// </summary>
        public override void BuildItemTree(CheckResult result, TreeNode node)
        {
            GenericElementResults g = result as GenericElementResults;
            if (g != null)
            {
                if (g.BadElements != null)
                {
                    int cnt = 0;
                    foreach (Element elem in g.BadElements)
                    {
                        cnt++;
                        // Only report the configured number of Families as child nodes
                        if (cnt < _maxReportedElements)
                        {
                            // normal custom element, just string format it
                            TreeNode newNode = new TreeNode();
                            Family fam = elem as Family;
                            newNode.Text = string.Format("{0} {1}: ({2}={3})", CommonResources.String_Family, fam.Name,
                                CommonResources.String_ID, fam.Id.IntegerValue);
                            // The node Tag holds the element's integer id, while the text shows
                            // the family name and id.
                            newNode.Tag = elem.Id.IntegerValue;
                            node.Nodes.Add(newNode);
                        }
                        else
                        {
                            // Add a node indicating the number elements not reported
                            TreeNode JunkNode = new TreeNode();
                            int numNotReported = g.BadElements.Count - cnt;
                            JunkNode.Text = String.Format("{0} {1} {2}", CheckResources.String_And, numNotReported, CheckResources.String_MoreFamiliesNotReported);
                            node.Nodes.Add(JunkNode);
                            return;
                        }
                    }
                }
            }
        }
        #endregion

        #region Helper Data Table Methods
        /// <summary>
        /// Builds an HTML table with one row per Family, showing its id and name, under the same
        /// cap as the tree. With a limit of 3 and five elements, two rows are written, followed by
        /// one row announcing 5 − 3 = 2 more. Elements that are not a Family produce no row but
        /// still count toward the cap.
        /// </summary>
        static string buildElementTable(List<Element> badElements)
        {
            StringBuilder table = new StringBuilder();
            table.Append(String.Format("<TABLE border=1><TR><TH>{0}<TH>{1}</TH></TH></TR>",
                CommonResources.String_ID, CheckResources.String_FamilyName));

            int cnt = 0;
            foreach (Element fam in badElements)
            {
                Family family = fam as Family;
                cnt++;
                if (cnt < _maxReportedElements)
                {
                    // Only report the configured number of Elements to HTML.
                    // This way, the Report won't blow up if the element count is
                    // thousands or more.
                    
                    string famLevel = "&nbsp;";
                    if (family != null)
                    {
                        if (family.LevelId != ElementId.InvalidElementId)
                            famLevel = family.Document.GetElement(family.LevelId).Name;

                        table.AppendFormat("<TR><TD>{0}</TD><TD>{1}</TD></TR>",
                            family.Id.IntegerValue,
                            family.Name);
                    }
                }
                else
                {
                    // Add a table line indicating the number elements not reported
                    int numNotReported = badElements.Count - cnt;
                    table.Append(String.Format("<TR><TD colspan=\"4\">{0} {1} {2}</TD></TR>",CheckResources.String_And,  numNotReported.ToString(), CheckResources.String_MoreNotReported));
                    break;
                }
            }

            table.Append("</TABLE>");
            return table.ToString();
        }
        #endregion

        public override void Correct(CheckResult res)
        {
            // Any call throws; this check has no correction to apply.
            throw new Exception(ExceptionResources.String_TheMethodOrOperationIsNotImplemented);
        }

        #region Xml serialization
        /// <summary>
        /// Operator is stored by enum name and Target with the invariant culture, so the XML reads
        /// back the same regardless of the machine's regional settings.
        /// </summary>
        public override void ToXml(XmlElement parent)
        {
            base.ToXml(parent);
            XmlElement ele = parent.OwnerDocument.CreateElement("Details");
            parent.AppendChild(ele);
            XmlNode eleO = parent.OwnerDocument.CreateElement("Operator");
            ele.AppendChild(eleO); eleO.InnerText = _operator.ToString();
            XmlNode eleC = parent.OwnerDocument.CreateElement("Target");
            ele.AppendChild(eleC); eleC.InnerText = _numTarget.ToString((IFormatProvider)CultureInfo.InvariantCulture);
        }
        /// <summary>
        /// Missing Operator or Target nodes leave the current values in place. An unknown operator
        /// name makes Enum.Parse throw ArgumentException, and a non-numeric target makes
        /// Convert.ToInt32 throw FormatException.
        /// </summary>
        public override void FromXml(XmlNode checkNode)
        {
            base.FromXml(checkNode);
            XmlNode eleOp = checkNode.SelectSingleNode("./Details/Operator");
            if (eleOp != null)
            {
                _operator = (NumberOfFamilies.OperatorEnum)Enum.Parse(typeof(NumberOfFamilies.OperatorEnum), eleOp.InnerText);
            }

            XmlNode eleVal = checkNode.SelectSingleNode("./Details/Target");
            if (eleVal != null)
            {
                _numTarget = Convert.ToInt32( eleVal.InnerText,(IFormatProvider)CultureInfo.InvariantCulture);
            }
        }
        #endregion

        #region helper
        /// <summary>
        /// Compares the element count against the target. For example, with LessThanOrEqual and a
        /// target of 10, a count of 10 passes and 11 fails. IsNot passes for any count other than
        /// the target.
        /// </summary>
        private bool test(int actual)
        {
            switch (_operator)
            {
                case OperatorEnum.Equals:
                    return actual == _numTarget;
                case OperatorEnum.GreaterThan:
                    return actual > _numTarget;
                case OperatorEnum.GreaterThanOrEqual:
                    return actual >= _numTarget;
                case OperatorEnum.IsNot:
                    return !(actual == _numTarget);
                case OperatorEnum.LessThan:
                    return actual < _numTarget;
                case OperatorEnum.LessThanOrEqual:
                    return actual <= _numTarget;
                // Reached only for values outside the declared members, such as an integer cast to
                // OperatorEnum.
                default:
                    throw new Exception(ExceptionResources.String_UnknownOperator + " " + _operator.ToString());
            }
        }
        #endregion
        #region Helper data Table Methods

        /// <summary>
        /// Replaces an %ElemTable[...]% placeholder with an HTML table of the listed parameters for
        /// the stored elements. For '%ElemTable[Name,Mark]%' the bracket positions are 10 and 20,
        /// so Substring(11, 9) yields 'Name,Mark' and the tokens 'Name' and 'Mark'. Tokens are not
        /// trimmed, so 'Name, Mark' passes ' Mark' with its leading space.
        /// </summary>
        static void replaceElemTableTag(List<Element> badElements, ref string report)
        {
            Regex rg = new Regex(@"%ElemTable\[.+\]%");

            // Find position in string of the data for ElemTable in string
            System.Text.RegularExpressions.Match matchResults = rg.Match(report);
            // Only the first regex match is used; the Replace at the end then swaps every
            // identical copy of that matched text.
            string elemTbl = matchResults.ToString(); // extracts the Match found

            int begin = elemTbl.IndexOf("[");
            int end = elemTbl.IndexOf("]");
            string newStr = elemTbl.Substring(begin + 1, end - begin - 1);

            // Split it into a string array
            string[] tokenAry = newStr.Split(new Char[] { ',' });

            // Now create a table containing all the parameter information to display
            System.Data.DataTable tbl = ElementTableHelper.GetTable(SessionManager.GetInstance().CurrentModel.GetRevitDoc(), badElements, tokenAry);

            // Convert the data table to HTML format
            string htmlTable = ElementTableHelper.BuildHTMLTable(tbl);



            report = report.Replace(elemTbl, htmlTable);

        }

        #endregion
    }
}
