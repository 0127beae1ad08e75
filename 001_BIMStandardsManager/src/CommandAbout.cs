/*
 * Shows the about box with the plugin culture applied and the shared thread-exception handler
 * registered once. A normal close returns Result.Cancelled. An exception is passed to
 * Command.Application_ThreadException and the command returns Result.Failed. The saved cultures
 * are restored in finally.
 */
using System;
using System.Threading;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.Attributes;

namespace BIMStandardsManager
{
    [Regeneration(RegenerationOption.Manual)]
    [Transaction(TransactionMode.Manual)]
    public class CommandAbout : IExternalCommand
    {
        #region Implementation of the IExternalCommand

        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            
            System.Globalization.CultureInfo currentCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Globalization.CultureInfo currentUICulture = System.Threading.Thread.CurrentThread.CurrentUICulture;
            try
            {
                ConfigFile.SetCurrentCulture();
                // Removing before adding keeps Command.Application_ThreadException registered once
                // however many commands have run.
                System.Windows.Forms.Application.ThreadException -= Command.Application_ThreadException; System.Windows.Forms.Application.ThreadException += Command.Application_ThreadException;

                Sytatra.Windows.AboutBox about = new Sytatra.Windows.AboutBox();
                about.ShowDialog();
                return Result.Cancelled;
            }
            catch (Exception ex)
            {
                // The handler shows the crash window only when the exception's Source is one of
                // its four names; anything else is dropped silently.
                Command.Application_ThreadException(null, new ThreadExceptionEventArgs(ex));
            }
            finally
            {
                ConfigFile.RecoverSystemCulture(currentCulture, currentUICulture);
            }
            return Result.Failed;
        }
        #endregion

    }
}
