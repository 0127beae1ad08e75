/*
 * Keeps one results form and fills it from a Session: the list holds each CheckResult in its item
 * Tag, and the selected one drives the report box, item tree and enabled actions. Reload, a sort,
 * a correction or opening a .bcr rebuilds the list while keeping the same result selected. Model
 * actions go through runOnHost, which either queues them for RunHostActions or runs them at once.
 * Messages and confirmations pass through showMessage and confirm, which record the text so that
 * Silent mode can run without dialogs.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using BIMStandardsManager.Interfaces;
using BIMStandardsManager.Resources;

namespace BIMStandardsManager.Windows
{
    /// <summary>
    /// The results of a check session: summary, the list of check results, the selected result's
    /// report and item tree, and the actions on them (correct, show an element in the model, save
    /// the HTML report, open a saved .bcr). One window is shared by the check command, the event
    /// checker and the results browser. Actions that change or show the model run in the host's API
    /// context: queued for the host's Idling event once SubscribeIdling has been called, directly
    /// otherwise. Without a host (the results browser) they are not available.
    /// </summary>
    public class ResultsWindow : System.Windows.Forms.Form, IFeedbackPresenter
    {
        /// <summary>
        /// Shared by every caller through Instance.
        /// </summary>
        private static ResultsWindow _instance;

        private Session _session;
        private SessionManager _sessionManager;
        /// <summary>
        /// Non-null only while subscribed; it makes runOnHost queue instead of run, and it is the
        /// application to unsubscribe from.
        /// </summary>
        private Autodesk.Revit.UI.UIApplication _idlingApp;
        /// <summary>
        /// Filled by runOnHost, emptied by RunHostActions, and dropped unrun when the window
        /// closes.
        /// </summary>
        private readonly Queue<Action> _hostActions = new Queue<Action>();
        /// <summary>
        /// Cached plain text of the whole report; null means rebuild it the next time that tab is
        /// shown. Reload and correct reset it.
        /// </summary>
        private string _wholeReport;

        private MenuStrip menuStrip;
        private ToolStrip toolStrip;
        private Label lblSummary;
        private SplitContainer splitMain;
        private SplitContainer splitDetails;
        private ListView lvResults;
        private ImageList imlCorrection;
        private TabControl tabReports;
        private TabPage tabResult;
        private TabPage tabWholeReport;
        private RichTextBox rtbResult;
        private RichTextBox rtbWholeReport;
        private TreeView tvItems;
        private StatusStrip statusStrip;
        private ToolStripStatusLabel lblStatus;
        private ToolStripMenuItem miCorrect;
        private ToolStripMenuItem miShowElement;
        private ToolStripMenuItem miResetZoom;
        private ToolStripMenuItem miSave;
        private ToolStripButton tbCorrect;
        private ToolStripButton tbShowElement;
        private ToolStripButton tbSave;

        public static ResultsWindow Instance
        {
            get
            {
                // A closed window is disposed, so a fresh one is built on the next use.
                if (_instance == null || _instance.IsDisposed)
                    _instance = new ResultsWindow();
                return _instance;
            }
        }

        private ResultsWindow()
        {
            InitializeComponent();
            // No session is set yet, so this shows the empty-state summary and an empty list.
            Reload();
        }

        #region Members used by the commands

        public void SetSession(Session session)
        {
            _session = session;
            Reload();
        }

        public void SetSessionManager(SessionManager sessionManager)
        {
            _sessionManager = sessionManager;
            // Refreshes the title and actions, which depend on whether a host is present.
            updateTitle();
            updateActions();
        }

        /// <summary>
        /// Runs the queued model actions from the host's Idling event, where the API may be used.
        /// </summary>
        public void SubscribeIdling()
        {
            // Reads the application from the manager singleton, not from the manager set with
            // SetSessionManager.
            Autodesk.Revit.UI.UIApplication app = SessionManager.GetInstance().Application;
            if (app == null)
                return;
            // Detaching first keeps repeated calls from adding the handler twice and releases any
            // earlier application.
            unsubscribeIdling();
            app.Idling += onIdling;
            _idlingApp = app;
        }

        /// <summary>
        /// Shows the current session again: summary, list (keeping the selection) and reports.
        /// </summary>
        public void Reload()
        {
            // Taken before the list is cleared, so that fillResults can select the same result
            // object again.
            CheckResult selected = SelectedResult;
            _wholeReport = null;
            updateTitle();
            updateSummary();
            fillResults(selected);
            // The whole report is only rebuilt when its tab is visible; otherwise
            // tabReports_SelectedIndexChanged builds it later.
            if (tabReports.SelectedTab == tabWholeReport)
                showWholeReport();
        }

        /// <summary>
        /// The callers show the shared window again after Reload; an open window is only activated.
        /// </summary>
        public new void Show(IWin32Window owner)
        {
            if (Visible)
            {
                Activate();
                return;
            }
            base.Show(owner);
        }

        public void ShowMessage(string message, string caption)
        {
            showMessage(message, caption, MessageBoxIcon.Information);
        }

        #endregion

        #region Actions (internal so that a test can drive them)

        /// <summary>When set, messages are only recorded in LastMessage and questions answer yes.</summary>
        internal bool Silent { get; set; }

        internal string LastMessage { get; private set; }

        internal Session CurrentSession => _session;

        internal string SummaryText => lblSummary.Text;

        internal string ResultText => rtbResult.Text;

        internal TreeView ItemTree => tvItems;

        /// <summary>The results in the order the list shows them.</summary>
        internal List<CheckResult> DisplayedResults
        {
            get
            {
                List<CheckResult> list = new List<CheckResult>();
                foreach (ListViewItem item in lvResults.Items)
                    list.Add((CheckResult)item.Tag);
                return list;
            }
        }

        /// <summary>
        /// MultiSelect is off, so at most one item is selected.
        /// </summary>
        internal CheckResult SelectedResult => lvResults.SelectedItems.Count > 0 ? (CheckResult)lvResults.SelectedItems[0].Tag : null;

        internal void SelectResult(CheckResult result)
        {
            foreach (ListViewItem item in lvResults.Items)
            {
                // Compares by reference; a result not in the list leaves nothing selected.
                item.Selected = item.Tag == result;
                if (item.Selected)
                    item.EnsureVisible();
            }
            showSelected();
        }

        internal int PendingHostActions => _hostActions.Count;

        /// <summary>
        /// Runs the model actions waiting for the host's Idling event.
        /// </summary>
        internal void RunHostActions()
        {
            // One failing action is reported and the rest still run.
            while (_hostActions.Count > 0)
            {
                Action action = _hostActions.Dequeue();
                try
                {
                    action();
                }
                catch (Exception ex)
                {
                    showMessage(ex.Message, Text, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// "NAME", "FIX", "CATEGORY" or "RESULT" (Session.Sort).
        /// </summary>
        internal void SortBy(string field)
        {
            if (_session == null)
                return;
            // Session.Sort reorders the checks, and the list is rebuilt in that order with the
            // selection kept.
            _session.Sort(field);
            fillResults(SelectedResult);
        }

        internal bool CorrectSelected()
        {
            CheckResult res = SelectedResult;
            return res != null && Correct(res);
        }

        /// <summary>
        /// Corrects a failed result whose check can and may correct it, after asking the user.
        /// Returns false when the correction was not started (the reason is shown).
        /// </summary>
        internal bool Correct(CheckResult res)
        {
            // Three outcomes: null means go ahead, empty means stop silently, and any other text
            // is shown before stopping.
            string problem = correctionProblem(res);
            if (problem != null)
            {
                if (problem != string.Empty)
                    showMessage(problem, Text, MessageBoxIcon.Information);
                return false;
            }
            // Always yes in Silent mode.
            if (!confirm(ExceptionResources.String_AutomaticCorrectionWarning))
                return false;
            // When queued, the correction runs at the next Idling event. A true result therefore
            // means started or queued, not succeeded.
            runOnHost(delegate { correct(res); });
            return true;
        }

        internal bool ShowSelectedElement()
        {
            TreeNode node = tvItems.SelectedNode;
            // Only nodes whose Tag is an int carry an element id.
            if (node == null || !(node.Tag is int))
                return false;
            return ShowElement((int)node.Tag);
        }

        /// <summary>
        /// Shows (selects and zooms to) an element of the selected result's model in the host.
        /// </summary>
        internal bool ShowElement(int id)
        {
            // Null here means the user has already been told why.
            RevitDocument doc = modelProblem(ExceptionResources.String_ZoomingInEmbeddedFamiliesNotSupported, ExceptionResources.String_ZoomingInMultiModelNotEnabled);
            if (doc == null)
                return false;
            // Gives the document somewhere to report to, but does not replace a presenter that is
            // already set.
            if (doc.Presenter == null)
                doc.Presenter = this;
            runOnHost(delegate { doc.ShowElement(id); });
            return true;
        }

        /// <summary>
        /// Zooms the host's active view back to all its elements.
        /// </summary>
        internal bool ResetZoom()
        {
            RevitDocument doc = modelProblem(ExceptionResources.String_ZoomingInEmbeddedFamiliesNotSupported, ExceptionResources.String_ResettingZoomInMultiModelNotSupported);
            if (doc == null)
                return false;
            runOnHost(delegate { doc.ResetActiveViewZoom(); });
            return true;
        }

        internal string BuildWholeReport()
        {
            StringBuilder sb = new StringBuilder();
            // Needs a session; SaveReport and showWholeReport check for one first.
            _session.BuildHTML(sb);
            return sb.ToString();
        }

        internal bool SaveReport(string path)
        {
            if (_session == null)
                return false;
            // setStatus repaints the strip, so the text is visible during the synchronous write.
            setStatus(CommonResources.String_SavingToHTML);
            try
            {
                // Encoding.UTF8 writes a byte order mark at the start of the file.
                File.WriteAllText(path, BuildWholeReport(), Encoding.UTF8);
                setStatus(path);
                return true;
            }
            catch (Exception ex)
            {
                // Clears the status, then reports the failure.
                setStatus(string.Empty);
                showMessage(ExceptionResources.String_ErrorSavingToHTML + Environment.NewLine + ex.Message, Text, MessageBoxIcon.Error);
                return false;
            }
        }

        /// <summary>
        /// Reads a saved results file (.bcr) and shows the session read.
        /// </summary>
        internal bool OpenResults(string path)
        {
            // Without a manager set, the singleton is used and kept.
            if (_sessionManager == null)
                _sessionManager = SessionManager.GetInstance();
            try
            {
                _sessionManager.ReadResults(path);
            }
            catch (Exception ex)
            {
                showMessage(ex.Message, Text, MessageBoxIcon.Error);
                return false;
            }
            if (_sessionManager.Sessions == null || _sessionManager.Sessions.Count == 0)
                return false;
            // Shows the last session in the manager's list.
            SetSession(_sessionManager.Sessions[_sessionManager.Sessions.Count - 1]);
            setStatus(path);
            return true;
        }

        /// <summary>
        /// Plain text of an HTML fragment or page, for the read-only report boxes.
        /// </summary>
        internal static string HtmlToText(string html)
        {
            if (string.IsNullOrEmpty(html))
                return string.Empty;
            RegexOptions opt = RegexOptions.IgnoreCase | RegexOptions.Singleline;
            // The steps run in order. Comments go first so that tags inside them produce no text.
            string s = Regex.Replace(html, @"<!--.*?-->", "", opt);
            // Removes these elements with their content; \1 requires the closing tag to match the
            // opening one.
            s = Regex.Replace(s, @"<(script|style|head)[^>]*>.*?</\1\s*>", "", opt);
            // Collapses all source whitespace, including line breaks, before the tags insert
            // breaks. Only markup then decides the lines.
            s = Regex.Replace(s, @"\s+", " ");
            s = Regex.Replace(s, @"<\s*br\s*/?\s*>", "\n", opt);
            // Block tags, opening or closing, become a blank line. For example,
            // "<p>A&amp;B</p><p>C</p>" becomes "\n\nA&amp;B\n\n\n\nC\n\n", and after the later
            // steps ends as "A&B", a blank line, then "C".
            s = Regex.Replace(s, @"<\s*/?\s*(p|div|table|h[1-6]|ul|ol)(\s[^>]*)?/?>", "\n\n", opt);
            s = Regex.Replace(s, @"<\s*tr(\s[^>]*)?>", "\n", opt);
            s = Regex.Replace(s, @"<\s*t[dh](\s[^>]*)?>", "\t", opt);
            s = Regex.Replace(s, @"<\s*li(\s[^>]*)?>", "\n- ", opt);
            s = Regex.Replace(s, @"<[^>]*>", "");
            // Entities are decoded only after the tags are stripped, so an encoded "&lt;" stays
            // text.
            s = System.Net.WebUtility.HtmlDecode(s);
            s = Regex.Replace(s, @"[ \t]*\n[ \t]*", "\n");
            // Keeps at most one blank line between blocks.
            s = Regex.Replace(s, @"\n{3,}", "\n\n");
            return s.Trim().Replace("\n", Environment.NewLine);
        }

        #endregion

        #region Workings

        private SessionManager manager => _sessionManager ?? SessionManager.GetInstance();

        /// <summary>
        /// False when the manager singleton has no application, as in the results browser; every
        /// model action depends on this.
        /// </summary>
        private bool hasHost => SessionManager.GetInstance().Application != null;

        private void runOnHost(Action action)
        {
            // Queued for the Idling event once subscribed; otherwise run at once on the caller's
            // thread.
            if (_idlingApp != null)
                _hostActions.Enqueue(action);
            else
                action();
        }

        private void onIdling(object sender, Autodesk.Revit.UI.Events.IdlingEventArgs e)
        {
            RunHostActions();
        }

        private void unsubscribeIdling()
        {
            if (_idlingApp != null)
                _idlingApp.Idling -= onIdling;
            _idlingApp = null;
        }

        /// <summary>
        /// Null when the result may be corrected; otherwise the message to show (empty: nothing
        /// to correct, say nothing).
        /// </summary>
        private string correctionProblem(CheckResult res)
        {
            if (res == null)
                return string.Empty;
            // The order of these tests decides which reason the user sees. Offline and check
            // settings come before the result's own state, so a passed result of a check that
            // cannot correct still gets the "not supported" message.
            if (!hasHost)
                return ExceptionResources.String_CorrectionOfflineNotAvailable;
            Check check = res.CheckDefinition;
            if (check == null || !check.Correctable)
                return res.Name + ": " + ExceptionResources.String_NotSupported;
            if (!check.AllowCorrection)
                return res.Name + ": automatic correction is not enabled for this check.";
            if (res.Document != null && res.Document.IsEmbeddedFamily)
                return ExceptionResources.String_CorrectionEmbeddedFamilyNotSupported;
            if (!manager.MultiModelCorrectionAllowed)
                return ExceptionResources.String_CorrectionMultiModelNotEnabled;
            // A result that is not failed, or is already corrected, stops silently. For example, a
            // passed result with a host and an allowed correctable check returns empty, and
            // Correct returns false without a message.
            if (res.Status != CheckResult.StatusEnum.Failed || res.CorrectionStatus == CheckResult.CorrectionStatusEnum.Corrected)
                return string.Empty;
            return null;
        }

        /// <summary>
        /// The model of the selected result when it may be shown in the host; otherwise null after
        /// telling the user why.
        /// </summary>
        private RevitDocument modelProblem(string embeddedMessage, string multiModelMessage)
        {
            if (!hasHost)
            {
                showMessage(CommonResources.String_Offline + ": " + ExceptionResources.String_NotSupported, Text, MessageBoxIcon.Information);
                return null;
            }
            CheckResult res = SelectedResult;
            // Falls back to the session's model when nothing is selected or the selected result
            // has no model.
            RevitDocument doc = res != null && res.Document != null ? res.Document : _session != null ? _session.Document : null;
            if (doc == null)
                return null;
            if (doc.IsEmbeddedFamily)
            {
                showMessage(embeddedMessage, Text, MessageBoxIcon.Information);
                return null;
            }
            // Showing an element and resetting the zoom are both gated by the multi-model
            // correction setting.
            if (!manager.MultiModelCorrectionAllowed)
            {
                showMessage(multiModelMessage, Text, MessageBoxIcon.Information);
                return null;
            }
            return doc;
        }

        /// <summary>
        /// Runs the check's correction on the result's model (each check opens its own
        /// transaction) and records the outcome on the result.
        /// </summary>
        private void correct(CheckResult res)
        {
            setStatus(CommonResources.String_Correcting + " " + res.Name);
            try
            {
                res.CheckDefinition.Correct(res);
                // Marked as corrected only if Correct returned without throwing.
                res.CorrectionStatus = CheckResult.CorrectionStatusEnum.Corrected;
            }
            catch (Exception ex)
            {
                res.CorrectionStatus = CheckResult.CorrectionStatusEnum.UnableToCorrect;
                showMessage(ex.Message, Text, MessageBoxIcon.Error);
            }
            setStatus(string.Empty);
            // Set whether or not the correction worked.
            res.TriedCorrection = true;
            _wholeReport = null;
            // Rebuilds the list so that the new correction icon shows; the cached report is
            // already invalidated.
            fillResults(SelectedResult);
        }

        private void updateTitle()
        {
            string title = CommonResources.String_ModelReviewResults;
            if (_session != null)
                title += " - " + _session.Name;
            if (!hasHost)
                title += " (" + CommonResources.String_Offline + ")";
            Text = title;
        }

        private static string line(string label, object value)
        {
            // Trailing spaces and colons are trimmed so that a resource ending in ": " does not
            // give a doubled colon. For example, "Model: " with "A" gives "Model: A".
            return label.TrimEnd(' ', ':') + ": " + value;
        }

        private void updateSummary()
        {
            if (_session == null)
            {
                lblSummary.Text = CommonResources.String_ViewExistingResults;
                return;
            }
            string first = line(CommonResources.String_Model, _session.Name);
            // The run date is the last write time of the output XML, and is shown only when that
            // file exists.
            if (!string.IsNullOrEmpty(_session.OutputXMLFile) && File.Exists(_session.OutputXMLFile))
                first += "      " + line(CommonResources.String_RunDate, File.GetLastWriteTime(_session.OutputXMLFile));
            TimeSpan elapsed = _session.ElapsedTime;
            lblSummary.Text = first + Environment.NewLine +
                line(CommonResources.String_NumOfPassed, _session.NumPassed) + "      " +
                line(CommonResources.String_NumOfFailed, _session.NumFailed) + "      " +
                line(CommonResources.String_NumOfSkipped, _session.NumSkipped) + "      " +
                line(CommonResources.String_TotalElapsed, new TimeSpan(elapsed.Ticks - elapsed.Ticks % TimeSpan.TicksPerSecond));
        }

        /// <summary>
        /// The correction state shown for a result; a passed result has nothing to correct.
        /// </summary>
        private static CheckResult.CorrectionStatusEnum shownCorrection(CheckResult res)
        {
            // A result that is not failed but is marked Correctable is shown as NotCorrectable,
            // with a blank icon and empty text.
            if (res.CorrectionStatus == CheckResult.CorrectionStatusEnum.Correctable && res.Status != CheckResult.StatusEnum.Failed)
                return CheckResult.CorrectionStatusEnum.NotCorrectable;
            return res.CorrectionStatus;
        }

        private void fillResults(CheckResult select)
        {
            lvResults.BeginUpdate();
            lvResults.Items.Clear();
            if (_session != null && _session.Checks != null)
            {
                foreach (CheckResult res in _session.Checks)
                {
                    CheckResult.CorrectionStatusEnum fix = shownCorrection(res);
                    // The icons are in CorrectionStatusEnum order.
                    ListViewItem item = new ListViewItem(fix == CheckResult.CorrectionStatusEnum.NotCorrectable ? string.Empty : fix.ToString(), (int)fix);
                    item.SubItems.Add(res.Name);
                    item.SubItems.Add(res.Category);
                    item.SubItems.Add(res.StatusDisplay);
                    item.Tag = res;
                    // Failed and ERROR rows are drawn in red.
                    if (res.Status == CheckResult.StatusEnum.Failed || res.Status == CheckResult.StatusEnum.ERROR)
                        item.ForeColor = Color.Firebrick;
                    lvResults.Items.Add(item);
                }
            }
            lvResults.EndUpdate();
            ListViewItem toSelect = null;
            // Reselects by reference. If the result is gone, the first row is selected; an empty
            // list selects nothing.
            foreach (ListViewItem item in lvResults.Items)
            {
                if (item.Tag == select)
                    toSelect = item;
            }
            if (toSelect == null && lvResults.Items.Count > 0)
                toSelect = lvResults.Items[0];
            if (toSelect != null)
            {
                toSelect.Selected = true;
                toSelect.Focused = true;
                toSelect.EnsureVisible();
            }
            showSelected();
        }

        private void showSelected()
        {
            CheckResult res = SelectedResult;
            tvItems.BeginUpdate();
            tvItems.Nodes.Clear();
            tvItems.SelectedNode = null;
            rtbResult.Clear();
            if (res != null)
            {
                // SelectionFont applies to the text appended next: the name is bold and the lines
                // after it use the normal font.
                rtbResult.SelectionFont = new Font(rtbResult.Font, FontStyle.Bold);
                rtbResult.AppendText(res.Name + Environment.NewLine);
                rtbResult.SelectionFont = rtbResult.Font;
                rtbResult.AppendText(line(CommonResources.String_Category, res.Category) + Environment.NewLine +
                    line(CommonResources.String_Result, res.StatusDisplay) + Environment.NewLine +
                    line(CommonResources.String_Fix, res.CorrectionStatus) + Environment.NewLine +
                    line(CommonResources.String_IndividualElapsed, res.ElapsedTime) + Environment.NewLine + Environment.NewLine +
                    HtmlToText(res.OutputMessage));
                // Puts the caret at the start so that the box shows the top.
                rtbResult.SelectionStart = 0;
                if (res.ItemsNode != null)
                {
                    // A TreeNode can belong to only one tree at a time, so a copy is added and the
                    // result's node is left unchanged.
                    TreeNode root = (TreeNode)res.ItemsNode.Clone();
                    tvItems.Nodes.Add(root);
                    root.Expand();
                }
            }
            tvItems.EndUpdate();
            updateActions();
        }

        private void showWholeReport()
        {
            if (_wholeReport == null)
            {
                if (_session == null)
                {
                    _wholeReport = string.Empty;
                }
                else
                {
                    try
                    {
                        _wholeReport = HtmlToText(BuildWholeReport());
                    }
                    catch (Exception ex)
                    {
                        // The error text is cached like a report and stays until the cache is
                        // reset.
                        _wholeReport = ExceptionResources.String_CannotProduceReport + Environment.NewLine + ex.Message;
                    }
                }
            }
            rtbWholeReport.Text = _wholeReport;
        }

        private void updateActions()
        {
            CheckResult res = SelectedResult;
            // A looser precheck than correctionProblem, which Correct still runs before asking.
            bool correctable = res != null && hasHost && res.Status == CheckResult.StatusEnum.Failed &&
                res.CorrectionStatus == CheckResult.CorrectionStatusEnum.Correctable;
            miCorrect.Enabled = tbCorrect.Enabled = correctable;
            // Enabled only when the selected tree node holds an element id.
            miShowElement.Enabled = tbShowElement.Enabled = hasHost && tvItems.SelectedNode != null && tvItems.SelectedNode.Tag is int;
            miResetZoom.Enabled = hasHost && _session != null;
            miSave.Enabled = tbSave.Enabled = _session != null;
        }

        private void setStatus(string text)
        {
            lblStatus.Text = text;
            // Repaints at once, because the work that follows holds the thread.
            statusStrip.Refresh();
        }

        private void showMessage(string message, string caption, MessageBoxIcon icon)
        {
            // Recorded even when the box is shown, so a test can read it.
            LastMessage = message;
            if (!Silent)
                MessageBox.Show(this, message, caption, MessageBoxButtons.OK, icon);
        }

        private bool confirm(string question)
        {
            LastMessage = question;
            // Silent short-circuits, so no box is shown.
            return Silent || MessageBox.Show(this, question, Text, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes;
        }

        #endregion

        #region Event handlers

        private void lvResults_SelectedIndexChanged(object sender, EventArgs e)
        {
            showSelected();
        }

        private void lvResults_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            // Must follow the order of the columns added in InitializeComponent.
            string[] fields = { "FIX", "NAME", "CATEGORY", "RESULT" };
            SortBy(fields[e.Column]);
        }

        private void tvItems_AfterSelect(object sender, TreeViewEventArgs e)
        {
            updateActions();
        }

        private void tvItems_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            if (e.Node.Tag is int)
                ShowElement((int)e.Node.Tag);
        }

        private void tabReports_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (tabReports.SelectedTab == tabWholeReport)
                showWholeReport();
        }

        private void open_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog ofd = new OpenFileDialog())
            {
                ofd.Filter = CommonResources.String_ModelReviewResults + " (*.bcr)|*.bcr";
                ofd.CheckFileExists = true;
                if (ofd.ShowDialog(this) == DialogResult.OK)
                    OpenResults(ofd.FileName);
            }
        }

        private void save_Click(object sender, EventArgs e)
        {
            if (_session == null)
                return;
            using (SaveFileDialog sfd = new SaveFileDialog())
            {
                sfd.Filter = "HTML (*.html;*.htm)|*.html;*.htm";
                sfd.DefaultExt = "html";
                // Suggests the session name with its extension replaced by .html.
                sfd.FileName = Path.GetFileNameWithoutExtension(_session.Name) + ".html";
                if (sfd.ShowDialog(this) == DialogResult.OK)
                    SaveReport(sfd.FileName);
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The sizes are known only after loading, so the splitters are placed here: the list
            // takes half the width and the reports 60% of the details height, never below the
            // minimum panel size.
            splitMain.SplitterDistance = Math.Max(splitMain.Panel1MinSize, splitMain.Width / 2);
            splitDetails.SplitterDistance = Math.Max(splitDetails.Panel1MinSize, splitDetails.Height * 60 / 100);
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // Detaching stops the Idling event from running actions for a closed window; queued
            // actions are dropped.
            unsubscribeIdling();
            _hostActions.Clear();
            base.OnFormClosed(e);
        }

        #endregion

        /// <summary>
        /// Menu items and toolbar buttons share the same handlers. The Fill control, splitMain, is
        /// added first so that it takes the space left after the strips and summary are docked.
        /// </summary>
        private void InitializeComponent()
        {
            menuStrip = new MenuStrip();
            toolStrip = new ToolStrip();
            lblSummary = new Label();
            splitMain = new SplitContainer();
            splitDetails = new SplitContainer();
            lvResults = new ListView();
            imlCorrection = new ImageList();
            tabReports = new TabControl();
            tabResult = new TabPage();
            tabWholeReport = new TabPage();
            rtbResult = new RichTextBox();
            rtbWholeReport = new RichTextBox();
            tvItems = new TreeView();
            statusStrip = new StatusStrip();
            lblStatus = new ToolStripStatusLabel();
            SuspendLayout();

            // menus
            ToolStripMenuItem miFile = new ToolStripMenuItem("&File");
            ToolStripMenuItem miOpen = new ToolStripMenuItem(CommonResources.String_ViewExistingResults + "...", null, open_Click);
            miOpen.ShortcutKeys = Keys.Control | Keys.O;
            miSave = new ToolStripMenuItem("Save report as HTML...", null, save_Click);
            miSave.ShortcutKeys = Keys.Control | Keys.S;
            ToolStripMenuItem miClose = new ToolStripMenuItem("&Close", null, delegate { Close(); });
            miFile.DropDownItems.AddRange(new ToolStripItem[] { miOpen, miSave, new ToolStripSeparator(), miClose });

            ToolStripMenuItem miView = new ToolStripMenuItem("&View");
            ToolStripMenuItem miSort = new ToolStripMenuItem("Sort by");
            miSort.DropDownItems.AddRange(new ToolStripItem[] {
                new ToolStripMenuItem(CommonResources.String_Name, null, delegate { SortBy("NAME"); }),
                new ToolStripMenuItem(CommonResources.String_Fix, null, delegate { SortBy("FIX"); }),
                new ToolStripMenuItem(CommonResources.String_Category, null, delegate { SortBy("CATEGORY"); }),
                new ToolStripMenuItem(CommonResources.String_Result, null, delegate { SortBy("RESULT"); }) });
            ToolStripMenuItem miWhole = new ToolStripMenuItem(CommonResources.String_ModelReviewReport, null, delegate { tabReports.SelectedTab = tabWholeReport; });
            miView.DropDownItems.AddRange(new ToolStripItem[] { miSort, miWhole });

            ToolStripMenuItem miResults = new ToolStripMenuItem("&Results");
            miCorrect = new ToolStripMenuItem(CommonResources.String_Fix, null, delegate { CorrectSelected(); });
            miShowElement = new ToolStripMenuItem("Show element", null, delegate { ShowSelectedElement(); });
            miResetZoom = new ToolStripMenuItem("Reset zoom", null, delegate { ResetZoom(); });
            miResults.DropDownItems.AddRange(new ToolStripItem[] { miCorrect, miShowElement, miResetZoom });
            menuStrip.Items.AddRange(new ToolStripItem[] { miFile, miView, miResults });

            // tool bar
            tbSave = new ToolStripButton("Save HTML", null, save_Click);
            tbCorrect = new ToolStripButton(CommonResources.String_Fix, null, delegate { CorrectSelected(); });
            tbShowElement = new ToolStripButton("Show element", null, delegate { ShowSelectedElement(); });
            toolStrip.Items.AddRange(new ToolStripItem[] {
                new ToolStripButton(CommonResources.String_ViewExistingResults, null, open_Click), tbSave,
                new ToolStripSeparator(), tbCorrect, tbShowElement });
            toolStrip.GripStyle = ToolStripGripStyle.Hidden;

            // summary
            lblSummary.Dock = DockStyle.Top;
            lblSummary.Height = 44;
            lblSummary.Padding = new Padding(6, 4, 6, 4);
            lblSummary.TextAlign = ContentAlignment.MiddleLeft;

            // correction state icons, in CorrectionStatusEnum order (NotCorrectable, Correctable, Corrected, UnableToCorrect)
            imlCorrection.ImageSize = new Size(16, 16);
            imlCorrection.ColorDepth = ColorDepth.Depth32Bit;
            imlCorrection.Images.Add(Properties.Resources.Blank);
            imlCorrection.Images.Add(Properties.Resources.correctable);
            imlCorrection.Images.Add(Properties.Resources.corrected);
            imlCorrection.Images.Add(Properties.Resources.attemptcorrect);

            // result list
            lvResults.Dock = DockStyle.Fill;
            lvResults.View = System.Windows.Forms.View.Details;
            lvResults.FullRowSelect = true;
            lvResults.MultiSelect = false;
            lvResults.HideSelection = false;
            lvResults.SmallImageList = imlCorrection;
            lvResults.Columns.Add(CommonResources.String_Fix, 90);
            lvResults.Columns.Add(CommonResources.String_Name, 170);
            lvResults.Columns.Add(CommonResources.String_Category, 100);
            lvResults.Columns.Add(CommonResources.String_Result, 70);
            lvResults.SelectedIndexChanged += new EventHandler(lvResults_SelectedIndexChanged);
            lvResults.ColumnClick += new ColumnClickEventHandler(lvResults_ColumnClick);

            // reports
            rtbResult.Dock = DockStyle.Fill;
            rtbResult.ReadOnly = true;
            rtbResult.BackColor = SystemColors.Window;
            rtbResult.WordWrap = true;
            rtbWholeReport.Dock = DockStyle.Fill;
            rtbWholeReport.ReadOnly = true;
            rtbWholeReport.BackColor = SystemColors.Window;
            rtbWholeReport.WordWrap = true;
            tabResult.Text = CheckResources.String_CheckResult;
            tabResult.Controls.Add(rtbResult);
            tabWholeReport.Text = CommonResources.String_ModelReviewReport;
            tabWholeReport.Controls.Add(rtbWholeReport);
            tabReports.Dock = DockStyle.Fill;
            tabReports.TabPages.Add(tabResult);
            tabReports.TabPages.Add(tabWholeReport);
            tabReports.SelectedIndexChanged += new EventHandler(tabReports_SelectedIndexChanged);

            // item tree
            tvItems.Dock = DockStyle.Fill;
            tvItems.HideSelection = false;
            tvItems.AfterSelect += new TreeViewEventHandler(tvItems_AfterSelect);
            tvItems.NodeMouseDoubleClick += new TreeNodeMouseClickEventHandler(tvItems_NodeMouseDoubleClick);

            splitDetails.Dock = DockStyle.Fill;
            splitDetails.Orientation = Orientation.Horizontal;
            splitDetails.Panel1.Controls.Add(tabReports);
            splitDetails.Panel2.Controls.Add(tvItems);

            splitMain.Dock = DockStyle.Fill;
            splitMain.Panel1.Controls.Add(lvResults);
            splitMain.Panel2.Controls.Add(splitDetails);

            statusStrip.Items.Add(lblStatus);

            ClientSize = new Size(940, 620);
            Controls.Add(splitMain);
            Controls.Add(lblSummary);
            Controls.Add(toolStrip);
            Controls.Add(menuStrip);
            Controls.Add(statusStrip);
            MainMenuStrip = menuStrip;
            Icon = CommonResources.RVT_MR_launch;
            StartPosition = FormStartPosition.CenterScreen;
            Text = CommonResources.String_ModelReviewResults;
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
