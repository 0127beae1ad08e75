/*
 * Edits the profile held in a ConfigFile without touching it until OK is pressed. The constructor
 * copies the check file list and every event slot into private lists and fills the controls from
 * the config. Add, edit, remove and move change only these copies, and refreshCheckFiles redraws
 * the list from them. addEventRows builds one row per event and binds it to its copied slot. On
 * OK, ValidateInput runs first, then Save writes the copies into the ConfigFile and calls
 * SaveFile. Any failure is shown and the window stays open.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using BIMStandardsManager.Helpers;
using BIMStandardsManager.Resources;

namespace BIMStandardsManager.Windows
{
    /// <summary>
    /// Edits the profile kept in ModelReview.config: the predefined check files, the output folder,
    /// the plug-in folder, the check file run on each document event and the most elements a
    /// report lists. Edits are made on copies; OK writes them into the ConfigFile and saves it.
    /// </summary>
    public class ProfileWindow : Form
    {
        /// <summary>
        /// Only Save writes to this object.
        /// </summary>
        private ConfigFile _config;
        private List<CheckFile> _checkFiles;
        /// <summary>
        /// List position i matches event enum value i, because addEventRows appends the copies in
        /// index order.
        /// </summary>
        private List<EventCheckFile> _projectEvents = new List<EventCheckFile>();
        private List<EventCheckFile> _familyEvents = new List<EventCheckFile>();

        private GroupBox gbCheckFiles;
        private ListView lvCheckFiles;
        private ColumnHeader colDescription;
        private ColumnHeader colPath;
        private Button btnAdd;
        private Button btnEdit;
        private Button btnRemove;
        private Button btnUp;
        private Button btnDown;
        private Label lblOutputFolder;
        private TextBox tbOutputFolder;
        private Button btnOutputFolder;
        private Label lblPluginFolder;
        private TextBox tbPluginFolder;
        private Button btnPluginFolder;
        private GroupBox gbProjectEvents;
        private GroupBox gbFamilyEvents;
        private Label lblMaxElements;
        private NumericUpDown nudMaxElements;
        private Button btnOk;
        private Button btnCancel;

        /// <summary>
        /// Uses the session's ConfigFile; the internal constructor accepts any ConfigFile.
        /// </summary>
        public ProfileWindow()
            : this(SessionManager.GetInstance().ConfigFile)
        {
        }

        internal ProfileWindow(ConfigFile config)
        {
            InitializeComponent();
            this.Icon = CommonResources.RVT_MR_launch;
            colDescription.Text = CommonResources.String_Description;
            colPath.Text = CommonResources.String_FilePath;
            lblOutputFolder.Text = CommonResources.String_OutputPath;
            gbProjectEvents.Text = CheckResources.String_RevitProject;
            gbFamilyEvents.Text = CheckResources.String_RevitFamily;

            _config = config;

            _checkFiles = new List<CheckFile>();
            if (_config.CheckFiles != null)
            {
                foreach (CheckFile cf in _config.CheckFiles)
                {
                    // New CheckFile objects are built here, so reordering or replacing entries
                    // leaves the config's own list alone until Save.
                    _checkFiles.Add(new CheckFile(cf.FullPath, cf.OriginalPath, cf.Description));
                }
            }
            // -1 selects no row.
            refreshCheckFiles(-1);

            tbOutputFolder.Text = _config.OutputPath;
            tbPluginFolder.Text = _config.AlternatePluginFolder;

            // Each name is stored at its enum index, so row i is built from slot i. The array
            // length sets how many slots addEventRows reads from the config list.
            string[] projectEvents = new string[3];
            projectEvents[(int)EventCheckFile.ProjectEventName.DocumentOpened] = "Document opened";
            projectEvents[(int)EventCheckFile.ProjectEventName.DocumentSaving] = "Document saving";
            projectEvents[(int)EventCheckFile.ProjectEventName.DocumentSyncingWithCentral] = "Document synchronizing with central";
            addEventRows(gbProjectEvents, projectEvents, _config.EventsSetting.ProjectEventsCheckFiles, _projectEvents);

            string[] familyEvents = new string[2];
            familyEvents[(int)EventCheckFile.FamilyEventName.DocumentOpened] = "Document opened";
            familyEvents[(int)EventCheckFile.FamilyEventName.DocumentSaving] = "Document saving";
            addEventRows(gbFamilyEvents, familyEvents, _config.EventsSetting.FamilyEventsCheckFiles, _familyEvents);

            // Setting Value outside Minimum..Maximum (1..1,000,000) throws, so the stored number
            // is clamped first. For example, 0 becomes 1 and 2,000,000 becomes 1,000,000.
            nudMaxElements.Value = Math.Max(nudMaxElements.Minimum, Math.Min(nudMaxElements.Maximum, _config.CheckOptions.MaxElementToReport));
        }

        #region State (also for tests)

        /// <summary>
        /// The predefined check files as edited.
        /// </summary>
        internal List<CheckFile> CheckFiles
        {
            get { return _checkFiles; }
        }

        internal string OutputFolder
        {
            // This returns the raw text; Save and ValidateInput trim it.
            get { return tbOutputFolder.Text; }
            set { tbOutputFolder.Text = value; }
        }

        internal string PluginFolder
        {
            get { return tbPluginFolder.Text; }
            set { tbPluginFolder.Text = value; }
        }

        /// <summary>
        /// Copies of the project event slots, indexed by EventCheckFile.ProjectEventName.
        /// </summary>
        internal List<EventCheckFile> ProjectEvents
        {
            get { return _projectEvents; }
        }

        /// <summary>
        /// Copies of the family event slots, indexed by EventCheckFile.FamilyEventName.
        /// </summary>
        internal List<EventCheckFile> FamilyEvents
        {
            get { return _familyEvents; }
        }

        internal int MaxElementToReport
        {
            get { return (int)nudMaxElements.Value; }
            // This setter does not clamp, so a value outside 1..1,000,000 throws as NumericUpDown
            // does.
            set { nudMaxElements.Value = value; }
        }

        /// <summary>
        /// Adds a predefined check file; the path may hold the [BIM] placeholder.
        /// </summary>
        internal void AddCheckFile(string description, string path)
        {
            _checkFiles.Add(newCheckFile(description, path));
            // The new entry is last, so it is the row that gets selected.
            refreshCheckFiles(_checkFiles.Count - 1);
        }

        internal void EditCheckFile(int index, string description, string path)
        {
            // index must be a valid position; the list indexer throws otherwise.
            _checkFiles[index] = newCheckFile(description, path);
            refreshCheckFiles(index);
        }

        internal void RemoveCheckFile(int index)
        {
            _checkFiles.RemoveAt(index);
            // The selection moves to the row that took the removed row's place, or to the new last
            // row. For example, removing index 2 of 3 selects index 1. Removing the only entry
            // gives -1, which selects nothing.
            refreshCheckFiles(Math.Min(index, _checkFiles.Count - 1));
        }

        internal void MoveCheckFile(int index, int offset)
        {
            // An offset of -1 moves up and +1 moves down. Moving the first row up or the last row
            // down is ignored.
            int target = index + offset;
            if (target < 0 || target >= _checkFiles.Count)
            {
                return;
            }
            CheckFile cf = _checkFiles[index];
            _checkFiles.RemoveAt(index);
            // Removing and then inserting at target swaps neighbours. For example, moving index 1
            // by +1 in [A,B,C] gives [A,C] and then [A,C,B].
            _checkFiles.Insert(target, cf);
            refreshCheckFiles(target);
        }

        /// <summary>
        /// The message to show for input that cannot be saved, or null.
        /// </summary>
        internal string ValidateInput()
        {
            // A blank or whitespace-only folder counts as unset; the folder's existence is not
            // checked.
            if (tbOutputFolder.Text.Trim() == string.Empty)
            {
                return ExceptionResources.String_OutputFolderNotSet;
            }
            string pluginFolder = tbPluginFolder.Text.Trim();
            // An empty plug-in folder is allowed. Otherwise [BIM] is expanded before the existence
            // test, but the message shows the text as typed.
            if (pluginFolder != string.Empty && !Directory.Exists(pluginFolder.Replace("[BIM]", SessionManager.GetInstance().DLLPath)))
            {
                return ExceptionResources.String_PluginFolderDoesNotExist + pluginFolder;
            }
            return null;
        }

        /// <summary>
        /// Writes the edits into the ConfigFile and saves ModelReview.config.
        /// </summary>
        internal void Save()
        {
            // A new list means the ConfigFile does not share the window's list, though both hold
            // the same CheckFile objects.
            _config.CheckFiles = new List<CheckFile>(_checkFiles);
            _config.OutputPath = tbOutputFolder.Text.Trim();
            _config.AlternatePluginFolder = tbPluginFolder.Text.Trim();
            // Values are copied into the config's existing slot objects rather than replacing
            // them.
            copyEvents(_projectEvents, _config.EventsSetting.ProjectEventsCheckFiles);
            copyEvents(_familyEvents, _config.EventsSetting.FamilyEventsCheckFiles);
            _config.CheckOptions.MaxElementToReport = (int)nudMaxElements.Value;
            // If SaveFile throws, the ConfigFile in memory already holds the edits assigned above.
            _config.SaveFile();
        }

        #endregion

        /// <summary>
        /// FullPath gets the add-in folder in place of [BIM], while OriginalPath keeps the typed
        /// text. The list shows OriginalPath and Edit offers it.
        /// </summary>
        private static CheckFile newCheckFile(string description, string path)
        {
            // As ConfigFile reads them: [BIM] stands for the add-in folder.
            return new CheckFile(path.Replace("[BIM]", SessionManager.GetInstance().DLLPath), path, description);
        }

        private static void copyEvents(List<EventCheckFile> from, List<EventCheckFile> to)
        {
            // Runs over from's count, so to must hold at least as many slots.
            for (int i = 0; i < from.Count; i++)
            {
                to[i].Checked = from[i].Checked;
                to[i].CheckFilePath = from[i].CheckFilePath;
            }
        }

        /// <summary>
        /// Rebuilds every row from _checkFiles. BeginUpdate and EndUpdate keep the list from
        /// redrawing once per row. An out-of-range selectIndex selects nothing.
        /// </summary>
        private void refreshCheckFiles(int selectIndex)
        {
            lvCheckFiles.BeginUpdate();
            lvCheckFiles.Items.Clear();
            foreach (CheckFile cf in _checkFiles)
            {
                lvCheckFiles.Items.Add(new ListViewItem(new string[] { cf.Description, cf.OriginalPath }));
            }
            if (selectIndex >= 0 && selectIndex < lvCheckFiles.Items.Count)
            {
                lvCheckFiles.Items[selectIndex].Selected = true;
            }
            lvCheckFiles.EndUpdate();
        }

        /// <summary>
        /// One row per event: a check box for Checked, the chosen file, and a button that lets
        /// the slot's copy browse for its file.
        /// </summary>
        private void addEventRows(GroupBox box, string[] eventNames, List<EventCheckFile> slots, List<EventCheckFile> copies)
        {
            for (int i = 0; i < eventNames.Length; i++)
            {
                // The row edits this copy; the config's slot changes only in Save.
                EventCheckFile ecf = new EventCheckFile();
                ecf.Checked = slots[i].Checked;
                ecf.CheckFilePath = slots[i].CheckFilePath;
                copies.Add(ecf);

                // Rows sit 28 px apart from y = 20, giving 20, 48 and 76. The 108 px project box
                // fits three rows and the 80 px family box fits two.
                int y = 20 + i * 28;
                CheckBox cb = new CheckBox();
                cb.Location = new Point(10, y);
                cb.Size = new Size(250, 22);
                cb.Text = eventNames[i];
                cb.Checked = ecf.Checked;
                // cb and ecf are declared inside the loop, so each lambda captures its own row's
                // objects.
                cb.CheckedChanged += (s, e) => ecf.Checked = cb.Checked;

                Label path = new Label();
                path.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
                path.AutoEllipsis = true;
                path.Location = new Point(265, y + 4);
                // The width comes from the box as first laid out, for example 596 - 265 - 45 =
                // 286. The label then stretches with its left and right anchors.
                path.Size = new Size(box.Width - 265 - 45, 18);
                path.Text = ecf.DisplayStringForPath;
                // Any property change on the copy, such as a browse result, redraws the path text.
                ecf.PropertyChanged += (s, e) => path.Text = ecf.DisplayStringForPath;

                Button browse = new Button();
                browse.Anchor = AnchorStyles.Top | AnchorStyles.Right;
                browse.Location = new Point(box.Width - 40, y);
                browse.Size = new Size(30, 23);
                browse.Text = "...";
                browse.Click += new EventHandler(ecf.BrowseForCheckFile);

                box.Controls.Add(cb);
                box.Controls.Add(path);
                box.Controls.Add(browse);
            }
        }

        private int selectedCheckFileIndex()
        {
            // MultiSelect is off, so at most one index is selected.
            return lvCheckFiles.SelectedIndices.Count > 0 ? lvCheckFiles.SelectedIndices[0] : -1;
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            // Empty fields keep the entry window's OK disabled until both are filled.
            CheckFileEntryWindow entry = new CheckFileEntryWindow(string.Empty, string.Empty);
            if (entry.ShowDialog(this) == DialogResult.OK)
            {
                AddCheckFile(entry.Description, entry.Path);
            }
        }

        private void btnEdit_Click(object sender, EventArgs e)
        {
            int index = selectedCheckFileIndex();
            if (index < 0)
            {
                MessageBox.Show(this, ExceptionResources.String_PleaseSelectACheckFileToEdit);
                return;
            }
            // OriginalPath is offered, so a [BIM] placeholder stays editable.
            CheckFileEntryWindow entry = new CheckFileEntryWindow(_checkFiles[index].Description, _checkFiles[index].OriginalPath);
            if (entry.ShowDialog(this) == DialogResult.OK)
            {
                EditCheckFile(index, entry.Description, entry.Path);
            }
        }

        private void btnRemove_Click(object sender, EventArgs e)
        {
            int index = selectedCheckFileIndex();
            if (index < 0)
            {
                MessageBox.Show(this, ExceptionResources.String_PleaseSelectACheckFileToRemove);
                return;
            }
            RemoveCheckFile(index);
        }

        private void btnMove_Click(object sender, EventArgs e)
        {
            int index = selectedCheckFileIndex();
            if (index < 0)
            {
                MessageBox.Show(this, ExceptionResources.String_PleaseSelectACheckFileToMove);
                return;
            }
            // Up and Down share this handler, and the sender decides the direction.
            MoveCheckFile(index, sender == btnUp ? -1 : 1);
        }

        private void btnOutputFolder_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog fbd = new FolderBrowserDialog();
            fbd.Description = CommonResources.String_SelectOutputFolder;
            // The browser starts at whatever the text box holds.
            fbd.SelectedPath = tbOutputFolder.Text;
            if (fbd.ShowDialog(this) == DialogResult.OK)
            {
                tbOutputFolder.Text = fbd.SelectedPath;
            }
        }

        private void btnPluginFolder_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog fbd = new FolderBrowserDialog();
            fbd.Description = ExceptionResources.String_PleaseSelectAnAlternatePluginFolder;
            fbd.SelectedPath = tbPluginFolder.Text;
            if (fbd.ShowDialog(this) == DialogResult.OK)
            {
                tbPluginFolder.Text = fbd.SelectedPath;
            }
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            // Validation comes before Save, so invalid input never reaches the ConfigFile. The
            // window stays open with the edits intact.
            string problem = ValidateInput();
            if (problem != null)
            {
                MessageBox.Show(this, problem, CommonResources.String_ModelReview, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            try
            {
                Save();
            }
            catch (UnauthorizedAccessException)
            {
                // The more specific catch must come before the general one; C# rejects the reverse
                // order.
                MessageBox.Show(this, ExceptionResources.String_UserNotAuthorizedToChangeFile, CommonResources.String_ModelReview, MessageBoxButtons.OK, MessageBoxIcon.Error);
                Logging.WriteLog(ExceptionResources.String_UserNotAuthorizedToChangeFile);
                return;
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, ExceptionResources.String_Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
                Logging.WriteLog(Logging.GetExceptionMessage(ex));
                return;
            }

            // The window closes with OK only after Save has returned without throwing.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// The event group boxes are left empty here; the constructor fills them through
        /// addEventRows after this runs. Double-clicking a list row routes to btnEdit_Click.
        /// NumericUpDown limits are set here, before the constructor clamps the loaded value.
        /// </summary>
        private void InitializeComponent()
        {
            this.gbCheckFiles = new GroupBox();
            this.lvCheckFiles = new ListView();
            this.colDescription = new ColumnHeader();
            this.colPath = new ColumnHeader();
            this.btnAdd = new Button();
            this.btnEdit = new Button();
            this.btnRemove = new Button();
            this.btnUp = new Button();
            this.btnDown = new Button();
            this.lblOutputFolder = new Label();
            this.tbOutputFolder = new TextBox();
            this.btnOutputFolder = new Button();
            this.lblPluginFolder = new Label();
            this.tbPluginFolder = new TextBox();
            this.btnPluginFolder = new Button();
            this.gbProjectEvents = new GroupBox();
            this.gbFamilyEvents = new GroupBox();
            this.lblMaxElements = new Label();
            this.nudMaxElements = new NumericUpDown();
            this.btnOk = new Button();
            this.btnCancel = new Button();
            ((System.ComponentModel.ISupportInitialize)(this.nudMaxElements)).BeginInit();
            this.gbCheckFiles.SuspendLayout();
            this.SuspendLayout();
            //
            // gbCheckFiles
            //
            this.gbCheckFiles.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.gbCheckFiles.Controls.Add(this.lvCheckFiles);
            this.gbCheckFiles.Controls.Add(this.btnAdd);
            this.gbCheckFiles.Controls.Add(this.btnEdit);
            this.gbCheckFiles.Controls.Add(this.btnRemove);
            this.gbCheckFiles.Controls.Add(this.btnUp);
            this.gbCheckFiles.Controls.Add(this.btnDown);
            this.gbCheckFiles.Location = new Point(12, 12);
            this.gbCheckFiles.Name = "gbCheckFiles";
            this.gbCheckFiles.Size = new Size(596, 170);
            this.gbCheckFiles.Text = "Predefined check files";
            //
            // lvCheckFiles
            //
            this.lvCheckFiles.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.lvCheckFiles.Columns.AddRange(new ColumnHeader[] { this.colDescription, this.colPath });
            this.lvCheckFiles.FullRowSelect = true;
            this.lvCheckFiles.HideSelection = false;
            this.lvCheckFiles.Location = new Point(10, 20);
            this.lvCheckFiles.MultiSelect = false;
            this.lvCheckFiles.Name = "lvCheckFiles";
            this.lvCheckFiles.Size = new Size(490, 140);
            this.lvCheckFiles.TabIndex = 0;
            this.lvCheckFiles.View = View.Details;
            this.lvCheckFiles.DoubleClick += new EventHandler(this.btnEdit_Click);
            this.colDescription.Width = 170;
            this.colPath.Width = 300;
            //
            // check file buttons
            //
            setupButton(this.btnAdd, "btnAdd", "Add...", 506, 20, new EventHandler(this.btnAdd_Click));
            setupButton(this.btnEdit, "btnEdit", "Edit...", 506, 48, new EventHandler(this.btnEdit_Click));
            setupButton(this.btnRemove, "btnRemove", "Remove", 506, 76, new EventHandler(this.btnRemove_Click));
            setupButton(this.btnUp, "btnUp", "Move Up", 506, 108, new EventHandler(this.btnMove_Click));
            setupButton(this.btnDown, "btnDown", "Move Down", 506, 136, new EventHandler(this.btnMove_Click));
            //
            // output folder
            //
            this.lblOutputFolder.Location = new Point(12, 195);
            this.lblOutputFolder.Name = "lblOutputFolder";
            this.lblOutputFolder.Size = new Size(110, 18);
            this.tbOutputFolder.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.tbOutputFolder.Location = new Point(125, 192);
            this.tbOutputFolder.Name = "tbOutputFolder";
            this.tbOutputFolder.Size = new Size(447, 20);
            this.btnOutputFolder.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnOutputFolder.Location = new Point(578, 190);
            this.btnOutputFolder.Name = "btnOutputFolder";
            this.btnOutputFolder.Size = new Size(30, 23);
            this.btnOutputFolder.Text = "...";
            this.btnOutputFolder.Click += new EventHandler(this.btnOutputFolder_Click);
            //
            // plug-in folder
            //
            this.lblPluginFolder.Location = new Point(12, 225);
            this.lblPluginFolder.Name = "lblPluginFolder";
            this.lblPluginFolder.Size = new Size(110, 18);
            this.lblPluginFolder.Text = "Plug-in folder:";
            this.tbPluginFolder.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.tbPluginFolder.Location = new Point(125, 222);
            this.tbPluginFolder.Name = "tbPluginFolder";
            this.tbPluginFolder.Size = new Size(447, 20);
            this.btnPluginFolder.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnPluginFolder.Location = new Point(578, 220);
            this.btnPluginFolder.Name = "btnPluginFolder";
            this.btnPluginFolder.Size = new Size(30, 23);
            this.btnPluginFolder.Text = "...";
            this.btnPluginFolder.Click += new EventHandler(this.btnPluginFolder_Click);
            //
            // gbProjectEvents / gbFamilyEvents (rows are added by addEventRows)
            //
            this.gbProjectEvents.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.gbProjectEvents.Location = new Point(12, 255);
            this.gbProjectEvents.Name = "gbProjectEvents";
            this.gbProjectEvents.Size = new Size(596, 108);
            this.gbFamilyEvents.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.gbFamilyEvents.Location = new Point(12, 370);
            this.gbFamilyEvents.Name = "gbFamilyEvents";
            this.gbFamilyEvents.Size = new Size(596, 80);
            //
            // max elements
            //
            this.lblMaxElements.Location = new Point(12, 465);
            this.lblMaxElements.Name = "lblMaxElements";
            this.lblMaxElements.Size = new Size(230, 18);
            this.lblMaxElements.Text = "Maximum number of elements to report:";
            this.nudMaxElements.Location = new Point(245, 462);
            this.nudMaxElements.Maximum = 1000000;
            this.nudMaxElements.Minimum = 1;
            this.nudMaxElements.Name = "nudMaxElements";
            this.nudMaxElements.Size = new Size(90, 20);
            //
            // btnOk / btnCancel
            //
            this.btnOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnOk.Location = new Point(452, 500);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new Size(75, 23);
            this.btnOk.Text = "OK";
            this.btnOk.Click += new EventHandler(this.btnOk_Click);
            this.btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(533, 500);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.Text = "Cancel";
            //
            // ProfileWindow
            //
            this.AcceptButton = this.btnOk;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(620, 535);
            this.Controls.Add(this.gbCheckFiles);
            this.Controls.Add(this.lblOutputFolder);
            this.Controls.Add(this.tbOutputFolder);
            this.Controls.Add(this.btnOutputFolder);
            this.Controls.Add(this.lblPluginFolder);
            this.Controls.Add(this.tbPluginFolder);
            this.Controls.Add(this.btnPluginFolder);
            this.Controls.Add(this.gbProjectEvents);
            this.Controls.Add(this.gbFamilyEvents);
            this.Controls.Add(this.lblMaxElements);
            this.Controls.Add(this.nudMaxElements);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ProfileWindow";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Profile";
            ((System.ComponentModel.ISupportInitialize)(this.nudMaxElements)).EndInit();
            this.gbCheckFiles.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Gives every list button the same size and a top-right anchor, so the buttons follow the
        /// right edge when the group widens.
        /// </summary>
        private static void setupButton(Button b, string name, string text, int x, int y, EventHandler click)
        {
            b.Name = name;
            b.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            b.Location = new Point(x, y);
            b.Size = new Size(80, 23);
            b.Text = text;
            b.Click += click;
        }

        /// <summary>
        /// Asks for a predefined check file's description and path.
        /// </summary>
        private class CheckFileEntryWindow : Form
        {
            /// <summary>
            /// Created at field initialisation so the constructor and the properties can use them
            /// at once.
            /// </summary>
            private TextBox tbDescription = new TextBox();
            private TextBox tbPath = new TextBox();
            private Button btnOk = new Button();

            public CheckFileEntryWindow(string description, string path)
            {
                Label lblDescription = new Label();
                lblDescription.Location = new Point(12, 15);
                lblDescription.Size = new Size(80, 18);
                lblDescription.Text = CommonResources.String_Description;
                tbDescription.Location = new Point(95, 12);
                tbDescription.Size = new Size(340, 20);
                tbDescription.Text = description;

                Label lblPath = new Label();
                lblPath.Location = new Point(12, 45);
                lblPath.Size = new Size(80, 18);
                lblPath.Text = CommonResources.String_FilePath;
                tbPath.Location = new Point(95, 42);
                tbPath.Size = new Size(304, 20);
                tbPath.Text = path;

                Button btnBrowse = new Button();
                btnBrowse.Location = new Point(405, 40);
                btnBrowse.Size = new Size(30, 23);
                btnBrowse.Text = "...";
                btnBrowse.Click += btnBrowse_Click;

                btnOk.Location = new Point(279, 78);
                btnOk.Size = new Size(75, 23);
                btnOk.Text = "OK";
                // OK closes the window with OK by itself; updateOk's enabled state is the only
                // check.
                btnOk.DialogResult = DialogResult.OK;
                Button btnCancel = new Button();
                btnCancel.Location = new Point(360, 78);
                btnCancel.Size = new Size(75, 23);
                btnCancel.Text = "Cancel";
                btnCancel.DialogResult = DialogResult.Cancel;

                tbDescription.TextChanged += (s, e) => updateOk();
                tbPath.TextChanged += (s, e) => updateOk();
                // The initial call sets OK's state for the starting values; the two handlers keep
                // it current afterwards.
                updateOk();

                this.Controls.AddRange(new Control[] { lblDescription, tbDescription, lblPath, tbPath, btnBrowse, btnOk, btnCancel });
                this.AcceptButton = btnOk;
                this.CancelButton = btnCancel;
                this.ClientSize = new Size(447, 113);
                this.FormBorderStyle = FormBorderStyle.FixedDialog;
                this.MaximizeBox = false;
                this.MinimizeBox = false;
                this.ShowInTaskbar = false;
                this.StartPosition = FormStartPosition.CenterParent;
                this.Text = CommonResources.String_CheckFilePath;
            }

            public string Description
            {
                // Both properties return trimmed text, so surrounding spaces are never stored.
                get { return tbDescription.Text.Trim(); }
            }

            public string Path
            {
                get { return tbPath.Text.Trim(); }
            }

            private void updateOk()
            {
                // OK is enabled only when both fields are non-blank after trimming.
                btnOk.Enabled = Description != string.Empty && Path != string.Empty;
            }

            private void btnBrowse_Click(object sender, EventArgs e)
            {
                OpenFileDialog ofd = new OpenFileDialog();
                ofd.Title = CommonResources.String_LoadCheckFile;
                ofd.Filter = CommonResources.String_ModelReveiwCheckFiles + CommonResources.Filter_ModelReviewCheckFiles;
                // The dialog starts at the path with [BIM] expanded. A chosen file replaces the
                // text with a full path, so the placeholder is lost unless typed again.
                ofd.FileName = tbPath.Text.Replace("[BIM]", SessionManager.GetInstance().DLLPath);
                if (ofd.ShowDialog(this) == DialogResult.OK)
                {
                    tbPath.Text = ofd.FileName;
                }
            }
        }
    }
}
