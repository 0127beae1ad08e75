/*
 * A WinForms user control that edits an ElementParameterVersusHost check. InitializeUI copies the
 * check's parameter names, instance/type options, comparison mode, correspondence table and
 * correction type into the controls. ValidateDetails tests that input, and PublishDetails writes
 * it back into the same check object. InitializeUI must run first because it sets the check that
 * PublishDetails writes to. The table, regex box and Remove button are usable only in table mode;
 * updateTableEnabled keeps them in step from InitializeUI and from the comparison radio buttons.
 */
using BIMStandardsManager.Checks;
using BIMStandardsManager.Resources;

using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace BIMStandardsManager.Windows.CheckDetailControls
{
    public partial class ElementVsHostDetails : UserControl, ICheckDetails
    {
        /// <summary>
        /// Set only by InitializeUI and null until then, so PublishDetails must not run before it.
        /// </summary>
        private ElementParameterVersusHost _check;

        public ElementVsHostDetails()
        {
            InitializeComponent();
        }

        #region ICheckDetails

        void ICheckDetails.InitializeUI(Check check)
        {
            // The `as` cast gives null for any other Check type, and the next test turns that into
            // an exception instead of a later null dereference.
            _check = check as ElementParameterVersusHost;
            if (_check == null)
            {
                throw new Exception(ExceptionResources.String_WrongCheckType);
            }

            tbElementParam.Text = _check.ElementParamName;
            // Both buttons are set from comparisons, so an option matching neither value leaves
            // both unchecked; PublishDetails then saves Instance.
            rbElementInstance.Checked = _check.ElementOption == ElementParameterVersusHost.AttachedToEnum.Instance;
            rbElementType.Checked = _check.ElementOption == ElementParameterVersusHost.AttachedToEnum.Type;

            tbHostParam.Text = _check.HostParamName;
            rbHostInstance.Checked = _check.HostOption == ElementParameterVersusHost.AttachedToEnum.Instance;
            rbHostType.Checked = _check.HostOption == ElementParameterVersusHost.AttachedToEnum.Type;

            // As with the pairs above, a comparison type matching neither value leaves both
            // unchecked, and PublishDetails then saves MatchValue.
            rbMatchValue.Checked = _check.ComparisonType == ElementParameterVersusHost.ComparisonTypeEnum.MatchValue;
            rbMatchTable.Checked = _check.ComparisonType == ElementParameterVersusHost.ComparisonTypeEnum.MatchTable;
            cbRegex.Checked = _check.CorrespondenceRegex;

            // One row per host value; the element cell holds the comma-separated element values.
            dgvTable.Rows.Clear();
            // A null table leaves the grid empty, while PublishDetails always writes back a
            // non-null dictionary, which may be empty.
            if (_check.CorrespondenceTable != null)
            {
                foreach (KeyValuePair<string, string> pair in _check.CorrespondenceTable)
                {
                    dgvTable.Rows.Add(pair.Key, pair.Value);
                }
            }

            // Unlike the radio pairs above, an unrecognised correction type throws instead of
            // leaving every button unchecked.
            switch (_check.CorrectionType)
            {
                case ElementParameterVersusHost.CorrectionTypeEnum.NoCorrection:
                    rbNoCorrection.Checked = true;
                    break;
                case ElementParameterVersusHost.CorrectionTypeEnum.UpdateParameter:
                    rbUpdateParameter.Checked = true;
                    break;
                case ElementParameterVersusHost.CorrectionTypeEnum.SwitchType:
                    rbSwitchType.Checked = true;
                    break;
                default:
                    throw new Exception(ExceptionResources.String_CorrectionTypeNotRecognized);
            }

            // Called directly because CheckedChanged fires only on a change; if the designer
            // default MatchValue is kept, no event would update the enabled state.
            updateTableEnabled();
        }

        bool ICheckDetails.ValidateDetails()
        {
            // Whitespace-only names are rejected here, and PublishDetails stores the trimmed text.
            if (tbElementParam.Text.Trim() == string.Empty)
            {
                tbElementParam.Focus();
                return false;
            }

            if (tbHostParam.Text.Trim() == string.Empty)
            {
                tbHostParam.Focus();
                return false;
            }

            if (rbMatchTable.Checked)
            {
                // Commits the cell being typed so its text is in Value before the rows are read.
                dgvTable.EndEdit();

                // The check builds its lookup from the table on each run: plain host values are
                // upper-cased, so they must differ in more than case, and regex cells must compile.
                Dictionary<string, int> seen = new Dictionary<string, int>(
                    cbRegex.Checked ? StringComparer.Ordinal : StringComparer.OrdinalIgnoreCase);
                // With regex on, keys compare ordinally, so "A" and "a" are different patterns;
                // otherwise "Wall" followed by "WALL" fails on the second row.
                foreach (DataGridViewRow row in dgvTable.Rows)
                {
                    // Skips the grid's placeholder row for new entries.
                    if (row.IsNewRow)
                    {
                        continue;
                    }

                    string host = cellText(row, colHost);
                    string elem = cellText(row, colElement);
                    // Rows with both cells empty are ignored, the same as in PublishDetails.
                    if (host == string.Empty && elem == string.Empty)
                    {
                        continue;
                    }

                    // A row with element text but no host value, or with a repeated host value, is
                    // reported on its host cell with the generic message.
                    if (host == string.Empty || seen.ContainsKey(host))
                    {
                        showTableProblem(row, colHost, null);
                        return false;
                    }
                    seen.Add(host, row.Index);

                    if (cbRegex.Checked)
                    {
                        try
                        {
                            // This only tests that the anchored pattern parses, and the Regex
                            // object is discarded; a pattern such as "(" throws ArgumentException.
                            new Regex("^" + host + "$");
                        }
                        catch (ArgumentException ex)
                        {
                            showTableProblem(row, colHost, ex);
                            return false;
                        }

                        try
                        {
                            // Each comma-separated piece is trimmed and compiled on its own, so
                            // "A.*, B" gives "^A.*$" and "^B$". An empty cell yields one empty
                            // piece, which compiles as "^$".
                            foreach (string s in elem.Split(new char[] { ',' }))
                            {
                                new Regex("^" + s.Trim() + "$");
                            }
                        }
                        catch (ArgumentException ex)
                        {
                            showTableProblem(row, colElement, ex);
                            return false;
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Writes the controls back without re-checking them; the table is collected and saved even
        /// in value mode.
        /// </summary>
        void ICheckDetails.PublishDetails()
        {
            // Commits a pending cell edit so the last typed value is included.
            dgvTable.EndEdit();

            _check.ElementParamName = tbElementParam.Text.Trim();
            // Type is stored only when its button is checked; any other state stores Instance.
            _check.ElementOption = rbElementType.Checked ?
                ElementParameterVersusHost.AttachedToEnum.Type : ElementParameterVersusHost.AttachedToEnum.Instance;

            _check.HostParamName = tbHostParam.Text.Trim();
            _check.HostOption = rbHostType.Checked ?
                ElementParameterVersusHost.AttachedToEnum.Type : ElementParameterVersusHost.AttachedToEnum.Instance;

            _check.ComparisonType = rbMatchTable.Checked ?
                ElementParameterVersusHost.ComparisonTypeEnum.MatchTable : ElementParameterVersusHost.ComparisonTypeEnum.MatchValue;
            _check.CorrespondenceRegex = cbRegex.Checked;

            // Blank rows are dropped; a repeated host value keeps its first row.
            Dictionary<string, string> table = new Dictionary<string, string>();
            foreach (DataGridViewRow row in dgvTable.Rows)
            {
                if (row.IsNewRow)
                {
                    continue;
                }

                string host = cellText(row, colHost);
                string elem = cellText(row, colElement);
                if (host == string.Empty && elem == string.Empty)
                {
                    continue;
                }

                // The dictionary uses the default case-sensitive comparer. If validation did not
                // run, a row with only element text is stored under the key "".
                if (!table.ContainsKey(host))
                {
                    table.Add(host, elem);
                }
            }
            _check.CorrespondenceTable = table;

            // The buttons share one group box, so at most one is checked; if none is,
            // CorrectionType keeps its previous value.
            if (rbNoCorrection.Checked) _check.CorrectionType = ElementParameterVersusHost.CorrectionTypeEnum.NoCorrection;
            if (rbUpdateParameter.Checked) _check.CorrectionType = ElementParameterVersusHost.CorrectionTypeEnum.UpdateParameter;
            if (rbSwitchType.Checked) _check.CorrectionType = ElementParameterVersusHost.CorrectionTypeEnum.SwitchType;
        }

        #endregion

        /// <summary>
        /// A cell that was never edited has a null Value and reads as empty. The text is not
        /// trimmed, so a host cell holding " " counts as filled.
        /// </summary>
        private static string cellText(DataGridViewRow row, DataGridViewColumn col)
        {
            object val = row.Cells[col.Index].Value;
            return (val == null) ? string.Empty : val.ToString();
        }

        /// <summary>
        /// With a null exception the generic value-list message is shown; otherwise the regex error
        /// heading is followed by the parser's message. Focus then moves to the offending cell.
        /// </summary>
        private void showTableProblem(DataGridViewRow row, DataGridViewColumn col, Exception ex)
        {
            string msg = ExceptionResources.String_InputProblemInTheValueList;
            if (ex != null)
            {
                msg = ExceptionResources.String_RegularExpressionError + Environment.NewLine + ex.Message;
            }
            MessageBox.Show(this.ParentForm, msg);

            dgvTable.Focus();
            dgvTable.CurrentCell = row.Cells[col.Index];
        }

        /// <summary>
        /// Wired to both comparison buttons, so it runs for the button losing the check as well as
        /// the one gaining it.
        /// </summary>
        private void rbComparison_CheckedChanged(object sender, EventArgs e)
        {
            updateTableEnabled();
        }

        /// <summary>
        /// The table is only used when values are compared through it.
        /// </summary>
        private void updateTableEnabled()
        {
            dgvTable.Enabled = rbMatchTable.Checked;
            cbRegex.Enabled = rbMatchTable.Checked;
            btnRemove.Enabled = rbMatchTable.Checked;
        }

        private void btnRemove_Click(object sender, EventArgs e)
        {
            // The placeholder new row is excluded because DataGridView does not allow it to be
            // removed.
            if (dgvTable.CurrentRow != null && !dgvTable.CurrentRow.IsNewRow)
            {
                dgvTable.Rows.Remove(dgvTable.CurrentRow);
            }
        }

        #region Component Designer generated code

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Instance, MatchValue and NoCorrection start checked, and InitializeUI overwrites these
        /// defaults. The host column fills 40 of every 100 width units of the table and the element
        /// column fills 60.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblTitle = new System.Windows.Forms.Label();
            this.gbElement = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this.tbElementParam = new System.Windows.Forms.TextBox();
            this.rbElementInstance = new System.Windows.Forms.RadioButton();
            this.rbElementType = new System.Windows.Forms.RadioButton();
            this.gbHost = new System.Windows.Forms.GroupBox();
            this.label2 = new System.Windows.Forms.Label();
            this.tbHostParam = new System.Windows.Forms.TextBox();
            this.rbHostInstance = new System.Windows.Forms.RadioButton();
            this.rbHostType = new System.Windows.Forms.RadioButton();
            this.gbComparison = new System.Windows.Forms.GroupBox();
            this.rbMatchValue = new System.Windows.Forms.RadioButton();
            this.rbMatchTable = new System.Windows.Forms.RadioButton();
            this.cbRegex = new System.Windows.Forms.CheckBox();
            this.dgvTable = new System.Windows.Forms.DataGridView();
            this.colHost = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colElement = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.btnRemove = new System.Windows.Forms.Button();
            this.gbCorrection = new System.Windows.Forms.GroupBox();
            this.rbNoCorrection = new System.Windows.Forms.RadioButton();
            this.rbUpdateParameter = new System.Windows.Forms.RadioButton();
            this.rbSwitchType = new System.Windows.Forms.RadioButton();
            this.gbElement.SuspendLayout();
            this.gbHost.SuspendLayout();
            this.gbComparison.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvTable)).BeginInit();
            this.gbCorrection.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.lblTitle.Location = new System.Drawing.Point(6, 6);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Text = CommonResources.String_ElementVsHostTitle;
            // 
            // gbElement
            // 
            this.gbElement.Controls.Add(this.label1);
            this.gbElement.Controls.Add(this.tbElementParam);
            this.gbElement.Controls.Add(this.rbElementInstance);
            this.gbElement.Controls.Add(this.rbElementType);
            this.gbElement.Location = new System.Drawing.Point(6, 28);
            this.gbElement.Name = "gbElement";
            this.gbElement.Size = new System.Drawing.Size(250, 95);
            this.gbElement.TabIndex = 0;
            this.gbElement.TabStop = false;
            this.gbElement.Text = CommonResources.String_Element;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(8, 20);
            this.label1.Name = "label1";
            this.label1.Text = CommonResources.String_ParameterName;
            // 
            // tbElementParam
            // 
            this.tbElementParam.Location = new System.Drawing.Point(10, 38);
            this.tbElementParam.Name = "tbElementParam";
            this.tbElementParam.Size = new System.Drawing.Size(228, 20);
            this.tbElementParam.TabIndex = 0;
            // 
            // rbElementInstance
            // 
            this.rbElementInstance.AutoSize = true;
            this.rbElementInstance.Checked = true;
            this.rbElementInstance.Location = new System.Drawing.Point(10, 66);
            this.rbElementInstance.Name = "rbElementInstance";
            this.rbElementInstance.TabIndex = 1;
            this.rbElementInstance.TabStop = true;
            this.rbElementInstance.Text = CommonResources.String_Instance;
            this.rbElementInstance.UseVisualStyleBackColor = true;
            // 
            // rbElementType
            // 
            this.rbElementType.AutoSize = true;
            this.rbElementType.Location = new System.Drawing.Point(120, 66);
            this.rbElementType.Name = "rbElementType";
            this.rbElementType.TabIndex = 2;
            this.rbElementType.Text = CommonResources.String_Type;
            this.rbElementType.UseVisualStyleBackColor = true;
            // 
            // gbHost
            // 
            this.gbHost.Controls.Add(this.label2);
            this.gbHost.Controls.Add(this.tbHostParam);
            this.gbHost.Controls.Add(this.rbHostInstance);
            this.gbHost.Controls.Add(this.rbHostType);
            this.gbHost.Location = new System.Drawing.Point(264, 28);
            this.gbHost.Name = "gbHost";
            this.gbHost.Size = new System.Drawing.Size(250, 95);
            this.gbHost.TabIndex = 1;
            this.gbHost.TabStop = false;
            this.gbHost.Text = CheckResources.String_Host;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(8, 20);
            this.label2.Name = "label2";
            this.label2.Text = CommonResources.String_ParameterName;
            // 
            // tbHostParam
            // 
            this.tbHostParam.Location = new System.Drawing.Point(10, 38);
            this.tbHostParam.Name = "tbHostParam";
            this.tbHostParam.Size = new System.Drawing.Size(228, 20);
            this.tbHostParam.TabIndex = 0;
            // 
            // rbHostInstance
            // 
            this.rbHostInstance.AutoSize = true;
            this.rbHostInstance.Checked = true;
            this.rbHostInstance.Location = new System.Drawing.Point(10, 66);
            this.rbHostInstance.Name = "rbHostInstance";
            this.rbHostInstance.TabIndex = 1;
            this.rbHostInstance.TabStop = true;
            this.rbHostInstance.Text = CommonResources.String_Instance;
            this.rbHostInstance.UseVisualStyleBackColor = true;
            // 
            // rbHostType
            // 
            this.rbHostType.AutoSize = true;
            this.rbHostType.Location = new System.Drawing.Point(120, 66);
            this.rbHostType.Name = "rbHostType";
            this.rbHostType.TabIndex = 2;
            this.rbHostType.Text = CommonResources.String_Type;
            this.rbHostType.UseVisualStyleBackColor = true;
            // 
            // gbComparison
            // 
            this.gbComparison.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gbComparison.Controls.Add(this.rbMatchValue);
            this.gbComparison.Controls.Add(this.rbMatchTable);
            this.gbComparison.Controls.Add(this.cbRegex);
            this.gbComparison.Controls.Add(this.dgvTable);
            this.gbComparison.Controls.Add(this.btnRemove);
            this.gbComparison.Location = new System.Drawing.Point(6, 129);
            this.gbComparison.Name = "gbComparison";
            this.gbComparison.Size = new System.Drawing.Size(508, 209);
            this.gbComparison.TabIndex = 2;
            this.gbComparison.TabStop = false;
            this.gbComparison.Text = "Comparison";
            // 
            // rbMatchValue
            // 
            this.rbMatchValue.AutoSize = true;
            this.rbMatchValue.Checked = true;
            this.rbMatchValue.Location = new System.Drawing.Point(10, 19);
            this.rbMatchValue.Name = "rbMatchValue";
            this.rbMatchValue.TabIndex = 0;
            this.rbMatchValue.TabStop = true;
            this.rbMatchValue.Text = "Element value must equal host value";
            this.rbMatchValue.UseVisualStyleBackColor = true;
            this.rbMatchValue.CheckedChanged += new System.EventHandler(this.rbComparison_CheckedChanged);
            // 
            // rbMatchTable
            // 
            this.rbMatchTable.AutoSize = true;
            this.rbMatchTable.Location = new System.Drawing.Point(10, 42);
            this.rbMatchTable.Name = "rbMatchTable";
            this.rbMatchTable.TabIndex = 1;
            this.rbMatchTable.Text = "Element value must be one listed for the host value (comma-separated)";
            this.rbMatchTable.UseVisualStyleBackColor = true;
            this.rbMatchTable.CheckedChanged += new System.EventHandler(this.rbComparison_CheckedChanged);
            // 
            // cbRegex
            // 
            this.cbRegex.AutoSize = true;
            this.cbRegex.Location = new System.Drawing.Point(28, 65);
            this.cbRegex.Name = "cbRegex";
            this.cbRegex.TabIndex = 2;
            this.cbRegex.Text = "Regular expressions";
            this.cbRegex.UseVisualStyleBackColor = true;
            // 
            // dgvTable
            // 
            this.dgvTable.AllowUserToResizeRows = false;
            this.dgvTable.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dgvTable.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.dgvTable.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dgvTable.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colHost,
            this.colElement});
            this.dgvTable.Location = new System.Drawing.Point(28, 88);
            this.dgvTable.Name = "dgvTable";
            this.dgvTable.RowHeadersWidth = 24;
            this.dgvTable.Size = new System.Drawing.Size(470, 90);
            this.dgvTable.TabIndex = 3;
            // 
            // colHost
            // 
            this.colHost.FillWeight = 40F;
            this.colHost.HeaderText = CheckResources.String_HostValue;
            this.colHost.Name = "colHost";
            // 
            // colElement
            // 
            this.colElement.FillWeight = 60F;
            this.colElement.HeaderText = CheckResources.String_ElementValue;
            this.colElement.Name = "colElement";
            // 
            // btnRemove
            // 
            this.btnRemove.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnRemove.Location = new System.Drawing.Point(423, 178);
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.Size = new System.Drawing.Size(75, 23);
            this.btnRemove.TabIndex = 4;
            this.btnRemove.Text = "Remove";
            this.btnRemove.UseVisualStyleBackColor = true;
            this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
            // 
            // gbCorrection
            // 
            this.gbCorrection.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gbCorrection.Controls.Add(this.rbNoCorrection);
            this.gbCorrection.Controls.Add(this.rbUpdateParameter);
            this.gbCorrection.Controls.Add(this.rbSwitchType);
            this.gbCorrection.Location = new System.Drawing.Point(6, 344);
            this.gbCorrection.Name = "gbCorrection";
            this.gbCorrection.Size = new System.Drawing.Size(508, 94);
            this.gbCorrection.TabIndex = 3;
            this.gbCorrection.TabStop = false;
            this.gbCorrection.Text = CommonResources.String_Fix;
            // 
            // rbNoCorrection
            // 
            this.rbNoCorrection.AutoSize = true;
            this.rbNoCorrection.Checked = true;
            this.rbNoCorrection.Location = new System.Drawing.Point(10, 19);
            this.rbNoCorrection.Name = "rbNoCorrection";
            this.rbNoCorrection.TabIndex = 0;
            this.rbNoCorrection.TabStop = true;
            this.rbNoCorrection.Text = "No correction";
            this.rbNoCorrection.UseVisualStyleBackColor = true;
            // 
            // rbUpdateParameter
            // 
            this.rbUpdateParameter.AutoSize = true;
            this.rbUpdateParameter.Location = new System.Drawing.Point(10, 42);
            this.rbUpdateParameter.Name = "rbUpdateParameter";
            this.rbUpdateParameter.TabIndex = 1;
            this.rbUpdateParameter.Text = "Update the element parameter";
            this.rbUpdateParameter.UseVisualStyleBackColor = true;
            // 
            // rbSwitchType
            // 
            this.rbSwitchType.AutoSize = true;
            this.rbSwitchType.Location = new System.Drawing.Point(10, 65);
            this.rbSwitchType.Name = "rbSwitchType";
            this.rbSwitchType.TabIndex = 2;
            this.rbSwitchType.Text = "Switch the element to a matching type";
            this.rbSwitchType.UseVisualStyleBackColor = true;
            // 
            // ElementVsHostDetails
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.gbElement);
            this.Controls.Add(this.gbHost);
            this.Controls.Add(this.gbComparison);
            this.Controls.Add(this.gbCorrection);
            this.Name = "ElementVsHostDetails";
            this.Size = new System.Drawing.Size(520, 445);
            this.gbElement.ResumeLayout(false);
            this.gbElement.PerformLayout();
            this.gbHost.ResumeLayout(false);
            this.gbHost.PerformLayout();
            this.gbComparison.ResumeLayout(false);
            this.gbComparison.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgvTable)).EndInit();
            this.gbCorrection.ResumeLayout(false);
            this.gbCorrection.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label lblTitle;
        private System.Windows.Forms.GroupBox gbElement;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox tbElementParam;
        private System.Windows.Forms.RadioButton rbElementInstance;
        private System.Windows.Forms.RadioButton rbElementType;
        private System.Windows.Forms.GroupBox gbHost;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox tbHostParam;
        private System.Windows.Forms.RadioButton rbHostInstance;
        private System.Windows.Forms.RadioButton rbHostType;
        private System.Windows.Forms.GroupBox gbComparison;
        private System.Windows.Forms.RadioButton rbMatchValue;
        private System.Windows.Forms.RadioButton rbMatchTable;
        private System.Windows.Forms.CheckBox cbRegex;
        /// <summary>
        /// Read row by row through cellText by column index: colHost holds host values and
        /// colElement holds the comma-separated element values.
        /// </summary>
        private System.Windows.Forms.DataGridView dgvTable;
        private System.Windows.Forms.DataGridViewTextBoxColumn colHost;
        private System.Windows.Forms.DataGridViewTextBoxColumn colElement;
        private System.Windows.Forms.Button btnRemove;
        private System.Windows.Forms.GroupBox gbCorrection;
        private System.Windows.Forms.RadioButton rbNoCorrection;
        private System.Windows.Forms.RadioButton rbUpdateParameter;
        private System.Windows.Forms.RadioButton rbSwitchType;
    }
}
