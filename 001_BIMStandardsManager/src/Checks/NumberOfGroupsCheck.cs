/*
 * Counts the groups returned by a Revit element filter and passes or fails by comparing that count
 * with a target through the chosen operator. It can also ungroup the counted groups as a
 * correction. Run stores the groups on the GenericElementResults it is given and sets, from the
 * CorrectGroups setting, whether the check is correctable. ParseReport, BuildItemTree and Correct
 * all read that stored list, so Run must come first. Reports can show one row per group instance,
 * or a summary built by GroupSummaryTableElements that merges groups with the same name and counts
 * their members by name. Listings are capped by a configured maximum, and the operator, target and
 * correction flag are persisted under a Details element.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using BIMStandardsManager.Helpers;
using BIMStandardsManager.Resources;
using BIMStandardsManager.Windows.CheckDetailControls;
using System.Globalization;
using Group = Autodesk.Revit.DB.Group;

namespace BIMStandardsManager.Checks
{
    /// <summary>
    /// Class used to defined a Check 
    /// checking how many number of Groups of a type is used in a Model
    /// Extends Check base class
    /// <remarks>Properties Inherited from base class... Check</remarks>
    /// </summary>
    [CheckAttribute(ttip: "Number of Groups", checkGroup:"Standards")]
    class NumberOfGroups : Check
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
        /// Run copies this flag into _correctable, so it decides whether the counted groups may be
        /// ungrouped by Correct. It is persisted as CorrectGroup '1' or '0'.
        /// </summary>
        private bool _correctGroups;
        public bool CorrectGroups
        {
            get { return _correctGroups; }
            set { _correctGroups = value; }
        }

        /// <summary>
        /// Read once from the session configuration when the class is first initialized, so later
        /// changes to the configured maximum do not reach this type.
        /// </summary>
        private static int _maxReportedElements = SessionManager.GetInstance().ConfigFile.CheckOptions.MaxElementToReport;

        #region Ctor
        /// <summary>
        /// Constructor of this NumberOfGroups Class
        /// </summary>
        /// <param name="name">Name of the Check</param>
        /// <param name="isCondition">Whether the check is a Condition</param>
        public NumberOfGroups(String name, Boolean isCondition)
            : base(name, isCondition)
        {
            _filter = new RevitElementFilter();
            _detailWindowControl = typeof(NumberOfGroupsDetails);
            _resultsType = typeof(GenericElementResults);

            _outputMessageFail = String.Format("<B>%CheckName%: %CheckResult%</B><BR/><BR/><P>{0} %NumGroups% {1}</P>",
                                  CheckResources.String_ThereWere,
                                   CheckResources.String_WhichDidNotMeetTheCriteriaofThisCheck);

            _outputMessagePass = String.Format("<B>%CheckName%: %CheckResult%</B><BR/><BR/><P>{0} %NumGroups% {1}</P>%GroupSummaryTable%",
                                   CheckResources.String_ThereWere,
                                   CheckResources.String_WhichMetTheCriteriaofThisCheck);

            // The check starts out correctable, but Run overwrites _correctable with
            // CorrectGroups, so after a run the setting decides. Only project documents are
            // supported.
            _correctable = true;
            SupportsProjects = true;
            SupportsFamilyDocuments = false;
            SupportsEmbeddedFamilies = false;
        }
        #endregion

        #region BaseClass Overrides
        /// <summary>
        /// Overrides the base class Run method with approriate Check algorithm
        /// </summary>
        /// <param name="result">Result object associated with this Check</param>
        public override void Run(CheckResult result)
        {
            // Every group the filter returns counts toward the total, and a null list counts as
            // zero. The list is kept even on a pass so that the tables, the tree and Correct can
            // use it.
            RevitElementFilter filter = _filter as RevitElementFilter;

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

            // Set on every run, so a change to CorrectGroups takes effect at the next Run.
            _correctable = CorrectGroups;

            GenericElementResults g = (GenericElementResults)result;
            g.BadElements = badElements;
        }

        public override List<ReportVariable> GetReportVariables()
        {
            List<ReportVariable> list = base.GetReportVariables();
            list.Add(new ReportVariable(ReportVariable.VariableTypeEnum.Value, CheckResources.String_NumberofGroups, "%NumGroups%"));
            list.Add(new ReportVariable(ReportVariable.VariableTypeEnum.Value, CheckResources.String_TargetNumberofGroups, "%NumTarget%"));
            list.Add(new ReportVariable(ReportVariable.VariableTypeEnum.Table, CheckResources.String_GroupDetailsTable, "%GroupDetailsTable%"));
            list.Add(new ReportVariable(ReportVariable.VariableTypeEnum.Table, CheckResources.String_GroupSummaryTable, "%GroupSummaryTable%"));
            return list;

        }

        /// <summary>
        /// Replaces each check-specific placeholder only when it appears in the template. The count
        /// shows '0' when no list was stored.
        /// </summary>
        public override void ParseReport(CheckResult result, ref string report)
        {
            GenericElementResults g = result as GenericElementResults;
            List<Element> badElements = g.BadElements;

            if (report.Contains("%NumGroups%") )
            {
                report = report.Replace("%NumGroups%", badElements == null ? "0" : badElements.Count.ToString());
            }
            if (report.Contains("%NumTarget%"))
            {
                report = report.Replace("%NumTarget%", _numTarget.ToString());
            }

            if (report.Contains("%GroupDetailsTable%"))
            {
                report = report.Replace("%GroupDetailsTable%", buildElementDetailsTable(badElements));
            }
            if (report.Contains("%GroupSummaryTable%"))
            {
                report = report.Replace("%GroupSummaryTable%", buildElementSummaryTable(badElements));
            }

            if (report.Contains("%ElemTable["))
            {
                replaceElemTableTag(badElements, ref report);
            }
        }

        /// <summary>
        /// Uses the same cap as the report tables. With a limit of 3, the first two groups get
        /// nodes, and the third position becomes a node announcing how many remain.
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
                        // Only report the configured number of Elements as child nodes
                        if (cnt < _maxReportedElements)
                        {
                            // normal custom element, just string format it
                            TreeNode newNode = new TreeNode();
                            Group gp = elem as Group;
                            newNode.Text = string.Format("{0} {1}: ({2}={3})", CommonResources.String_Group, gp.Name, CommonResources.String_ID, gp.Id.IntegerValue);
                            newNode.Tag = elem.Id.IntegerValue;
                            node.Nodes.Add(newNode);
                        }
                        else
                        {
                            // Add a node indicating the number elements not reported
                            TreeNode JunkNode = new TreeNode();
                            int numNotReported = g.BadElements.Count - cnt;
                            JunkNode.Text = String.Format("{0} {1} {2}", CheckResources.String_And, numNotReported, CheckResources.String_MoreGroupsNotReported);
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
        /// Writes one row per group instance with its id, group type name and member count. Rows
        /// are capped like the tree. A group whose type or members cannot be read is skipped by the
        /// empty catch without stopping the table. Non-group elements produce no row but still use
        /// up the cap.
        /// </summary>
        static string buildElementDetailsTable(List<Element> badElements)
        {
            StringBuilder table = new StringBuilder();
            table.Append(String.Format("<TABLE border=1><TR><TH>{0}<TH>{1}</TH></TH><TH>{2}</TH></TR>",
                CommonResources.String_ID, CheckResources.String_GroupName, CommonResources.String_Members));

            int cnt = 0;
            foreach (Element elem in badElements)
            {
                Group gp = elem as Group;
                cnt++;
                if (cnt < _maxReportedElements)
                {
                    // Only report the configured number of Elements to HTML.
                    // This way, the Report won't blow up if the element count is
                    // thousands or more.
                    try
                    {
                        if (gp != null)
                        {
                            table.AppendFormat("<TR><TD>{0}</TD><TD>{1}</TD><TD>{2}</TD></TR>",
                                gp.Id.IntegerValue,
                                gp.GroupType.Name,
                                gp.GetMemberIds().Count);
                        }
                    }
                    catch
                    {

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
        /// <summary>
        /// Summarizes groups by name. Each row shows the group name, how many groups share it, and
        /// one line per distinct member name, such as '2 FamilyInstance / Sink'. The outer catch
        /// keeps whatever rows were built before a failure, and the closing tag is appended
        /// afterwards. With no groups, only the header row is returned.
        /// </summary>
        static string buildElementSummaryTable(List<Element>
             badElements)
        {
            StringBuilder table = new StringBuilder();
            table.Append(String.Format("<TABLE border=1><TR><TH>{0}</TH><TH>{1}</TH><TH>{2}</TH></TR>",
                CheckResources.String_GroupName, CheckResources.String_Occurences, CommonResources.String_Members));

            int cnt = 0;
            GroupSummaryTableElements gstElements = new GroupSummaryTableElements();
            gstElements.SetList(badElements);
            try
            {
                if (gstElements.TableElements != null)
                    foreach (GSTelement element in gstElements.TableElements)
                    {
                        cnt++;
                        // The cap counts summary rows, not group instances, so many groups sharing
                        // one name use a single row.
                        if (cnt < _maxReportedElements)
                        {
                            // Only report the configured number of Elements to HTML.
                            // This way, the Report won't blow up if the element count is
                            // thousands or more.
                            try
                            {
                                string membersInfo = string.Empty;
                                foreach (MemberElement member in element.Members)
                                {
                                    // Member.Type is the .NET class name of the member element,
                                    // for example FamilyInstance or Wall, followed by the member's
                                    // name.
                                    membersInfo += member.Occurences.ToString() + " " + member.Type + " / " + member.Name + " <BR/>";
                                }
                                table.AppendFormat("<TR><TD>{0}</TD><TD>{1}</TD><TD>{2}</TD></TR>",
                                    element.Name,
                                    element.Occurences,
                                    membersInfo);

                            }
                            catch
                            {

                            }
                        }
                        else
                        {
                            // Add a table line indicating the number elements not reported
                            int numNotReported = gstElements.TableElements.Count - cnt;
                            table.Append(String.Format("<TR><TD colspan=\"4\">{0} {1} {2}</TD></TR>",CheckResources.String_And,  numNotReported.ToString(), CheckResources.String_MoreNotReported));
                            break;
                        }
                    }
            }
            catch
            {

            }
            
            table.Append("</TABLE>");
            return table.ToString();
        }
        /// <summary>
        /// Works like the families check: the bracketed, comma-separated list selects the parameter
        /// columns. For example, '%ElemTable[Name,Mark]%' gives 'Name' and 'Mark'.
        /// ElementTableHelper builds those columns for the stored groups, and the first matched tag
        /// text is replaced by the resulting HTML table.
        /// </summary>
        static void replaceElemTableTag(List<Element> badElements, ref string report)
        {
            Regex rg = new Regex(@"%ElemTable\[.+\]%");

            // Find position in string of the data for ElemTable in string
            System.Text.RegularExpressions.Match matchResults = rg.Match(report);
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

        #region Helper
        /// <summary>
        /// Compares the group count with the target. For example, GreaterThanOrEqual with a target
        /// of 5 passes for 5 or more groups. Values outside the declared members throw.
        /// </summary>
        protected bool test(int actual)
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
                default:
                    throw new Exception(ExceptionResources.String_UnknownOperator + " " + _operator.ToString());
            }
        }
        #endregion


        #region Helper
        /// <summary>
        /// Ungroups every stored group inside one transaction named after the check. A failure on
        /// one element, such as a non-group whose cast yields null, is swallowed so the rest are
        /// still ungrouped. If starting or committing the transaction throws, the catch rolls it
        /// back and the exception is not rethrown.
        /// </summary>
        public override void Correct(CheckResult res)
        {
            GenericElementResults g = res as GenericElementResults;
            Document doc = res.Document.GetRevitDoc();

            Transaction tx = new Transaction(doc, this.Name);
            try
            {
                tx.Start();
                foreach (Element el in g.BadElements)
                {
                    try
                    {

                        // Rebuilding the id from its integer value and fetching the element from
                        // doc ties the ungroup to the result's document rather than to the element
                        // object kept from Run.
                        ElementId id = new ElementId(el.Id.IntegerValue);
                        Element e = doc.GetElement(id);
                        Group group = e as Group;
                        group.UngroupMembers();
                    }
                    catch
                    {

                    }
                }

                tx.Commit();
            }
            catch
            {
                tx.RollBack();
            }
        }
        #endregion

        #region Xml serialization
        /// <summary>
        /// CorrectGroup is written as '1' or '0' alongside Operator and Target, all under one
        /// Details element.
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
            XmlElement eleCG = parent.OwnerDocument.CreateElement("CorrectGroup");
            ele.AppendChild(eleCG); eleCG.InnerText = _correctGroups ? "1" : "0";
        }
        /// <summary>
        /// Missing nodes keep the current values. CorrectGroup becomes true only for the exact text
        /// '1', so any other text reads as false. Parse failures for Operator and Target throw as
        /// in the families check.
        /// </summary>
        public override void FromXml(XmlNode checkNode)
        {
            base.FromXml(checkNode);
            XmlNode eleOp = checkNode.SelectSingleNode("./Details/Operator");
            if (eleOp != null)
            {
                _operator = (NumberOfGroups.OperatorEnum)Enum.Parse(typeof(NumberOfGroups.OperatorEnum), eleOp.InnerText);
            }

            XmlNode eleVal = checkNode.SelectSingleNode("./Details/Target");
            if (eleVal != null)
            {
                _numTarget = Convert.ToInt32(eleVal.InnerText, (IFormatProvider)CultureInfo.InvariantCulture);
            }

            XmlNode eleGC = checkNode.SelectSingleNode("./Details/CorrectGroup");
            if (eleGC != null)
            {
                _correctGroups = (eleGC.InnerText == "1");
            }
        }
        #endregion
    }

    #region Group Summary Table helper
    /// <summary>
    /// Collects one entry per distinct group name from a list of elements. TableElements stays null
    /// until the first group is added, so an empty input leaves it null.
    /// </summary>
    public class GroupSummaryTableElements
    {
        List<GSTelement> _tableElements;
        public List<GSTelement> TableElements
        {
            get { return _tableElements; }
            set { _tableElements = value; }
        }

        /// <summary>
        /// For each group, an existing entry with the same Name only has its Occurences raised, so
        /// member details come solely from the first group seen with that name. Example: two groups
        /// named 'Bath A', the first with members Sink, Sink and Door, give one entry with
        /// Occurences 2 and members Sink ×2 and Door ×1, whatever the second group holds. Elements
        /// that throw while being read, including non-groups, are skipped by the outer catch.
        /// </summary>
        public void SetList(List<Element> elements)
        {
            foreach (Element el in elements)
            {
                try
                {
                    Group gp = el as Group;

                    GSTelement gstEl = null;
                    try
                    {
                        // While _tableElements is still null, Find throws and the catch leaves
                        // gstEl null, so the first group always starts a new entry.
                        gstEl = _tableElements.Find(m => m.Name == gp.Name);
                    }
                    catch
                    {

                    }

                        if (gstEl != null)
                    {
                        gstEl.Occurences += 1;
                    }
                    else
                    {
                        gstEl = new GSTelement();
                        gstEl.Name = gp.Name;
                        gstEl.Occurences = 1;
                        gstEl.Members = new List<MemberElement>();
                        foreach (ElementId id in gp.GetMemberIds())
                        {
                            Element member = gp.Document.GetElement(id);
                            MemberElement memberEl = null;
                            try
                            {
                                // Members are merged by element name only, so different kinds of
                                // element sharing a name are counted together under the first
                                // one's Type and Category.
                                memberEl = gstEl.Members.Find(m => m.Name == member.Name);
                            }
                            catch
                            {
                                
                            }

                            if (memberEl != null)
                            {
                                memberEl.Occurences += 1;
                            }
                            else
                            {
                                memberEl = new MemberElement();
                                memberEl.Name = member.Name;
                                // Runtime .NET class name of the member element, for example
                                // FamilyInstance.
                                memberEl.Type = member.GetType().Name;
                                // Members are looked up in the group's own document.
                                ElementType memberType = gp.Document.GetElement(member.GetTypeId()) as ElementType;
                                // Holds the name of the member's element type, or '???' when its
                                // type id does not resolve to an ElementType.
                                memberEl.Category = memberType != null ? memberType.Name : "???";
                                memberEl.Occurences = 1;
                                gstEl.Members.Add(memberEl);
                            }
                        }
                        // The list is created and the entry added only after all members are read,
                        // so a group that throws while its members are read is never added.
                        if (_tableElements == null)
                            _tableElements = new List<GSTelement>();
                        _tableElements.Add(gstEl);
                    }
                }
                catch
                {

                }
            }
        }
    }

    /// <summary>
    /// One summary row: a group name, how many groups share it, and the member breakdown of the
    /// first such group.
    /// </summary>
    public class GSTelement
    {
        public string Name { get; set; }
        public int Occurences { get; set; }
        public List<MemberElement> Members { get; set; }
    }

    /// <summary>
    /// One distinct member name within a summary row, with its class name, element type name and
    /// count.
    /// </summary>
    public class MemberElement
    {
        public string Name { get; set; }
        public string Type { get; set; }
        public string Category { get; set; }
        public int Occurences { get; set; }
    }
    #endregion
}
