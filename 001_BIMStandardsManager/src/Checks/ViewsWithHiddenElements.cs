/*
 * Finds views in a Revit project that have model elements hidden in them, reports those views, and
 * can unhide the elements. Run gathers every element of the document once into a static list. It
 * then passes each view from the ViewFilter to test, which scans that list and fills in a result
 * entry for the view. ParseReport turns the stored results into HTML tables, and BuildItemTree
 * turns them into a tree. Both cut off each view's element list at the configured maximum. Correct
 * finds each recorded view again by its integer id and unhides the recorded elements inside a
 * single transaction.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using Autodesk.Revit.DB;
using BIMStandardsManager.Helpers;
using BIMStandardsManager.Resources;

namespace BIMStandardsManager.Checks
{
    [Check("Views With Hidden Elements", "Visibility/Graphics")]
    class ViewsWithHiddenElements : Check
    {
        /// <summary>
        /// A static initializer, so the limit is read from the session configuration once, when the
        /// class is first used, and later configuration changes are not seen here.
        /// </summary>
        static int _maxReportedElements = SessionManager.GetInstance().ConfigFile.CheckOptions.MaxElementToReport;
        private List<string> _viewElementNames;

        /// <summary>
        /// Static and shared by all instances: Run fills it and test reads it, so test relies on
        /// the list from the most recent Run.
        /// </summary>
        private static List<Element> _allElements;
        public List<String> ViewElementNames { get => _viewElementNames; set => _viewElementNames = value; }

        public ViewsWithHiddenElements(string name, bool isCondition) : base(name, isCondition)
        {
            // %NumBadViews% and %ViewTable% in these templates are substituted by ParseReport
            // below; the other placeholders are not replaced in this class.
            _outputMessageFail = String.Format("<B>%CheckName%: %CheckResult%</B><BR/><BR/><P>{0} %NumBadViews% {1} %FilterSize% {2}</P><BR/>%ViewTable%", CheckResources.String_ThereWere, CheckResources.String_OutOf, CheckResources.String_ElementsWhichDidNotMatchTheRequirements);
            _outputMessagePass = String.Format("<B>%CheckName%: %CheckResult%</B><BR/><BR/><P>{0} %FilterSize% {1}</P><BR/>", CheckResources.String_ThereWereNoElements, CheckResources.String_CheckedWhichDidNotMatchTheRequirements);

            _filter = new ViewFilter();
            _detailWindowControl = typeof(Windows.CheckDetailControls.ViewsWithHiddenElementsDetails);
            _resultsType = typeof(ViewsWithHiddenElementsResult);
            _correctable = true;
            SupportsProjects = true;
            SupportsFamilyDocuments = false;
            SupportsEmbeddedFamilies = false;
        }

        public override void Run(CheckResult result)
        {
            var doc = SessionManager.GetInstance().CurrentModel;
            var revitDoc = doc.GetRevitDoc();
            // first we collect all the elements since this parameter is slow
            _allElements = FilterHelper.CollectorContainingAllElements(revitDoc).ToList();
            var _viewsWithHidden = (ViewsWithHiddenElementsResult)result;
            // A new list is assigned on every run, so running again does not add to views recorded
            // by an earlier run.
            _viewsWithHidden.BadViews = new List<VWHEresult>();
            // loop through all the views and record the elements in each one that are hidden
            var vFil = _filter as ViewFilter;
            var views = vFil.GetElements();
            foreach (var view in views)
            {
                VWHEresult res = new VWHEresult();
                // test fills res with the view's id, name, type and hidden elements. It returns
                // true only when at least one element passed its category filter, and only those
                // views are kept.
                var bad = test(view, ref res);
                if (bad)
                {
                    _viewsWithHidden.BadViews.Add(res);
                }
            }
            // With no bad views, which includes a filter that returned no views at all, the check
            // passes.
            if (_viewsWithHidden.BadViews.Count == 0)
            {
                result.Status = CheckResult.StatusEnum.Passed;
            }
            else
            {
                result.Status = CheckResult.StatusEnum.Failed;
            }
        }

        public override List<ReportVariable> GetReportVariables()
        {
            var vars = base.GetReportVariables();
            vars.Add(new ReportVariable(ReportVariable.VariableTypeEnum.Value,
                CheckResources.String_NumberofViews, @"%NumBadViews%"));
            vars.Add(new ReportVariable(ReportVariable.VariableTypeEnum.Table,
                CheckResources.String_ViewTable, @"%ViewTable%"));
            vars.Add(new ReportVariable(ReportVariable.VariableTypeEnum.Table,
                CheckResources.String_ViewTableFull, @"%ViewTableFull%"));

            return vars;
        }

        public override void ParseReport(CheckResult result, ref String report)
        {
            var res = (ViewsWithHiddenElementsResult)result;
            if (report.Contains("%NumBadViews%"))
            {
                // A result whose BadViews was never set reports "0" instead of failing.
                report = report.Replace("%NumBadViews%",res.BadViews != null ? res.BadViews.Count.ToString() : "0");
            }
            if (report.Contains("%ViewTable%"))
            {
                report = report.Replace("%ViewTable%", buildViewTable(res));
            }
            if (report.Contains("%ViewTableFull%"))
            {
                report = report.Replace("%ViewTableFull%", buildFullViewTable(res));
            }

        }

        public override void BuildItemTree(CheckResult result, TreeNode node)
        {
            var res = result as ViewsWithHiddenElementsResult;
            if (res != null && res.BadViews != null)
            {
                foreach (var view in res.BadViews)
                {
                    int count = 0;
                    var viewNode = new TreeNode();
                    // Each view node shows type, name and id. Tag holds the same integer id that
                    // Correct later turns back into an ElementId.
                    viewNode.Text = String.Format("{0}: {1} ({2}={3})", view.TypeName, view.Name, CommonResources.String_ID, view.Id);
                    viewNode.Tag = view.Id;
                    node.Nodes.Add(viewNode);
                    foreach (var hide in view.HiddenElms)
                    {
                        count++;
                        // Only counts below the maximum get their own node. With a maximum of 5
                        // and 10 hidden elements, elements 1 to 4 are listed. On the fifth element
                        // a summary node reports 10 - 5 = 5 more, and the loop stops.
                        if (count < _maxReportedElements)
                        {
                            var hideNode = new TreeNode();
                            hideNode.Text = String.Format("{0}: {1}: {2} ({3}={4})", hide.TypeName, hide.Name, hide.Category, CommonResources.String_ID, hide.Id);
                            hideNode.Tag = hide.Id;
                            viewNode.Nodes.Add(hideNode);
                        }
                        else
                        {
                            var naNode = new TreeNode();
                            int numRemaining = view.HiddenElms.Count - count;
                            naNode.Text = String.Format("{0} {1} {2}", CheckResources.String_And, numRemaining, CheckResources.String_MoreElementsNotReported);
                            viewNode.Nodes.Add(naNode);
                            break;
                        }
                    }
                }
            }
        }

        public override void Correct(CheckResult res)
        {
            var doc = res.Document.GetRevitDoc();
            // Every view is unhidden inside this one transaction, named after the check, so any
            // exception undoes the changes made to all views.
            var trans = new Transaction(doc, this.Name);
            try
            {
                trans.Start();
                var viewRes = (ViewsWithHiddenElementsResult)res;
                foreach (var view in viewRes.BadViews)
                {
                    ElementId viewId = new ElementId(view.Id);
                    // The view is looked up again by the id stored at check time rather than kept
                    // from Run.
                    Autodesk.Revit.DB.View v = doc.GetElement(viewId) as Autodesk.Revit.DB.View;

                    var hideCol = new List<ElementId>();
                    foreach (var hidden in view.HiddenElms)
                    {
                        // Each id is converted inside its own try, so a failure on one element
                        // does not stop the others from being collected.
                        try
                        {
                            ElementId eleId = new ElementId(hidden.Id);
                            hideCol.Add(eleId);
                        }
                        catch { };
                    }
                    // All recorded elements of the view are unhidden in a single call, and the
                    // list is then cleared before the next view.
                    v.UnhideElements(hideCol);
                    hideCol.Clear();
                }
                trans.Commit();
            }
            catch
            {
                // Rolling back discards this call's unhides for every view. The exception is
                // caught here, so the caller is not told that the correction failed.
                trans.RollBack();
            }
        }

        public override void ToXml(XmlElement parent)
        {
            base.ToXml(parent);
            // Writes a Details element that holds an Operator child with a Type attribute; the
            // attribute is given no value.
            XmlElement details = parent.OwnerDocument.CreateElement("Details");
            parent.AppendChild(details);
            XmlElement operEle = parent.OwnerDocument.CreateElement("Operator");
            details.AppendChild(operEle);
            XmlAttribute operAttr = parent.OwnerDocument.CreateAttribute("Type");
            operEle.Attributes.Append(operAttr);
        }


        public override void FromXml(XmlNode checkNode)
        {
            base.FromXml(checkNode);
            var details = checkNode.SelectSingleNode("./Details");
        }

        private static string buildViewTable(ViewsWithHiddenElementsResult result)
        {
            StringBuilder htmlString = new StringBuilder();
            // Summary table: one row per bad view, showing only the number of hidden elements,
            // with no truncation.
            htmlString.Append(String.Format("<TABLE border=1><TR><TH>{0}</TH><TH>{1}</TH><TH>{2}</TH><TH>{3}</TH></TR>", CommonResources.String_ViewType, CommonResources.String_ID, CommonResources.String_ViewName, CheckResources.String_NumberofHidden));
            foreach (VWHEresult prob in result.BadViews)
            {
                htmlString.AppendFormat("<TR><TD>{0}</TD><TD>{1}</TD><TD>{2}</TD><TD>{3}</TD></TR>", prob.TypeName, prob.Id, prob.Name, prob.HiddenElms.Count);
            }
            htmlString.Append("</TABLE>");
            return htmlString.ToString();
        }

        private static string buildFullViewTable(ViewsWithHiddenElementsResult result)
        {
            StringBuilder htmlString = new StringBuilder();
            htmlString.Append(String.Format("<TABLE border=1><TR><TH>{0}</TH><TH>{1}</TH><TH>{2}</TH><TH>{3}</TH><TH>{4}</TH><TH>{5}</TH><TH>{6}</TH><TH>{7}</TH></TR>", CommonResources.String_ViewType, CommonResources.String_ID, CommonResources.String_ViewName, CheckResources.String_NumberofHidden,CommonResources.String_ElementType,CommonResources.String_ElementCat,CommonResources.String_ElementName, CommonResources.String_ElementID));
            foreach (VWHEresult view  in result.BadViews)
            {
                // Each view gets a header row whose element columns are left empty by a
                // four-column span. Its element rows then leave the four view columns empty.
                htmlString.AppendFormat("<TR><TD>{0}</TD><TD>{1}</TD><TD>{2}</TD><TD>{3}</TD><TD colspan=\"4\"></TD></TR>", view.TypeName, view.Id, view.Name, view.HiddenElms.Count);
                int count = 0;
                foreach (var hide in view.HiddenElms)
                {
                    count++;
                    // Uses the same cutoff as BuildItemTree, so the full table and the tree list
                    // the same elements and report the same remaining count.
                    if (count < _maxReportedElements)
                    {
                        htmlString.AppendFormat("<TR><TD colspan=\"4\"></TD><TD>{0}</TD><TD>{1}</TD><TD>{2}</TD><TD>{3}</TD></TR>", hide.TypeName, hide.Category, hide.Name, hide.Id);
                    }
                    else
                    {
                        int numRemaining = view.HiddenElms.Count - count;
                        // The remaining count is joined into the format string directly. Only the
                        // two resource strings go through the {0} and {1} slots.
                        htmlString.Append(String.Format("<TR><TD colspan=\"4\">{0} " + numRemaining.ToString() + " {1}</TD></TR>", CheckResources.String_And, CheckResources.String_MoreNotReported));
                        break;
                    }
                }
            }
            htmlString.Append("</TABLE>");
            return htmlString.ToString();
        }

        private bool test(Autodesk.Revit.DB.View testView, ref VWHEresult res)
        {
            bool retval = false;
            // The view's identity is recorded before the scan, so res is filled in even when test
            // returns false and the caller discards it.
            res.Id = testView.Id.IntegerValue;
            res.Name = testView.Name;
            res.TypeName = testView.ViewType.ToString();
            res.HiddenElms = new List<HiddenElement>();
            // loop through all the elements and record ones which are hidden in this view
            foreach (var element in _allElements)
            {
                // IsHidden is called for every collected element against every view, so the work
                // grows with elements times views. That is why Run collects the elements once
                // rather than once per view.
                bool isHid = element.IsHidden(testView);
                if (isHid)
                {
                    // Elements with no category are kept. Viewer and section box elements are
                    // skipped even when hidden, so they never make a view fail.
                    if (element.Category == null || 
                        (element.Category.Id.IntegerValue != (int)BuiltInCategory.OST_Viewers && 
                         element.Category.Id.IntegerValue != (int)BuiltInCategory.OST_SectionBox))
                    {
                        HiddenElement he = new HiddenElement();
                        he.Id = element.Id.IntegerValue;
                        he.Name = element.Name;
                        try
                        {
                            // For an element with no category, reading Name throws, and the catch
                            // leaves Category unset instead of dropping the element.
                            he.Category = element.Category.Name;
                        }
                        catch { };
                        try
                        {
                            he.TypeName = element.GetType().Name;
                        }
                        catch { };
                        // retval becomes true on the first element that passes the filter and is
                        // never reset, so one such element is enough to mark the view as bad.
                        retval = true;
                        res.HiddenElms.Add(he);
                    }
                }
            }
            return retval;
        }
    }
}
