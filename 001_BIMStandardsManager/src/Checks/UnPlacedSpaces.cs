/*
 * Flags Revit MEP spaces that have no location, meaning spaces that exist in the model but are not
 * placed. Run goes through every space from SpaceElementFilter and collects those that test
 * reports as unplaced. Correct deletes the collected spaces inside one transaction. The class
 * inherits NumberOfSpaces but replaces its filter, result type and templates, and declares
 * UnenclosedSpaces as a check type affected by correction.
 */
using System;
using System.Collections.Generic;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;

namespace BIMStandardsManager.Checks
{
    [CheckAttribute("Unplaced Spaces", "Cleanup")]
    class UnPlacedSpaces : NumberOfSpaces
    {
        public UnPlacedSpaces(string name, bool isCondition) : base(name, isCondition)
        {
            _filter = new SpaceElementFilter();

            _detailWindowControl = typeof(Windows.CheckDetailControls.NoDetailsAvailable);
            _resultsType = typeof(GenericElementResults);

            _outputMessageFail = string.Format(@"<B>%CheckName%: %CheckResult%</B><BR/><BR/><P>{0} %NumSpaces% {1}</P>%SpaceTable%",
                Resources.CheckResources.String_ThereWere, Resources.CheckResources.String_SpacesWhichDidNotMeetTheCriteriaOfThisCheck);
            _outputMessagePass = string.Format(@"<B>%CheckName%: %CheckResult%</B><BR/><BR/><P>{0} %NumSpaces% {1}</P>",
                Resources.CheckResources.String_ThereWere, Resources.CheckResources.String_SpacesWhichMetTheCriteriaOfThisCheck);

            _correctable = true;

            // Records UnenclosedSpaces as the check type impacted when this check's correction
            // runs.
            _correctionImpactedTypes = new List<Type>();
            _correctionImpactedTypes.Add(typeof(UnenclosedSpaces));
        }

        public override void Run(CheckResult result)
        {
            GenericElementResults gen_result = result as GenericElementResults;
            // A fresh list on each run keeps earlier runs from adding to the bad elements again.
            gen_result.BadElements = new List<Element>();

            SpaceElementFilter filter = _filter as SpaceElementFilter;

            List<Element> spaces = filter.GetElements();
            
            foreach (Element e in spaces)
            {
                Space space = e as Space;

                if (test(space))
                    gen_result.BadElements.Add(e);
            }

            if (gen_result.BadElements.Count == 0)
                result.Status = CheckResult.StatusEnum.Passed;
            else
                result.Status = CheckResult.StatusEnum.Failed;

        }

        public override void Correct(CheckResult res)
        {
            GenericElementResults result = res as GenericElementResults;

            Document doc = res.Document.GetRevitDoc();

            // Each delete has its own try block, so one element that fails is skipped and the
            // others are still deleted. An exception from Start or Commit rolls back the whole
            // transaction.
            Transaction trans = new Transaction(doc, Name);
            try
            {
                trans.Start();
                foreach (Element e in result.BadElements)
                {
                    try
                    {
                        ElementId id = e.Id;
                        Element elem = doc.GetElement(id);
                        doc.Delete(elem.Id);
                    }
                    catch { }
                }
                trans.Commit();
            }
            catch
            {
                trans.RollBack();
            }


        }

        //helper function to actual perform the logic of the test
        private bool test(Space testSpace)
        {
            // A space counts as unplaced only when its Location is null.
            if (testSpace.Location != null)
            {
                return false;
            }

            return true;
        }
    }
}
