/*
 * Loads and saves check files as XML, runs the enabled checks on the current model into sessions
 * of results, and reads or writes those results. ReadChecks builds each check by reflection from
 * its Type attribute and hands it its XML through FromXml; WriteChecks writes the lists back
 * through each check's ToXml; copyOf reuses that round trip to clone a check. RunAll opens a new
 * Session and passes each enabled check to runCheck, and for a project it may rerun a check on
 * loaded families, pointing CurrentModel at each family meanwhile. Cancellation is shared state:
 * RunAll and UpdateProgressStatus both refresh it from the progress object, and the run loop tests
 * it before each check.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using Autodesk.Revit.UI;
using BIMStandardsManager.Helpers;
using BIMStandardsManager.Interfaces;
using BIMStandardsManager.Resources;

namespace BIMStandardsManager
{
    /// <summary>
    /// Holds what one run of the add-in works on: the configuration, the host application and
    /// current model, the checks and conditions of the current check file, and the sessions of
    /// results. The last manager made (other than an isolated one) is the shared instance that the
    /// checks and windows reach through GetInstance.
    /// </summary>
    public class SessionManager
    {
        /// <summary>
        /// WriteChecks writes this version, and ReadChecks assumes it when the file's Version
        /// attribute is missing or not a number.
        /// </summary>
        public const int CurrentCheckFileVersion = 1;

        /// <summary>
        /// Each non-isolated constructor overwrites this, so a manager made later replaces an
        /// earlier one as the shared instance.
        /// </summary>
        private static SessionManager _instance;

        private readonly ConfigFile _configFile;
        /// <summary>
        /// RunAll and ReadResults each add one session here, and nothing in this class removes one.
        /// </summary>
        private readonly List<Session> _sessions = new List<Session>();
        private Session _currentSession;
        private List<Check> _allChecks = new List<Check>();
        private List<Check> _allConditions = new List<Check>();
        private string _currentCheckFile = string.Empty;
        /// <summary>
        /// Version of the last check file read or written; e.g. a root with Version="2" sets it to
        /// 2, while Version="x" or no attribute gives 1.
        /// </summary>
        private int _checkFileVersion = CurrentCheckFileVersion;
        /// <summary>
        /// Override set through OutputPath; while it is null, the getter falls back to the
        /// configuration.
        /// </summary>
        private string _outputPath;
        /// <summary>
        /// Cleared when RunAll starts and refreshed from CancelRequested after each check and on
        /// each status update.
        /// </summary>
        private bool _isCancelled;
        /// <summary>
        /// Kept after RunAll starts so that UpdateProgressStatus can report to the same progress
        /// object and pick up its cancel request.
        /// </summary>
        private ICheckProgress _progress;

        public SessionManager()
            : this(false)
        {
        }

        /// <summary>
        /// An isolated manager (e.g. to read another check file for import) does not become the
        /// shared instance.
        /// </summary>
        public SessionManager(bool isolated)
        {
            // Each manager, isolated or not, gets its own configuration object.
            _configFile = new ConfigFile();
            if (!isolated)
                _instance = this;
        }

        /// <summary>
        /// The new manager is not assigned because its non-isolated constructor stores itself in
        /// _instance.
        /// </summary>
        public static SessionManager GetInstance()
        {
            if (_instance == null)
                new SessionManager();
            return _instance;
        }

        public ConfigFile ConfigFile
        {
            get { return _configFile; }
        }

        public bool Logging
        {
            get { return _configFile.LoggingEnabled; }
        }

        public string OutputPath
        {
            // Precedence runs from a value set on this manager, to the configuration's OutputPath,
            // to GetOutputPath when both are null.
            get { return _outputPath ?? _configFile.OutputPath ?? _configFile.GetOutputPath(); }
            set { _outputPath = value; }
        }

        /// <summary>
        /// The folder of the add-in assembly, where its data files lie.
        /// </summary>
        public string DLLPath
        {
            get { return Path.GetDirectoryName(typeof(SessionManager).Assembly.Location); }
        }

        /// <summary>
        /// DLLPath with forward slashes, for the file links in report messages (%BIMREF%).
        /// </summary>
        public string DLLPathRef
        {
            get { return DLLPath.Replace('\\', '/'); }
        }

        public RevitDocument CurrentModel { get; set; }

        public UIApplication Application { get; set; }

        public Check.CheckRunMode RunMode { get; set; }

        public bool MultiModelCorrectionAllowed { get; set; }

        public bool IsCancelled
        {
            get { return _isCancelled; }
        }

        public List<Session> Sessions
        {
            get { return _sessions; }
        }

        public Session CurrentSession
        {
            get { return _currentSession; }
        }

        public List<Check> AllChecks
        {
            get { return _allChecks; }
            set { _allChecks = value; }
        }

        public List<Check> AllConditions
        {
            get { return _allConditions; }
            set { _allConditions = value; }
        }

        public string CurrentCheckFile
        {
            get { return _currentCheckFile; }
        }

        public string CurrentCheckFileName
        {
            get { return Path.GetFileName(_currentCheckFile); }
        }

        public int CheckFileVersion
        {
            get { return _checkFileVersion; }
        }

        public APISelectionHelper SelectionHelper { get; set; }

        public ExternalEvent ExternalEventSelection { get; set; }

        public void UpdateRevitInfo()
        {
            // Logging the host version needs the host application, so it must be set before this
            // is called.
            if (Application == null)
                throw new ApplicationException(ExceptionResources.String_RevitApplicationNeedsToBeSetFirst);
            Helpers.Logging.WriteLog(Application.Application.VersionName + " " + Application.Application.VersionNumber + " " + Application.Application.VersionBuild);
        }

        public IntPtr GetMainWindowHandle()
        {
            // When no host application is set, the current process's main window is used instead.
            if (Application != null)
                return Application.MainWindowHandle;
            return System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle;
        }

        public CheckFile[] GetCheckFiles()
        {
            return _configFile.GetCheckFiles();
        }

        /// <summary>
        /// The plug-ins of the Plugins folder beside the add-in and of the configured plug-in folder.
        /// </summary>
        public List<Plugin> GetPlugins()
        {
            List<string> folders = new List<string>();
            // Two candidate folders are tried: Plugins under the add-in folder, then the
            // configured alternate folder, which is skipped when empty.
            foreach (string folder in new[] { Path.Combine(DLLPath, "Plugins"), _configFile.AlternatePluginFolder })
            {
                if (string.IsNullOrEmpty(folder))
                    continue;
                // The "[BIM]" token in a configured folder stands for the add-in folder; a folder
                // that does not exist is logged and left out, so it does not stop the plug-ins of
                // the other folder from loading.
                string path = folder.Replace("[BIM]", DLLPath);
                if (Directory.Exists(path))
                    folders.Add(path);
                else
                    Helpers.Logging.WriteLog(ExceptionResources.String_PluginFolderDoesNotExist + path);
            }
            return PluginController.GetPlugins(folders.ToArray());
        }

        public void ClearChecks()
        {
            // New lists are assigned instead of clearing the old ones, so a list handed out
            // earlier through AllChecks or AllConditions keeps its contents.
            _allChecks = new List<Check>();
            _allConditions = new List<Check>();
            _currentCheckFile = string.Empty;
        }

        /// <summary>
        /// Reads a check file: its conditions into AllConditions and its checks into AllChecks,
        /// each through the check's own FromXml.
        /// </summary>
        public void ReadChecks(string path)
        {
            // A missing file throws before any state changes, so the current checks stay loaded.
            if (!File.Exists(path))
                throw new FileNotFoundException(ExceptionResources.String_CheckFileDoesNotExist + path, path);
            // Plug-in checks find their plug-in while they are read.
            GetPlugins();
            XmlDocument doc = new XmlDocument();
            // With no resolver, Load does not fetch external DTDs or entities that the file refers
            // to.
            doc.XmlResolver = null;
            doc.Load(path);
            XmlElement root = doc.DocumentElement;
            int version;
            // TryParse leaves the current version in place of an absent or non-numeric attribute.
            _checkFileVersion = int.TryParse(root.GetAttribute("Version"), out version) ? version : CurrentCheckFileVersion;
            // Conditions are read first; if an unknown Type then throws while reading the checks,
            // AllConditions is already replaced while AllChecks and CurrentCheckFile keep their
            // earlier values.
            _allConditions = readCheckList(root.SelectNodes("./Conditions/Check"), true);
            _allChecks = readCheckList(root.SelectNodes("./Checks/Check"), false);
            _currentCheckFile = path;
        }

        public void WriteChecks(string path)
        {
            XmlDocument doc = new XmlDocument();
            doc.AppendChild(doc.CreateXmlDeclaration("1.0", "utf-8", null));
            // Conditions are written before Checks under this root, matching the
            // ./Conditions/Check and ./Checks/Check paths that ReadChecks selects.
            XmlElement root = doc.CreateElement("ModelReviewChecks");
            doc.AppendChild(root);
            root.SetAttribute("Version", CurrentCheckFileVersion.ToString());
            writeCheckList(root, "Conditions", _allConditions);
            writeCheckList(root, "Checks", _allChecks);
            doc.Save(path);
            _currentCheckFile = path;
            // The saved file now carries the current version, so the recorded version is reset to
            // match it.
            _checkFileVersion = CurrentCheckFileVersion;
        }

        public void AddChecks(IEnumerable<Check> checks)
        {
            // The AllChecks setter accepts null, hence this guard.
            if (_allChecks == null)
                _allChecks = new List<Check>();
            // Unlike AddConditions, this does not compare IDs, so adding a check twice keeps both
            // copies.
            _allChecks.AddRange(checks);
        }

        public void AddConditions(Check[] conditions)
        {
            if (_allConditions == null)
                _allConditions = new List<Check>();
            foreach (Check condition in conditions)
            {
                // A condition whose ID is already present is dropped, including one added earlier
                // from the same array; e.g. importing two conditions with the same ID keeps only
                // the first.
                if (!_allConditions.Exists(c => c.ID == condition.ID))
                    _allConditions.Add(condition);
            }
        }

        /// <summary>
        /// The conditions that the given checks' conditioners name.
        /// </summary>
        public List<Check> FindReferencedConditions(IEnumerable<Check> checks)
        {
            HashSet<string> ids = new HashSet<string>();
            foreach (Check check in checks)
            {
                // Checks with no conditioner, or no condition IDs, contribute nothing to the set.
                if (check.Conditioner != null && check.Conditioner.ConditionIDs != null)
                    ids.UnionWith(check.Conditioner.ConditionIDs);
            }
            // Results keep AllConditions order, and an ID that matches no condition is ignored.
            return _allConditions.Where(c => ids.Contains(c.ID)).ToList();
        }

        public Check CopyCheck(Check check)
        {
            Check copy = copyOf(check, false);
            // The copy goes right after the original; if the original is not in the list, IndexOf
            // gives -1 and the copy lands at index 0.
            _allChecks.Insert(_allChecks.IndexOf(check) + 1, copy);
            return copy;
        }

        public Check CopyCondition(Check condition)
        {
            Check copy = copyOf(condition, true);
            _allConditions.Insert(_allConditions.IndexOf(condition) + 1, copy);
            return copy;
        }

        public void SortChecks(string field)
        {
            if (_allChecks == null)
                return;
            // NAME, TYPE and CATEGORY sort case-insensitively; ENABLED compares b to a so enabled
            // checks come first; any other field leaves the order as it is.
            if (field == "NAME") _allChecks.Sort((a, b) => string.Compare(a.Name, b.Name, true));
            if (field == "TYPE") _allChecks.Sort((a, b) => string.Compare(a.DisplayName, b.DisplayName, true));
            if (field == "ENABLED") _allChecks.Sort((a, b) => b.Enabled.CompareTo(a.Enabled));
            if (field == "CATEGORY") _allChecks.Sort((a, b) => string.Compare(a.Category, b.Category, true));
        }

        /// <summary>
        /// Runs every enabled check on the current model into a new session. A check that does
        /// not apply to this kind of document, or whose conditions do not hold, is skipped; a check
        /// that supports embedded families also runs on each family loaded in a project.
        /// </summary>
        public void RunAll(ICheckProgress progress)
        {
            _progress = progress;
            _isCancelled = false;
            RevitDocument model = CurrentModel;
            Session session = new Session(model);
            // Each run adds its own session, so results of earlier runs stay in Sessions.
            _sessions.Add(session);
            _currentSession = session;
            session.StartTimer();

            // A null list counts as empty; taking only enabled checks up front makes the progress
            // total equal the number of loop passes.
            List<Check> checks = (_allChecks ?? new List<Check>()).Where(c => c.Enabled).ToList();
            if (progress != null)
            {
                progress.SetTitle(model.Name);
                progress.SetTotalChecks(checks.Count);
                progress.SetCancelAvailable(true);
            }

            int done = 0;
            foreach (Check check in checks)
            {
                // The flag is tested before each check, so a cancel request lets the running check
                // finish.
                if (_isCancelled)
                    break;
                UpdateProgressStatus(CommonResources.String_Running + " " + check.Name);
                // In a family document a check applies if it supports family documents; in a
                // project it must support projects and not be FamilyOnly. A FamilyOnly check thus
                // gets a skipped result on a project but may still run on its loaded families
                // below.
                bool applies = model.IsFamily ? check.SupportsFamilyDocuments
                    : check.SupportsProjects && check.EmbedFamilyMode != Check.EmbeddedFamilyMode.FamilyOnly;
                if (applies)
                {
                    session.AddCheckResult(runCheck(check, model));
                }
                else
                {
                    // The skipped result is made with the same (check, model) arguments as in
                    // runCheck, so every ResultsType needs that constructor.
                    CheckResult skipped = (CheckResult)Activator.CreateInstance(check.ResultsType, check, model);
                    skip(skipped, CommonResources.String_ThisCheckWasSkippedBecauseOfWrongFileType);
                    session.AddCheckResult(skipped);
                }
                // Embedded families are checked even when the check itself was skipped for the
                // project.
                if (!model.IsFamily && check.SupportsEmbeddedFamilies && check.EmbedFamilyMode != Check.EmbeddedFamilyMode.ProjectOnly)
                    runEmbeddedFamilies(session, check, model);
                done++;
                if (progress != null)
                {
                    progress.SetChecksDone(done);
                    _isCancelled = progress.CancelRequested;
                }
            }
            // Points CurrentModel back at the model the run started with, after embedded-family
            // runs have moved it.
            CurrentModel = model;
            session.StopTimer();
            // The summary is computed after the timer stops, so it can include the session's total
            // time.
            session.computeSummary();
            // An unattended run writes each model's results while the model is still open.
            if (RunMode == Check.CheckRunMode.Batch)
                session.ToXml();
        }

        public void UpdateProgressStatus(string msg)
        {
            if (_progress == null)
                return;
            _progress.SetStatus(msg);
            // A status update also polls for cancellation, so the flag can change while a check is
            // running.
            _isCancelled = _progress.CancelRequested;
        }

        /// <summary>
        /// Writes each session to "model title.bcr" in the output path.
        /// </summary>
        public void WriteResults()
        {
            foreach (Session s in _sessions)
                s.ToXml();
        }

        /// <summary>
        /// Reads a results file (.bcr) into a new session.
        /// </summary>
        public void ReadResults(string bcrPath)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(bcrPath);
            // Any other root throws before a session is created, so Sessions and CurrentSession
            // stay unchanged.
            if (doc.DocumentElement == null || doc.DocumentElement.Name != "ModelResults")
                throw new ApplicationException(ExceptionResources.String_TheResultsFileDoesNotHaveTheExpectedContents);
            Session session = new Session();
            // A session read from file becomes the current one, just as after a run.
            session.FromXml(doc.DocumentElement);
            _sessions.Add(session);
            _currentSession = session;
        }

        private CheckResult runCheck(Check check, RevitDocument model)
        {
            // The result exists before anything can fail, so every exit below returns it with a
            // status.
            CheckResult result = (CheckResult)Activator.CreateInstance(check.ResultsType, check, model);
            try
            {
                result.StartTimer();
                // Prepare runs before the conditions are evaluated, on the model passed in, which
                // is the family document during embedded runs.
                check.Prepare(model);
                bool conditionsHold;
                try
                {
                    // No conditioner counts as met; an exception while evaluating gives ERROR with
                    // the message and returns without stopping the timer.
                    conditionsHold = check.Conditioner == null || check.Conditioner.Evaluate();
                }
                catch (Exception ex)
                {
                    result.Status = CheckResult.StatusEnum.ERROR;
                    result.OutputMessage = ExceptionResources.String_ErrorInTheConditionsOfCheck + " " + ex.Message;
                    return result;
                }
                if (!conditionsHold)
                {
                    skip(result, CommonResources.String_ConditionsDoNotMeet);
                    return result;
                }
                check.Run(result);
                // Run may skip the check itself; then its skip message becomes the output and the
                // report template is not applied.
                if (result.Status == CheckResult.StatusEnum.Skipped)
                {
                    result.OutputMessage = result.SkipMessage;
                    return result;
                }
                // Because the status becomes ReportOnly before the template is chosen, a
                // report-only check is reported with OutputMessagePassed even when Run set Failed.
                if (check.ReportOnly)
                    result.Status = CheckResult.StatusEnum.ReportOnly;
                result.StopTimer();

                string report = result.Status == CheckResult.StatusEnum.Failed ? check.OutputMessageFailed : check.OutputMessagePassed;
                // A null template gives an empty report. E.g. "%CheckName%: %FilterSize% items"
                // for a check named Walls whose filter has 12 elements becomes "Walls: 12 items";
                // with no filter the count is 0.
                report = (report ?? string.Empty).Replace("%CheckName%", check.Name)
                    .Replace("%CheckResult%", result.StatusDisplay)
                    .Replace("%FilterSize%", check.Filter == null ? "0" : check.Filter.Size.ToString())
                    .Replace("%BIMREF%", DLLPathRef);
                // The check may rewrite the report further through the ref argument before it is
                // stored.
                check.ParseReport(result, ref report);
                result.OutputMessage = report;
                result.FilterSize = check.Filter == null ? 0 : check.Filter.Size;
                result.BuildItemTree();
            }
            catch (Exception ex)
            {
                // Any exception from Prepare, Run or report building ends as ERROR with its
                // message, and the full exception text is logged.
                result.Status = CheckResult.StatusEnum.ERROR;
                result.OutputMessage = ex.Message;
                Helpers.Logging.WriteLog(Helpers.Logging.GetExceptionMessage(ex));
            }
            return result;
        }

        /// <summary>
        /// Runs the check on the document of each family its family filter passes; the checks read
        /// the model through CurrentModel, so it points at the family's document meanwhile.
        /// </summary>
        private void runEmbeddedFamilies(Session session, Check check, RevitDocument model)
        {
            Filter familyFilter = check.FamilyFilter;
            // The family filter is filled from the project only if it is not ready yet, and it is
            // then read as a FamilyElementFilter.
            if (!familyFilter.IsReady)
                familyFilter.Fill(model);
            foreach (Autodesk.Revit.DB.Element element in ((FamilyElementFilter)familyFilter).GetElements())
            {
                RevitDocument famDoc = model.EditFamily((Autodesk.Revit.DB.Family)element);
                // A family whose document cannot be opened is skipped without a result.
                if (famDoc == null)
                    continue;
                try
                {
                    CurrentModel = famDoc;
                    // Invalidating the filter makes the check collect again from the family
                    // document; doing the same after restoring keeps the next run from reusing the
                    // family's elements.
                    invalidate(check);
                    CheckResult result = runCheck(check, famDoc);
                    // A family document is registered once per Id, even when several checks run on
                    // it.
                    if (session.EmbeddedFamilies == null || !session.EmbeddedFamilies.Exists(d => d.Id == famDoc.Id))
                        session.AddEmbeddedFamily(famDoc);
                    session.AddEmbeddedFamilyCheck(famDoc, result);
                }
                finally
                {
                    CurrentModel = model;
                    invalidate(check);
                    // The family document is closed without saving, also when the check throws.
                    famDoc.Close(false);
                }
            }
        }

        private static void invalidate(Check check)
        {
            if (check.Filter != null)
                check.Filter.Invalidate();
        }

        private static void skip(CheckResult result, string message)
        {
            result.SkipCheck(message);
            result.OutputMessage = message;
        }

        private List<Check> readCheckList(XmlNodeList nodes, bool isCondition)
        {
            List<Check> list = new List<Check>();
            foreach (XmlElement node in nodes)
            {
                string typeName = node.GetAttribute("Type");
                // The Type attribute is a class name looked up in this assembly's
                // BIMStandardsManager.Checks namespace; a name that is unknown or not a Check
                // subclass throws with that name.
                Type type = typeof(Check).Assembly.GetType("BIMStandardsManager.Checks." + typeName);
                if (type == null || !type.IsSubclassOf(typeof(Check)))
                    throw new ApplicationException(ExceptionResources.String_CheckTypeIsUNKNOWN + typeName);
                XmlNode nameNode = node.SelectSingleNode("./Name");
                // Each check type needs a (string name, bool isCondition) constructor; without a
                // Name element the type name serves as the name.
                Check check = (Check)Activator.CreateInstance(type, nameNode == null ? typeName : nameNode.InnerText, isCondition);
                check.FromXml(node);
                list.Add(check);
            }
            return list;
        }

        private static void writeCheckList(XmlElement root, string name, List<Check> checks)
        {
            XmlElement list = root.OwnerDocument.CreateElement(name);
            root.AppendChild(list);
            if (checks == null)
                return;
            foreach (Check check in checks)
                list.AppendChild(checkElement(root.OwnerDocument, check));
        }

        private static XmlElement checkElement(XmlDocument doc, Check check)
        {
            XmlElement elem = doc.CreateElement("Check");
            // Only the short class name is written, which is what readCheckList resolves in the
            // Checks namespace.
            elem.SetAttribute("Type", check.GetType().Name);
            check.ToXml(elem);
            return elem;
        }

        /// <summary>
        /// A copy through the check's own XML, with a new ID and a "copy of" name.
        /// </summary>
        private static Check copyOf(Check check, bool isCondition)
        {
            // The copy is made by writing the check to a detached XML document and reading it back
            // into a new instance of the same type.
            XmlDocument doc = new XmlDocument();
            XmlElement elem = checkElement(doc, check);
            doc.AppendChild(elem);
            Check copy = (Check)Activator.CreateInstance(check.GetType(), check.Name, isCondition);
            copy.FromXml(elem);
            // ID and Name are set after FromXml, so they replace whatever FromXml took over from
            // the original.
            copy.ID = Guid.NewGuid().ToString();
            copy.Name = string.Format(CommonResources.String_CopyOfSth, check.Name);
            return copy;
        }
    }
}
