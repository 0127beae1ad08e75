using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using System.IO;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;
using BIMStandardsManager.Resources;
using BIMStandardsManager.Helpers;
using Sytatra.Windows;
using System.Linq;
using OurResManager;
using System.Drawing;
using System.Reflection;

namespace BIMStandardsManager.Windows
{
    public partial class ConfiguratorWindow : System.Windows.Forms.Form
    {
        /// <summary>
        /// The check whose values the tabs show. Only onRowSelectionChanged sets it to a check.
        /// Remove and New set it to null before they rebind, so the SelectionChanged that the
        /// rebind raises does not publish the panels into a check that is gone.
        /// </summary>
        private Check _selectedCheck = null;
        /// <summary>
        /// Grid row of _selectedCheck. chk_PropertyChanged repaints it, onRowSelectionChanged
        /// selects it again after a failed publish, and the help handlers take a non-null value to
        /// mean a row has been chosen.
        /// </summary>
        private DataGridViewRow _selectedRow = null;

        /// <summary>
        /// True while a Details or Conditions validation stands failed, and briefly while the code
        /// changes the selection or tab itself. onRowSelectionChanged and onTabSelectedChange
        /// return at once while it is set, RowValidating cancels, and Save and Save As stop.
        /// </summary>
        private bool _errorFlag = false;
        /// <summary>
        /// Holds the checks, the conditions, the current file path and the DLL path used for
        /// message placeholders. It comes from SetSessionManager, or from
        /// SessionManager.GetInstance in onFormLoad when nothing was set.
        /// </summary>
        private SessionManager _mgr = null; 
        // The Identity controls bind to the shown check through this one source. Under Mono a
        // cleared binding keeps writing to the object it was bound to, so they never bind to a
        // check directly.
        private BindingSource _checkSource = new BindingSource();
        /// <summary>
        /// Detail control placed in tabDetails for the shown check. updateDetailsAndFilter creates
        /// a new one for every check shown. PublishDetails writes its values back to the check, and
        /// ValidateDetails decides whether the Details page may be left.
        /// </summary>
        private BIMStandardsManager.Windows.CheckDetailControls.ICheckDetails _detail = null;
        /// <summary>
        /// Filter control in tabFilter, taken with an as-cast, so it is null when the created
        /// control does not implement IFilterDetails; every use tests it for null first.
        /// </summary>
        private BIMStandardsManager.Windows.FilterControls.IFilterDetails _filter = null;

        /// <summary>
        /// Files returned by _mgr.GetCheckFiles when the form loads. predefinedClick finds the file
        /// to open by matching the clicked item's text against each Description.
        /// </summary>
        private CheckFile[] _predefinedFiles = null;
        /// <summary>
        /// The HTML editor that last raised the context menu. The Insert entries and the cut, copy,
        /// paste and properties commands all act on this editor, so they reach the pass editor or
        /// the fail editor depending on where the right-click was.
        /// </summary>
        private WinHTMLEditorControl.winHTMLEditorControl _currentEditor = null;
        /// <summary>
        /// Kept so that the regex tester menu item can close the window already open before showing
        /// a new one.
        /// </summary>
        private TestRegexpWindow _regexWindow = null;

        // Indicate the current check file is loaded
        private bool _isCheckLoaded = false;

        /// <summary>
        /// Own copy of _mgr.AllConditions for cbConditions2. Controls bound to one list object
        /// share a single currency position in WinForms, so if both combo boxes used the manager's
        /// list, choosing a condition in one would move the other as well.
        /// </summary>
        private List<Check> allConditions = new List<Check>();

        // Flag to indicate indicate unsaved change  
        // Use for checking when exit
        private bool _isDirty = false;
        /// <summary>
        /// Public view of the unsaved-changes flag, the same flag that
        /// ConfiguratorWindow_FormClosing reads before asking to discard changes.
        /// </summary>
        public bool IsDirty
        {
            get { return _isDirty; }
            set { _isDirty = value; }
        }

        // Conditions form
        ConditionsWindow mConditionForm;
        /// <summary>
        /// The conditions window. CreateOrShowConditionForm creates it on first use, and
        /// ConfiguratorWindow_VisibleChanged keeps its visibility matched to this form.
        /// </summary>
        public ConditionsWindow ConditionForm
        {
            get
            {
                return mConditionForm;
            }

            set
            {
                mConditionForm = value;
            }
        }
           
        public ConfiguratorWindow()
        {
            // Designer setup runs first. The grid settings, the CellClick hookup and the condition
            // combo states below all act on controls it creates.
            InitializeComponent();

            Icon = BIMStandardsManager.Resources.CommonResources.RVT_MR_launch;

            // The designer's four columns carry their own DataPropertyName values, so generated
            // columns would only add duplicates.
            dataGridView1.AutoGenerateColumns = false;
            dataGridView1.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dataGridView1.MultiSelect = false;

            // CellClick is attached here rather than in the designer. It serves only the
            // header-click sorting in dataGridView1_CellClick.
            dataGridView1.CellClick += dataGridView1_CellClick;

            // Disable the condition controls at first
            cbConditionOperator.SelectedIndex = -1;
            // The operator and the second condition stay disabled until a first condition is
            // chosen; cbConditions_SelectedIndexChanged and
            // cbConditionOperator_SelectedIndexChanged enable them as choices are made.
            cbConditionOperator.Enabled = false;
            cbConditions2.SelectedIndex = -1;
            cbConditions2.Enabled = false;
        }

        public void SetSessionManager(SessionManager mgr)
        {
            // Must be called before Load; onFormLoad keeps a manager set here and falls back to
            // the singleton only when none was given.
            _mgr = mgr;
        }

        private void dataGridView1_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            // Row index -1 is the column header row, so only header clicks sort. The column
            // indexes follow the designer order, so clicking the Category header (column 3) calls
            // SortChecks("CATEGORY"), and the grid is then rebound to show the new order.
            if (e.RowIndex == -1)
            {
                if (e.ColumnIndex == 0)
                    _mgr.SortChecks("NAME");
                if (e.ColumnIndex == 1)
                    _mgr.SortChecks("TYPE");
                if (e.ColumnIndex == 2)
                    _mgr.SortChecks("ENABLED");
                if (e.ColumnIndex == 3)
                    _mgr.SortChecks("CATEGORY");

                updateCheckGrid();
            }
        }

        private void onFormLoad(object sender, System.EventArgs e)
        {
            // The fallback comes first because every step below reads the manager.
            if (_mgr == null)
            {
                _mgr = SessionManager.GetInstance();
            }

            // The Add menu is built from the check classes found by reflection and from the
            // plugins the manager lists; the Predefined menu is built from the manager's check
            // files.
            loadCheckAddMenu();
            addPredefinedCheckFiles();

            // _isCheckLoaded is still false here, so the whole tab control starts disabled until a
            // file is opened, checks are imported or a check is added.
            enableTabs();

            // The family filter tab starts removed. updatePanels puts it back only while the shown
            // check supports embedded families.
            tabControl1.TabPages.Remove(this.tabFamilyFilter);

            // Stays hidden until a data binding leaves rows in the grid;
            // dataGridView1_DataBindingComplete then shows it.
            showHelpOnThisCheckMenuItem(false);
        }

        /// <summary>
        /// To enable or disable tab pages
        /// </summary>
        private void enableTabs()
        {
            // Enables or disables the tab control as a whole, not single pages.
            tabControl1.Enabled = _isCheckLoaded;
        }

        private void addPredefinedCheckFiles()
        {
            // The manager may return null, in which case the Predefined submenu stays empty.
            _predefinedFiles = _mgr.GetCheckFiles();

            if (_predefinedFiles != null)
            {
                foreach (CheckFile cf in _predefinedFiles)
                {
                    // One item per file, using the file's Description as the item text. That text
                    // is the only link back to the file.
                    ToolStripItem item = predefinedToolStripMenuItem.DropDownItems.Add(cf.Description);
                    item.Click += new System.EventHandler(this.predefinedClick);
                }
            }
        }

        private void predefinedClick(object sender, System.EventArgs e)
        {
            ToolStripItem item = (ToolStripItem)sender;

            // Every file whose Description equals the item text is opened in turn. With two files
            // sharing a description, the second open asks again before replacing the checks the
            // first one loaded.
            foreach (CheckFile cf in _predefinedFiles)
            {
                if (cf.Description == item.Text)
                {
                    openFile(cf.FullPath);
                }
            }
        }

        private void updateCheckGrid()
        {
            // Rebinding the datagrid causes the MultiSelect to false to get reset for some reason, 
            // so this forces a clear and rebind of the datasource
            dataGridView1.DataSource = null;
            // Bindings are cleared as well as the DataSource, so the rebind starts from no binding
            // at all.
            dataGridView1.DataBindings.Clear();

            // AllChecks is a List<Check>, which raises no change events, so additions, removals
            // and sorting only appear in the grid through a rebind like this one.
            dataGridView1.DataSource = _mgr.AllChecks;
            dataGridView1.Refresh();
            this.Update();

            // Selecting the first row raises SelectionChanged, so onRowSelectionChanged publishes
            // the previous check if it differs and then shows this one. An empty grid selects
            // nothing and leaves the panels as they were.
            if (dataGridView1.Rows.Count > 0)
            {
                dataGridView1.Rows[0].Selected = true;
            }

            // The title is rebuilt from the resource text each time, so a file name is appended at
            // most once; with no current file path the plain title is kept.
            this.Text = CommonResources.String_AutodeskRevitModelReview;
            if (_mgr.CurrentCheckFile != string.Empty)
            {
                this.Text += ": " + _mgr.CurrentCheckFileName;
            }
        }

        private void updatePanels(Check chk)
        {
            // The order is Identity bindings, pass and fail messages, detail and filter controls,
            // then the condition combo boxes. All of them read from chk, which is expected to be
            // non-null here.
            updateBasicInfo(chk);
            updateMessages(chk);
            updateDetailsAndFilter(chk);
            UpdateTabConditions(chk);

            // Adds or removes the family filter tab so that it is present exactly when the shown
            // check supports embedded families.
            if (tabControl1.TabPages.Contains(this.tabFamilyFilter) == true)
            {
                if (!chk.SupportsEmbeddedFamilies)
                {
                    tabControl1.TabPages.Remove(this.tabFamilyFilter);
                }
            }
            else
                if (chk.SupportsEmbeddedFamilies)
                {
                    // Index 3 puts the tab right after Identity, Details and Filter. Details stays
                    // at index 1, which onTabSelectedChange relies on when it returns to that
                    // page.
                    tabControl1.TabPages.Insert(3, this.tabFamilyFilter);
                }


            if (chk.SupportsEmbeddedFamilies)
            {
                // The radio buttons and the shared family element filter are refreshed only for
                // checks that use them.
                updateFamilyFilter(chk);
            }
        }

        private void updateBasicInfo(Check chk)
        {
            // The bindings are cleared before new ones are added. WinForms refuses a second
            // binding to the same control property, so adding without clearing would throw on the
            // second check shown.
            tbName.DataBindings.Clear();
            cbEnabled.DataBindings.Clear();
            cbReportOnly.DataBindings.Clear();
            cbAllowCorrection.DataBindings.Clear();
            tbNotes.DataBindings.Clear();

            // Repointing the shared BindingSource is how all Identity controls move to the new
            // check together.
            _checkSource.DataSource = chk;
            tbName.DataBindings.Add("Text", _checkSource, "Name");

            // Maps each category key to its display text.
            Dictionary<string, string> dict = CheckAttributeHelper.BuildupCheckCategoryNameDisplayDict();
            // DataSource is set to null before DisplayMember and ValueMember change, so the list
            // is rebuilt against the new member names.
            cbCategory.DataSource = null;
            cbCategory.DataBindings.Clear();
            cbCategory.DisplayMember = "Value";
            cbCategory.ValueMember = "Key";
            // A BindingSource over the dictionary lists its KeyValuePair entries, which is why the
            // members are Key and Value.
            cbCategory.DataSource = new BindingSource(dict, string.Empty);
            // Bound on Text, not SelectedValue, so the check's Category holds the displayed
            // category text. ccmi_Click sets it to that same resource display name.
            cbCategory.DataBindings.Add("Text", _checkSource, "Category");


            // The Checked bindings write back through _checkSource. While the check's property
            // setters raise PropertyChanged, chk_PropertyChanged keeps the grid row in step with
            // them.
            cbEnabled.DataBindings.Add("Checked", _checkSource, "Enabled");
            cbReportOnly.DataBindings.Add("Checked", _checkSource, "ReportOnly");
            // Set once from the check rather than bound. A correctable check has Report Only
            // disabled, while Allow Correction follows Correctable through the Enabled binding
            // below.
            cbReportOnly.Enabled = !chk.Correctable;
            cbAllowCorrection.DataBindings.Add("Enabled", _checkSource, "Correctable");
            cbAllowCorrection.DataBindings.Add("Checked", _checkSource, "AllowCorrection");
            tbNotes.DataBindings.Add("Text", _checkSource, "Notes");

            // Removing before adding keeps exactly one subscription even when the same check is
            // shown again, because a delegate equal to the first one is removed.
            chk.PropertyChanged -= new PropertyChangedEventHandler(chk_PropertyChanged);
            chk.PropertyChanged += new PropertyChangedEventHandler(chk_PropertyChanged);
        }

        /// <summary>
        /// Any property change from any check this form has shown repaints the row currently
        /// remembered as selected, which refreshes the name, type, enabled and category columns
        /// while the user edits.
        /// </summary>
        private void chk_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Whenever any check property changes, this ensures that the grid row repaints itself
            if (_selectedCheck != null && sender != null && this.dataGridView1 != null && this.dataGridView1 != null && this._selectedRow != null)
                dataGridView1.InvalidateRow(_selectedRow.Index);
        }

        private void clearPanels()
        {
            // Used by New. Clearing the bindings detaches the controls from the last check, and
            // emptying both editors leaves nothing to be written back into a check later.
            tbName.DataBindings.Clear();
            cbEnabled.DataBindings.Clear();
            cbReportOnly.DataBindings.Clear();
            cbAllowCorrection.DataBindings.Clear();
            tbNotes.DataBindings.Clear();
            cbCategory.DataBindings.Clear();
            cbCategory.DataSource = null;
            winHTMLEditorControl1.BodyHtml = string.Empty;
            winHTMLEditorControl2.BodyHtml = string.Empty;
        }

        private void updateMessages(Check chk)
        {
            {
                // Pass message into editor 1 and fail message into editor 2. updateCheckMessages
                // reads them back in the same pairing.
                winHTMLEditorControl1.BodyHtml = ParseMessage(chk.OutputMessagePassed);
                winHTMLEditorControl2.BodyHtml = ParseMessage(chk.OutputMessageFailed);
            }
        }

        private string ParseMessage(string strToParse)
        {
            // Turns the stored placeholders into the DLL path so that references in the HTML
            // resolve while editing. Each call to swapParameters replaces only the first match,
            // ignoring case, for the plain token and for its URL-escaped form (%25 being an
            // escaped %). For example, "<img src='%BIMREF%/a.png'>" becomes "<img src='" +
            // DLLPathRef + "/a.png'>".
            string workingStr = strToParse;
            
            // Replace Dynamic Format from HTML
            workingStr = swapParameters(workingStr, "%BIMSTDSMGRREF%", _mgr.DLLPathRef);
            workingStr = swapParameters(workingStr, "%BIMREF%", _mgr.DLLPathRef);

            workingStr = swapParameters(workingStr, "%25BIMSTDSMGRREF%25", _mgr.DLLPathRef);
            workingStr = swapParameters(workingStr, "%25BIMREF%25", _mgr.DLLPathRef);

            return workingStr;
        }

        private void updateDetailsAndFilter(Check chk)
        {
            // A null check, as passed by New, gets the placeholder controls NoDetailsAvailable and
            // NoFilterControl.
            Type detailType = typeof(BIMStandardsManager.Windows.CheckDetailControls.NoDetailsAvailable);
            if (chk != null)
                detailType = chk.DetailControl;

            // The control is created through its public parameterless constructor. The cast to
            // UserControl throws when the type is not a user control, before the ICheckDetails
            // test below runs.
            object objDetail = Activator.CreateInstance(detailType);
            UserControl ucDetail = (UserControl)objDetail;
            BIMStandardsManager.Windows.CheckDetailControls.ICheckDetails dtl = objDetail as BIMStandardsManager.Windows.CheckDetailControls.ICheckDetails;

            if (dtl == null)
            {
                throw new Exception("The Detail Control is not a valid ICheckDetails");
            }

            if (this.tabDetails.Controls != null)
            {
                // Every check shown gets a fresh detail control, so the old one is taken out of
                // the page and disposed instead of being reused.
                foreach (Control thisControl in this.tabDetails.Controls)
                {
                    this.tabDetails.Controls.Remove(thisControl);
                    thisControl.Dispose();
                }
            }
            this.tabDetails.Controls.Add(ucDetail);
            ucDetail.Dock = DockStyle.Fill;
            // Becomes the control that updateCheckDetails publishes and tabDetails_Validating
            // validates.
            _detail = (BIMStandardsManager.Windows.CheckDetailControls.ICheckDetails)ucDetail;
            if (_detail != null && chk != null)
            {
                // InitializeUI loads the check's values into the new control; for a null check the
                // placeholder is left as created.
                _detail.InitializeUI(chk);
            }


            if (this.tabFilter.Controls != null)
            {
                foreach (Control thisControl in this.tabFilter.Controls)
                {
                    this.tabFilter.Controls.Remove(thisControl);
                    thisControl.Dispose();
                }
            }

            Type filterType = typeof(BIMStandardsManager.Windows.FilterControls.NoFilterControl);
            if (chk != null)
                filterType = chk.Filter.GetUIControl();

            object objFilter = Activator.CreateInstance(filterType);
            UserControl ucFilter = (UserControl)objFilter;
            BIMStandardsManager.Windows.FilterControls.IFilterDetails flt = objFilter as BIMStandardsManager.Windows.FilterControls.IFilterDetails;

            this.tabFilter.Controls.Add(ucFilter);
            ucFilter.Dock = DockStyle.Fill;
            // A filter control without IFilterDetails leaves _filter null, so it is shown but
            // neither initialized nor published.
            _filter = flt;
            if (_filter != null && chk != null)
            {
                _filter.InitializeUI(chk.Filter);
            }
        }

        private void updateFamilyFilter(Check chk)
        {
            // Populate FAmily Mode filter
            switch (chk.EmbedFamilyMode)
            {
                // A mode matching none of the three cases leaves the radio buttons as the previous
                // check left them.
                case Check.EmbeddedFamilyMode.Both:
                    rbProjectAndEmbed.Checked = true;
                    break;
                case Check.EmbeddedFamilyMode.FamilyOnly:
                    rbEmbedFamilyOnly.Checked = true;
                    break;
                case Check.EmbeddedFamilyMode.ProjectOnly:
                    rbProjectOnly.Checked = true;
                    break;
            }

            //load the owned elements filter
            BIMStandardsManager.Windows.FilterControls.IFilterDetails fDetails = familyElementFilterControl1;
            // Unlike the detail and filter controls, this one control is reused for every check
            // and only re-initialized.
            fDetails.InitializeUI(chk.FamilyFilter);
        }

        private void exitToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            // Close raises FormClosing, so unsaved changes are still confirmed.
            this.Close();
        }

        private void onRowSelectionChanged(object sender, EventArgs e)
        {
            // Set while this method changes the selection itself, so the events its own
            // deselecting raises are ignored.
            if (_errorFlag == true)
                return;

            if (dataGridView1.SelectedRows.Count > 0)
            {
                // The bound item of the selected row is the Check itself, taken from the list the
                // grid is bound to.
                Check chk = (Check)dataGridView1.SelectedRows[0].DataBoundItem;

                if (_selectedCheck != null)
                {
                    if (_selectedCheck != chk)
                    {
                        // Before another check is shown, the panels are published into the check
                        // being left. Choosing the same row again skips this.
                        bool ok = updateAll(_selectedCheck);
                        if (!ok && _selectedRow != null)
                        {
                            // Publishing failed, so the move is undone. Every row is deselected
                            // under the flag, then _selectedCheck is cleared so that selecting the
                            // old row again runs this handler without publishing, and that handler
                            // shows the previous check once more.
                            _errorFlag = true;
                            foreach (DataGridViewRow sr in dataGridView1.SelectedRows)
                            {
                                sr.Selected = false;
                            }

                            _selectedCheck = null;

                            _errorFlag = false;
                            _selectedRow.Cells[0].Selected = true;
                            return;
                        }
                    }
                }

                // Only after a successful publish do the remembered check and row move on and the
                // panels get rebuilt from the new check.
                _selectedCheck = chk;
                _selectedRow = dataGridView1.SelectedRows[0];
                updatePanels(chk);
            }
        }

        private void saveToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            // Conditions are validated and the shown check is published before writing, so the
            // file holds what the panels show. An invalid check stops the save, and so does a
            // page that fails its validation. A shortcut opens no menu, so the validation that
            // opening it runs is run here.
            menuStrip1_MenuActivate(menuStrip1, e);
            // The validations just run set _errorFlag when the Details or Conditions page is
            // invalid; their message has already been shown.
            if (_errorFlag) return;
            // Also writes the condition choices into the shown check's Conditioner when they are
            // valid.
            if (!CheckValidationOfConditions()) return;

            if (_selectedCheck != null)
            {
                // Publishes the details, messages, filter and family filter into the check. A
                // failed detail publish stops the save before the file is touched.
                bool ok = updateAll(_selectedCheck);

                if (!ok)
                {
                    MessageBox.Show(this, ExceptionResources.String_CheckNotProperlyConfigured);
                    return;
                }
            }

            // With no current file path there is nothing to overwrite, so the save becomes Save
            // As, which runs the same validation again and asks for a path.
            if (_mgr.CurrentCheckFile == string.Empty)
            {
                saveAsToolStripMenuItem_Click(sender, e);
                return;
            }

            try
            {
                _mgr.WriteChecks(_mgr.CurrentCheckFile);
                // The dirty flag is cleared only after a successful write. Either failure below
                // keeps it set and is shown and logged.
                _isDirty = false;
            }
            catch (UnauthorizedAccessException)
            {
                MessageBox.Show(this, ExceptionResources.String_UserNotAuthorizedToChangeFile, CommonResources.String_ModelReview, MessageBoxButtons.OK, MessageBoxIcon.Error);
                Logging.WriteLog(ExceptionResources.String_UserNotAuthorizedToChangeFile);
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ExceptionResources.String_AnErrorOccurredWritingChecks + Environment.NewLine + CommonResources.String_Type + ": " + ex.GetType().Name + Environment.NewLine + ex.Message, ExceptionResources.String_Error);
                Logging.WriteLog(Logging.GetExceptionMessage(ex));
            }
        }

        private void saveAsToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            // The same validation and publishing as Save, run here as well because Save As can be
            // chosen directly from the menu or by a shortcut.
            menuStrip1_MenuActivate(menuStrip1, e);
            if (_errorFlag) return;
            if (!CheckValidationOfConditions()) return;

            if (_selectedCheck != null)
            {
                bool ok = updateAll(_selectedCheck);

                if (!ok)
                {
                    MessageBox.Show(this, ExceptionResources.String_CheckNotProperlyConfigured);
                    return;
                }
            }

            SaveFileDialog sfd = new SaveFileDialog();
            sfd.Title = CommonResources.String_SaveCheckFile;
            sfd.AddExtension = true;
            // The dialog adds this extension when the user types a name without one.
            sfd.DefaultExt = ".bcf";
            sfd.Filter = CommonResources.String_ModelReveiwCheckFiles + CommonResources.Filter_ModelReviewCheckFiles;
            // Starts the dialog at the current file when there is one.
            if (_mgr.CurrentCheckFile != string.Empty)
                sfd.FileName = _mgr.CurrentCheckFile;
            DialogResult dr = sfd.ShowDialog(this);

            if (dr == System.Windows.Forms.DialogResult.OK)
            {
                try
                {
                    _mgr.WriteChecks(sfd.FileName);
                    _isDirty = false;
                    // The grid is rebound and the title rebuilt from the manager's current file
                    // name.
                    updateCheckGrid();
                }
                catch (UnauthorizedAccessException)
                {
                    MessageBox.Show(this, ExceptionResources.String_UserNotAuthorizedToChangeFile, CommonResources.String_ModelReview, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    Logging.WriteLog(ExceptionResources.String_UserNotAuthorizedToChangeFile);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(this, ExceptionResources.String_AnErrorOccurredWritingChecks + Environment.NewLine + CommonResources.String_Type + ": " + ex.GetType().Name + Environment.NewLine + ex.Message, ExceptionResources.String_Error);
                    Logging.WriteLog(Logging.GetExceptionMessage(ex));
                }
            }
        }

        private void openToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            // The dialog starts in the manager's DLL folder.
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.Title = CommonResources.String_LoadCheckFile;
            ofd.AddExtension = true;
            ofd.Filter = CommonResources.String_ModelReveiwCheckFiles + CommonResources.Filter_ModelReviewCheckFiles;
            ofd.InitialDirectory = _mgr.DLLPath;
            DialogResult dr = ofd.ShowDialog(this);

            if (dr == System.Windows.Forms.DialogResult.OK)
            {
                openFile(ofd.FileName);
            }
        }

        private void openFile(string filename)
        {
            // Any loaded check triggers the prompt, whether or not it has unsaved changes;
            // cancelling leaves everything as it was.
            if (_mgr.AllChecks != null && _mgr.AllChecks.Count > 0)
            {
                if (MessageBox.Show(this, ExceptionResources.String_CloseCurrentCheckFile, CommonResources.String_ModelReview, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) != System.Windows.Forms.DialogResult.OK)
                {
                    return;
                }
            }

            try
            {
                // The flags, tabs and grid change only when ReadChecks returns normally. On any
                // exception the current state stays and the error is shown and logged.
                _mgr.ReadChecks(filename);
                _isCheckLoaded = true;
                enableTabs();
                updateCheckGrid();
                _isDirty = false;
            }
            catch (ApplicationException ae)
            {
                // Application and file-not-found errors are shown as plain information with their
                // own message. Any other exception also shows its type name.
                MessageBox.Show(ae.Message, "Model Review", MessageBoxButtons.OK, MessageBoxIcon.Information);
                Logging.WriteLog(Logging.GetExceptionMessage(ae));
            }
            catch (FileNotFoundException fnfe)
            {
                MessageBox.Show(fnfe.Message, "Model Review", MessageBoxButtons.OK, MessageBoxIcon.Information);
                Logging.WriteLog(Logging.GetExceptionMessage(fnfe));
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ExceptionResources.String_AnErrorOccurredReadingChecks + Environment.NewLine + CommonResources.String_Type + ": " + ex.GetType().Name + Environment.NewLine + ex.Message, ExceptionResources.String_Error);
                Logging.WriteLog(Logging.GetExceptionMessage(ex));
            }
        }

        private void removeToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            // Works on the grid's current row, not on the SelectionChanged state. With no current
            // row, or no check bound to it, nothing is removed.
            if (dataGridView1.CurrentRow == null || dataGridView1.CurrentRow.DataBoundItem == null)
            {
                MessageBox.Show(CommonResources.String_PleaseSelectCheckToRemove);
                return;
            }

            Check chk = (dataGridView1.CurrentRow.DataBoundItem as Check);
            // Removed straight from the manager's list, so the grid only shows the change after
            // the rebind below.
            _mgr.AllChecks.Remove(chk);

            // Cleared before rebinding so that the selection the rebind raises does not publish
            // the panels into the removed check.
            _selectedCheck = null;

            updateCheckGrid();
            _isDirty = true;
        }

        private void loadCheckAddMenu()
        {
            // Check classes grouped by their default category; Hashtable enumeration order is not
            // defined, so the category submenus are not sorted.
            Hashtable ht = getCheckClassHash();
            IDictionaryEnumerator en = ht.GetEnumerator();

            while (en.MoveNext())
            {
                string cat = en.Key.ToString();

                // Each category becomes a submenu labelled with its resource display name. That
                // same display name later becomes the new check's Category.
                ToolStripMenuItem tsmi = new ToolStripMenuItem(CheckAttributeHelper.GetResourceCategoryName(cat));
                addToolStripMenuItem.DropDownItems.Add(tsmi);

                List<Type> types = (List<Type>)en.Value;
                foreach (Type t in types)
                {
                    CheckAttribute[] attrs = (CheckAttribute[])t.GetCustomAttributes(typeof(CheckAttribute), false);
                    foreach (CheckAttribute attr in attrs)
                    {
                        // One item per CheckAttribute on the type, labelled with the resource name
                        // for the attribute's default name, and remembering the type to create.
                        CheckClassMenuItem ccmi = new CheckClassMenuItem(CheckAttributeHelper.GetResourceCheckName(attr.DefaultName), t, CheckAttributeHelper.GetResourceCategoryName(cat));
                        tsmi.DropDownItems.Add(ccmi);
                        ccmi.Click += new System.EventHandler(this.ccmi_Click);
                    }
                }
            }

            // ADD THE PLUGINS
            List<Plugin> plugins = _mgr.GetPlugins();
            // A non-null list adds a Plugins submenu even when it is empty. Each plugin item
            // creates a PluginCheck that wraps the plugin.
            if (plugins != null)
            {
                ToolStripMenuItem tsmi = new ToolStripMenuItem(CommonResources.String_Plugins);
                addToolStripMenuItem.DropDownItems.Add(tsmi);
                
                foreach (Plugin plugin in plugins)
                {
                    CheckClassMenuItem ccmi = new CheckClassMenuItem(plugin.Name, typeof(BIMStandardsManager.Checks.PluginCheck), CommonResources.String_Plugin, plugin);
                    tsmi.DropDownItems.Add(ccmi);
                    ccmi.Click += new System.EventHandler(this.ccmi_Click);
                }
            }
        }

        private void ccmi_Click(object sender, System.EventArgs e)
        {
            CheckClassMenuItem ccmi = (CheckClassMenuItem)sender;
            if (ccmi == null)
                return;

            // Adding the first check to an empty session enables the tabs, as opening a file does.
            if (!_isCheckLoaded)
            {
                _isCheckLoaded = true;
                enableTabs();
            }

            object o = null;
            if (ccmi.IsPlugin)
            {
                // The plugin class is created first, and its instance and assembly are passed to
                // the PluginCheck constructor. Any failure is logged with the plugin and assembly
                // names, shown once, and leaves the check list unchanged.
                try
                {
                    object instance = Activator.CreateInstance(ccmi.PluginType.TypeClass);
                    o = Activator.CreateInstance(ccmi.CheckType, new object[] { ccmi.Text, instance, ccmi.PluginType.Assembly, false });
                }
                catch (Exception ex)
                {
                    Logging.WriteLog(ExceptionResources.String_UnableToActivatePlugin + ccmi.PluginType.Name + "(" + ccmi.PluginType.TypeClass.Name + ") " + CommonResources.String_From + ccmi.PluginType.Assembly.FullName);
                    Logging.WriteLog(ExceptionResources.String_Exception + ex.GetType().Name + ": " + ex.Message);
                    MessageBox.Show(ExceptionResources.String_PluginCreationError, ExceptionResources.String_PluginError);
                    return;
                }
            }
            else
            {
                // Built-in checks are created with their display name and false, so the type needs
                // a constructor taking exactly a string and a bool.
                o = Activator.CreateInstance(ccmi.CheckType, new object[] { ccmi.Text, false });
            }

            Check newCheck = (Check)o;

            if (_mgr.AllChecks == null)
            {
                // A fresh session can have no list yet.
                _mgr.AllChecks = new List<Check>();
            }
            _mgr.AllChecks.Add(newCheck);
            // Category is set after adding, so the check is in the list before its category is
            // known.
            newCheck.Category = ccmi.Category;

            // The rebind below selects row 0 first; the loop then moves the selection to the new
            // check.
            _isDirty = true;

            updateCheckGrid();

            //set the grid to select the new row
            for (int i = dataGridView1.Rows.Count - 1; i >= 0; i--)
            {
                // Scanning runs from the last row up and stops at the first check whose name
                // matches, so the lowest row with that name is selected. Checks are matched by
                // name only.
                Check c = dataGridView1.Rows[i].DataBoundItem as Check;
                if (c != null && c.Name == newCheck.Name)
                {
                    dataGridView1.Rows[i].Selected = true;
                    // Moving CurrentCell as well keeps the current row, which Remove uses, on the
                    // new check.
                    dataGridView1.CurrentCell = dataGridView1[0, i];
                    break;
                }
            }

        }

        private Hashtable getCheckClassHash()
        {
            Hashtable ht = new Hashtable();
            Type checkType = typeof(Check);
            // Only the assembly that defines Check is searched, so check classes in other
            // assemblies reach the menu only as plugins.
            Type[] types = Assembly.GetAssembly(checkType).GetTypes();
            List<string> checkNames = new List<string>();

            foreach (Type t in types)
            {
                // Only concrete-or-abstract classes deriving from Check are considered, and only
                // their own CheckAttributes count, since inherited attributes are not requested.
                if (t.IsClass && t.IsSubclassOf(checkType))
                {
                    Attribute[] attrs = Attribute.GetCustomAttributes(t, false);
                    foreach (Attribute a in attrs)
                    {
                        CheckAttribute ca = a as CheckAttribute;
                        if (ca != null)
                        {
                            // The first type seen for a category creates that category's list;
                            // later ones are appended.
                            if (ht.Contains(ca.DefaultCategory))
                            {
                                List<Type> chks = (List<Type>)ht[ca.DefaultCategory];
                                chks.Add(t);
                            }
                            else
                            {
                                List<Type> chks = new List<Type>();
                                chks.Add(t);
                                ht.Add(ca.DefaultCategory, chks);
                            }
                        }
                    }
                }
            }

            IDictionaryEnumerator en = ht.GetEnumerator();
            while (en.MoveNext())
            {
                List<Type> chks = (List<Type>)en.Value;
                // Within each category the types are sorted by class name, so the Add submenus
                // list checks in that order.
                chks.Sort(new Comparison<Type>(sortTypesByName));
            }

            return ht;
        }

        private static int sortTypesByName(Type t1, Type t2)
        {
            // Nulls sort first. Names compare without case, so a type named doorCheck sorts before
            // WallCheck.
            if (t1 == null && t2 == null)
            {
                return 0;
            }

            if (t1 == null)
            {
                return -1;
            }

            if (t2 == null)
            {
                return 1;
            }

            return String.Compare(t1.Name, t2.Name, true);
        }

        private void updateCheckMessages(Check chk)
        {
            if (chk != null)
            {
                // The reverse of ParseMessage: the first occurrence of the URL-path-encoded DLL
                // path, ignoring case, becomes %BIMREF% again before the HTML is stored. A path
                // containing a space is looked for with the space written as %20.
                chk.OutputMessagePassed = swapParameters(winHTMLEditorControl1.BodyHtml, ParsePathToHtmlFormat(_mgr.DLLPathRef), "%BIMREF%");
                chk.OutputMessageFailed = swapParameters(winHTMLEditorControl2.BodyHtml, ParsePathToHtmlFormat(_mgr.DLLPathRef), "%BIMREF%");
            }
        }

        private string ParsePathToHtmlFormat(string str)
        {
            // UrlPathEncode escapes characters such as spaces for use in a URL path.
            return System.Web.HttpUtility.UrlPathEncode(str);
        }

        private string swapParameters(string inStr, string value1, string value2)
        {
            // Finds value1 without regard to case and replaces only its first occurrence with
            // value2; a null input gives null. For example, inStr "a%bimref%b%BIMREF%", value1
            // "%BIMREF%" and value2 "P" give "aPb%BIMREF%".
            string outStr = inStr;

            if (inStr == null)
            {
                return null;
            }

            // The position is found on upper-cased copies, while the pieces are cut from the
            // original string, so the text around the match keeps its case.
            int index = outStr.ToUpper().IndexOf(value1.ToUpper());
            if (index >= 0)
            {
                string replaced = outStr.Substring(0, index);

                replaced += value2;

                replaced += outStr.Substring(index + value1.Length);

                outStr = replaced;
            }

            return outStr;
        }

        // This handles selection changes to the tab control.
        // The changes get saved to the current Check class in this method
        private void onTabSelectedChange(object sender, System.EventArgs e)
        {
            // Set while a failed validation or this method itself moves the tab, so those tab
            // changes do not publish again.
            if (_errorFlag == true)
                return;

            if (_selectedCheck != null)
            {
                TabControl tc = (TabControl)sender;
                // Messages are written first; they do not depend on the details succeeding.
                updateCheckMessages(_selectedCheck);

                bool ok = updateCheckDetails(_selectedCheck);
                if (!ok)
                {
                    _errorFlag = true;
                    // A failed detail publish goes back to page 1, the Details page. The flag
                    // makes the tab change that this raises return at once.
                    tc.SelectedIndex = 1;
                    _errorFlag = false;
                }

                // The filter and family filter are published even when the details failed.
                updateFilterDetails(_selectedCheck);
                updateCheckFamilyFilter(_selectedCheck);
            }
        }

        private void updateFilterDetails(Check chk)
        {
            if (_filter != null)
            {
                _filter.PublishDetails();
            }
        }

        private bool updateCheckDetails(Check chk)
        {
            // With no detail control there is nothing to publish, which counts as success.
            bool ok;

            if (_detail != null)
            {
                try
                {
                    // PublishDetails reports a problem by throwing. Any exception is shown with
                    // its type, logged, and turned into false for the callers.
                    _detail.PublishDetails();
                    ok = true;
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ExceptionResources.String_ErrorWithCheckDetails + Environment.NewLine + ex.GetType().Name + ": " + ex.Message);
                    Logging.WriteLog(Logging.GetExceptionMessage(ex));
                    ok = false;
                }
            }
            else
                return true;

            return ok;
        }

        private void updateCheckFamilyFilter(Check chk)
        {
            // Checks without embedded family support keep their mode and family filter untouched.
            if (chk.SupportsEmbeddedFamilies)
            {
                // Deal with Family Mode enum
                if (rbProjectAndEmbed.Checked)
                {
                    // The radio buttons are read in turn, so the mode follows the one that is
                    // checked; with none checked the mode stays as it was.
                    chk.EmbedFamilyMode = Check.EmbeddedFamilyMode.Both;
                }
                if(rbEmbedFamilyOnly.Checked)
                {
                    chk.EmbedFamilyMode = Check.EmbeddedFamilyMode.FamilyOnly;
                }
                if(rbProjectOnly.Checked)
                {
                    chk.EmbedFamilyMode = Check.EmbeddedFamilyMode.ProjectOnly;
                }

                //load the owned elements filter
                BIMStandardsManager.Windows.FilterControls.IFilterDetails fDetails = familyElementFilterControl1;
                // Writes the shared family element filter back into the check's FamilyFilter.
                fDetails.PublishDetails();
            }
        }

        private bool updateAll(Check chk)
        {
            // Details come first, and a failure returns before the messages, filter or family
            // filter are written. A null check returns true.
            if (chk != null)
            {
                bool ok = updateCheckDetails(chk);
                if (!ok)
                {
                    return false;
                }

                updateCheckMessages(chk);
                if (_filter != null)
                {
                    _filter.PublishDetails();
                }

                updateCheckFamilyFilter(chk);
            }

            return true;
        }

        private void aboutToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            AboutBox about = new AboutBox();
            // Modal, owned by this form.
            about.ShowDialog(this);
        }

        private void copyToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (_selectedCheck != null)
            {
                // The manager makes the copy; the form marks the file dirty and rebinds so the
                // copy shows in the grid.
                _mgr.CopyCheck(_selectedCheck);
                _isDirty = true;

                updateCheckGrid();
            }
        }

        /// <summary>
        /// Pick Test To Retrieval the Type Info - Type Name, Family Name, Category Name, and element's parameters
        /// </summary>
        private void pickTestToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The form is hidden so the model can be picked. The pick runs through an external
            // event, since Revit API calls from a modeless form have to run when Revit raises that
            // event, and SelectionHelper_AfterPickEVENT shows the form again.
            this.Hide();
            string taskName = CommonResources.String_PickAnElementToRetrieveItsTypeAndParameters;
            SessionManager sessionMgr = SessionManager.GetInstance();
            Document activeDoc = sessionMgr.CurrentModel.GetRevitDoc();

            Autodesk.Revit.UI.UIDocument uidoc = new Autodesk.Revit.UI.UIDocument(activeDoc);
            // The current Revit selection is emptied before the pick.
            uidoc.Selection.SetElementIds(new List<ElementId>());

            sessionMgr.SelectionHelper.IsExecuted = false;
            sessionMgr.SelectionHelper.PickPromptText = taskName;
            // The callback is subscribed for this one pick; the callback removes it itself.
            sessionMgr.SelectionHelper.My_EVENT += new APISelectionHelper.MyDelegate(SelectionHelper_AfterPickEVENT);

            sessionMgr.ExternalEventSelection.Raise();
        }

        // AFTER A PICK
        void SelectionHelper_AfterPickEVENT(APISelectionHelper helper)
        {
            // Unsubscribing first means the next pick does not call this handler twice. Removing
            // works because the new delegate equals the one added.
            SessionManager sessionMgr = SessionManager.GetInstance();
            sessionMgr.SelectionHelper.My_EVENT -= new APISelectionHelper.MyDelegate(SelectionHelper_AfterPickEVENT);
            ElementInfoHelper.ShowPickElementInfo();
            this.Show();
        }

        private void updateModeOptions(object sender, System.EventArgs e)
        {
            // Hooked to both the Enabled and the Report Only boxes. A report-only check has no use
            // for a fail message, so its label and editor are disabled.
            labelFailMsg.Enabled = !cbReportOnly.Checked;
            winHTMLEditorControl2.Enabled = !cbReportOnly.Checked;
        }

        // Bring up the context menu on the report htmleditor's
        private void onReportHTMLContextMenu(object sender, WinHTMLEditorControl.winHTMLEditorControl.ContextMenuShowingEventArgs e)
        {
            // The editor's built-in menu is replaced by cmsReportStrip, and the editor that raised
            // it is remembered for the commands.
            e.CancelDefaultMenu = true;

            WinHTMLEditorControl.winHTMLEditorControl whe = (WinHTMLEditorControl.winHTMLEditorControl)sender;
            _currentEditor = whe;

            // The Insert submenu is rebuilt for the shown check each time the menu opens.
            this.buildInsertableVarsMenu(toolStripMenuItemInsert);

            cmsReportStrip.Show(System.Windows.Forms.Control.MousePosition);

            //setup the menu according to the state of the control
            this.cutToolStripMenuItem.Enabled = whe.QueryCommandEnabled("Cut");
            // Cut, copy and paste follow what the editor reports as possible at the caret.
            copyToolStripMenuItem1.Enabled = whe.QueryCommandEnabled("Copy");
            pasteToolStripMenuItem.Enabled = whe.QueryCommandEnabled("Paste");

            cutToolStripMenuItem.Text = CommonResources.String_Cut;
            copyToolStripMenuItem1.Text = CommonResources.String_Copy;
            pasteToolStripMenuItem.Text = CommonResources.String_Paste;

            // The properties entries appear only for the element under the caret. Right-clicking
            // inside a table cell, for example, shows Cell properties, since the active element's
            // tag is TD.
            tablePropertiesToolStripMenuItem.Visible = whe.ActiveHtmlElement != null && whe.ActiveHtmlElement.tagName.ToUpper() == "TABLE";
            cellPropertiesToolStripMenuItem.Visible = whe.ActiveHtmlElement != null && whe.ActiveHtmlElement.tagName.ToUpper() == "TD";
            linkPropertiesToolStripMenuItem.Visible = whe.ActiveHtmlElement != null && whe.ActiveHtmlElement.tagName.ToUpper() == "A";
            imagePropertiesToolStripMenuItem.Visible = whe.ActiveHtmlElement != null && whe.ActiveHtmlElement.tagName.ToUpper() == "IMG";
        }

        // Build up the Insert menu based on the variables
        private void buildInsertableVarsMenu(ToolStripMenuItem mi)
        {
            // The variables come from the shown check, so each check offers its own set.
            List<ReportVariable> varList = _selectedCheck.GetReportVariables();
            mi.DropDownItems.Clear();

            // With no variables the Insert entry is left disabled and empty.
            if (varList == null || varList.Count == 0)
            {
                mi.Enabled = false;
                return;
            }

            mi.Enabled = true;
            ToolStripMenuItem parent = null;
            ToolStripMenuItem value = null;
            ToolStripMenuItem table = null;
            // Variables are grouped under a Value submenu and a Table submenu, each created when
            // the first variable of its kind appears, so a kind with no variables gets no submenu.
            foreach (ReportVariable rv in varList)
            {
                if (rv.VariableType == BIMStandardsManager.ReportVariable.VariableTypeEnum.Value)
                {
                    if (value == null)
                    {
                        value = new ToolStripMenuItem(CommonResources.String_Value);
                        mi.DropDownItems.Add(value);
                    }

                    parent = value;
                }
                if (rv.VariableType == BIMStandardsManager.ReportVariable.VariableTypeEnum.Table)
                {
                    if (table == null)
                    {
                        table = new ToolStripMenuItem(CommonResources.String_Table);
                        mi.DropDownItems.Add(table);
                    }

                    parent = table;
                }

                ToolStripMenuItem tsmi = new ToolStripMenuItem(rv.Description);
                // The variable travels in Tag so that tsmi_Click can insert its text.
                tsmi.Tag = rv;
                tsmi.Click += new EventHandler(tsmi_Click);

                parent.DropDownItems.Add(tsmi);
            }
        }

        private void tsmi_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem tsmi = (ToolStripMenuItem)sender;
            ReportVariable rv = (ReportVariable)(tsmi.Tag);
            // Inserted into the editor that opened the menu, at its caret.
            _currentEditor.InsertText(rv.Variable);
        }

        private void onContextStdOperation(object sender, EventArgs e)
        {
            ToolStripMenuItem tsmi = (ToolStripMenuItem)sender;

            // The designer gives each command item a Tag; an item without one only produces a
            // message.
            if (tsmi.Tag == null)
            {
                MessageBox.Show(ExceptionResources.String_UnknownTSMICommand + tsmi.Name);
                return;
            }

            // Each command matches either the localized resource text or the fixed English tag the
            // designer sets, so the items keep working under any UI language.
            if (tsmi.Tag.ToString() == CommonResources.String_Cut || tsmi.Tag.ToString() == "Cut")
            {
                _currentEditor.Cut();
                return;
            }

            if (tsmi.Tag.ToString() == CommonResources.String_Copy || tsmi.Tag.ToString() == "Copy")
            {
                _currentEditor.Copy();
                return;
            }

            if (tsmi.Tag.ToString() == CommonResources.String_Paste || tsmi.Tag.ToString() == "Paste")
            {
                _currentEditor.Paste();
                return;
            }

            if (tsmi.Tag.ToString() == CommonResources.String_SelectAll || tsmi.Tag.ToString() == "Select All")
            {
                _currentEditor.SelectAll();
                return;
            }

            if (tsmi.Tag.ToString() == CommonResources.String_Table || tsmi.Tag.ToString() == "Table")
            {
                _currentEditor.InsertTableDialog();
                return;
            }

            if (tsmi.Tag.ToString() == CommonResources.String_Link || tsmi.Tag.ToString() == "Link")
            {
                _currentEditor.HyperLink();
                return;
            }

            if (tsmi.Tag.ToString() == CommonResources.String_Cell || tsmi.Tag.ToString() == "Cell")
            {
                _currentEditor.TableCellEditor();
                return;
            }

            if (tsmi.Tag.ToString() == CommonResources.String_Image || tsmi.Tag.ToString() == "Image")
            {
                _currentEditor.InsertImage();
                return;
            }

            // A tag that matches no command is reported by its value.
            MessageBox.Show(ExceptionResources.String_UnknownTSMIBehavior + tsmi.Tag.ToString());
        }

        private void onKeyPress(object sender, KeyPressEventArgs e)
        {
            string s = e.KeyChar.ToString();
        }

        private void onKeyDown(object sender, KeyEventArgs e)
        {
            // KeyPreview is set, so the form sees Delete before the focused control; the key is
            // marked handled while SuppressKeyPress stays false.
            if (e.KeyCode == Keys.Delete)
            {

                e.SuppressKeyPress = false;
                e.Handled = true;
            }
        }

        private void regularExpressionTesterToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (_regexWindow != null)
            {
                if (!_regexWindow.IsDisposed)
                {
                    //Close and open new window to get the window on top
                    _regexWindow.Close();
                }
                // The reference is dropped whether or not the window was still open, so a new
                // window is always created below.
                _regexWindow = null;
            }

            if (_regexWindow == null)
            {
                _regexWindow = new TestRegexpWindow();
            }

            _regexWindow.Show(this);
            // Owned by this form and kept above other windows.
            _regexWindow.TopMost = true;
        }

        private void editToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ProfileWindow pw = new ProfileWindow();
            // Modal, and shown without an owner.
            pw.ShowDialog();
        }

        private void contentsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            string helpContextID = "HID_MR_MANAGE";
            // The general help topic, also used when no check row has been chosen.
            BIMStandardsManager.Helpers.UtilityHelper.ShowHelpInRevit(helpContextID);
        }

        private void newToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            // As in openFile, the prompt appears whenever checks exist, not only when they were
            // changed.
            if (_mgr.AllChecks != null && _mgr.AllChecks.Count > 0)
            {
                if (MessageBox.Show(this, ExceptionResources.String_CloseCurrentCheckFile, CommonResources.String_ModelReview, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) != System.Windows.Forms.DialogResult.OK)
                {
                    return;
                }
            }

            _mgr.ClearChecks();
            // Cleared before rebinding so the empty rebind cannot publish into a check from the
            // list that was cleared.
            _selectedCheck = null;
            updateCheckGrid();
            _isDirty = false;

            showHelpOnThisCheckMenuItem(false);

            // The bindings are detached and the editors emptied, then the placeholder detail and
            // filter controls replace the last check's controls.
            clearPanels();
            updateDetailsAndFilter(null);

            _isCheckLoaded = false;
            // With no check file loaded the tabs are disabled again, as at startup.
            enableTabs();
        }

        private void importToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.Title = CommonResources.String_LoadCheckFile;
            ofd.AddExtension = true;
            ofd.Filter = CommonResources.String_ModelReveiwCheckFiles + CommonResources.Filter_ModelReviewCheckFiles;
            // Same dialog settings as Open.
            ofd.InitialDirectory = _mgr.DLLPath;
            DialogResult dr = ofd.ShowDialog(this);
            if (dr != System.Windows.Forms.DialogResult.OK)
                return;

            // Importing the file that is open is refused.
            if (ofd.FileName == _mgr.CurrentCheckFile)
            {
                // The chosen path is compared as a string with the current file's path.
                MessageBox.Show(ExceptionResources.String_PleaseSelectDifferentCheckFile);
                return;
            }

            try
            {
                //create a new session manager to read the import file
                SessionManager sessionMgr = new SessionManager(true);
                // A separate manager reads the import file, so the current checks and file path
                // are untouched until the user confirms.
                sessionMgr.Application = _mgr.Application;
                sessionMgr.CurrentModel = _mgr.CurrentModel;

                //read the import file into the session manager
                sessionMgr.ReadChecks(ofd.FileName);

                // The dialog lists the checks read from the import file; only those chosen there
                // are added.
                ImportCheckWindow icw = new ImportCheckWindow(sessionMgr);

                DialogResult diaRes = icw.ShowDialog(this);
                if (diaRes == DialogResult.OK && icw.SelectedChecks != null)
                {
                    //find the conditions and add them to the list as well
                    List<Check> conditionsForChecks = sessionMgr.FindReferencedConditions(icw.SelectedChecks);

                    // The conditions that the chosen checks reference are added before the checks
                    // themselves.
                    _mgr.AddConditions(conditionsForChecks.ToArray());

                    //add the selected checks to the master list
                    _mgr.AddChecks(icw.SelectedChecks);

                    //mark dirty
                    _isDirty = true;
                }

                sessionMgr = null;
            }
            catch
            {
                // Any failure while reading or importing shows one general message, and the
                // current list keeps whatever was added before the failure.
                MessageBox.Show(ExceptionResources.String_AnErrorEncounteredImportingChecks);
            }

            // These run whatever the outcome, even after Cancel, so the tabs become enabled and
            // the grid is rebound.
            _isCheckLoaded = true;
            enableTabs();
            updateCheckGrid();
        }

        private void helpOnThisCheckToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (_selectedRow != null)
            {
                // A chosen row leads to the help topic of the shown check; otherwise the general
                // contents are shown.
                string helpContextID = UtilityHelper.GetCurrentCheckHelpContextID(_selectedCheck);
                UtilityHelper.ShowHelpInRevit(helpContextID);
            }
            else
                contentsToolStripMenuItem_Click(sender, e);
        }

        private void showHelpOnThisCheckMenuItem(bool show)
        {
            helpOnThisCheckToolStripMenuItem.Visible = show;
        }

        private void dataGridView1_DataBindingComplete(object sender, DataGridViewBindingCompleteEventArgs e)
        {
            DataGridView data = sender as DataGridView;

            // The help item for a single check is offered only while the grid has rows.
            bool hasRows = data != null && data.RowCount > 0;

            showHelpOnThisCheckMenuItem(hasRows);
        }

        // update combobox content with datasource.
        public void UpdateTabConditions()
        {
            // Refreshes the condition combo boxes for the shown check; does nothing while no check
            // is shown.
            if (_selectedCheck != null)
                UpdateTabConditions(_selectedCheck);
        }

        // update combobox content with datasource.
        private void UpdateTabConditions(Check chk)
        {
            // Both lists are rebound first so that the selections below can find the conditions by
            // object.
            BindConditionsControl(cbConditions);
            
            BindConditions2Control();

            // Update first condition
            if (chk.Conditioner.ConditionIDs != null && chk.Conditioner.ConditionIDs.Count > 0)
            {
                // The first stored ID picks the item in the combo's list. For IDs ["c7","c9"], the
                // condition with ID c7 is selected; an ID no longer in the list finds nothing and
                // leaves no selection.
                cbConditions.SelectedItem = (this.cbConditions.DataSource as List<Check>).Find(a => a.ID == chk.Conditioner.ConditionIDs[0]);
            }
            else
            {
                cbConditions.SelectedIndex = -1;
            }


            // Update Operator
            OurResManager.OurResManager.BindEnumToControl(typeof(Conditioner.OperatorEnum), "ModelReview", cbConditionOperator);

            // The operator comes from the stored expression. UpdateConditionerDataSource writes
            // AND and OR between spaces, which is what these Contains tests look for; AND is
            // tested first.
            if (chk.Conditioner.Expression != null && chk.Conditioner.Expression.Contains(" AND "))
            {
                cbConditionOperator.SelectedItem = (this.cbConditionOperator.DataSource as System.ComponentModel.BindingList<OurResManager.EnumData>).First(a => a.Name == Conditioner.OperatorEnum.And.ToString());
                cbConditions2.Enabled = true;
                // Rebinding after enabling gives a fresh list before the second condition is
                // chosen from ConditionIDs[1].
                BindConditions2Control();
                if (chk.Conditioner.ConditionIDs != null && chk.Conditioner.ConditionIDs.Count > 1)
                {
                    cbConditions2.SelectedItem = (this.cbConditions2.DataSource as List<Check>).Find(a => a.ID == chk.Conditioner.ConditionIDs[1]);
                }
                else
                {
                    cbConditions2.SelectedIndex = -1;
                }
            }
            else if (chk.Conditioner.Expression != null && chk.Conditioner.Expression.Contains(" OR "))
            {
                cbConditionOperator.SelectedItem = (this.cbConditionOperator.DataSource as System.ComponentModel.BindingList<OurResManager.EnumData>).First(a => a.Name == Conditioner.OperatorEnum.Or.ToString());
                cbConditions2.Enabled = true;
                BindConditions2Control();
                if (chk.Conditioner.ConditionIDs != null && chk.Conditioner.ConditionIDs.Count > 1)
                {
                    cbConditions2.SelectedItem = (this.cbConditions2.DataSource as List<Check>).Find(a => a.ID == chk.Conditioner.ConditionIDs[1]);
                }
                else
                {
                    cbConditions2.SelectedIndex = -1;
                }
            }
            else
            {
                // No operator in the expression means a single condition, so the second combo is
                // cleared and disabled.
                cbConditionOperator.SelectedIndex = -1;
                cbConditions2.Enabled = false;
                cbConditions2.SelectedIndex = -1;
            }
        }

        // update combobox content with datasource.
        void BindConditionsControl(ComboBox cb)
        {
            // The combo is emptied first. With no conditions in the manager it stays unbound.
            cb.DataSource = null;
            cb.DataBindings.Clear();

            if (cb != null &&
                _mgr.AllConditions != null && _mgr.AllConditions.Count > 0)
            {
                cb.DisplayMember = "Name";
                cb.ValueMember = "ID";
                // Bound straight to the manager's list; cbConditions2 gets the copy made in
                // BindConditions2Control.
                cb.DataSource = _mgr.AllConditions;
            }
        }

        // update combobox content with datasource.
        private void BindConditions2Control()
        {
            if (cbConditions2 != null)
            {
                // The data source is set to null before the shared allConditions list is refilled,
                // and then set again, so the combo rebuilds its items from the new contents.
                cbConditions2.DataSource = null;
                cbConditions2.DataBindings.Clear();
                if (_mgr != null && _mgr.AllConditions != null && _mgr.AllConditions.Count != 0)
                {
                    // The manager's conditions are copied through an array into allConditions,
                    // which stays the same list object from one call to the next.
                    Check[] newArr = new Check[_mgr.AllConditions.Count];
                    _mgr.AllConditions.CopyTo(newArr);

                    if (allConditions != null)
                    {
                        allConditions.Clear();
                        allConditions.AddRange(newArr);

                        if (allConditions.Count > 0)
                        {
                            cbConditions2.DisplayMember = "Name";
                            cbConditions2.ValueMember = "ID";
                            cbConditions2.DataSource = allConditions;
                        }
                    }
                }
            }
        }

        private void editToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            // Opens the conditions window, or brings it forward when it already exists.
            CreateOrShowConditionForm();
        }

        private void CreateOrShowConditionForm()
        {
            // Created once and shown owned by this form; later calls bring the same window to the
            // foreground through its handle.
            if (mConditionForm == null)
            {
                mConditionForm = new ConditionsWindow();
                mConditionForm.Show(this);
            }
            else
            {
                BIMStandardsManager.Helpers.WindowHelper.BringToForeground(mConditionForm.Handle);
            }
        }

        /// <summary>
        /// Validate the cotrols in conditions tag page
        /// </summary>
        /// <returns>
        /// Return
        /// true - the controls are valid
        /// false - the controls don't contain a valid value
        /// </returns>
        private bool CheckValidationOfConditions()
        {
            // Runs the same validation as leaving the Conditions page, with its side effects:
            // error messages, refocusing the offending combo, setting or clearing _errorFlag, and
            // writing the Conditioner when valid.
            CancelEventArgs cancelEvent = new CancelEventArgs();

            ConditionControlsValidation(cancelEvent);

            return !cancelEvent.Cancel;
        }

        private void tabDetails_Validating(object sender, CancelEventArgs e)
        {
            // When the selected tab is no longer Details as this page validates, it switches back
            // to Details and returns without calling ValidateDetails.
            if(this.tabControl1.SelectedIndex != this.tabControl1.TabPages.IndexOfKey("tabDetails"))
            {
                SetFocusBackToDetails(null);
                return;
            }

            // A validation that already failed on the shared arguments is not repeated.
            if (e.Cancel) return;

            // A failure cancels the focus change, sets _errorFlag so that row and tab moves are
            // blocked, and shows the error; success clears the flag again.
            bool ok = _detail.ValidateDetails();
            if (!ok)
            {
                e.Cancel = true;
                _errorFlag = true;
                MessageBox.Show(ExceptionResources.String_ErrorWithCheckDetails);
            }
            else
            {
                e.Cancel = false;
                _errorFlag = false;
            }
        }

        private void SetFocusBackToDetails(Control control)
        {
            // The Conditions page's Validating handler is detached while the tab switches, since
            // moving focus during the switch could raise it and show condition errors.
            if (this.tabControl1.SelectedIndex != this.tabControl1.TabPages.IndexOfKey("tabDetails"))
            {
                this.tabConditions.Validating -= new CancelEventHandler(tabConditions_Validating);
                this.tabControl1.SelectedIndex = this.tabControl1.TabPages.IndexOfKey("tabDetails");
                this.tabConditions.Validating += new CancelEventHandler(tabConditions_Validating);
            }

            // Focuses the given control after the switch; null only switches the tab.
            if(control!=null)
            control.Focus();
        }

        private void tabConditions_Validating(object sender, CancelEventArgs e)
        {
            // Another handler has already cancelled, so the conditions are not checked again.
            if (e.Cancel) return;
            
            this.ConditionControlsValidation(e);
        }

        private void dataGridView1_RowValidating(object sender, DataGridViewCellCancelEventArgs e)
        {
            // While an error stands the grid keeps its current row, so the user cannot move to
            // another check.
            if (_errorFlag) e.Cancel = true;
        }

        private void menuStrip1_MenuActivate(object sender, EventArgs e)
        {
            // Mono does not implement Validate(false). The page holding the focus is validated as
            // leaving it validates it, and the panels are published as a change of page publishes
            // them, before any menu command reads them. The focused Identity control writes its
            // value to the check first, as leaving it would. Under Mono a message box takes the
            // focus for good, so a page that failed and is still shown is validated again too.
            WindowHelper.WriteFocusedBindings(this);
            CancelEventArgs ce = new CancelEventArgs();
            // One CancelEventArgs is shared, so when Details fails, tabConditions_Validating
            // returns at once. A page is validated when it holds the focus, or when it is shown
            // while _errorFlag is set.
            if (tabDetails.ContainsFocus || _errorFlag && tabControl1.SelectedTab == tabDetails)
                tabDetails_Validating(tabDetails, ce);
            if (tabConditions.ContainsFocus || _errorFlag && tabControl1.SelectedTab == tabConditions)
                tabConditions_Validating(tabConditions, ce);
            // Publishes the panels into the shown check, unless a validation above left _errorFlag
            // set, in which case it returns at once.
            onTabSelectedChange(tabControl1, e);
        }

        // Add validation for condition controls in conditions tab
        private void ConditionControlsValidation(CancelEventArgs e)
        {
            // An empty first condition means none: it clears the selection and skips the operator
            // and second condition. Otherwise the text must name a condition in the list and
            // SelectedValue must be one of their IDs.
            if (cbConditions.Text == string.Empty)
            {
                cbConditions.SelectedIndex = -1;
            }
            else
            if (cbConditions.DataSource == null ||
                (this.cbConditions.DataSource as System.Collections.Generic.List<BIMStandardsManager.Check>).Find(c => c.Name == cbConditions.Text) == null ||
                (this.cbConditions.DataSource as System.Collections.Generic.List<BIMStandardsManager.Check>).Find(c => c.ID == (cbConditions.SelectedValue as string)) == null
                )
            {
                // The first combo's text or value does not match any listed condition, so the
                // change is cancelled and the first combo gets focus.
                e.Cancel = true;

                Conditioner.ShowError(string.Format(ExceptionResources.String_Condition_WrongCondition1, 1));
                SetFocusBackToCondition(cbConditions);
            }
            else if (cbConditionOperator.SelectedIndex == -1 || cbConditionOperator.SelectedIndex == 0)
            {
                // With no operator, or operator index 0, a second condition must be empty.
                // Example: first "Has Walls", operator index 0 and second text "Doors" cancels and
                // focuses the operator.
                if (cbConditions2.Text == string.Empty)
                {
                    cbConditions2.SelectedIndex = -1;
                }
                else
                {
                    e.Cancel = true;
                    Conditioner.ShowError(string.Format(ExceptionResources.String_Condition_OperatorAndCondition2, 2));
                    SetFocusBackToCondition(cbConditionOperator);
                }
            }
            else if (cbConditions2.SelectedIndex == -1|| (
                (this.cbConditions2.DataSource as System.Collections.Generic.List<BIMStandardsManager.Check>).Find(c => c.Name == cbConditions2.Text) == null ||
                (this.cbConditions2.DataSource as System.Collections.Generic.List<BIMStandardsManager.Check>).Find(c => c.ID == (cbConditions2.SelectedValue as string)) == null
                ))
            {
                // With an operator chosen, the second combo must have a selection whose text and
                // ID both match a listed condition.
                e.Cancel = true;
                Conditioner.ShowError(string.Format(ExceptionResources.String_Conditiion_WrongCondition2, 2));
                SetFocusBackToCondition(cbConditions2);
            }

            // Only a valid state clears _errorFlag and writes the choices into the shown check's
            // Conditioner.
            if (!e.Cancel)
            {
                _errorFlag = false;

                UpdateConditionerDataSource();
            }
            else
            {
                _errorFlag = true;
            }
        }

        private void SetFocusBackToCondition(Control control)
        {
            // Same handler detach as in SetFocusBackToDetails, so switching to the Conditions page
            // does not validate it again while this validation is still running.
            if (this.tabControl1.SelectedIndex != this.tabControl1.TabPages.IndexOfKey("tabConditions"))
            {
                this.tabConditions.Validating -= new CancelEventHandler(tabConditions_Validating);
                this.tabControl1.SelectedIndex = this.tabControl1.TabPages.IndexOfKey("tabConditions");
                this.tabConditions.Validating += new CancelEventHandler(tabConditions_Validating);
            }

            if (control != null)
                control.Focus();
        }

        private void UpdateConditionerDataSource()
        {
            // Writes the combo choices into the shown check's Conditioner. With first ID A,
            // operator And and second ID B it stores "( [{0}] AND [{1}] )" and [A, B]; with no
            // operator, "([{0}])" and [A]; with no first condition, no IDs and an empty
            // expression.
            if (_selectedCheck != null)
            {
                Conditioner cd = _selectedCheck.Conditioner;

                if (cbConditions != null
                    && cbConditions.Items != null
                    && cbConditions.Items.Count > 0
                    && cbConditions.SelectedIndex != -1)
                {
                    if (cbConditionOperator != null)
                    {
                        // Index 0 of the operator list counts as no operator, as in
                        // ConditionControlsValidation and
                        // cbConditionOperator_SelectedIndexChanged.
                        if (cbConditionOperator.SelectedIndex > 0)
                        {
                            if ((Conditioner.OperatorEnum)cbConditionOperator.SelectedValue == Conditioner.OperatorEnum.And)
                            {
                                cd.Expression = "( [{0}] AND [{1}] )";
                            }
                            else if ((Conditioner.OperatorEnum)cbConditionOperator.SelectedValue == Conditioner.OperatorEnum.Or)
                            {
                                cd.Expression = "( [{0}] OR [{1}] )";
                            }

                            // A new list replaces the old IDs, in the order first then second,
                            // which the {0} and {1} placeholders follow.
                            cd.ConditionIDs = new List<string>();
                            cd.ConditionIDs.Add(cbConditions.SelectedValue as string);
                            cd.ConditionIDs.Add(cbConditions2.SelectedValue as string);
                        }
                        else
                        {
                            cd.Expression = "([{0}])";
                            cd.ConditionIDs = new List<string>();
                            cd.ConditionIDs.Add(cbConditions.SelectedValue as string);
                        }
                    }
                    
                }
                else
                {
                    // No first condition clears the IDs in place and empties the expression, so
                    // UpdateTabConditions later shows nothing selected.
                    cd.ConditionIDs.Clear();
                    cd.Expression = string.Empty;
                }
            }
        }

        private void cbConditions_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Clearing the first condition resets and disables the operator, and that change in
            // turn clears and disables the second condition through
            // cbConditionOperator_SelectedIndexChanged.
            if (cbConditions.SelectedIndex == -1)
            {
                cbConditionOperator.SelectedIndex = -1;
                cbConditionOperator.Enabled = false;
            }
            else
            {
                cbConditionOperator.Enabled = true;
            }
        }

        private void cbConditionOperator_SelectedIndexChanged(object sender, EventArgs e)
        {
            // No operator, or index 0, leaves no place for a second condition, so it is cleared
            // and disabled; any other operator enables it.
            if (cbConditionOperator.SelectedIndex == 0 || cbConditionOperator.SelectedIndex==-1)
            {
                cbConditions2.SelectedIndex = -1;
                cbConditions2.Enabled = false;
            }
            else
            {
                cbConditions2.Enabled = true;
            }
        }

        /// <summary>
        /// A Control's VisibleChanged has override the code to set Visible,
        /// so we just can handle the Visible of MR Configurator Window here.
        /// </summary>
        private void ConfiguratorWindow_VisibleChanged(object sender, EventArgs e)
        {
            // When the form hides, for example for an element pick, Revit's window is activated
            // through the manager.
            if (!this.Visible)
                WindowHelper.ActivateRevitWindow(_mgr);

            // Forward the visible change event to Condition Window
            if (mConditionForm != null
                && mConditionForm.Visible != this.Visible)
                this.mConditionForm.Visible = this.Visible;
        }

        private void ConfiguratorWindow_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Modified Files
            if (_isDirty && 
                MessageBox.Show(this
                    , ExceptionResources.String_ThisFileHasBeenModified
                    , CommonResources.String_ConfirmExit
                    , MessageBoxButtons.YesNo
                    , MessageBoxIcon.Warning)
                != System.Windows.Forms.DialogResult.Yes)
            {
                // Only a dirty file prompts; any answer other than Yes keeps the form open.
                e.Cancel = true;
                return;
            }
        }

        private void ConfiguratorWindow_HelpRequested(object sender, HelpEventArgs hlpevent)
        {

            // F1 opens the shown check's help topic once a row has been chosen, and the general
            // contents otherwise.
            if (_selectedRow != null)
            {
                helpOnThisCheckToolStripMenuItem_Click(sender, hlpevent);
            }
            else
                contentsToolStripMenuItem_Click(sender, hlpevent);
        }
    }
}
