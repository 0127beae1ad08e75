/*
 * Shows a dialog where the user picks a check file and the models to run it on, then loads that
 * file into the session when OK is pressed. The constructor builds the controls, fills the list
 * from the session's configured check files and syncs the folder controls. The browse buttons and
 * SetRunOption change the choices. OK runs Accept, which validates the file, the run option and
 * the folder, clears the session's checks and reads the new file, and only then stores Option and
 * SelectedFolder and closes. Cancel closes without validation and leaves both properties as they
 * were.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using BIMStandardsManager.Resources;

namespace BIMStandardsManager.Windows
{
    /// <summary>
    /// The options dialog the check command shows first: which check file to run (one of the
    /// configured standards files, or a .bcf browsed for) and which models to run it on. OK loads the
    /// check file into the session; a file that cannot be read keeps the dialog open.
    /// </summary>
    public class StandardsForm : System.Windows.Forms.Form
    {
        /// <summary>
        /// Where the check runs. Accept picks FOLDER over CURRENTPLUSLINKS over CURRENT, according
        /// to which radio button is checked.
        /// </summary>
        public enum RunOption
        {
            CURRENT,
            CURRENTPLUSLINKS,
            FOLDER
        }

        /// <summary>
        /// One entry of the check file list: the text shown and the file loaded.
        /// </summary>
        private class CheckFileItem
        {
            public string Text;
            public string Path;
            /// <summary>
            /// The combo box shows items through ToString, so only Text is visible. Path stays
            /// hidden and is read back by SelectedCheckFile.
            /// </summary>
            public override string ToString() { return Text; }
        }

        private GroupBox gbCheckFile;
        private ComboBox cbCheckFiles;
        private Button btnBrowseFile;
        private Label lblCheckFilePath;
        private GroupBox gbRunOn;
        private RadioButton rbCurrent;
        private RadioButton rbCurrentPlusLinks;
        private RadioButton rbFolder;
        private TextBox tbFolder;
        private Button btnBrowseFolder;
        private Button btnOK;
        private Button btnCancel;

        /// <summary>
        /// Both fields change only in a successful Accept. After Cancel the caller sees CURRENT and
        /// an empty folder, or the last accepted values.
        /// </summary>
        private RunOption _option = RunOption.CURRENT;
        private string _selectedFolder = string.Empty;

        public RunOption Option
        {
            get { return _option; }
        }

        public string SelectedFolder
        {
            get { return _selectedFolder; }
        }

        /// <summary>
        /// Full path of the check file chosen in the list, empty when none is chosen.
        /// </summary>
        internal string SelectedCheckFile
        {
            get
            {
                CheckFileItem item = cbCheckFiles.SelectedItem as CheckFileItem;
                // The placeholder at index 0 has an empty Path, so choosing it also yields empty
                // and Accept rejects it.
                return item == null ? string.Empty : item.Path;
            }
        }

        public StandardsForm()
        {
            // updateFolderControls is needed here because rbCurrent is checked before its
            // CheckedChanged handler is attached. Without this call, the folder box and its button
            // would start enabled.
            InitializeComponent();
            fillCheckFiles();
            updateFolderControls();
        }

        private void fillCheckFiles()
        {
            cbCheckFiles.Items.Clear();
            cbCheckFiles.Items.Add(new CheckFileItem { Text = CommonResources.String_SelectOne, Path = string.Empty });
            CheckFile[] files = SessionManager.GetInstance().GetCheckFiles();
            if (files != null)
            {
                foreach (CheckFile file in files)
                {
                    cbCheckFiles.Items.Add(new CheckFileItem { Text = file.Description, Path = file.FullPath });
                }
            }
            // Selects the first configured file when there is one: 3 files give 4 items and index
            // 1. With none, the placeholder stays selected. Setting the index raises
            // SelectedIndexChanged, which fills the path label.
            cbCheckFiles.SelectedIndex = cbCheckFiles.Items.Count > 1 ? 1 : 0;
        }

        /// <summary>
        /// Adds a browsed check file to the list (once) and selects it.
        /// </summary>
        internal void SelectCheckFile(string path)
        {
            foreach (CheckFileItem item in cbCheckFiles.Items)
            {
                // Matching ignores case, so a path browsed with different casing reuses its entry
                // instead of adding a duplicate.
                if (string.Equals(item.Path, path, StringComparison.OrdinalIgnoreCase))
                {
                    cbCheckFiles.SelectedItem = item;
                    return;
                }
            }
            CheckFileItem newItem = new CheckFileItem { Text = Path.GetFileName(path), Path = path };
            cbCheckFiles.Items.Add(newItem);
            cbCheckFiles.SelectedItem = newItem;
        }

        internal void SetRunOption(RunOption option, string folder)
        {
            // Each assignment that changes a button's state raises CheckedChanged, so the folder
            // controls follow. A null folder clears the box.
            rbCurrent.Checked = option == RunOption.CURRENT;
            rbCurrentPlusLinks.Checked = option == RunOption.CURRENTPLUSLINKS;
            rbFolder.Checked = option == RunOption.FOLDER;
            tbFolder.Text = folder ?? string.Empty;
        }

        /// <summary>
        /// Checks the choices and loads the check file into the session. Returns false, after
        /// telling the user why, when the dialog must stay open.
        /// </summary>
        internal bool Accept()
        {
            string checkFile = SelectedCheckFile;
            if (checkFile == string.Empty)
            {
                MessageBox.Show(this, ExceptionResources.String_SelectExistingCheckFile, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            if (!File.Exists(checkFile))
            {
                MessageBox.Show(this, ExceptionResources.String_CheckFileDoesNotExist + Environment.NewLine + checkFile, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            RunOption option = rbFolder.Checked ? RunOption.FOLDER : rbCurrentPlusLinks.Checked ? RunOption.CURRENTPLUSLINKS : RunOption.CURRENT;
            string folder = tbFolder.Text.Trim();
            // The folder is validated only for FOLDER. The text is trimmed first, so a box holding
            // only spaces counts as empty.
            if (option == RunOption.FOLDER && (folder == string.Empty || !Directory.Exists(folder)))
            {
                MessageBox.Show(this, ExceptionResources.String_FolderDoesNotExist, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            try
            {
                SessionManager mgr = SessionManager.GetInstance();
                // Checks are cleared before the new file is read. A read that throws shows its
                // message and keeps the dialog open.
                mgr.ClearChecks();
                mgr.ReadChecks(checkFile);
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            _option = option;
            _selectedFolder = option == RunOption.FOLDER ? folder : string.Empty;
            return true;
        }

        private void updateFolderControls()
        {
            tbFolder.Enabled = rbFolder.Checked;
            btnBrowseFolder.Enabled = rbFolder.Checked;
        }

        private void cbCheckFiles_SelectedIndexChanged(object sender, EventArgs e)
        {
            lblCheckFilePath.Text = SelectedCheckFile;
        }

        private void btnBrowseFile_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog ofd = new OpenFileDialog())
            {
                ofd.Filter = CommonResources.String_ModelReveiwCheckFiles + CommonResources.Filter_ModelReviewCheckFiles;
                ofd.CheckFileExists = true;
                // The file dialog opens in the current file's folder when that folder still
                // exists.
                if (SelectedCheckFile != string.Empty && Directory.Exists(Path.GetDirectoryName(SelectedCheckFile)))
                    ofd.InitialDirectory = Path.GetDirectoryName(SelectedCheckFile);
                if (ofd.ShowDialog(this) == DialogResult.OK)
                    SelectCheckFile(ofd.FileName);
            }
        }

        private void btnBrowseFolder_Click(object sender, EventArgs e)
        {
            using (FolderBrowserDialog fbd = new FolderBrowserDialog())
            {
                if (Directory.Exists(tbFolder.Text))
                    fbd.SelectedPath = tbFolder.Text;
                if (fbd.ShowDialog(this) == DialogResult.OK)
                    tbFolder.Text = fbd.SelectedPath;
            }
        }

        private void runOption_CheckedChanged(object sender, EventArgs e)
        {
            updateFolderControls();
        }

        /// <summary>
        /// OK has no DialogResult of its own, so the dialog closes only when Accept returns true.
        /// Cancel closes through its DialogResult without calling Accept.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            if (Accept())
            {
                DialogResult = DialogResult.OK;
                Close();
            }
        }

        /// <summary>
        /// The group caption drops trailing spaces and colons from its resource string. Cancel is
        /// the CancelButton, so Esc also closes without validation.
        /// </summary>
        private void InitializeComponent()
        {
            gbCheckFile = new GroupBox();
            cbCheckFiles = new ComboBox();
            btnBrowseFile = new Button();
            lblCheckFilePath = new Label();
            gbRunOn = new GroupBox();
            rbCurrent = new RadioButton();
            rbCurrentPlusLinks = new RadioButton();
            rbFolder = new RadioButton();
            tbFolder = new TextBox();
            btnBrowseFolder = new Button();
            btnOK = new Button();
            btnCancel = new Button();
            gbCheckFile.SuspendLayout();
            gbRunOn.SuspendLayout();
            SuspendLayout();

            // check file
            gbCheckFile.Text = CommonResources.String_CheckFileColon.TrimEnd(' ', ':');
            gbCheckFile.Location = new Point(12, 12);
            gbCheckFile.Size = new Size(460, 82);
            gbCheckFile.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;

            cbCheckFiles.DropDownStyle = ComboBoxStyle.DropDownList;
            cbCheckFiles.Location = new Point(12, 22);
            cbCheckFiles.Size = new Size(400, 21);
            cbCheckFiles.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            cbCheckFiles.SelectedIndexChanged += new EventHandler(cbCheckFiles_SelectedIndexChanged);

            btnBrowseFile.Text = "...";
            btnBrowseFile.Location = new Point(418, 21);
            btnBrowseFile.Size = new Size(30, 23);
            btnBrowseFile.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnBrowseFile.Click += new EventHandler(btnBrowseFile_Click);

            lblCheckFilePath.Location = new Point(12, 52);
            lblCheckFilePath.Size = new Size(436, 18);
            lblCheckFilePath.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            lblCheckFilePath.AutoEllipsis = true;
            lblCheckFilePath.ForeColor = SystemColors.GrayText;

            gbCheckFile.Controls.Add(cbCheckFiles);
            gbCheckFile.Controls.Add(btnBrowseFile);
            gbCheckFile.Controls.Add(lblCheckFilePath);

            // models to run on
            gbRunOn.Text = CommonResources.String_Model;
            gbRunOn.Location = new Point(12, 102);
            gbRunOn.Size = new Size(460, 126);
            gbRunOn.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;

            rbCurrent.Text = CommonResources.String_CurrentModel;
            rbCurrent.Location = new Point(12, 22);
            rbCurrent.Size = new Size(436, 20);
            rbCurrent.Checked = true;
            rbCurrent.CheckedChanged += new EventHandler(runOption_CheckedChanged);

            rbCurrentPlusLinks.Text = "Current model and its open linked models";
            rbCurrentPlusLinks.Location = new Point(12, 46);
            rbCurrentPlusLinks.Size = new Size(436, 20);
            rbCurrentPlusLinks.CheckedChanged += new EventHandler(runOption_CheckedChanged);

            rbFolder.Text = "All models (.rvt, .rfa) in a folder and its subfolders";
            rbFolder.Location = new Point(12, 70);
            rbFolder.Size = new Size(436, 20);
            rbFolder.CheckedChanged += new EventHandler(runOption_CheckedChanged);

            tbFolder.Location = new Point(30, 94);
            tbFolder.Size = new Size(382, 20);
            tbFolder.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;

            btnBrowseFolder.Text = "...";
            btnBrowseFolder.Location = new Point(418, 93);
            btnBrowseFolder.Size = new Size(30, 23);
            btnBrowseFolder.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnBrowseFolder.Click += new EventHandler(btnBrowseFolder_Click);

            gbRunOn.Controls.Add(rbCurrent);
            gbRunOn.Controls.Add(rbCurrentPlusLinks);
            gbRunOn.Controls.Add(rbFolder);
            gbRunOn.Controls.Add(tbFolder);
            gbRunOn.Controls.Add(btnBrowseFolder);

            // buttons
            btnOK.Text = "OK";
            btnOK.Location = new Point(316, 240);
            btnOK.Size = new Size(75, 25);
            btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnOK.Click += new EventHandler(btnOK_Click);

            btnCancel.Text = "Cancel";
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new Point(397, 240);
            btnCancel.Size = new Size(75, 25);
            btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;

            AcceptButton = btnOK;
            CancelButton = btnCancel;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            Text = CommonResources.String_AutodeskRevitModelReviewCheckingStandards;
            ClientSize = new Size(484, 277);
            Controls.Add(gbCheckFile);
            Controls.Add(gbRunOn);
            Controls.Add(btnOK);
            Controls.Add(btnCancel);
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            gbCheckFile.ResumeLayout(false);
            gbRunOn.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
