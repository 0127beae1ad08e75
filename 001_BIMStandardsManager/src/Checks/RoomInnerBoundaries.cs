using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using BIMStandardsManager.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace BIMStandardsManager.Checks
{ 
    [Check("Room Inner Boundaries", "Energy Analysis")]
    class RoomInnerBoundaries : Check
    {

        public RoomInnerBoundaries(string name, bool isCondition) : base(name, isCondition)
        {
            // Creates the Filter
            _filter = new RoomElementFilter();

            // Set the constructors output messages depending on the result of the check
            // Output message when there are bad rooms
            _outputMessageFail = String.Format("<B>%CheckName%: %CheckResult%</B><BR/><BR/><P>{0} %NumBadRooms% {1} %FilterSize% {2}</P>",
                    Resources.CheckResources.String_ThereWere,
                    Resources.CheckResources.String_OutOf,
                    Resources.CheckResources.String_RoomsWhichHaveInnerBoundaries);
            // Output message when there are no bad rooms
            _outputMessagePass = String.Format("<B>%CheckName%: %CheckResult%</B><BR/><BR/><P>{0}</P>",
                Resources.CheckResources.String_ThereWereNoRoomsWhichHadInnerBoundaries);
            // Type for bad rooms
            _resultsType = typeof(RoomBoundaryCheckResult);

            // This check is correctable
            _correctable = true;
        }

        public override void Run(CheckResult result)
        {
            RoomBoundaryCheckResult res = result as RoomBoundaryCheckResult;

            // The list is replaced on every run, so results from an earlier run never carry over.
            res.BadElements = new List<RoomBoundaryresult>();

            RoomElementFilter myFilter = _filter as RoomElementFilter;
            // Every element is cast to Room below, so the filter is expected to return only rooms.
            List<Autodesk.Revit.DB.Element> elements = myFilter.GetElements();

            foreach (Autodesk.Revit.DB.Element el in elements)
            {
                Room r = el as Room;

                // Checks if the room has a valid location point and gathers boundary segments
                if (r.GetBoundarySegments(OptionHelper.GetRoomSapceBoundaryOptions()).Count != 0 && r.Location != null)
                {
                    // More than one loop means the room has at least one inner boundary besides
                    // its outer one.
                    if (r.GetBoundarySegments(OptionHelper.GetRoomSapceBoundaryOptions()).Count > 1)
                    {
                        addBadRoom(res.BadElements, r);
                    }
                }
            }

            // Sets the result
            if (res.BadElements.Count == 0)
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
            // Add default report messages for number of elements and percent of elements
            List<ReportVariable> variables = base.GetReportVariables();
            // Add a Report Variable for the number of rooms with inner Boundaries (replace %NumBadRooms% with the store info above)
            variables.Add(new ReportVariable(ReportVariable.VariableTypeEnum.Value,
                Resources.CheckResources.String_NumberOfRoomsWithInnerBoundaries,
                "%NumBadRooms%"));
            return variables;
        }
        public override void ParseReport(CheckResult result, ref string report)
        {
            RoomBoundaryCheckResult res = result as RoomBoundaryCheckResult;

            // The placeholder is only present when the fail message was chosen, so a passing
            // report is left unchanged.
            if (report.Contains("%NumBadRooms%"))
            {
                // This is the count of rooms with inner loops, not the count of boundary elements.
                report = report.Replace("%NumBadRooms%", res.BadElements.Count.ToString());
            }
        }
        // Build item tree nodes in review tool tab
        // What shows up in the output list
        public override void BuildItemTree(CheckResult result, TreeNode node)
        {
            RoomBoundaryCheckResult res = result as RoomBoundaryCheckResult;

            // Results of another type, or results not yet run, produce no child nodes.
            if (res != null && res.BadElements != null)
            {
                foreach (RoomBoundaryresult rbr in res.BadElements)
                {
                    TreeNode tn = new TreeNode();
                    tn.Text = rbr.ToString() + " : " + rbr.Problem;
                    // The tag holds the room's integer element id, so a selected node can be
                    // mapped back to the model.
                    tn.Tag = rbr.Id;
                    node.Nodes.Add(tn);
                    // The zero test keeps unenclosed results, whose OtherBoundaryElements is null,
                    // from being enumerated.
                    if (rbr.NumBoundaries > 0)
                    {
                        foreach (Autodesk.Revit.DB.Element be in rbr.OtherBoundaryElements)
                        {
                            TreeNode tnBoundary = new TreeNode();
                            // Some elements have no category, and in that case only the element
                            // name is shown.
                            if (be.Category != null)
                            {
                                tnBoundary.Text = be.Category.Name;
                            }
                            else
                            {
                                tnBoundary.Text = string.Empty;
                            }
                            tnBoundary.Text = tnBoundary.Text + " " + SessionManager.GetInstance().CurrentModel.GetElementName(be);
                            // The tag holds the boundary element's id, the same way as the room
                            // node.
                            tnBoundary.Tag = be.Id.IntegerValue;
                            tn.Nodes.Add(tnBoundary);
                        }
                    }
                }
            }
        }

        public override void Correct(CheckResult res)
        {
            RoomBoundaryCheckResult result = res as RoomBoundaryCheckResult;

            Autodesk.Revit.DB.Document doc = res.Document.GetRevitDoc();
            // The check name is used as the transaction name, which appears in Revit's undo list.
            Transaction t = new Transaction(doc, Name); // Revit requires a named transaction to modify the model

            try
            {
                t.Start();

                foreach (RoomBoundaryresult rbr in result.BadElements)
                {
                    // Rooms with no inner-loop neighbors have nothing to switch off.
                    if (rbr.OtherBoundaryElements != null && rbr.OtherBoundaryElements.Count > 0)
                    {
                        List<int> Ids = getElementIdsToCorrect(rbr);
                        if (Ids != null)
                        {
                            foreach (int i in Ids)
                            {
                                // Edits the "Room Bounding" param on the "bad" element
                                ElementId eid = new ElementId(i);
                                // Ids come from the stored result, so an element deleted since the
                                // run returns null and is skipped.
                                Autodesk.Revit.DB.Element be = doc.GetElement(eid);
                                if (be != null)
                                {
                                    // The wall room-bounding parameter is read from whatever
                                    // element bounds the loop. Elements without it return null and
                                    // are skipped.
                                    Autodesk.Revit.DB.Parameter p = be.get_Parameter(BuiltInParameter.WALL_ATTR_ROOM_BOUNDING);
                                    if (p != null)
                                    {
                                        // Only elements whose room bounding is on are switched
                                        // off. Elements that are already off are left untouched,
                                        // so running the correction twice changes nothing more.
                                        if (p.AsInteger() == 1)
                                        {
                                            p.Set(0);
                                        }
                                    }
                                }
                            }

                        }

                    }

                }

                t.Commit();
            }
            catch
            {
                t.RollBack();
            }
        }

        /// <summary>
        /// This method reads the other boundary element info and determines which elements
        /// to correct in order to remove the faulty Boundary Segments
        /// </summary>
        /// <param name="rbr">RoomBoundaryresult object</param>
        /// <returns>List of Element Ids</returns>
        private List<int> getElementIdsToCorrect(RoomBoundaryresult rbr)
        {
            List<int> iv = new List<int>();

            List<int> bounds = getUniqueBoundaries(rbr);
            if (bounds == null)
            {
                return null;
            }
            // Only inner loops made of one or two elements are corrected. A loop around a single
            // column qualifies, while a loop of four walls is left as it is. Loops with more
            // elements are not changed.
            foreach (int b in bounds)
            {
                List<int> ibs = getBoundaryElements(rbr, b);
                if (ibs != null && ibs.Count <= 2)
                {
                    iv.AddRange(ibs);
                }
            }

            // A null return means nothing in this room qualifies for correction.
            if (iv.Count == 0)
            {
                return null;
            }
            else
            {
                return iv;
            }
        }

        /// <summary>
        /// Returns element Ids related to the Boundary passed in
        /// </summary>
        /// <param name="rbr">RoomBoundaryResult object</param>
        /// <param name="bound">Bounday Number to search on</param>
        /// <returns>List of element Ids</returns>
        private List<int> getBoundaryElements(RoomBoundaryresult rbr, int bound)
        {
            List<int> iv = new List<int>();
            // The index i addresses both parallel lists, which hold the same count because they
            // were filled from the same keys.
            for (int i = 0; i < rbr.OtherBoundaryElements.Count; i++)
            {
                if (rbr.OtherBoundarySegmentNums[i] == bound)
                {
                    iv.Add(rbr.OtherBoundaryElements[i].Id.IntegerValue);
                }
            }
            // An empty list is reported as null, so callers test for null instead of Count == 0.
            if (iv.Count == 0)
            {
                return null;
            }
            else
            {
                return iv;
            }
        }

        /// <summary>
        /// Returns a list of boundary segment numbers. 
        /// This number corresponds to the boundary segment in the room object
        /// </summary>
        /// <param name="rbr">RoomBoundaryResult object passed in</param>
        /// <returns>List of integers</returns>
        private List<int> getUniqueBoundaries(RoomBoundaryresult rbr)
        {
            List<int> iv = new List<int>(); //List of each number corresponds with each boundary

            // This is null for results built by addBadRoomUnEnclosed, which sets no segment
            // numbers.
            if (rbr.OtherBoundarySegmentNums == null)
            {
                return null;
            }

            foreach (int i in rbr.OtherBoundarySegmentNums)
            {
                // Keeps first-seen order while dropping repeats. For example, values 1, 1, 2, -2
                // give 1, 2, -2.
                if (!iv.Contains(i))
                {
                    iv.Add(i);
                }
            }

            if (iv.Count == 0)
            {
                return null;
            }
            else
            {
                return iv;
            }
        }

        // This adds a "Bad Room" to the list that grab some info about the room
        // This should go into a list of rooms with room boundary issues
        private void addBadRoomUnEnclosed(List<RoomBoundaryresult> list, Room r)
        {
            RoomBoundaryresult res = new RoomBoundaryresult();

            res.Name = r.Name;
            res.Id = r.Id.IntegerValue;
            res.Number = r.Number; //Room Number

            // Unenclosed rooms report zero loops, so BuildItemTree lists no boundary elements
            // under them.
            res.NumBoundaries = 0;
            // A room with an invalid level id shows the question-mark text in place of a level
            // name.
            if (r.LevelId != ElementId.InvalidElementId)
            {
                res.Level = r.Document.GetElement(r.LevelId).Name;
            }
            else
            {
                res.Level = Resources.CheckResources.String_QuestionMarks;
            }

            res.Problem = Resources.CheckResources.String_NoBoundariesUnenclosed;
            res.OtherBoundaryElements = null;

            list.Add(res);
        }

        private static void addBadRoom(List<RoomBoundaryresult> list, Room r)
        {
            RoomBoundaryresult res = new RoomBoundaryresult();
            res.Name = r.Name;
            res.Id = r.Id.IntegerValue;
            res.Number = r.Number; //Room Number

            // The loop count includes the outer loop, so 3 here means one outer boundary and two
            // inner ones.
            res.NumBoundaries = r.GetBoundarySegments(OptionHelper.GetRoomSapceBoundaryOptions()).Count;
            if (r.LevelId != ElementId.InvalidElementId)
            {
                res.Level = r.Document.GetElement(r.LevelId).Name;
            }
            else
            {
                res.Level = Resources.CheckResources.String_QuestionMarks;
            }

            res.Problem = r.GetBoundarySegments(OptionHelper.GetRoomSapceBoundaryOptions()).Count.ToString() + " " + Resources.CheckResources.String_Boundaries; //Number of Boundaries
            //We want to get the element id's bounding this room
            IList<IList<BoundarySegment>> allBoundaries = r.GetBoundarySegments(OptionHelper.GetRoomSapceBoundaryOptions());
            SortedList<int, Autodesk.Revit.DB.Element> nbrs = new SortedList<int, Autodesk.Revit.DB.Element>(); //Our list of neighbors

            // This is to keep track of bounds and corrections
            SortedList<int, int> corrections = new SortedList<int, int>();

            // Loop 0 from GetBoundarySegments is the room's outer loop, so it is skipped and only
            // inner loops (i > 0) are collected. An element on the outer loop is never listed as a
            // neighbor.
            int i = 0;
            foreach (IList<BoundarySegment> bounds in allBoundaries)
            {
                if (i > 0)
                {
                    foreach (BoundarySegment bsn in bounds)
                    {
                        if (bsn.ElementId != ElementId.InvalidElementId)
                        {
                            // nbrs and corrections always receive the same keys together, so,
                            // being sorted by the same element id, their Values line up by index.
                            // getBoundaryElements relies on that pairing between
                            // OtherBoundaryElements and OtherBoundarySegmentNums.
                            if (!nbrs.ContainsKey(bsn.ElementId.IntegerValue))
                            {
                                nbrs.Add(bsn.ElementId.IntegerValue, r.Document.GetElement(bsn.ElementId));
                                corrections.Add(bsn.ElementId.IntegerValue, i);
                            }
                            else
                            {
                                // An element already seen on a different inner loop gets -2 in
                                // place of a loop number. For example, a wall on loops 1 and 2
                                // ends with -2, while a column only on loop 1 keeps 1.
                                int curVal = corrections[bsn.ElementId.IntegerValue];
                                if (curVal != i)
                                {
                                    corrections[bsn.ElementId.IntegerValue] = -2;
                                }
                            }
                        }
                    }
                }
                i++;
            }
            res.OtherBoundarySegmentNums = new List<int>(corrections.Values);
            res.OtherBoundaryElements = new List<Autodesk.Revit.DB.Element>(nbrs.Values);

            list.Add(res);
        }


    }
}
