/*
 * Revit application that, on startup, stores the controlled application in a static field and
 * subscribes four document events to DocEventHandlers: opened, saving, saving-as and synchronizing
 * with central. On shutdown it removes the same four handlers and clears the field. Both methods
 * return Result.Cancelled.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB.Visual;
using BIMStandardsManager.Helpers;

namespace BIMStandardsManager
{
    [Regeneration(RegenerationOption.Manual)]
    public class CommandEventsApp : IExternalApplication
    {
        /// <summary>
        /// Static, so other code can reach the controlled application; it is null before startup
        /// and after shutdown.
        /// </summary>
        public static UIControlledApplication RvtControlledApp;
        public Result OnShutdown(UIControlledApplication application)
        {
            application.ControlledApplication.DocumentOpened -= DocEventHandlers.DocOpenedHandler;
            application.ControlledApplication.DocumentSaving -= DocEventHandlers.DocSavingHandler;
            application.ControlledApplication.DocumentSavingAs -= DocEventHandlers.DocSavingAsHandler;
            application.ControlledApplication.DocumentSynchronizingWithCentral -= DocEventHandlers.DocSyncingWithCentralHandler;
            RvtControlledApp = null;
            return Result.Cancelled;
        }

        public Result OnStartup(UIControlledApplication application)
        {
            RvtControlledApp = application;
            application.ControlledApplication.DocumentOpened += DocEventHandlers.DocOpenedHandler;
            application.ControlledApplication.DocumentSaving += DocEventHandlers.DocSavingHandler;
            application.ControlledApplication.DocumentSavingAs += DocEventHandlers.DocSavingAsHandler;
            application.ControlledApplication.DocumentSynchronizingWithCentral += DocEventHandlers.DocSyncingWithCentralHandler;
            return Result.Cancelled;
        }
    }
}
