/*
 * Checks whether the number of rooms in the model satisfies a configured comparison, such as
 * "equals 12" or "less than 50". Run counts the rooms returned by a RoomElementFilter, compares
 * the count with the target through test, and stores the room list in the GenericElementResults.
 * ParseReport and BuildItemTree later read that list to fill report placeholders and to build tree
 * nodes. The operator and target are saved to a check's XML by ToXml and loaded back by FromXml
 * under Details/Operator and Details/Target.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Globalization;
using Autodesk.Revit.DB.Architecture;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.Data;
using BIMStandardsManager.Helpers;

namespace BIMStandardsManager.Checks
{
    [Check("Number of Rooms", "Standards")] 
    class NumberOfRooms:Check
    {
        // cache the config value to avoid multiple instantiations of the SessionManager instance
        private static int _maxReportedElements = SessionManager.GetInstance().ConfigFile.CheckOptions.MaxElementToReport;


        /// <summary>
        /// IsNot passes on any count other than the target; the other members compare the room
        /// count on the left with the target on the right.
        /// </summary>
        public enum OperatorEnum { Equals, GreaterThan, GreaterThanOrEqual, LessThan, LessThanOrEqual, IsNot };
        /// <summary>
        /// Defaults to 0 and the operator defaults to Equals, so a check that is never configured
        /// passes only when the model has no rooms.
        /// </summary>
        private int _numTarget = new int();
        private OperatorEnum _operator = new OperatorEnum();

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
        /// Sets the room filter, the details control type and the GenericElementResults type, and
        /// builds the pass and fail HTML templates. The templates keep %NumRooms% and, for the pass
        /// message only, %RoomTable% for ParseReport to replace.
        /// </summary>
        public NumberOfRooms(string name, bool isCondition)
            : base(name, isCondition)
        {
            _filter = new RoomElementFilter();
            _detailWindowControl = typeof(Windows.CheckDetailControls.NumberOfRoomsDetails);
            _resultsType = typeof(GenericElementResults);

            _outputMessageFail = string.Format("<B>%CheckName%: %CheckResult%</B>" +
                                               "<BR/><BR/>" +
                                               "<P>{0} %NumRooms% {1}</P>", 
                                               Resources.CheckResources.String_ThereWere, 
                                               Resources.CheckResources.String_WhichDidNotMeetTheCriteriaofThisCheck);
            _outputMessagePass = string.Format("<B>%CheckName%: %CheckResult%</B>" +
                                               "<BR/><BR/>" +
                                               "<P>{0} %NumRooms% {1}</P>%RoomTable%", 
                                               Resources.CheckResources.String_ThereWere,
                                               Resources.CheckResources.String_WhichMetTheCriteriaofThisCheck);
        }

        /// <summary>
        /// Status depends only on the room count. The full room list is stored in every case, so
        /// %NumRooms% reports the same count whether the check passed or failed.
        /// </summary>
        public override void Run(CheckResult result)
        {
            // only works when filter is RoomElementFilter because Revit doesn't say RoomElementFilter is a BuiltInCategory of RoomTag
            RoomElementFilter filter = _filter as RoomElementFilter;
            // it's the only one that returns Rooms because it overrides the GetElements() method.

            List<Autodesk.Revit.DB.Element> allRooms = filter.GetElements();
            // If GetElements returns null the count stays 0, and that 0 is what test compares.
            int rmCount = 0;
            if (allRooms != null)
            {
                rmCount = allRooms.Count;
            }
            // compare the count to the check value
            bool passed = test(rmCount);
            if (passed)
            {
                result.Status = CheckResult.StatusEnum.Passed;
            }
            else
            {
                result.Status = CheckResult.StatusEnum.Failed;
            }
            // The cast throws if the caller passes a result that is not a GenericElementResults,
            // so result must match _resultsType.
            GenericElementResults r = (GenericElementResults)result;
            r.BadElements = allRooms;

        }

        /// <summary>
        /// Adds this check's three placeholders to the base list; %RoomTable% is marked as a table
        /// variable and the other two as values.
        /// </summary>
        public override List<ReportVariable> GetReportVariables()
        {
            List<ReportVariable> l = base.GetReportVariables();
            l.Add(new ReportVariable(ReportVariable.VariableTypeEnum.Value, Resources.CheckResources.String_NumberofRooms, "%NumRooms%"));
            l.Add(new ReportVariable(ReportVariable.VariableTypeEnum.Value, Resources.CheckResources.String_TargetNumberofRooms, "%NumTarget%"));
            l.Add(new ReportVariable(ReportVariable.VariableTypeEnum.Table, Resources.CheckResources.String_RoomTable, "%RoomTable%"));
            return l;
        }


        /// <summary>
        /// Each placeholder is replaced only if the report contains it. A null room list becomes
        /// "0" for %NumRooms% and an empty table for %RoomTable%.
        /// </summary>
        public override void ParseReport(CheckResult result, ref string report)
        {
            GenericElementResults r = result as GenericElementResults;
            List<Autodesk.Revit.DB.Element> badElements = r.BadElements;
            if (report.Contains("%NumRooms%"))
            {
                report = report.Replace("%NumRooms%", badElements != null ? badElements.Count.ToString() : "0");

            }
            if (report.Contains("%NumTarget%"))
            {
                report = report.Replace("%NumTarget%", _numTarget.ToString());
            }
            if (report.Contains("%RoomTable%"))
            {
                report = report.Replace("%RoomTable%", buildElementTable(badElements ?? new List<Autodesk.Revit.DB.Element>()));
            }

            // Any %ElemTable[...]% tag is expanded into a table of the listed parameters by
            // replaceElemTableTag.
            if (report.Contains("%ElemTable["))
            {
                replaceElemTableTag(badElements, ref report);
            }
        }

        /// <summary>
        /// Adds one child node per stored room, tagged with its integer element id, until the
        /// configured limit stops the loop.
        /// </summary>
        public override void BuildItemTree(CheckResult result, TreeNode node)
        {
            GenericElementResults r = result as GenericElementResults;
            if (r != null)
            {
                if (r.BadElements != null)
                {
                    int count = 0;
                    foreach (Autodesk.Revit.DB.Element e in r.BadElements)
                    {
                        count++;
                        // With a limit of 3 and 10 rooms, rooms 1 and 2 get nodes, and the third
                        // pass adds an "and 7 more" node and leaves the loop.
                        if (count < _maxReportedElements) // report a max of _maxReportedElements instances
                        {
                            TreeNode thisRmNode = new TreeNode();
                            Autodesk.Revit.DB.Architecture.Room room = e as Autodesk.Revit.DB.Architecture.Room;
                            thisRmNode.Text = string.Format("{0} {1}: {2}: {3} ({4}={5})", 
                                                            Resources.CommonResources.String_Room, 
                                                            room.Name, 
                                                            Resources.CommonResources.String_Number, 
                                                            room.Number,
                                                            Resources.CommonResources.String_ID,
                                                            room.Id.IntegerValue);
                            // The id is kept in Tag so that a node can be mapped back to its
                            // element.
                            thisRmNode.Tag = e.Id.IntegerValue;
                            node.Nodes.Add(thisRmNode);
                        }
                        else
                        {
                            TreeNode lastNode = new TreeNode();
                            int diff = r.BadElements.Count - count;
                            lastNode.Text = string.Format("{0} {1} {2}", Resources.CheckResources.String_And, diff, Resources.CheckResources.String_MoreRoomsNotReported);
                            node.Nodes.Add(lastNode);
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds an HTML table with one row per room, showing id, name, number and level, cut off
        /// by the same limit as the tree.
        /// </summary>
        private static string buildElementTable(List<Autodesk.Revit.DB.Element> badElements)
        {
            StringBuilder sbTable = new StringBuilder();
            sbTable.Append(string.Format("<TABLE border=1><TR><TH>{0}" +
                                         "<TH>{1}</TH></TH>" +
                                         "<TH>{2}</TH>" +
                                         "<TH>{3}</TH>" +
                                         "</TR>",
                                         Resources.CommonResources.String_ID, 
                                         Resources.CommonResources.String_RoomName, 
                                         Resources.CommonResources.String_RoomNumber, 
                                         Resources.CommonResources.String_Level));
            int count = 0;
            foreach (Autodesk.Revit.DB.Element e in badElements)
            {

                // Elements that are not rooms still count toward the limit but add no row.
                Autodesk.Revit.DB.Architecture.Room rm = e as Autodesk.Revit.DB.Architecture.Room;
                count++;

                if (count < _maxReportedElements) // report a max of _maxReportedElements instances
                {
                    try
                    {
                        // A non-breaking space keeps the level cell visible when the room has no
                        // valid level.
                        string levelName = "&nbsp;";

                        if (rm != null)
                        {
                            if (rm.LevelId != Autodesk.Revit.DB.ElementId.InvalidElementId)
                            {
                                levelName = rm.Document.GetElement(rm.LevelId).Name;
                            }

                            sbTable.AppendFormat(
                                             "<TR>" +
                                             "<TD>{0}</TD>" +
                                             "<TD>{1}</TD>" +
                                             "<TD>{2}</TD>" +
                                             "<TD>{3}</TD>" +
                                             "</TR>",
                                             rm.Id.IntegerValue,
                                             rm.Name,
                                             rm.Number,
                                             levelName);
                        }

                    }
                    catch {}
                }
                else
                {
                    // The summary row spans all four columns and reports how many elements remain
                    // after the current count.
                    int diff = badElements.Count - count;
                    sbTable.Append(string.Format("<TR><TD colspan=\"4\">{0} {1} {2}</TD></TR>", Resources.CheckResources.String_And, diff.ToString(), Resources.CheckResources.String_MoreNotReported));
                    break;
                }
            }
            sbTable.Append("</TABLE>");
            return sbTable.ToString();
        }


        /// <summary>
        /// Reads the comma-separated parameter names between the brackets of the tag, asks
        /// ElementTableHelper for a DataTable over the rooms, and swaps the matched tag for its
        /// HTML.
        /// </summary>
        private static void replaceElemTableTag(List<Autodesk.Revit.DB.Element> badElements, ref string report)
        {
            Regex r = new Regex(@"%ElemTable\[.+\]%");
            Match m = r.Match(report);
            string s = m.ToString();
            int indexStart = s.IndexOf("[");
            int indexEnd = s.IndexOf("]");
            // For "%ElemTable[Name,Area]%" the text between the first "[" and the first "]" is
            // "Name,Area", which splits into "Name" and "Area"; the names are not trimmed.
            string prm = s.Substring(indexStart+1, indexEnd - indexStart-1);
            string[] prmNames = prm.Split(',');
            //now get the table.
            DataTable dt = ElementTableHelper.GetTable(SessionManager.GetInstance().CurrentModel.GetRevitDoc(), badElements, prmNames);
            string sTable = ElementTableHelper.BuildHTMLTable(dt);
            report = report.Replace(s, sTable);
        }

        /// <summary>
        /// Room counts cannot be corrected automatically, so any call throws.
        /// </summary>
        public override void Correct(CheckResult res)
        {
            throw new Exception(Resources.ExceptionResources.String_TheMethodOrOperationIsNotImplemented);
        }

        /// <summary>
        /// Writes a Details element holding the operator name and the target, using the invariant
        /// culture so FromXml can read it back on any locale.
        /// </summary>
        public override void ToXml(XmlElement parent)
        {

            base.ToXml(parent);
            XmlElement Details = parent.OwnerDocument.CreateElement("Details");
            parent.AppendChild(Details);

            XmlNode OperatorNode = parent.OwnerDocument.CreateElement("Operator");
            Details.AppendChild(OperatorNode);
            OperatorNode.InnerText = _operator.ToString();

            XmlNode TargetNode = parent.OwnerDocument.CreateElement("Target");
            Details.AppendChild(TargetNode);
            TargetNode.InnerText = _numTarget.ToString(CultureInfo.InvariantCulture);


        }

        /// <summary>
        /// Missing Operator or Target nodes leave the current values in place. An unknown operator
        /// name makes Enum.Parse throw, and a non-numeric target makes Convert.ToInt32 throw.
        /// </summary>
        public override void FromXml(XmlNode checkNode)
        {
            base.FromXml(checkNode);

            XmlNode OperatorNode = checkNode.SelectSingleNode("./Details/Operator");
            if (OperatorNode != null)
            {
                _operator = (OperatorEnum)Enum.Parse(typeof(OperatorEnum), OperatorNode.InnerText);
            }
            XmlNode TargetNode = checkNode.SelectSingleNode("./Details/Target");
            if (TargetNode != null)
            {
                _numTarget = Convert.ToInt32(TargetNode.InnerText, CultureInfo.InvariantCulture);
            }
        }
        /// <summary>
        /// Compares the actual room count with _numTarget using the configured operator. For
        /// example, GreaterThanOrEqual with target 5 passes for 5 rooms and fails for 4.
        /// </summary>
        protected bool test(int actual)
        {

            switch (_operator)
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
                    // Only reached when _operator holds a value that is not a named member, such
                    // as an integer cast to the enum.
                    throw new Exception(Resources.ExceptionResources.String_UnknownOperator + " " + _operator.ToString());
            }

        }

    }
}
