/*
 * Asks the user to pick one element in the Revit UI and, if the pick succeeds, makes that element
 * the only current selection; returns whether an element was picked.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace BIMStandardsManager.Helpers
{
    public static class SelectionHelper
    {
        public static bool PickElement(UIDocument uiDoc, string promptText)
        {
            bool ret = false;
            Reference pickObjectReference = null;
            Autodesk.Revit.DB.Document doc = uiDoc.Document;
            try
            {
                // A null or empty prompt uses the PickObject overload without prompt text.
                if (String.IsNullOrEmpty(promptText))
                {
                    pickObjectReference = uiDoc.Selection.PickObject(Autodesk.Revit.UI.Selection.ObjectType.Element);
                }
                else
                {
                    pickObjectReference = uiDoc.Selection.PickObject(Autodesk.Revit.UI.Selection.ObjectType.Element, promptText);
                }

                ret = !(null == pickObjectReference);
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException )
            {
                // Cancelling the pick raises OperationCanceledException, which is reported as
                // false instead of propagating; the selection is then left unchanged.
                ret = false;
            }
            if (ret)
            {
                List<Autodesk.Revit.DB.ElementId> eidList = new List<ElementId>();
                eidList.Add(pickObjectReference.ElementId);
                // Replaces the whole current selection with the picked element's id.
                uiDoc.Selection.SetElementIds(eidList);
            }
            return ret;
        }
    }
}
