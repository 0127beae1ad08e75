/*
 * Reports every family instance in the filtered set whose Mirrored flag is set. The constructor
 * limits the RevitElementFilter to FamilyInstance, and Run collects the mirrored instances into a
 * GenericElementResults and sets pass or fail. ParseReport, BuildItemTree and buildFamilyTable
 * then show that list with category, id and level, and also room where it can be read. The check
 * is marked as not correctable, and Correct does nothing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using Autodesk.Revit.DB;

using BIMStandardsManager.Resources;
using BIMStandardsManager.Windows.CheckDetailControls;

namespace BIMStandardsManager.Checks
{
    [CheckAttribute("Mirrored Components", "Standards")]
    class MirroredComponents : Check
    {
        public MirroredComponents(string name, bool isCondition)
            : base(name, isCondition)
        {
            _filter = new RevitElementFilter();
            RevitElementFilter REFilter = _filter as RevitElementFilter;
            // Limits the filter to the FamilyInstance sub-type, so that Run only sees family
            // instances unless SetSubTypes is changed later.
            REFilter.SetSubTypes(new string[] { typeof(FamilyInstance).Name });

            // Pass message settings:
            _outputMessageFail = string.Format("<B>%CheckName%: %CheckResult%</B><BR/><BR/><P>{0} %NumMirroredComponents% {1} %FilterSize% {2}</P>%MirroredComponents%",
                CheckResources.String_ThereWere, CheckResources.String_OutOf, CheckResources.String_ComponentsWhichAreMirrored);
            _outputMessagePass = string.Format("<B>%CheckName%: %CheckResult%</B><BR/><BR/><P>{0} %FilterSize% {1}</P>",
                CheckResources.String_ThereWereNoMirroredComponentsOutOf, CheckResources.String_Examined);
            // NoDetailsAvailable is the detail control because this check has no settings of its
            // own to edit. GenericElementResults keeps the mirrored elements themselves rather
            // than copies of their values.
            _detailWindowControl = typeof(NoDetailsAvailable);
            _resultsType = typeof(GenericElementResults);
            _correctable = false;
            SupportsEmbeddedFamilies = true;
            SupportsFamilyDocuments = true;
        }

        public override void Run(CheckResult result)
        {
            // A null or empty element list leaves badElements empty, so the check passes. The cast
            // below still skips any element that is not a FamilyInstance.
            List<Element> badElements = new List<Element>();

            RevitElementFilter REFilter = _filter as RevitElementFilter;
            List<Element> elements = REFilter.GetElements();

            if (elements != null && elements.Count > 0)
            {
                foreach (Element e in elements)
                {
                    FamilyInstance fi = e as FamilyInstance;
                    if (fi != null && fi.Mirrored)
                    {
                        badElements.Add(fi); // Put the mirrored component into our results list
                    }
                }
            }

            // Set the result status code based on whether we passed or failed
            if (badElements.Count == 0)
            {
                result.Status = CheckResult.StatusEnum.Passed;
            }
            else
            {
                result.Status = CheckResult.StatusEnum.Failed;
            }
            // Finally, save the bad bunch. We have to cast the result to our local type
            GenericElementResults curResult = result as GenericElementResults;
            curResult.BadElements = badElements;
        }

        public override List<ReportVariable> GetReportVariables()
        {
            // Adds the count and the table placeholders that ParseReport fills to the base list.
            List<ReportVariable> output = base.GetReportVariables();
            output.Add(new ReportVariable(ReportVariable.VariableTypeEnum.Value, CheckResources.String_NumberofMirroredComponents, "%NumMirroredComponents%"));
            output.Add(new ReportVariable(ReportVariable.VariableTypeEnum.Table, CheckResources.String_MirroredComponentTable, "%MirroredComponents%"));
            return output;
        }

        public override void ParseReport(CheckResult result, ref string report)
        {
            GenericElementResults curResult = result as GenericElementResults;
            // Example: with two mirrored instances, %NumMirroredComponents% becomes "2" and
            // %MirroredComponents% becomes a table with two data rows.
            if (report.Contains("%NumMirroredComponents%"))
            {
                report = report.Replace("%NumMirroredComponents%", curResult.BadElements.Count.ToString());
            }
            if (report.Contains("%MirroredComponents%"))
            {
                report = report.Replace("%MirroredComponents%", buildFamilyTable(curResult));
            }
        }

        public override void BuildItemTree(CheckResult result, TreeNode node)
        {
            // Node text holds category, name and id. Level and room are added only when the
            // instance has a valid level id and a room that can be read, and any exception from
            // Room leaves the room part out.
            GenericElementResults curResult = result as GenericElementResults;
            if (curResult != null && curResult.BadElements != null)
            {
                foreach (Element e in curResult.BadElements)
                {
                    FamilyInstance fi = e as FamilyInstance;
                    if (fi != null)
                    {
                        TreeNode newNode = new TreeNode(); // If mirrored component, make a new node in the detailed output tree
                        string category = string.Empty;
                        if (fi.Category != null)
                        {
                            category = fi.Category.Name;
                        }
                        newNode.Text = string.Format("{0}: {1} ({2}={3})", category, fi.Name, CommonResources.String_ID, fi.Id.IntegerValue);
                        if (fi.LevelId != ElementId.InvalidElementId)
                        {
                            newNode.Text += string.Format(" ({0}={1})", CommonResources.String_Level, fi.Document.GetElement(fi.LevelId).Name);
                        }
                        try
                        {
                            if (fi.Room != null)
                            {
                                newNode.Text += string.Format(" ({0}={1})", CommonResources.String_Room, fi.Room.Name);
                            }
                        }
                        catch { }
                        // The integer id stored in Tag is the same value that the table's ID
                        // column shows.
                        newNode.Tag = fi.Id.IntegerValue; // put the element's ID there for future reference
                        node.Nodes.Add(newNode); // add this node to the tree
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing; the constructor marks this check as not correctable.
        /// </summary>
        public override void Correct(CheckResult res)
        {
        }

        /// <summary>
        /// Builds the six-column HTML table for %MirroredComponents%. Family and type names come
        /// from the instance's Symbol, and each non-FamilyInstance element is skipped without a
        /// row.
        /// </summary>
        static string buildFamilyTable(GenericElementResults result)
        {
            StringBuilder output = new StringBuilder();
            output.Append(string.Format("<TABLE border=1><TR><TH>{0}</TH><TH>{1}</TH><TH>{2}</TH><TH>{3}</TH><TH>{4}</TH><TH>{5}</TH></TR>",
                CommonResources.String_Category, CommonResources.String_ID, CommonResources.String_Family, CommonResources.String_Type,
                CommonResources.String_Level, CommonResources.String_Room));

            // For every bad element in the list, add a new row to the output.
            int count = 0;
            foreach (Element e in result.BadElements)
            {
                FamilyInstance fi = e as FamilyInstance;
                if (fi != null) // If mirrored component, fetch data
                {
                    count++; // keep track of how many we've added
                    // "???" and &nbsp; keep every table cell filled, so a missing category, level
                    // or room never collapses a row.
                    string category = fi.Category != null ? fi.Category.Name : "???";
                    // The level name is looked up in the instance's own document by LevelId. An
                    // invalid id leaves a non-breaking space in that cell.
                    string level = fi.LevelId != ElementId.InvalidElementId ? fi.Document.GetElement(fi.LevelId).Name : "&nbsp;";
                    string room = "&nbsp;";
                    // Same guard as in BuildItemTree: a Room that throws leaves the cell as
                    // &nbsp;.
                    try
                    {
                        room = fi.Room != null ? fi.Room.Name : "&nbsp;";
                    }
                    catch { }
                    output.AppendFormat("<TR><TD>{0}</TD><TD>{1}</TD><TD>{2}</TD><TD>{3}</TD><TD>{4}</TD><TD>{5}</TD></TR>",
                        category, e.Id.IntegerValue, fi.Symbol.Family.Name, fi.Symbol.Name, level, room);
                }
            }
            output.Append("</TABLE>");
            return output.ToString();
        }
    }
}
