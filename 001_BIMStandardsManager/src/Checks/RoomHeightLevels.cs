/*
 * Checks each placed room's height parameter against a target height: the gap from the room's
 * level to the next level up, raised to the top of the nearest roof or ceiling found straight
 * above the room point when geometry testing is on. Run collects the failing rooms into a
 * RoomHeightLevelResult. ParseReport and BuildItemTree then render that result, and Correct
 * rewrites each room's upper level and offset to match. The _testForGeometry flag is saved by
 * ToXml and restored by FromXml. Run must fill the roof and ceiling categories and the element set
 * before getHeight uses them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;

using BIMStandardsManager.Resources;
using BIMStandardsManager.Windows.CheckDetailControls;
using BIMStandardsManager.Windows;
using BIMStandardsManager.Helpers;

using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB;
using GeometryTools;
using IntersectionResult = GeometryTools.IntersectionResult;

namespace BIMStandardsManager.Checks
{
    /// <summary>
    /// The constructor links this check to RoomHeightLevelResult and the RoomHeightDetails control,
    /// and sets its pass and fail message templates.
    /// </summary>
    [CheckAttribute("Room Height Levels", "Energy Analysis")]
    class RoomHeightLevels : Check
    {

        /// <summary>
        /// When true, Run gathers roof and ceiling elements and getHeight casts a vertical ray
        /// against them. It defaults to false here, but FromXml sets it to true when the saved
        /// option is missing.
        /// </summary>
        bool _testForGeometry;
        /// <summary>
        /// Assigned only inside Run when geometry testing is on, and read by getHeight only under
        /// the same flag.
        /// </summary>
        Category _roofCat;
        Category _ceilingCat;

        /// <summary>
        /// Run and getHeight read the flag each time they execute, so a change takes effect on the
        /// next run.
        /// </summary>
        public bool TestForGeometry
        {
            get { return _testForGeometry; }
            set { _testForGeometry = value; }
        }


        /// <summary>
        /// Records where a target height came from. Correct picks its fix from this value.
        /// </summary>
        public enum HeightSource { Level, Element };
        public RoomHeightLevels(string name, bool isCondition)
            : base(name, isCondition)
        {
            _filter = new RoomElementFilter();
            _detailWindowControl = typeof(RoomHeightDetails);
            _resultsType = typeof(RoomHeightLevelResult);
            // The %...% tokens are replaced later, %NumBadRooms% and %BadRoomTable% by ParseReport
            // below.
            _outputMessageFail = String.Format("<B>%CheckName%: %CheckResult%</B><BR/><BR/><P>{0} %NumBadRooms% {1} %FilterSize% {2}</P>%BadRoomTable%", CheckResources.String_ThereWere, CheckResources.String_OutOf,
                CheckResources.String_RoomsWhereTheHeightofTheRoomDoesNotGo);
            _outputMessagePass = String.Format("<B>%CheckName%: %CheckResult%</B><BR/><BR/><P>{0} %FilterSize% {1}</P>", CheckResources.String_ThereWereNoRoomsOutOf, CheckResources.String_RoomsCheckedWhereTheHeightofTheRoom);
            // Set because Correct below can rewrite the upper-level parameters of failing rooms.
            _correctable = true;
        }

        /// <summary>
        /// Rebuilds the bad-room list from scratch on every run, so results from an earlier run
        /// never carry over.
        /// </summary>
        public override void Run(CheckResult result)
        {
            RoomHeightLevelResult r = result as RoomHeightLevelResult;
            r.BadElements = new List<RoomHeightResultStruct>();
            RoomElementFilter filter = _filter as RoomElementFilter;

            List<Element> roomList = filter.GetElements();

            // getNextLevel treats the entry after the room's level as the one above, so this list
            // is expected in ascending elevation order.
            List<Level> sortedLevels = result.Document.GetSortedLevels();

            // Lets get the roof and ceiling geometry
            ElementSet sketchyElements = null;
            Document doc = SessionManager.GetInstance().CurrentModel.GetRevitDoc();
            if (_testForGeometry)
            {
                _roofCat = doc.Settings.Categories[BuiltInCategory.OST_Roofs];
                _ceilingCat = doc.Settings.Categories[BuiltInCategory.OST_Ceilings];

                // Stays null when geometry testing is off. getHeight only passes it to the
                // intersection call when the flag is on.
                sketchyElements = ConvertToElementSet(FindRoofElements());
            }
            foreach (Element e in roomList)
            {
                Room testRoom = e as Room;
                // Skips unplaced rooms with no level or location. getHeight later casts Location
                // to LocationPoint and looks up the level, which needs both.
                if (testRoom.LevelId != ElementId.InvalidElementId && testRoom.Location != null)
                {
                    HeightSource source = HeightSource.Level;
                    double targetHeight = getHeight(testRoom, sortedLevels, sketchyElements, out source);

                    Parameter heightParameter = testRoom.get_Parameter(BuiltInParameter.ROOM_HEIGHT);

                    if (heightParameter != null)
                    {
                        double actualHeight = heightParameter.AsDouble();
                        // A shortfall must exceed 0.001 to count. An actual of 9.9995 against a
                        // target of 10 passes, while 9.99 fails. A target of -1 (no level above
                        // and no geometry hit) can never exceed the height, so such rooms pass.
                        if (actualHeight < targetHeight && targetHeight - actualHeight > 0.001)
                        {
                            // Looked up again so the result can store the next level's name and
                            // id. It is null for a room on the top level.
                            Level next = getNextLevel((Level)testRoom.Document.GetElement(testRoom.LevelId), sortedLevels);

                            addBadRoom(r.BadElements, testRoom, actualHeight, targetHeight, next, source);

                        }
                    }
                }
                    
            }

            if (r.BadElements.Count == 0)
            {
                result.Status = CheckResult.StatusEnum.Passed;
            }
            else
            {
                result.Status = CheckResult.StatusEnum.Failed;
            }

        }

        /// <summary>
        /// Starts from the level-to-level gap, then, with geometry testing on, takes the roof or
        /// ceiling top above the room whenever that is higher. The out parameter reports which one
        /// won.
        /// </summary>
        private double getHeight(Room testRoom, List<Level> sortedLevels, ElementSet roofElements, out HeightSource source)
        {
            double height = -1; // -1 == "not found"
            source = HeightSource.Level;

            Level level = (Level)testRoom.Document.GetElement(testRoom.LevelId);
              // For a room on the topmost level this is null, and height stays -1 unless geometry
              // supplies a value.
              Level nextLevel = getNextLevel(level, sortedLevels);
            if (nextLevel != null)
            {
                // For example, a room level at elevation 0 with the next level at 12 gives a
                // target of 12.
                height = nextLevel.Elevation - level.Elevation;
            }

            if (_testForGeometry)
            {
                XYZ head = (testRoom.Location as LocationPoint).Point;
                // The ray runs from the room's location point to a point 1000.1 units straight
                // above it.
                XYZ testPoint = new XYZ(head.X, head.Y, head.Z + 1000.1);

                IntersectionResult[] firstIntersections = GeometryHelper.GetIntersections(SessionManager.GetInstance().Application.Application, ref head, ref testPoint, roofElements);
                if (firstIntersections != null)
                {
                    SortedList<double, IntersectionResult> resultOfSort = GeometryHelper.SortIntersectionsByDistanceFrom(firstIntersections, ref head);
                    // A SortedList orders its keys ascending, so the first value is the hit
                    // nearest the room point.
                    IntersectionResult closestIntersection = resultOfSort.Values[0];
                    if (closestIntersection.Element.Category != null)
                    {
                        // Hits on elements of any other category leave the level-based height in
                        // place.
                        if (closestIntersection.Element.Category.Id.IntegerValue == _roofCat.Id.IntegerValue ||
                            closestIntersection.Element.Category.Id.IntegerValue == _ceilingCat.Id.IntegerValue)
                        {
                            // One of the roof or ceiling elements
                            BoundingBoxXYZ box = closestIntersection.Element.get_BoundingBox(null);
                            if (box != null)
                            {
                                // Uses the top of the element's bounding box, not the hit point,
                                // so a sloped roof counts at its highest point.
                                double boxHeight = box.Max.Z;
                                double dif = boxHeight - level.Elevation;
                                // Geometry can only raise the target. With a level gap of 10 and a
                                // roof top 12 above the level, the target becomes 12 with source
                                // Element. A roof top at 8 keeps 10 with source Level.
                                if (dif > height)
                                {
                                    height = dif;
                                    source = HeightSource.Element;
                                }
                            }
                        }
                    }
                }
            }

            return height;
        }
        /// <summary>
        /// Return the next larger level in the sortedLevels
        /// </summary>
        private static Level getNextLevel(Level roomLevel, List<Level> sortedLevels)
        {
            // Stays -1 if the room's level is not in the list. Then the test below passes and the
            // first, lowest level is returned.
            int index = -1;

            for (int i = 0; i < sortedLevels.Count; i++)
            {
                // There is no break, so if an id appeared twice the last match would win.
                if (sortedLevels[i].Id.IntegerValue == roomLevel.Id.IntegerValue)
                {
                    index = i;
                }
            }
            // When the room is on the last (highest) level, nothing lies above it and null is
            // returned.
            if (index < sortedLevels.Count - 1)
            {
                return sortedLevels[index + 1];
            }
            return null;
        }

        public override List<ReportVariable> GetReportVariables()
        {
            // Adds this check's two tokens to the base variables so report templates can use them.
            List<ReportVariable> ret = base.GetReportVariables();
            ret.Add(new ReportVariable(ReportVariable.VariableTypeEnum.Value, CheckResources.String_NumberofRoomsWithIncorrectHeight, "%NumBadRooms%"));
            ret.Add(new ReportVariable(ReportVariable.VariableTypeEnum.Table, CheckResources.String_IncorrectHeightTable, "%BadRoomTable%"));

            return ret;
        }


        public override void ParseReport(CheckResult result, ref string report)
        {
            RoomHeightLevelResult areaResult = result as RoomHeightLevelResult;

            if (report.Contains("%NumBadRooms%"))
            {
                // Substitutes the count of failing rooms collected by Run.
                report = report.Replace("%NumBadRooms%", areaResult.BadElements.Count.ToString());
            }
            if (report.Contains("%BadRoomTable%"))
            {
                report = report.Replace("%BadRoomTable%", buildRoomTable(areaResult.BadElements));
            }
        }

        public override void BuildItemTree(CheckResult result, TreeNode node)
        {
            // Renders nothing if the result is of another type or has no bad-room list.
            RoomHeightLevelResult r = result as RoomHeightLevelResult;

            if (r != null)
            {
                if (r.BadElements != null)
                {
                    foreach (RoomHeightResultStruct room in r.BadElements)
                    {
                        TreeNode newNode = new TreeNode();
                        string unitsText = string.Empty;
                        double unitFactor = 1.0;
                        // Heights are stored in feet. For metric models they are multiplied by the
                        // feet-to-centimetre factor, and the unit label changes to match.
                        if (SessionManager.GetInstance().CurrentModel.IsMetricUnits())
                        {
                            unitsText = CommonResources.String_UnitsCentimetersAbbrev;
                            unitFactor = UnitHelper.Converter.ConvertToCMFromFeet(1.0);
                        }
                        else
                        {
                            unitsText = CommonResources.String_UnitsFeetAbbrev;
                        }
                        // Units text depends on the current model's unit setting, and the stored
                        // heights (in feet) are converted to centimetres for metric models.
                        newNode.Text = String.Format("{0} : {1}: {2} {3} / {4}: {5} {6} ({7})", room.ToString(), CommonResources.String_TargetHeight,
                            (room.TargetHeight * unitFactor).ToString(), unitsText,
                            CommonResources.String_ActualHeight, room.ActualHeight * unitFactor, unitsText, room.HeightSource.ToString());
                        // The node's Tag holds the room's integer element id.
                        newNode.Tag = room.Id;
                        node.Nodes.Add(newNode);
                    }
                }
            }
        }

        public override void Correct(CheckResult res)
        {
            RoomHeightLevelResult r = res as RoomHeightLevelResult;

            if (r.BadElements != null)
            {
                Document doc = res.Document.GetRevitDoc();
                // One transaction wraps every room's change. Any exception rolls back all of them.
                Transaction t = new Transaction(doc, this.Name);
                try
                {
                    t.Start();
                    foreach (RoomHeightResultStruct badRoom in r.BadElements)
                    {
                        ElementId badId = new ElementId(badRoom.Id);
                        Element badRoomElement = doc.GetElement(badId);
                        if (badRoomElement != null)
                        {
                            // A room whose target came from levels is only flagged when a level
                            // above existed, so addBadRoom filled NextLevelId. The fix points the
                            // upper limit at that level with a zero offset.
                            if (badRoom.HeightSource == HeightSource.Level)
                            {
                                ElementId nextLevelId = new ElementId(badRoom.NextLevelId);
                                Parameter levelParam = badRoomElement.get_Parameter(BuiltInParameter.ROOM_UPPER_LEVEL);
                                ElementId oldLevelId = levelParam.AsElementId();
                                bool setDone = false;
                                // If the upper level already matches, no set is needed, but the
                                // offset is still reset.
                                if (oldLevelId.IntegerValue == nextLevelId.IntegerValue)
                                {
                                    setDone = true;
                                }
                                else
                                {
                                    setDone = levelParam.Set(nextLevelId);
                                }
                                if (setDone)
                                {
                                    Parameter heightParam = badRoomElement.get_Parameter(BuiltInParameter.ROOM_UPPER_OFFSET);
                                    heightParam.Set(0.0);
                                }
                            }
                            else
                            {
                                // Element-sourced targets are measured from the room's own level.
                                // So the upper limit becomes that level, and the offset becomes
                                // the target height, reaching the roof or ceiling top.
                                ElementId levelId = new ElementId(badRoomElement.LevelId.IntegerValue);
                                Parameter levelParam = badRoomElement.get_Parameter(BuiltInParameter.ROOM_UPPER_LEVEL);
                                ElementId oldLevelId = levelParam.AsElementId();
                                bool setDone = false;
                                if (oldLevelId.IntegerValue == levelId.IntegerValue)
                                {
                                    setDone = true;
                                }
                                else
                                {
                                    setDone = levelParam.Set(levelId);
                                }

                                if (setDone)
                                {
                                    Parameter heightParam = badRoomElement.get_Parameter(BuiltInParameter.ROOM_UPPER_OFFSET);
                                    heightParam.Set(badRoom.TargetHeight);
                                }
                            }
                        }
                    }
                    t.Commit();
                }
                catch
                {
                    // Any failing parameter access or set undoes every change made so far in this
                    // pass.
                    t.RollBack();
                }
            }
        }

        public override void ToXml(XmlElement parent)
        {
            base.ToXml(parent);
            // The flag is stored under a Details/HeightOption child, the path FromXml reads back.
            XmlElement detailsEl = parent.OwnerDocument.CreateElement("Details");
            parent.AppendChild(detailsEl);

            XmlNode option = parent.OwnerDocument.CreateElement("HeightOption");
            detailsEl.AppendChild(option);
            option.InnerText = _testForGeometry.ToString();
        }

        public override void FromXml(XmlNode checkNode)
        {
            base.FromXml(checkNode);

            XmlNode option = checkNode.SelectSingleNode("./Details/HeightOption");
            if (option != null)
            {
                // Boolean.ToString writes "True". Only that exact text restores true, and any
                // other text gives false.
                _testForGeometry = option.InnerText == Boolean.TrueString;
            }
            else
            {
                // Checks saved without the option default to geometry testing on.
                _testForGeometry = true;
            }
        }

        /// <summary>
        /// Copies the room data and heights into a result entry, falling back to question marks for
        /// the level name.
        /// </summary>
        private static void addBadRoom(List<RoomHeightResultStruct> badElements, Room r, double actual, double target, Level nextLevel, HeightSource source)
        {
            RoomHeightResultStruct badRoom = new RoomHeightResultStruct();
            badRoom.Name = r.Name;
            badRoom.Id = r.Id.IntegerValue;
            badRoom.Number = r.Number;
            badRoom.HeightSource = source;
            if (r.LevelId != ElementId.InvalidElementId)
            {
                badRoom.Level = r.Document.GetElement(r.LevelId).Name;
            }
            else
            {
                badRoom.Level = CheckResources.String_QuestionMarks;
            }
            badRoom.ActualHeight = actual;
            badRoom.TargetHeight = target;
            // Without a level above, NextLevel and NextLevelId keep their default values.
            if (nextLevel != null)
            {
                badRoom.NextLevel = nextLevel.Name;
                badRoom.NextLevelId = nextLevel.Id.IntegerValue;
            }
            badElements.Add(badRoom);

        }

        /// <summary>
        /// Builds the HTML table that replaces %BadRoomTable%, one row per failing room.
        /// </summary>
        private static string buildRoomTable(List<RoomHeightResultStruct> badElements)
        {
            StringBuilder ret = new StringBuilder();
            ret.Append(String.Format("<TABLE border=1><TR>" +
                "<TH>Room ID</TH>" +
                "<TH>Number</TH>" +
                "<TH>Name</TH>" +
                "<TH>Level</TH>" +
                "<TH>Actual Height</TH>" +
                "<TH>Target Height</TH></TR>",
                CommonResources.String_RoomID, CommonResources.String_Number, CommonResources.String_Name, CommonResources.String_Level, CommonResources.String_ActualHeight, CommonResources.String_TargetHeight));
            foreach (RoomHeightResultStruct badRoom in badElements)
            {
                // Heights are printed in stored units to two decimals. The target is followed by
                // its source in parentheses, for example 12.00(Element).
                ret.AppendFormat("<TR><TD>{0}</TD><TD>{1}</TD><TD>{2}</TD><TD>{3}</TD><TD>{4:0.00}</TD><TD>{5:0.00}({6})</TD></TR>",
                    badRoom.Id, badRoom.Number, badRoom.Name, badRoom.Level, badRoom.ActualHeight, badRoom.TargetHeight, badRoom.HeightSource);
            }
            ret.Append("</TABLE>");

            return ret.ToString();
        }

        private static List<Element> FindRoofElements()
        {
            Document doc = SessionManager.GetInstance().CurrentModel.GetRevitDoc();
            // Roofs come first, then ceilings are appended, giving a single list to test the ray
            // against.
            List<Element> ret = FilterHelper.FilterOut(doc, BuiltInCategory.OST_Roofs);
            ret.AddRange(FilterHelper.FilterOut(doc, BuiltInCategory.OST_Ceilings));

            return ret;
        }
        private static ElementSet ConvertToElementSet(List<Element> lst)
        {
            // The intersection helper takes an ElementSet, so the list is copied into one element
            // by element.
            ElementSet ret = new ElementSet();
            foreach (Element e in lst)
            {
                ret.Insert(e);
            }
            return ret;
        }

    }
}
