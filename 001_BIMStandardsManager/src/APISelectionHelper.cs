/*
 * Handles a Revit external event by asking the user to pick one element, making that element the
 * active selection, and then notifying subscribers. Execute sets IsExecuted before the pick
 * starts, and IsPicked records whether the last pick produced an element. A non-empty
 * PickPromptText is passed to Revit as the pick prompt. My_EVENT is raised at the end of every
 * Execute run, whether or not an element was picked, so handlers must check IsPicked.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.Attributes;
using Log = BIMStandardsManager.Helpers.Logging;
using Autodesk.Revit.DB.Visual;
using System.Windows;
using BIMStandardsManager.Helpers;
namespace BIMStandardsManager
{
    public class APISelectionHelper : IExternalEventHandler
    {
        private bool picked;
        private bool executed;

        public bool IsPicked
        {
            get { return picked; }
        }

        public bool IsExecuted
        {
            get { return executed; }
            set { executed = value; }
        }
        private string pickPromptText = String.Empty;

        public string PickPromptText
        {
            get { return pickPromptText; }
            set { pickPromptText = value; }
        }

        public delegate void MyDelegate(APISelectionHelper e);

        public event MyDelegate My_EVENT;


        public void Execute(UIApplication uiAPP)
        {

            // Set before PickObject so that a caller polling IsExecuted sees the handler has
            // started even while the pick is still waiting for the user.
            executed = true;

            Reference obj = null;

            Document doc = uiAPP.ActiveUIDocument.Document;

            try
            {
                if (String.IsNullOrEmpty(PickPromptText))
                {
                    obj = uiAPP.ActiveUIDocument.Selection.PickObject(ObjectType.Element);
                }
                else
                {
                    obj = uiAPP.ActiveUIDocument.Selection.PickObject(ObjectType.Element, PickPromptText);
                }

                picked = obj != null;
            }
            catch (Autodesk.Revit.Exceptions.OperationCanceledException)
            {
                // A user cancelling the pick is not an error: it leaves IsPicked false and still
                // falls through to raise My_EVENT.
                picked = false;
            }
          
            if (picked)
            {
                List<ElementId> ids = new List<ElementId>();
                ids.Add(obj.ElementId);
                uiAPP.ActiveUIDocument.Selection.SetElementIds(ids);
            }

            if (this.My_EVENT != null)
            {
                this.My_EVENT(this);
            }
        }

        public string GetName()
        {
            return "APIExternalHelper";
        }

    }
}
