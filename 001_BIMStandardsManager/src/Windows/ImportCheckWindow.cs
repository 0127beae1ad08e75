/*
 * Lists every check of a separately loaded session as a tickable row whose Tag holds the Check
 * object itself, and hands the ticked Check objects back to the caller. The caller reads
 * SelectedChecks after ShowDialog returns. OK goes through Accept, and the window closes with OK
 * only when at least one row is ticked. Cancel closes through its button's DialogResult and never
 * calls Accept, so SelectedChecks stays null.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using BIMStandardsManager.Resources;

namespace BIMStandardsManager.Windows
{
    /// <summary>
    /// Lists the checks of another check file (read into its own session manager) with check
    /// boxes; OK returns the ticked ones in SelectedChecks.
    /// </summary>
    public class ImportCheckWindow : Form
    {
        private SessionManager _importSession;
        private List<Check> _selectedChecks = null;

        private Label label1;
        private ListView lvChecks;
        private ColumnHeader colName;
        private ColumnHeader colType;
        private ColumnHeader colCategory;
        private CheckBox cbSelectAll;
        private Button btnOk;
        private Button btnCancel;

        public ImportCheckWindow(SessionManager importSession)
        {
            InitializeComponent();

            this.Icon = CommonResources.RVT_MR_launch;
            colName.Text = CommonResources.String_Name;
            colType.Text = CommonResources.String_Type;
            colCategory.Text = CommonResources.String_Category;

            _importSession = importSession;
            // With no checks the list stays empty, and OK can only show the no-checks message.
            if (_importSession.AllChecks != null)
            {
                foreach (Check chk in _importSession.AllChecks)
                {
                    // Sub-items follow the column order Name, Type, Category, so DisplayName
                    // appears under the Type header.
                    ListViewItem item = new ListViewItem(new string[] { chk.Name, chk.DisplayName, chk.Category });
                    // Keeping the Check in Tag lets SetChecked find it and Accept return it
                    // without looking it up again.
                    item.Tag = chk;
                    lvChecks.Items.Add(item);
                }
            }
        }

        /// <summary>
        /// The checks ticked when OK was pressed; null until then.
        /// </summary>
        public List<Check> SelectedChecks
        {
            get { return _selectedChecks; }
        }

        /// <summary>
        /// Ticks or unticks the given check in the list.
        /// </summary>
        internal void SetChecked(Check chk, bool isChecked)
        {
            foreach (ListViewItem item in lvChecks.Items)
            {
                // Tag is typed object, so this compares references. Every item holding that same
                // Check is set.
                if (item.Tag == chk)
                {
                    item.Checked = isChecked;
                }
            }
        }

        /// <summary>
        /// Collects the ticked checks into SelectedChecks. False (and SelectedChecks left null)
        /// when none is ticked.
        /// </summary>
        internal bool Accept()
        {
            List<Check> chosen = new List<Check>();
            foreach (ListViewItem item in lvChecks.Items)
            {
                if (item.Checked)
                {
                    chosen.Add((Check)item.Tag);
                }
            }

            if (chosen.Count == 0)
            {
                return false;
            }

            // SelectedChecks is assigned only on success, so a failed call leaves any earlier
            // result unchanged.
            _selectedChecks = chosen;
            return true;
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            if (!Accept())
            {
                MessageBox.Show(this, ExceptionResources.String_NoChecksSelected, CommonResources.String_ModelReview, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }

            // Setting DialogResult before Close makes ShowDialog return OK.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void cbSelectAll_CheckedChanged(object sender, EventArgs e)
        {
            foreach (ListViewItem item in lvChecks.Items)
            {
                // Unticking Select all also unticks rows that were ticked by hand.
                item.Checked = cbSelectAll.Checked;
            }
        }

        private void InitializeComponent()
        {
            this.label1 = new Label();
            this.lvChecks = new ListView();
            this.colName = new ColumnHeader();
            this.colType = new ColumnHeader();
            this.colCategory = new ColumnHeader();
            this.cbSelectAll = new CheckBox();
            this.btnOk = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();
            //
            // label1
            //
            this.label1.AutoSize = true;
            this.label1.Location = new Point(12, 9);
            this.label1.Name = "label1";
            this.label1.Text = "Select the checks to import:";
            //
            // lvChecks
            //
            this.lvChecks.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.lvChecks.CheckBoxes = true;
            this.lvChecks.Columns.AddRange(new ColumnHeader[] { this.colName, this.colType, this.colCategory });
            this.lvChecks.FullRowSelect = true;
            this.lvChecks.HideSelection = false;
            this.lvChecks.Location = new Point(12, 30);
            this.lvChecks.Name = "lvChecks";
            this.lvChecks.Size = new Size(510, 290);
            this.lvChecks.TabIndex = 0;
            this.lvChecks.View = View.Details;
            this.colName.Width = 200;
            this.colType.Width = 170;
            this.colCategory.Width = 110;
            //
            // cbSelectAll
            //
            this.cbSelectAll.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.cbSelectAll.AutoSize = true;
            this.cbSelectAll.Location = new Point(12, 334);
            this.cbSelectAll.Name = "cbSelectAll";
            this.cbSelectAll.TabIndex = 1;
            this.cbSelectAll.Text = CommonResources.String_SelectAll;
            this.cbSelectAll.UseVisualStyleBackColor = true;
            this.cbSelectAll.CheckedChanged += new EventHandler(this.cbSelectAll_CheckedChanged);
            //
            // btnOk
            //
            this.btnOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnOk.Location = new Point(366, 330);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new Size(75, 23);
            this.btnOk.TabIndex = 2;
            this.btnOk.Text = "OK";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new EventHandler(this.btnOk_Click);
            //
            // btnCancel
            //
            this.btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(447, 330);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            //
            // ImportCheckWindow
            //
            this.AcceptButton = this.btnOk;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(534, 365);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.lvChecks);
            this.Controls.Add(this.cbSelectAll);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnCancel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new Size(400, 250);
            this.Name = "ImportCheckWindow";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Import Checks";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
