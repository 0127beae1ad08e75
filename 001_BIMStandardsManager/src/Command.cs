/*
 * Runs model standards checks from Revit on one of three targets: the active model, the active
 * model plus open linked models, or every model file in a chosen folder. Execute shows the options
 * form, opens a progress dialog, builds the list of documents and calls SessionManager.RunAll once
 * per document. finish then closes the dialog and, unless the run was cancelled, writes the
 * results and shows the shared results window. RunBatch is a separate entry point that reports
 * through StatusViewEvent and ProgressEvent instead of the dialog, and it closes each model after
 * checking it. The instance fields carry state between Execute, the run helpers and RunBatch, and
 * _transaction is rolled back wherever it is found started.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Log = BIMStandardsManager.Helpers.Logging;
using Autodesk.Revit.DB.Visual;
using System.Windows;
using Autodesk.Revit.Attributes;
using BIMStandardsManager.Helpers;
using BIMStandardsManager.Interfaces;
using System.IO;
using BIMStandardsManager.Windows;
using System.Text.RegularExpressions;

namespace BIMStandardsManager
{
    /// <summary>
    /// With manual transaction mode Revit opens no transaction for the command, so any model change
    /// needs an explicit Transaction, like the ones in RunBatch and getCurrentAndLinked.
    /// </summary>
    [Regeneration(RegenerationOption.Manual)]
    [Transaction(TransactionMode.Manual)]
    public class Command : IExternalCommand
    {
        /// <summary>
        /// Used as the crash window's application name and as the caption of the
        /// ApplicationException message box.
        /// </summary>
        public const string AppName = "Model Review";


        #region Events

        /// <summary>
        /// Raised only from RunBatch; a listener gets one status line per batch step.
        /// </summary>
        public event StatusViewUpdate StatusViewEvent;
        public delegate void StatusViewUpdate(string msg);

        /// <summary>
        /// Raised only from RunBatch, with a value from 1 to 100; 100 is sent once after the last
        /// file.
        /// </summary>
        public event ProgressUpdate ProgressEvent;
        public delegate void ProgressUpdate(int percent);

        #endregion

        /// <summary>
        /// Static, so it is shared by every Command instance; it points at the document being
        /// checked at the moment.
        /// </summary>
        private static Document CurrentDocument;
        private SessionManager _sessionManager;
        private UIApplication _app;
        /// <summary>
        /// Must be assigned before getInMemoryModelsToRun is called, because that method switches
        /// on this field rather than on a parameter.
        /// </summary>
        private Windows.StandardsForm.RunOption _chosenOption;
        private Windows.ProgressDialog progressDialog;
        private UIApplication _application;
        private string _batchFolder = String.Empty;
        private List<Document> _documentsToProcess;
        /// <summary>
        /// Incremented after each checked model in runLinkedModels and runFolders and passed to the
        /// progress dialog as the number of models done.
        /// </summary>
        private int _modelCount;
        private List<string> _modelFiles;
        /// <summary>
        /// Only RunBatch assigns this; the other rollback blocks act only when a transaction is
        /// present and started.
        /// </summary>
        private Transaction _transaction;

        #region Commands

        /// <summary>
        /// Interactive entry point. It saves the thread cultures and sets the plugin culture,
        /// builds a SessionManager for the active document and loads plugins. It then shows the
        /// options form and runs the chosen option. ApplicationException gets a plain message box,
        /// other exceptions get the detailed crash window, and the saved cultures are restored in
        /// every path.
        /// </summary>
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            System.Globalization.CultureInfo currentCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Globalization.CultureInfo currentUICulture = System.Threading.Thread.CurrentThread.CurrentUICulture;
            // The cultures saved on the two lines above are put back in the finally block,
            // including on early returns and exceptions.
            ConfigFile.SetCurrentCulture();
            // These static crash-window settings are set before the try, so they are already in
            // place when the catch block builds a NiceExceptionWindow.
            Sytatra.Common.Exception.NiceException.ApplicationName = AppName;
            Sytatra.Common.Exception.NiceException.MailToAddress = "devfeedback@support.example";
            Sytatra.Common.Exception.NiceException.UniqueLogFileName = true;
            try
            {
                _sessionManager = new SessionManager();
                _application = commandData.Application;
                _sessionManager.CurrentModel = new RevitDocument(commandData.Application.ActiveUIDocument.Document, _application);

                _sessionManager.Application = commandData.Application;
                Log.Enabled = _sessionManager.Logging;
                Log.WriteLog("Begin Session...");

                _app = commandData.Application;

                //Update revit info
                _sessionManager.UpdateRevitInfo();
                _sessionManager.RunMode = Check.CheckRunMode.Interactive;

                _sessionManager.GetPlugins();

                System.Threading.ThreadExceptionEventHandler handler =
                    Application_ThreadException;

                // Removing the handler before adding it keeps it registered once when the command
                // runs repeatedly; removing a delegate that is not registered does nothing.
                System.Windows.Forms.Application.ThreadException -= handler;


                System.Windows.Forms.Application.ThreadException += handler;

                //Show standards run options form
                var standardsCopyForm = new Windows.StandardsForm();
                Log.WriteLog("Showing Standards Form");
                // If the form is not confirmed, the command returns before the progress dialog is
                // created, so nothing needs closing.
                if (standardsCopyForm.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                {
                    return Result.Cancelled;
                }

                _chosenOption = standardsCopyForm.Option;
                _batchFolder = standardsCopyForm.SelectedFolder;

                // TopMost keeps the modeless progress dialog above Revit while the checks run on
                // this thread.
                progressDialog = new Windows.ProgressDialog();
                progressDialog.TopMost = true;

                

                progressDialog.Show();

                switch (_chosenOption)
                {
                    case Windows.StandardsForm.RunOption.CURRENT:
                        _sessionManager.MultiModelCorrectionAllowed = true;
                        //single model

                        progressDialog.SetNumModels(1);



                        //Construct a list of documents to process
                        _documentsToProcess = getInMemoryModelsToRun(_app);

                        // For CURRENT the list holds exactly one document, the active one.
                        CurrentDocument = _documentsToProcess[0];
                        _sessionManager.CurrentModel = new RevitDocument(CurrentDocument, _application);

                        // finish is called directly here, while the other two options reach it
                        // through runLinkedModels or runFolders.
                        _sessionManager.RunAll(progressDialog);

                        finish();

                        break;

                    case Windows.StandardsForm.RunOption.CURRENTPLUSLINKS:
                        _sessionManager.MultiModelCorrectionAllowed = false;

                        //Construct a list of documents to process
                        _documentsToProcess = getInMemoryModelsToRun(_app);
                        // The count is the active document plus each open document matched to one
                        // of its link types.
                        progressDialog.SetNumModels(_documentsToProcess.Count);
                        CurrentDocument = _documentsToProcess[0];

                        runLinkedModels();
                        // The loop left CurrentModel on the last document in the list, so it is
                        // pointed back at the active document.
                        _sessionManager.CurrentModel = new RevitDocument(_application.ActiveUIDocument.Document, _application);
                        break;

                    case Windows.StandardsForm.RunOption.FOLDER:
                        //construct a list of files to run
                        _modelFiles = getRevitModelsInDir(_batchFolder, true);

                        _sessionManager.MultiModelCorrectionAllowed = false;

                        // getRevitModelsInDir returns null when the folder has no .rvt or .rfa
                        // files, and an empty list when every file matched the numbered-name
                        // pattern; both cases end here. The dialog is closed first so it does not
                        // stay on screen over the message box.
                        if (_modelFiles== null || _modelFiles.Count == 0)
                        {
                            progressDialog.Close();
                            System.Windows.Forms.MessageBox.Show(BIMStandardsManager.Resources.CommonResources.String_NoRevitModelsAreInTheSelectedDirectory);
                            return Result.Cancelled;
                        }




                        runFolders();
                        _sessionManager.CurrentModel = new RevitDocument(_application.ActiveUIDocument.Document, _application);
                        break;

                    default:
                        // Thrown as ApplicationException, so the first catch block shows it as a
                        // plain message box.
                        throw new ApplicationException(BIMStandardsManager.Resources.ExceptionResources.String_ChoiceNotImplemented +  _chosenOption.ToString());
                }

                // A completed run also returns Result.Cancelled; its outcome is shown in the
                // results window opened by finish, not carried by the return value.
                return Result.Cancelled;
            }
            catch (ApplicationException ex)
            {
                // Reaches here for the ApplicationException thrown by the default case or by
                // getInMemoryModelsToRun. DirectoryNotFoundException is not an
                // ApplicationException and goes to the next catch.
                if(_transaction != null && _transaction.HasStarted() == true)
                {
                    _transaction.RollBack();
                    _transaction.Dispose();
                    _transaction = null;
                }

                System.Windows.Forms.MessageBox.Show(ex.Message, AppName, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                Log.WriteLog(Log.GetExceptionMessage(ex));
                return Result.Failed;
            }
            catch (System.Exception ex)
            {
                if (_transaction != null && _transaction.HasStarted() == true)
                {
                    _transaction.RollBack();
                    _transaction.Dispose();
                    _transaction = null;
                }
                Sytatra.Common.Exception.NiceException niceEx = new Sytatra.Common.Exception.NiceException(ex);
                Sytatra.Common.Exception.NiceExceptionWindow window = new Sytatra.Common.Exception.NiceExceptionWindow(niceEx);
                window.AutoWriteLog = true; window.TopMost = true; window.ShowDialog();
                Log.WriteLog(Log.GetExceptionMessage(ex));
                return Result.Failed;
            }
            finally
            {
                ConfigFile.RecoverSystemCulture(currentCulture, currentUICulture);
            }
        }

        /// <summary>
        /// Checks each in-memory document in order. After each document it updates the done count,
        /// rolls back any started transaction and clears the FilterManager filters before moving to
        /// the next one. It then sets the finished status and calls finish.
        /// </summary>
        private void runLinkedModels()
        {
            //grabs the transient models and does a run all
            foreach (Document doc in _documentsToProcess)
            {
                CurrentDocument = doc;
                _sessionManager.CurrentModel = new RevitDocument(CurrentDocument, _application);

                _sessionManager.RunAll(progressDialog);

                _modelCount += 1;
                 progressDialog.SetModelsDone(_modelCount);

                 if (_transaction != null && _transaction.HasStarted() == true)
                 {
                     _transaction.RollBack();
                     _transaction.Dispose();
                     _transaction = null;
                 }

                FilterManager.InvalidateAllFilters();
            }

            progressDialog.SetStatus(BIMStandardsManager.Resources.CommonResources.String_FinishedChecking);
            finish();
        }

        /// <summary>
        /// Opens each listed file and checks it the same way runLinkedModels does. A file whose
        /// OpenDocumentFile returns null is skipped and not counted, so the done count can end
        /// below the number set at the start.
        /// </summary>
        private void runFolders()
        {
            progressDialog.SetNumModels(_modelFiles.Count);
            foreach (string model in _modelFiles)
            {
                string displayFileName = System.IO.Path.GetFileName(model);

                progressDialog.SetStatus(BIMStandardsManager.Resources.CommonResources.String_LoadingProject + displayFileName);

                CurrentDocument = _app.Application.OpenDocumentFile(model);
                if (CurrentDocument != null)
                {
                    _sessionManager.CurrentModel = new RevitDocument(CurrentDocument, _application);

                    _sessionManager.RunAll(progressDialog);
                    _modelCount += 1;
                    progressDialog.SetModelsDone(_modelCount);

                    if (_transaction != null && _transaction.HasStarted() == true)
                    {
                        _transaction.RollBack();
                        _transaction.Dispose();
                        _transaction = null;
                    }

                    FilterManager.InvalidateAllFilters();
                }
            }


            finish();
        }

        /// <summary>
        /// Closes the progress dialog first. If the singleton session was cancelled it returns
        /// without writing results or showing the window. Otherwise it writes the results and gives
        /// the first entry of Sessions and the manager to the single ResultsWindow instance,
        /// reloading the window if it is already visible. It then shows the window owned by Revit's
        /// main window and restores it if it was minimized.
        /// </summary>
        private void finish()
        {
            //close the progress
            progressDialog.Close();

            if(SessionManager.GetInstance().IsCancelled == true)
            {
                return;
            }
            
            SessionManager.GetInstance().WriteResults();

            //get the session and open the results window
            BIMStandardsManager.Windows.ResultsWindow resultsForm = BIMStandardsManager.Windows.ResultsWindow.Instance;

            resultsForm.SetSession(_sessionManager.Sessions[0]);
            resultsForm.SetSessionManager(_sessionManager);
            resultsForm.SubscribeIdling();

            if (resultsForm.Visible == true)
            {
                resultsForm.Reload();
            }

            IntPtr wHandle = _sessionManager.GetMainWindowHandle();
            var win32Window = new WindowHandle(wHandle);

            resultsForm.Show(win32Window);
            // Show does not un-minimize a window that is already open, so a minimized window is
            // set back to Normal; any other state is kept.
            resultsForm.WindowState = resultsForm.WindowState == System.Windows.Forms.FormWindowState.Minimized ? System.Windows.Forms.FormWindowState.Normal : resultsForm.WindowState;
        }
        /// <summary>
        /// Lets the configuration tool list check files without running Execute. It builds a
        /// SessionManager on first use, which needs the UIApplication set through SetApplication
        /// beforehand, or it throws.
        /// </summary>
        public CheckFile[] GetCheckFiles()
        {
            if (_sessionManager == null)
            {
                //dummy session for the config tool to use
                _sessionManager = new SessionManager();
                if (_app == null)
                {
                    throw new System.Exception(BIMStandardsManager.Resources.ExceptionResources.String_PleaseInitializeTheRevitApplication);
                }
                _sessionManager.Application = _app;
                _sessionManager.UpdateRevitInfo();
            }
            return _sessionManager.GetCheckFiles();
        }

        public void SetApplication(UIApplication app)
        {
            _app = app;
        }

        /// <summary>
        /// Passes a null progress reporter through to RunAll.
        /// </summary>
        public Result RunBatch(UIApplication app, string folder, string checkfile, string output)
        {
            return RunBatch(app, folder, checkfile, output, null);
        }

        /// <summary>
        /// Passes an empty output directory, which leaves the SessionManager's default OutputPath
        /// unchanged.
        /// </summary>
        public Result RunBatch(UIApplication app, string folder, string checkfile, ICheckProgress iProgress)
        {
            return RunBatch(app, folder, checkfile, string.Empty, iProgress);
        }

        /// <summary>
        /// Batch run over every model file under folder, searching subfolders, using the checks
        /// read from checkfile. The first file is opened once just to give the session a current
        /// model before ReadChecks; the loop then opens every file, the first one included. Each
        /// opened document is checked inside a transaction that is rolled back, then closed without
        /// saving. On any exception a started transaction is rolled back and the exception is
        /// rethrown to the caller.
        /// </summary>
        public Result RunBatch(UIApplication app, string folder, string checkfile, string outputDir, ICheckProgress iProgress)
        {
            _application = app;
            if (StatusViewEvent != null)
                StatusViewEvent(BIMStandardsManager.Resources.CommonResources.String_PerformingBatchRun);

            if (StatusViewEvent != null)
                StatusViewEvent(BIMStandardsManager.Resources.CommonResources.String_ValidatingLicense);

            try
            {
                if (_sessionManager == null)
                {
                    _sessionManager = new SessionManager();
                }

                _sessionManager.Application = app;
                _sessionManager.UpdateRevitInfo();
                _sessionManager.RunMode = Check.CheckRunMode.Batch;

                // Override output
                if (outputDir != null && outputDir != string.Empty)
                    _sessionManager.OutputPath = outputDir;

                if (StatusViewEvent != null)
                    StatusViewEvent(BIMStandardsManager.Resources.CommonResources.String_OutputPath + _sessionManager.OutputPath);

                if (StatusViewEvent != null)
                    StatusViewEvent(BIMStandardsManager.Resources.CommonResources.String_RetrievingModels);

                List<string> revitFiles = getRevitModelsInDir(folder, true);

                if (revitFiles == null || revitFiles.Count == 0)
                {
                    System.Windows.Forms.MessageBox.Show(BIMStandardsManager.Resources.CommonResources.String_NoRevitModelsAreInTheSelectedDirectory);
                    return Result.Cancelled;
                }

                if (StatusViewEvent != null)
                    StatusViewEvent(BIMStandardsManager.Resources.CommonResources.String_RetrievingFirstModel +
                        Path.GetFileNameWithoutExtension(revitFiles[0]));

                //set the current model
                Document current = app.Application.OpenDocumentFile(revitFiles[0]);

                _sessionManager.CurrentModel = new RevitDocument(current, _application);
            

                if (StatusViewEvent != null)
                    StatusViewEvent(BIMStandardsManager.Resources.CommonResources.String_LoadingChecks);
                _sessionManager.ReadChecks(checkfile);

                if (StatusViewEvent != null)
                    StatusViewEvent(BIMStandardsManager.Resources.CommonResources.String_LoadingChecksComplete);

                if (StatusViewEvent != null)
                    StatusViewEvent(BIMStandardsManager.Resources.CommonResources.String_ModelsToRun + revitFiles.Count.ToString());

                _sessionManager.MultiModelCorrectionAllowed = false;

                double process = 0;

                double total = Convert.ToDouble(revitFiles.Count);

                foreach (string fn in revitFiles)
                {
                    // Percentage of files started before this one. For 4 files, process is 0, 1,
                    // 2, 3, giving 0, 25, 50, 75, and the first 0 is raised to 1. For 3 files,
                    // 1/3*100 = 33.33 converts to 33.
                    int percentage = Convert.ToInt32((process / total) * 100);

                    //at least 1% so it doesnt just sit there for the first model
                    if (percentage == 0)
                        percentage = 1;

                    if (ProgressEvent != null)
                        ProgressEvent(percentage);

                    if (StatusViewEvent != null)
                        StatusViewEvent(BIMStandardsManager.Resources.CommonResources.String_Loading + Path.GetFileNameWithoutExtension(fn));

                    Document doc = app.Application.OpenDocumentFile(fn);
                    if (doc!= null)
                    {

                        // The checks run inside this transaction, and it is rolled back below, so
                        // changes RunAll makes to the document are discarded before it is closed.
                        _transaction = new Transaction(doc, "ModelReview:Debug");
                        _transaction.Start();

                        _sessionManager.CurrentModel = new RevitDocument(doc, _application);

                        if (StatusViewEvent != null)
                            StatusViewEvent(BIMStandardsManager.Resources.CommonResources.String_RunningChecks);

                        _sessionManager.RunAll(iProgress);
                        if (StatusViewEvent != null)
                            StatusViewEvent(string.Format(BIMStandardsManager.Resources.CommonResources.String_Results_PassedFailedSkipped, _sessionManager.CurrentSession.NumPassed, _sessionManager.CurrentSession.NumFailed, _sessionManager.CurrentSession.NumSkipped));

                        if (_transaction != null && _transaction.HasStarted() == true)
                        {
                            _transaction.RollBack();
                            _transaction.Dispose();
                            _transaction = null;
                        }

                        // false closes the document without saving.
                        bool closeResult = doc.Close(false);

                        FilterManager.InvalidateAllFilters();
                    }

                    // Counted even when the document failed to open, so the percentage still
                    // advances past skipped files.
                    process++;
                 

                }

                if (ProgressEvent != null)
                    this.ProgressEvent(100);

                return Result.Cancelled;
            }
            catch (Exception)
            {
                if (_transaction != null && _transaction.HasStarted() == true)
                {
                    _transaction.RollBack();
                    _transaction.Dispose();
                    _transaction = null;
                }
                throw;
            }      
        }

        /// <summary>
        /// Returns the given document first, followed by every other open document whose title
        /// matches, ignoring case, the name of a link type used by a RevitLinkInstance in it. Only
        /// links already open in this Revit session can be found, and each document is added once.
        /// The transaction it starts is always rolled back.
        /// </summary>
        private List<Document> getCurrentAndLinked(UIApplication app, Document doc)
        {
            var docs = new List<Document>();
            docs.Add(doc);

            // With only one document open, no linked model can be in memory, so the search is
            // skipped.
            if (app.Application.Documents.Size == 1) return docs;   // No linked files

            // Start a transaction so that we can obtain the Symbol of the RevitLinkInstance
            // The Symbol is actually the RevitLinkType, where we can extract the name of the linked file

            Transaction trans = new Transaction(doc, "Retrieve Links");
            trans.Start();

            // Retrieve all RevitLinkInstances from the active document
            List<Element> elems = FilterHelper.FilterOut(doc, typeof(Autodesk.Revit.DB.Instance));
            foreach (Element el in elems)
            {
                // The type name must match exactly, so subclasses of RevitLinkInstance are not
                // picked up.
                if (el.GetType().Name == typeof(Autodesk.Revit.DB.RevitLinkInstance).Name)
                {
                    Element element = doc.GetElement(el.GetTypeId());

                    if (element != null)
                    {
                        // Retrieve the name of the link from the RevitLinkType (the "Type" of the RevitLinkInstance)
                        Parameter elemNameParam = element.get_Parameter(BuiltInParameter.SYMBOL_NAME_PARAM); // -1002001
                        if (elemNameParam != null)
                        {
                            string elemName = elemNameParam.AsString();
                            elemName = elemName.ToUpper();  // To take care of case conflicts

                            // Loop through all Revit Documents and try to match the link
                            foreach (Document d in app.Application.Documents)
                            {
                                // The first matching open document is taken for this link, and the
                                // search stops.
                                if (d != doc && elemName == d.Title.ToUpper()) // To take care of case conflicts
                                {
                                    if (!docs.Contains(d)) docs.Add(d);
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            // Dispose of the temporary transaction.
            if (trans != null && trans.HasStarted() == true)
            {
                trans.RollBack();
                trans.Dispose();
                trans = null;
            }

            return docs;
        }

        /// <summary>
        /// Maps the chosen option to documents already open in Revit: CURRENT gives just the active
        /// document, and CURRENTPLUSLINKS adds the matched linked documents. Any other option,
        /// FOLDER included, throws ApplicationException because those models come from files.
        /// </summary>
        private List<Document> getInMemoryModelsToRun(UIApplication app)
        {
            switch (_chosenOption)
            {
                case Windows.StandardsForm.RunOption.CURRENT:
                    var temp = new List<Document>();
                    temp.Add(app.ActiveUIDocument.Document);
                    return temp;

                case Windows.StandardsForm.RunOption.CURRENTPLUSLINKS:
                    return getCurrentAndLinked(app, (app.ActiveUIDocument.Document));

                default:
                    throw new ApplicationException(_chosenOption.ToString() + BIMStandardsManager.Resources.ExceptionResources.String_NotSupportedHere);

            }
        }

        /// <summary>
        /// Collects .rvt files and then .rfa files from dir, including subfolders when recurse is
        /// true. Files whose name has a four-digit numeric segment before the extension are
        /// skipped. Throws DirectoryNotFoundException when dir does not exist, returns null when
        /// neither kind of file is present, and otherwise returns a list that can still be empty
        /// after filtering.
        /// </summary>
        private List<string> getRevitModelsInDir(string dir, bool recurse)
        {
            //check for valid directory
            if (!Directory.Exists(dir))
            {
                throw new DirectoryNotFoundException(string.Format(BIMStandardsManager.Resources.ExceptionResources.String_DirectoryNOTFOUND, dir));
            }

            System.IO.SearchOption option = System.IO.SearchOption.TopDirectoryOnly;

            if (recurse)
            {
                option = System.IO.SearchOption.AllDirectories;
            }

            //get .rvt files
            string[] revitLite = System.IO.Directory.GetFiles(dir, "*.rvt", option);
            string[] revitFamilyLite = System.IO.Directory.GetFiles(dir, "*.rfa", option);

            if (revitLite == null || revitLite.Length == 0)
            {
                //that's OK could be all family files
                if (revitFamilyLite == null || revitFamilyLite.Length == 0)
                {
                    return null;
                }
            }


            List<string> revitFiles = new List<string>();
            // "Tower.0003.rvt" matches and is skipped, while "Tower.rvt" and "Tower.03.rvt" do not
            // match and are kept. The pattern is unanchored, so it also matches when such a
            // segment appears anywhere in the full path.
            Regex revitLiteRegEx = new Regex(@".+\.[0-9]{4}\.rvt", RegexOptions.IgnoreCase);
            foreach (string file in revitLite)
            {
                if (!revitLiteRegEx.IsMatch(file))
                {
                    revitFiles.Add(file);
                }
            }

            //.rfa
            Regex revitFamilyLiteRegEx = new Regex(@".+\.[0-9]{4}\.rfa", RegexOptions.IgnoreCase);
            foreach (string file in revitFamilyLite)
            {
                if (!revitFamilyLiteRegEx.IsMatch(file))
                {
                    revitFiles.Add(file);
                }
            }

            return revitFiles;
        }

        #endregion


        #region Event Handlers

        /// <summary>
        /// Shared handler for unhandled Windows Forms thread exceptions, also called directly by
        /// the other commands. Only exceptions whose Source equals one of the four listed names,
        /// ignoring case, get the crash window and a log entry; any other exception is ignored
        /// here.
        /// </summary>
        public static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            if (e.Exception.Source.Equals("ModelReview", StringComparison.InvariantCultureIgnoreCase)
                || e.Exception.Source.Equals("ModelReviewPlugins", StringComparison.InvariantCultureIgnoreCase)
                || e.Exception.Source.Equals("ModelReviewBatch", StringComparison.InvariantCultureIgnoreCase)
                || e.Exception.Source.Equals("ResultsBrowser", StringComparison.InvariantCultureIgnoreCase)
                )
            {
                Sytatra.Common.Exception.NiceException.ApplicationName = AppName;
                Sytatra.Common.Exception.NiceException.UniqueLogFileName = true;
                Sytatra.Common.Exception.NiceException niceEx = new Sytatra.Common.Exception.NiceException(e.Exception);
                Sytatra.Common.Exception.NiceExceptionWindow window = new Sytatra.Common.Exception.NiceExceptionWindow(niceEx);
                window.AutoWriteLog = true;
                window.TopMost = true;
                window.ShowDialog();
                Log.WriteLog(Log.GetExceptionMessage(e.Exception));
            }
        }

        #endregion
    }
}
