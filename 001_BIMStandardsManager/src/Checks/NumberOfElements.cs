/*
 * Counts the elements a configurable Revit element filter returns and passes or fails that count
 * against a target number using a chosen comparison operator. Run stores the whole filtered list
 * in a GenericElementResults, so it must run before ParseReport or BuildItemTree read that list.
 * ParseReport fills report placeholders from the stored list, either as a count or as HTML tables.
 * BuildItemTree turns the same list into tree nodes, and both output paths stop after a configured
 * maximum number of elements. ToXml and FromXml save and load the operator and target under a
 * Details node.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;

using Autodesk.Revit.DB;

using BIMStandardsManager.Helpers;
using BIMStandardsManager.Resources;
using BIMStandardsManager.Windows.CheckDetailControls;

namespace BIMStandardsManager.Checks
{
    [CheckAttribute("Number of Elements", "Standards")]
    class NumberOfElements : Check
    {
        /// <summary>
        /// The count that test compares the actual number of elements against; it is saved as the
        /// Target node.
        /// </summary>
        private int _numTarget;

        /// <summary>
        /// Until it is set or loaded, this holds Equals, the enum's zero value, so a new check with
        /// target 0 passes only when the filter finds no elements.
        /// </summary>
        private OperatorEnum _operator;

        /// <summary>
        /// This is read from the session configuration once, when the type is first initialised,
        /// and all instances share it. Because the loops compare count &lt; max, at most max - 1
        /// elements are listed.
        /// </summary>
        private static int _maxReportedElements = SessionManager.GetInstance().ConfigFile.CheckOptions.MaxElementToReport;

        /// <summary>
        /// Members are persisted by name through ToString and Enum.Parse, so renaming one stops
        /// saved checks that use it from loading.
        /// </summary>
        public enum OperatorEnum
        {            
            Equals,
            GreaterThan,
	        GreaterThanOrEqual,
            LessThan,	        
	        LessThanOrEqual,
	        IsNot      
        };

        public int NumTarget
        {
            get { return _numTarget; }
            set { _numTarget = value; }
        }

        public OperatorEnum Operator
        {
            get { return _operator; }
            set { _operator = value; }
        }

        /// <summary>
        /// The message templates keep %CheckName%, %CheckResult% and %NumElements% as placeholders
        /// to be filled when the report is parsed.
        /// </summary>
        public NumberOfElements(string name, bool isCondition)
            : base(name, isCondition)
        {
            _filter = new RevitElementFilter();
            _detailWindowControl = typeof(NumberOfElemDetails);
            
            _resultsType = typeof(GenericElementResults);

            SupportsFamilyDocuments = true;
            SupportsEmbeddedFamilies = true;
            SupportsProjects = true;

            _outputMessageFail = String.Format(
                "<B>%CheckName%: %CheckResult%</B><BR/><BR/>" +
                "<P>{0} %NumElements% {1}</P>",
                CheckResources.String_ThereWere,
                CheckResources.String_WhichDidNotMeetTheCriteriaofThisCheck);

            _outputMessagePass = String.Format(
                "<B>%CheckName%: %CheckResult%</B><BR/><BR/>" +
                "<P>{0} %NumElements% {1}</P>",
                CheckResources.String_ThereWere,
                CheckResources.String_WhichMetTheCriteriaofThisCheck);
        }

        /// <summary>
        /// A null element list counts as zero. For example, with operator GreaterThan, target 5 and
        /// 7 elements found, the check passes.
        /// </summary>
        public override void Run(CheckResult result)
        {
            var filter = _filter as RevitElementFilter;

            List<Element> elements = filter.GetElements();

            int actual = 0;

            if (elements != null)
            {
                actual = elements.Count;
            }

            bool pass = test(actual);

            if (pass)
            {
                result.Status = CheckResult.StatusEnum.Passed;
            }
            else
            {
                result.Status = CheckResult.StatusEnum.Failed;
            }

            // The result is stored whether the check passes or fails, so %NumElements% always
            // reports the filtered count. The cast throws if the caller's result is not the type
            // set in _resultsType.
            var nearTypeResults = (GenericElementResults)result;
            nearTypeResults.BadElements = elements;        
        }

        public override void ParseReport(CheckResult result, ref string report)
        {
            var typeResult = result as GenericElementResults;

            List<Element> badElements = typeResult.BadElements;

            // *NumElements* replaced with the number of elements found by this check
            if (report.Contains("%NumElements%"))
            {
                report = report.Replace("%NumElements%", (badElements != null ? badElements.Count.ToString() : "0"));
            }

            // *NumTarget replaced with the target set in the checker for number of elements
            if (report.Contains("%NumTarget%"))
            {
                report = report.Replace("%NumTarget%", _numTarget.ToString());
            }

            if (report.Contains("%ElementTable%"))
            {
                report = report.Replace("%ElementTable%", buildElementTable(badElements, false));
            }

            if (report.Contains("%ElementTableWithCats%"))
            {
                report = report.Replace("%ElementTableWithCats%", buildElementTable(badElements, true));
            }

            // Only the first %ElemTable[...]% tag is replaced, because replaceElemTableTag handles
            // a single regex match.
            if (report.Contains("%ElemTable["))
            {
                replaceElemTableTag(badElements, ref report);
            }
        }

        public override List<ReportVariable> GetReportVariables()
        {
            List<ReportVariable> vars = base.GetReportVariables();

            vars.Add(new ReportVariable(ReportVariable.VariableTypeEnum.Value, CheckResources.String_NumberofElements, "%NumElements%"));
            vars.Add(new ReportVariable(ReportVariable.VariableTypeEnum.Value, CheckResources.String_TargetNumberofElements, "%NumTarget%"));
            vars.Add(new ReportVariable(ReportVariable.VariableTypeEnum.Table, CheckResources.String_ElementTable, "%ElementTable%"));
            vars.Add(new ReportVariable(ReportVariable.VariableTypeEnum.Table, CheckResources.String_ElementTableWithCategories, "%ElementTableWithCats%"));

            return vars;
        }

        /// <summary>
        /// Each element becomes a node labelled with its runtime type name and integer id, and the
        /// id is stored in Tag. For example, with a cap of 3 and 5 elements, two element nodes are
        /// added, followed by one node reporting 2 more.
        /// </summary>
        public override void BuildItemTree(CheckResult result, TreeNode node)
        {
            var generic = result as GenericElementResults;
            if (generic != null && generic.BadElements != null)
            {
                Dictionary<int, string> categories = new Dictionary<int, string>();

                int count = 0;
                foreach (Element elem in generic.BadElements)
                {
                    count++;
                    if (count < _maxReportedElements)
                    {
                        TreeNode tvElem = new TreeNode();
                        string name = elem.GetType().Name;
                        name += String.Format(" ({0}={1})", CommonResources.String_ID, elem.Id.IntegerValue.ToString());
                        tvElem.Text = name;
                        tvElem.Tag = elem.Id.IntegerValue;
                        node.Nodes.Add(tvElem);
                    }
                    else
                    {
                        TreeNode tvExtras = new TreeNode();
                        int more = generic.BadElements.Count - count;
                        tvExtras.Text = String.Format("{0} {1} {2}", CheckResources.String_And, more, CheckResources.String_MoreElementsNotReported);
                        node.Nodes.Add(tvExtras);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Maps each BuiltInCategory integer value to its member name. Dictionary.Add would throw
        /// if two members shared a value.
        /// </summary>
        private static Dictionary<int, string> getCategoryBuiltIns()
        {
            Dictionary<int, string> categories = new Dictionary<int, string>();

            foreach (BuiltInCategory category in Enum.GetValues(typeof(BuiltInCategory)))
            {
                categories.Add((int)category, category.ToString());
            }

            return categories;
        }

        /// <summary>
        /// Builds an HTML table with either two columns (id, name) or three (category, id, name).
        /// The cats dictionary caches category names by id, so each category's Name is read once
        /// per call. A null list yields a table with only a header row. The element cap works as in
        /// BuildItemTree.
        /// </summary>
        private static string buildElementTable(List<Element> badElements, bool includeCat)
        {
            StringBuilder sb = new StringBuilder();
            if (includeCat)
            {
                sb.Append(String.Format("<TABLE border=1><TR><TH>{0}</TH><TH>{1}</TH><TH>{2}</TH></TR>",
                    CommonResources.String_Category,
                    CommonResources.String_ID,
                    CommonResources.String_ElementName));
            }
            else
            {
                sb.Append(String.Format("<TABLE border=1><TR><TH>{0}</TH><TH>{1}</TH></TR>",                    
                    CommonResources.String_ID,
                    CommonResources.String_ElementName));
            }
            Dictionary<int, string> cats = new Dictionary<int, string>();
            int count = 0;

            // is there data to bind to the table?
            foreach (Element r in badElements ?? new List<Element>())
            {
                // only print up to the maximum element number specified in the configuration file
                count++;
                if (count < _maxReportedElements)
                {
                    if (includeCat)
                    {
                        // The non-breaking space keeps the cell visible when no category is found.
                        string catName = "&nbsp;";
                        if (r.Category != null)
                        {
                            if (cats.ContainsKey(r.Category.Id.IntegerValue))
                            {
                                catName = cats[r.Category.Id.IntegerValue];
                            }
                            else
                            {
                                catName = r.Category.Name;
                                cats.Add(r.Category.Id.IntegerValue, catName);
                            }
                        }

                        // They might be a family
                        if (r.Category == null && r is Family)
                        {
                            var fam = r as Family;
                            if (fam.FamilyCategory != null)
                            {
                                if (cats.ContainsKey(fam.FamilyCategory.Id.IntegerValue))
                                {
                                    catName = cats[fam.FamilyCategory.Id.IntegerValue];
                                }
                                else
                                {
                                    catName = fam.FamilyCategory.Name;
                                    cats.Add(fam.FamilyCategory.Id.IntegerValue, catName);
                                }
                            }
                        }

                        sb.AppendFormat("<TR><TD>{0}</TD><TD>{1}</TD><TD>{2}</TD></TR>", catName, r.Id.IntegerValue, r.Name);
                    }
                    else
                    {
                        sb.AppendFormat("<TR><TD>{0}</TD><TD>{1}</TD></TR>", r.Id.IntegerValue, r.Name);
                    }
                }
                else
                {
                    // The closing row spans the table's column count, 2 or 3, so the "more not
                    // reported" text runs across the full row.
                    int more = badElements.Count - count;
                    int span = 2;
                    if (includeCat)
                    {
                        span = 3;
                    }
                    sb.Append(String.Format("<TR><TD colspan=\"{0}\">{1} {2} {3}</TD></TR>", span.ToString(), CheckResources.String_And, more.ToString(), CheckResources.String_MoreNotReported));
                    break;
                }
            }

            sb.Append("</TABLE>");

            return sb.ToString();
        }

        /// <summary>
        /// Takes the first matching tag and splits the text between its first '[' and first ']' on
        /// commas. For example, %ElemTable[Mark,Comments]% yields "Mark" and "Comments", while
        /// "Mark, Comments" would give " Comments" with a leading space, since nothing is trimmed.
        /// The parameter names, the current Revit document and the elements produce a DataTable,
        /// which is rendered to HTML and replaces the whole tag.
        /// </summary>
        private static void replaceElemTableTag(List<Element> badElements, ref string report)
        {
            Regex tagParser = new Regex(@"%ElemTable\[.+\]%");
            Match match = tagParser.Match(report);
            string fullTag = match.ToString();

            int first = fullTag.IndexOf("[");
            int last = fullTag.IndexOf("]");
            string parameters = fullTag.Substring(first + 1, last - first - 1);
            string[] paramList = parameters.Split(new char[] { ',' });

            DataTable dt = ElementTableHelper.GetTable(SessionManager.GetInstance().CurrentModel.GetRevitDoc(), badElements, paramList);

            string hTable = ElementTableHelper.BuildHTMLTable(dt);
            report = report.Replace(fullTag, hTable);         
        }

        /// <summary>
        /// This check has no automatic correction, so calling Correct always throws.
        /// </summary>
        public override void Correct(CheckResult res)
        {
            throw new Exception(ExceptionResources.String_TheMethodOrOperationIsNotImplemented);
        }

        /// <summary>
        /// The target is written with the invariant culture so FromXml can read it back the same
        /// way on any locale.
        /// </summary>
        public override void ToXml(XmlElement parent)
        {
            // Allow the generic check values to be added as well
            base.ToXml(parent);

            XmlElement details = parent.OwnerDocument.CreateElement("Details");
            parent.AppendChild(details);
            
            XmlNode opNode = parent.OwnerDocument.CreateElement("Operator");
            details.AppendChild(opNode);
            opNode.InnerText = _operator.ToString();

            XmlNode target = parent.OwnerDocument.CreateElement("Target");
            details.AppendChild(target);
            target.InnerText = _numTarget.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// A missing Operator or Target node leaves the current value in place. Enum.Parse throws
        /// on a name that is not an OperatorEnum member, and Convert.ToInt32 throws on non-numeric
        /// text.
        /// </summary>
        public override void FromXml(XmlNode checkNode)
        {
            base.FromXml(checkNode);//this gets the Passed, Name ect. node info
            
            var validNode = checkNode.SelectSingleNode("./Details/Operator");
            if (validNode != null)
            {
                _operator = (OperatorEnum)Enum.Parse(typeof(OperatorEnum), validNode.InnerText);
            }
           
            var numNode = checkNode.SelectSingleNode("./Details/Target");
            if (numNode != null)
            {
                _numTarget = Convert.ToInt32(numNode.InnerText, System.Globalization.CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Compares the actual count against _numTarget using _operator. For example, with
        /// LessThanOrEqual and target 3, a count of 3 passes and a count of 4 fails.
        /// </summary>
        private bool test(int actual)
        {
            switch (_operator)
            {
                case OperatorEnum.Equals: return actual == _numTarget;
                case OperatorEnum.GreaterThan: return actual > _numTarget;
                case OperatorEnum.GreaterThanOrEqual: return actual >= _numTarget;
                case OperatorEnum.IsNot: return (actual != _numTarget);
                case OperatorEnum.LessThan: return actual < _numTarget;
                case OperatorEnum.LessThanOrEqual: return actual <= _numTarget;
            }
            // This line is reached only when _operator holds a value that is not a declared
            // member, such as an integer cast into the enum.
            throw new Exception(ExceptionResources.String_UnknownOperator + " " + _operator.ToString());
        }
    }
}
