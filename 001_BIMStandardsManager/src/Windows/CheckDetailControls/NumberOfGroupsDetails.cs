using System;
using System.Windows.Forms;

using BIMStandardsManager.Checks;
using BIMStandardsManager.Resources;

namespace BIMStandardsManager.Windows.CheckDetailControls
{
    /// <summary>
    /// Edits the Operator, NumTarget and CorrectGroups of a NumberOfGroups check. The check counts
    /// groups only, so its RevitElementFilter is always given the single subtype Group.
    /// </summary>
    public partial class NumberOfGroupsDetails : UserControl, ICheckDetails
    {
        private NumberOfGroups _check;

        public NumberOfGroupsDetails()
        {
            InitializeComponent();

            // The items are the enum names, so PublishDetails can turn the selection back into a
            // value with Enum.Parse.
            foreach (string operatorName in Enum.GetNames(typeof(NumberOfGroups.OperatorEnum)))
                cbOperator.Items.Add(operatorName);
            cbOperator.SelectedIndex = 0;
        }

        #region ICheckDetails Implementation

        public void InitializeUI(Check check)
        {
            _check = check as NumberOfGroups;
            if (_check == null)
            {
                throw new Exception(ExceptionResources.String_WrongCheckType);
            }

            cbOperator.SelectedItem = _check.Operator.ToString();
            tbTarget.Text = _check.NumTarget.ToString();
            cbCorrectGroups.Checked = _check.CorrectGroups;
        }

        public bool ValidateDetails()
        {
            if (!this.testNumeric(tbTarget))
            {
                return false;
            }

            return true;
        }

        public void PublishDetails()
        {
            _check.Operator = (NumberOfGroups.OperatorEnum)Enum.Parse(
                typeof(NumberOfGroups.OperatorEnum), cbOperator.SelectedItem.ToString());

            // TryParse leaves 0 on failure, so a blank box, which testNumeric accepts, stores 0.
            int num = 0;
            int.TryParse(tbTarget.Text.Trim(), out num);
            _check.NumTarget = num;

            _check.CorrectGroups = cbCorrectGroups.Checked;

            // Run and Correct cast every filtered element to Group, and the filter throws until
            // it has subtypes.
            RevitElementFilter filter = _check.Filter as RevitElementFilter;
            filter.SetSubTypes(new string[] { "Group" });
        }

        #endregion

        /// <summary>
        /// Blank text passes. Otherwise the trimmed text must parse as a whole number of zero or
        /// more; if it doesn't, a message is shown and the box is selected.
        /// </summary>
        private bool testNumeric(TextBox tb)
        {
            if (tb.Text.Trim() != string.Empty)
            {
                int num = -1;
                bool testNum =
                    int.TryParse(tb.Text.Trim(), out num);

                if (!testNum)
                {
                    MessageBox.Show(
                        this.ParentForm, ExceptionResources.String_PleaseEnterDecimalValue);

                    tb.Focus();
                    tb.SelectAll();

                    return false;
                }

                if (num < 0)
                {
                    MessageBox.Show(
                        this.ParentForm, ExceptionResources.String_PleaseEnterPositiveValue);

                    tb.Focus();
                    tb.SelectAll();

                    return false;
                }
            }

            return true;
        }

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.label1 = new System.Windows.Forms.Label();
            this.cbOperator = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.tbTarget = new System.Windows.Forms.TextBox();
            this.cbCorrectGroups = new System.Windows.Forms.CheckBox();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.label1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.cbOperator, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.label2, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.tbTarget, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.cbCorrectGroups, 0, 2);
            this.tableLayoutPanel1.SetColumnSpan(this.cbCorrectGroups, 2);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.Padding = new System.Windows.Forms.Padding(6);
            this.tableLayoutPanel1.RowCount = 4;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(400, 300);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // label1
            // 
            this.label1.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.label1.AutoSize = true;
            this.label1.Name = "label1";
            this.label1.TabIndex = 0;
            this.label1.Text = CommonResources.String_OperatorType;
            // 
            // cbOperator
            // 
            this.cbOperator.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbOperator.FormattingEnabled = true;
            this.cbOperator.Name = "cbOperator";
            this.cbOperator.Size = new System.Drawing.Size(180, 21);
            this.cbOperator.TabIndex = 1;
            // 
            // label2
            // 
            this.label2.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.label2.AutoSize = true;
            this.label2.Name = "label2";
            this.label2.TabIndex = 2;
            this.label2.Text = CheckResources.String_TargetNumberofGroups;
            // 
            // tbTarget
            // 
            this.tbTarget.Name = "tbTarget";
            this.tbTarget.Size = new System.Drawing.Size(80, 20);
            this.tbTarget.TabIndex = 3;
            // 
            // cbCorrectGroups
            // 
            this.cbCorrectGroups.AutoSize = true;
            this.cbCorrectGroups.Margin = new System.Windows.Forms.Padding(3, 9, 3, 3);
            this.cbCorrectGroups.Name = "cbCorrectGroups";
            this.cbCorrectGroups.TabIndex = 4;
            this.cbCorrectGroups.Text = "Ungroup the groups on correction";
            this.cbCorrectGroups.UseVisualStyleBackColor = true;
            // 
            // NumberOfGroupsDetails
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "NumberOfGroupsDetails";
            this.Size = new System.Drawing.Size(400, 300);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox cbOperator;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox tbTarget;
        private System.Windows.Forms.CheckBox cbCorrectGroups;
    }
}
