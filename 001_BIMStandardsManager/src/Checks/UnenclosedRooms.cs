/*
 * Finds rooms that have a location but no boundary segments and, on correction, either unplaces or
 * deletes them depending on CorrectionRequirement. Run tests each room from the room filter and
 * fails when any such room is found. The chosen correction mode is saved as a Details child in the
 * check's XML and read back from it.
 */
using System.Collections.Generic;
using System.Xml;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using BIMStandardsManager.Helpers;
using BIMStandardsManager.Resources;
using BIMStandardsManager.Windows.CheckDetailControls;

namespace BIMStandardsManager.Checks
{
    [Check("Unenclosed Rooms", "Cleanup")]
    class UnenclosedRooms : NumberOfRooms
    {
        /// <summary>
        /// How Correct treats each unenclosed room; a new check starts with DeleteRooms, the enum's
        /// first value.
        /// </summary>
        public enum CorrectRequirement
        {
            DeleteRooms,
            UnplaceRooms,
        }

        private CorrectRequirement _correctRequirement;
        public CorrectRequirement CorrectionRequirement
        {
            get { return _correctRequirement; }
            set { _correctRequirement = value; }
        }
        
        public UnenclosedRooms(string name, bool isCondition)
            : base(name, isCondition)
        {
            _filter = new RoomElementFilter();
            _detailWindowControl = typeof(UnenclosedRoomsDetails);

            _resultsType = typeof(GenericElementResults);

            _outputMessageFail = string.Format("<B>%CheckName%: %CheckResult%</B><BR/><BR/><P>{0} %NumRooms% {1}</P>%RoomTable%",
                                               CheckResources.String_ThereWere, CheckResources.String_RoomsWhichDidNotMeetTheCriteriaOfThisCheck);
            _outputMessagePass = string.Format("<B>%CheckName%: %CheckResult%</B><BR/><BR/><P>{0} %NumRooms% {1}</P>",
                                               CheckResources.String_ThereWere, CheckResources.String_RoomsWhichMetTheCriteriaOfThisCheck);

            // Lists UnPlacedRooms as affected by correction, because a room unplaced here is one
            // that has no location, which is what UnPlacedRooms reports.
            _correctable = true;
            _correctionImpactedTypes = new List<System.Type>();
            _correctionImpactedTypes.Add(typeof(UnPlacedRooms));

        }

        /// <summary>
        /// Rebuilds BadElements on each run, so elements found by an earlier run never carry over.
        /// </summary>
        public override void Run(CheckResult result)
        {
            GenericElementResults myResult = result as GenericElementResults;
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
        /// Works in one transaction. An error on a single room is swallowed so the rest are still
        /// handled, while an error in starting or committing rolls back the whole batch.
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
                        // Each room is fetched again by ID from the result's document before it is
                        // changed.
                        Element element = doc.GetElement(itemId);
                        if (CorrectionRequirement == CorrectRequirement.UnplaceRooms)
                        {
                            Room room = element as Room;
                            room.Unplace();
                        }
                        else if (CorrectionRequirement == CorrectRequirement.DeleteRooms)
                        {
                            doc.Delete(element.Id);
                        }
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

        public override void ToXml(XmlElement parent)
        {
            base.ToXml(parent);
            XmlElement details = parent.OwnerDocument.CreateElement("Details");
            parent.AppendChild(details);
            XmlElement crEle = parent.OwnerDocument.CreateElement("CorrectRequirement");
            details.AppendChild(crEle);
            // Stored as the enum name, e.g. "UnplaceRooms", which FromXml parses back.
            crEle.InnerText = _correctRequirement.ToString();
        }

        public override void FromXml(XmlNode checkNode)
        {
            base.FromXml(checkNode);
            // The CorrectRequirement node must exist and hold a valid enum name, or this throws.
            XmlNode crNode = checkNode.SelectSingleNode("./Details/CorrectRequirement");
            _correctRequirement = (CorrectRequirement)System.Enum.Parse(typeof(CorrectRequirement), crNode.InnerText);
        }

        // returns true if room is unenclosed
        private bool test(Room testRoom)
        {
            // True only for a room that has a location and zero boundary segments under the shared
            // boundary options; a room with no location returns false and is left to
            // UnPlacedRooms.
            if (!(testRoom.Location == null || testRoom.GetBoundarySegments(OptionHelper.GetRoomSapceBoundaryOptions()).Count != 0))
            {
                return true;
            }
            return false;
        }
    }
}
