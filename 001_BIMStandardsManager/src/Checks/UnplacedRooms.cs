/*
 * Finds rooms with no location, that is rooms not placed in the model, and deletes them on
 * correction. Run tests each room from the room filter and fails when any is found. Correction
 * lists UnenclosedRooms as an affected check.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using BIMStandardsManager.Resources;
using BIMStandardsManager.Windows.CheckDetailControls;

namespace BIMStandardsManager.Checks
{
    [Check("Unplaced Rooms", "Cleanup")]
    class UnPlacedRooms : NumberOfRooms
    {
        public UnPlacedRooms(string name, bool isCondition)
            : base(name, isCondition)
        {
            _filter = new RoomElementFilter();
            _detailWindowControl = typeof(NoDetailsAvailable);

            _resultsType = typeof(GenericElementResults);

            _outputMessageFail = string.Format("<B>%CheckName%: %CheckResult%</B><BR/><BR/><P>{0} %NumRooms% {1}</P>%RoomTable%",
                                               CheckResources.String_ThereWere, CheckResources.String_RoomsWhichDidNotMeetTheCriteriaOfThisCheck);
            _outputMessagePass = string.Format("<B>%CheckName%: %CheckResult%</B><BR/><BR/><P>{0} %NumRooms% {1}</P>",
                                               CheckResources.String_ThereWere, CheckResources.String_RoomsWhichMetTheCriteriaOfThisCheck);

            _correctable = true;
            _correctionImpactedTypes = new List<System.Type>();
            _correctionImpactedTypes.Add(typeof(UnenclosedRooms));

        }

        public override void Run(CheckResult result)
        {
            GenericElementResults myResult = result as GenericElementResults;
            // Cleared on each run so only rooms found this time are reported.
            myResult.BadElements = new List<Element>();

            RoomElementFilter roomFilter = this._filter as RoomElementFilter;
            List<Element> rooms = roomFilter.GetElements();
            foreach (Element element in rooms)
            {
                Room room = element as Room;
                if (test(room))
                {
                    myResult.BadElements.Add(element);
                }
            }

            if (myResult.BadElements.Count == 0)
            {
                result.Status = CheckResult.StatusEnum.Passed;
            }
            else
            {
                result.Status = CheckResult.StatusEnum.Failed;
            }
        }

        /// <summary>
        /// Deletes in one transaction. A failure on a single room is swallowed so the others are
        /// still deleted, while an error in starting or committing rolls back the whole batch.
        /// </summary>
        public override void Correct(CheckResult res)
        {
            GenericElementResults result = res as GenericElementResults;
            Document doc = res.Document.GetRevitDoc();
            Transaction transaction = new Transaction(doc, this.Name);
            try
            {
                transaction.Start();
                foreach (Element item in result.BadElements)
                {
                    try
                    {
                        ElementId itemId = item.Id;
                        Element element = doc.GetElement(itemId);
                        // The IDs that Delete returns are not used.
                        ICollection<ElementId> deletedSchedules = doc.Delete(element.Id);
                    }
                    catch { }
                }
                transaction.Commit();
            }
            catch
            {
                transaction.RollBack();
            }
        }

        // return true if room is NOT placed
        private bool test(Room testRoom)
        {
            // A null Location is the only test, so a placed room without a boundary passes here
            // and is left to UnenclosedRooms.
            if (testRoom.Location != null)
            {
                return false;
            }
            return true;
        }
    }
}
