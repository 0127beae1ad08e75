/*
 * Runs every check in one check file against a Revit document in event run mode, and shows the
 * results window only when some check fails. The constructor builds and loads the session manager
 * at once, so StartChecking can be called right after construction. The class passes itself to
 * RunAll as the progress receiver, but every progress method ignores its input and cancellation is
 * never requested, so the run shows no progress.
 */
using System;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using BIMStandardsManager.Interfaces;
using BIMStandardsManager.Helpers;
using System.Windows;

namespace BIMStandardsManager
{
    public class EventChecker : ICheckProgress
    {
        private string mCheckFileName;
        private Document mDocument;
        private SessionManager mSessionManager;

        public EventChecker(Document doc, string fileName)
        {
            mDocument = doc;
            mCheckFileName = fileName;
            mSessionManager = InitializeSessionManager();
        }

        /// <summary>
        /// Creates a session manager for the document and loads the check file
        /// </summary>
        private SessionManager InitializeSessionManager()
        {
            SessionManager sessionMgr = new SessionManager();
            Logging.Enabled = sessionMgr.Logging;
            Logging.WriteLog("Begin Session...");

            sessionMgr.CurrentModel = new RevitDocument(mDocument, new UIApplication(mDocument.Application));

            sessionMgr.Application = new UIApplication(mDocument.Application);
            // Ensure everything's initialized
            sessionMgr.ClearChecks();
            // The checks are cleared first, so only the checks read from this file are run.
            sessionMgr.ReadChecks(mCheckFileName);
            sessionMgr.UpdateRevitInfo();
            sessionMgr.RunMode = Check.CheckRunMode.Event;
            sessionMgr.MultiModelCorrectionAllowed = false;
            // CurrentModel is assigned again after the checks are read and the Revit info is
            // updated, so this wrapper is the one in place when the checks run.
            sessionMgr.CurrentModel = new RevitDocument(mDocument, new UIApplication(mDocument.Application));

            return sessionMgr;
        }

        public void StartChecking()
        {           
            //run the check file
                mSessionManager.RunAll(this);

            // The first session is taken as the result of this run.
            Session mySession = mSessionManager.Sessions[0];

            string resultText = String.Format("All checks in the check file '{0}' have been run against the model '{1}'.", mCheckFileName, mDocument.Title);
            // A run with no failures ends silently, and only failures open the window.
            if (mySession.NumFailed > 0)
            {
                ShowResultWindow();
            }

        }

        private void ShowResultWindow()
        {
            mSessionManager.WriteResults();

            // One shared window instance is reused, and if it is already open it is reloaded to
            // show the new session.
            Windows.ResultsWindow results = Windows.ResultsWindow.Instance;
            results.SetSession(mSessionManager.Sessions[0]);
            results.SetSessionManager(mSessionManager);

            if (results.Visible)
                results.Reload();
            // Revit's main window handle becomes the owner of the results window.
            IntPtr windowHandle = mSessionManager.GetMainWindowHandle();
            var result = new Windows.WindowHandle(windowHandle);
            results.Show(result);
            results.WindowState = results.WindowState == System.Windows.Forms.FormWindowState.Minimized ? System.Windows.Forms.FormWindowState.Normal : results.WindowState;
        }



        public void SetStatus(string msg)
        {
            // don't think we care about this here...
        }

        public void SetTotalChecks(int total)
        {
            // don't think we care about this here...
        }

        public void SetChecksDone(int done)
        {
            // don't think we care about this here...
        }

        public bool CancelRequested => false;

        public void SetTitle(string title)
        {
            // don't think we care about this here...
        }

        public void SetCancelAvailable(bool isAvailable)
        {
            // don't think we care about this here...
        }
    }
}
