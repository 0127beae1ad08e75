/*
 * Finds spaces that have a location but no boundary segments, and deletes them on correction. Run
 * tests each space from the space filter and fails when any such space is found. Correction lists
 * UnPlacedSpaces as an affected check, and no detail window is offered.
 */
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using BIMStandardsManager.Helpers;
using BIMStandardsManager.Resources;
using BIMStandardsManager.Windows.CheckDetailControls;
using Autodesk.Revit.DB.Mechanical;

namespace BIMStandardsManager.Checks
{
    [Check("Unenclosed Spaces", "Cleanup")]
    class UnenclosedSpaces : NumberOfSpaces
    {

        public UnenclosedSpaces(string name, bool isCondition)
            : base(name, isCondition)
        {
            _filter = new SpaceElementFilter();
            _detailWindowControl = typeof(NoDetailsAvailable);

            _resultsType = typeof(GenericElementResults);

            _outputMessageFail = string.Format("<B>%CheckName%: %CheckResult%</B><BR/><BR/><P>{0} %NumSpaces% {1}</P>%SpaceTable%",
                                               CheckResources.String_ThereWere,
                                               CheckResources.String_SpacesWhichDidNotMeetTheCriteriaOfThisCheck);
            _outputMessagePass = string.Format("<B>%CheckName%: %CheckResult%</B><BR/><BR/><P>{0} %NumSpaces% {1}</P>",
                                               CheckResources.String_ThereWere, CheckResources.String_SpacesWhichMetTheCriteriaOfThisCheck);

            _correctable = true;
            _correctionImpactedTypes = new List<System.Type>();
            _correctionImpactedTypes.Add(typeof(UnPlacedSpaces));
        }

        public override void Run(CheckResult result)
        {
            GenericElementResults myResult = result as GenericElementResults;
            // Cleared on each run so only the spaces found this time are reported.
            myResult.BadElements = new List<Element>();

            SpaceElementFilter spaceFilter = this._filter as SpaceElementFilter;
            List<Element> spaces = spaceFilter.GetElements();
            foreach (Element element in spaces)
            {
                Space space = element as Space;
                if (test(space))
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
        /// Deletes in one transaction. A failure on a single space is swallowed and the loop goes
        /// on, while an error in starting or committing rolls back every deletion.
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
                        // Every found space is deleted; unlike UnenclosedRooms, there is no option
                        // to unplace.
                        doc.Delete(element.Id);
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

        // returns true if space is unenclosed
        private bool test(Space testSpace)
        {
            // Same rule as for rooms: a location with zero boundary segments means unenclosed, and
            // a space with no location returns false.
            if (!(testSpace.Location == null || testSpace.GetBoundarySegments(OptionHelper.GetRoomSapceBoundaryOptions()).Count != 0))
            {
                return true;
            }
            return false;
        }
    }
}
