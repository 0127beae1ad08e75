/*
 * Launches the standalone ResultsBrowser.exe from the add-in's own folder as a Revit external
 * command, applying the configured culture while it runs. The thread's culture and UI culture are
 * captured first and restored in the finally block, so Revit's own culture is put back whether the
 * launch succeeds or fails.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using BIMStandardsManager.Helpers;
using BIMStandardsManager.Resources;
using Result = Autodesk.Revit.UI.Result;

namespace BIMStandardsManager
{
    [Transaction(TransactionMode.Manual), Regeneration(RegenerationOption.Manual)]
    public class CommandReview : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            // Captured before SetCurrentCulture overwrites both thread cultures, so the finally
            // block has the original values to restore.
            CultureInfo cultureInfo = System.Threading.Thread.CurrentThread.CurrentCulture;
            CultureInfo cultureInfoUI = System.Threading.Thread.CurrentThread.CurrentUICulture;
            try
            {
                ConfigFile.SetCurrentCulture();
                Logging.Enabled = SessionManager.GetInstance().Logging;
                Logging.WriteLog("Begin Result Review...");

                var executingDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                var standaloneResultsBrowserPath = Path.Combine(executingDirectory, "ResultsBrowser.exe");

                var psi = new System.Diagnostics.ProcessStartInfo(standaloneResultsBrowserPath);
                System.Diagnostics.Process.Start(psi);

                // Cancelled rather than Succeeded is returned once the process has been started;
                // the command makes no change to the model.
                return Result.Cancelled;
            }
            catch (Exception e)
            {
                // Any failure lands here, such as a missing ModelReview.config thrown from
                // SetCurrentCulture or a missing executable thrown by Process.Start; the message
                // uses the configured culture only if SetCurrentCulture completed.
                MessageBox.Show(ExceptionResources.String_UnableToStartTheStandaloneModelReviewResultsBrowser + Environment.NewLine + e.GetType().Name + ": " + e.Message, ExceptionResources.String_ModelReviewResultsBrowserIssue, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return Result.Failed;
            }
            finally
            {
                ConfigFile.RecoverSystemCulture(cultureInfo, cultureInfoUI);
            }
        }
    }
}
