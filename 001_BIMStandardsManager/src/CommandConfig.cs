/*
 * Opens the configurator window modelessly for the active document. The window gets a
 * SessionManager and an APISelectionHelper tied to an ExternalEvent, so it can request element
 * picks that Revit runs later in its own API context. All setup runs inside a transaction that is
 * committed once Show returns. Logging is forced on during setup and then switched to the
 * session's own setting. ApplicationException gets a message box, other exceptions go to the
 * shared thread-exception handler, and the saved cultures are restored in finally.
 */
using System;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.Attributes;
using System.Windows;
using BIMStandardsManager.Helpers;
using BIMStandardsManager.Windows;

namespace BIMStandardsManager
{
    [Regeneration(RegenerationOption.Manual)]
    [Transaction(TransactionMode.Manual)]
    public class CommandConfig : IExternalCommand
    {

        /// <summary>
        /// Explicit interface implementation, so Execute is reachable only through an
        /// IExternalCommand reference.
        /// </summary>
        Result IExternalCommand.Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            System.Globalization.CultureInfo currentCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Globalization.CultureInfo currentUICulture = System.Threading.Thread.CurrentThread.CurrentUICulture;

            try
            {
                // The using block disposes the transaction. If an exception skips Commit,
                // disposing the started transaction rolls it back.
                using (var trans1 = new Transaction(commandData.Application.ActiveUIDocument.Document))
                {
                    trans1.Start("test");
                    ConfigFile.SetCurrentCulture();
                    Logging.Enabled = true;
                    Logging.WriteLog("Begin  CommandConfig...");

                    Logging.WriteLog("Before SessionManager creation...");

                    SessionManager session = new SessionManager();

                    Logging.WriteLog("After SessionManager creation...");

                    Logging.WriteLog("Before RevitDocument creation...");

                    session.CurrentModel = new RevitDocument(commandData.Application.ActiveUIDocument.Document, commandData.Application);

                    Logging.WriteLog("After RevitDocument creation...");

                    session.Application = commandData.Application;

                    Logging.WriteLog("Remove ThreadException...");

                    System.Windows.Forms.Application.ThreadException -= Command.Application_ThreadException;

                    Logging.WriteLog("Add ThreadException...");

                    System.Windows.Forms.Application.ThreadException += Command.Application_ThreadException;

                    Logging.WriteLog("Before ConfiguratorWindow creation...");

                    ConfiguratorWindow config = new ConfiguratorWindow();

                    Logging.WriteLog("After ConfiguratorWindow creation...");

                    Logging.WriteLog("Before GetMainWindowHandle...");

                    IntPtr wHandle = session.GetMainWindowHandle();
                    var win32Window = new WindowHandle(wHandle);

                    Logging.WriteLog("After WindowHandle creation...");

                    var apiEventSelect = new APISelectionHelper();
                    session.SelectionHelper = apiEventSelect;
                    // ExternalEvent.Create has to be called in a Revit API context such as this
                    // Execute. Raising the event from the window later makes Revit call
                    // APISelectionHelper.Execute when the API is available.
                    session.ExternalEventSelection = ExternalEvent.Create(apiEventSelect);

                    config.SetSessionManager(session);

                    Logging.WriteLog("Before Show...");

                    // Show with an owner is modeless and returns at once, so the rest of the
                    // method, including the commit, runs while the window is still open.
                    config.Show(win32Window);

                    Logging.WriteLog("After Show...");

                    Logging.WriteLog("End  CommandConfig...");

                    // Logging was forced on for the setup messages above; from here the session's
                    // setting applies.
                    Logging.Enabled = session.Logging;

                    trans1.Commit();
                }
            }
            catch (ApplicationException ex)
            {
                Logging.WriteLog(string.Format("ApplicationException from CommandConfig: {0}", ex.Message));
                System.Windows.Forms.MessageBox.Show(ex.Message, "Model Review", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                return Result.Failed;
            }
            catch (Exception ex)
            {
                Logging.WriteLog(string.Format("Exception from CommandConfig: {0}", ex.Message));
                // This reaches the crash window only when the exception's Source is one of the
                // handler's listed names.
                Command.Application_ThreadException(null, new System.Threading.ThreadExceptionEventArgs(ex));
                return Result.Failed;

            }
            finally
            {
                ConfigFile.RecoverSystemCulture(currentCulture, currentUICulture);
            }

            return Result.Succeeded;
        }
      

    }
}
