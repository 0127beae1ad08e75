using System;
using System.Reflection;
using System.Windows.Forms;

using BIMStandardsManager.Resources;

namespace BIMStandardsManager.Windows.CheckDetailControls
{
    /// <summary>
    /// Edits the Operator and NumTarget of a check that counts elements. Each such check has its
    /// own nested OperatorEnum, so both properties are reached by name on the check type given by
    /// the subclass, and the operator items are the names of the Operator property's enum.
    /// A subclass may add rows above (AddLeadingRows), a list of the subtypes of its check's
    /// filter (subTypeLabel), or the CorrectGroups box of the group checks, whose
    /// RevitElementFilter is always given the single subtype Group.
    /// </summary>
    public class CountDetails : UserControl, ICheckDetails
    {
        protected Check _check;

        private Type _checkType;
        private PropertyInfo _operator;
        private PropertyInfo _numTarget;
        private PropertyInfo _correctGroups;
        private bool _filled;

        protected CountDetails(Type checkType, string targetLabel, string subTypeLabel = null, bool correctGroups = false)
        {
            _checkType = checkType;
            _operator = checkType.GetProperty("Operator");
            _numTarget = checkType.GetProperty("NumTarget");
            if (correctGroups)
                _correctGroups = checkType.GetProperty("CorrectGroups");

            InitializeComponent(targetLabel, subTypeLabel);

            // The items are the enum names, so PublishDetails can turn the selection back into a
            // value with Enum.Parse.
            foreach (string operatorName in Enum.GetNames(_operator.PropertyType))
                cbOperator.Items.Add(operatorName);
            cbOperator.SelectedIndex = 0;
        }

        #region ICheckDetails Implementation

        public virtual void InitializeUI(Check check)
        {
            _check = _checkType.IsInstanceOfType(check) ? check : null;
            if (_check == null)
            {
                throw new Exception(ExceptionResources.String_WrongCheckType);
            }

            cbOperator.SelectedItem = _operator.GetValue(_check, null).ToString();
            tbTarget.Text = _numTarget.GetValue(_check, null).ToString();
            if (_correctGroups != null)
                cbCorrectGroups.Checked = (bool)_correctGroups.GetValue(_check, null);

            if (lbSubTypes != null)
                SubTypeList.Fill(lbSubTypes, _check.Filter);
        }

        public virtual bool ValidateDetails()
        {
            if (!this.testNumeric(tbTarget))
            {
                return false;
            }

            if (lbSubTypes != null)
                return SubTypeList.Validate(lbSubTypes, this.ParentForm);

            return true;
        }

        public virtual void PublishDetails()
        {
            _operator.SetValue(_check, Enum.Parse(_operator.PropertyType, cbOperator.SelectedItem.ToString()), null);

            // TryParse leaves 0 on failure, so a blank box, which testNumeric accepts, stores 0.
            int num = 0;
            int.TryParse(tbTarget.Text.Trim(), out num);
            _numTarget.SetValue(_check, num, null);

            if (_correctGroups != null)
            {
                _correctGroups.SetValue(_check, cbCorrectGroups.Checked, null);

                // Run and Correct cast every filtered element to Group, and the filter throws
                // until it has subtypes.
                RevitElementFilter filter = _check.Filter as RevitElementFilter;
                filter.SetSubTypes(new string[] { "Group" });
            }

            if (lbSubTypes != null)
                SubTypeList.Publish(lbSubTypes, _check.Filter);
        }

        #endregion

        /// <summary>
        /// Called from the constructor, before the operator row, for rows of a subclass's own.
        /// </summary>
        protected virtual void AddLeadingRows()
        {
        }

        /// <summary>
        /// Adds a label row and a multi-select list below it that takes the spare height.
        /// </summary>
        protected ListBox AddListRows(string labelText)
        {
            Label label = new Label();
            label.AutoSize = true;
            label.Text = labelText;
            addRow(label, null, false);

            ListBox list = new ListBox();
            list.Dock = DockStyle.Fill;
            list.FormattingEnabled = true;
            list.IntegralHeight = false;
            list.SelectionMode = SelectionMode.MultiExtended;
            addRow(list, null, true);
            return list;
        }

        /// <summary>
        /// A control alone in its row spans both columns. Tab order follows the order added.
        /// </summary>
        private void addRow(Control left, Control right, bool fill)
        {
            int row = tableLayoutPanel1.RowCount;
            tableLayoutPanel1.RowCount = row + 1;
            tableLayoutPanel1.RowStyles.Add(fill
                ? new RowStyle(SizeType.Percent, 100F)
                : new RowStyle(SizeType.AutoSize));
            _filled |= fill;

            left.TabIndex = tableLayoutPanel1.Controls.Count;
            tableLayoutPanel1.Controls.Add(left, 0, row);
            if (right == null)
            {
                tableLayoutPanel1.SetColumnSpan(left, 2);
            }
            else
            {
                right.TabIndex = tableLayoutPanel1.Controls.Count;
                tableLayoutPanel1.Controls.Add(right, 1, row);
            }
        }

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

        private void InitializeComponent(string targetLabel, string subTypeLabel)
        {
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.label1 = new System.Windows.Forms.Label();
            this.cbOperator = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.tbTarget = new System.Windows.Forms.TextBox();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.Padding = new System.Windows.Forms.Padding(6);
            this.tableLayoutPanel1.Size = new System.Drawing.Size(400, 300);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // label1
            // 
            this.label1.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.label1.AutoSize = true;
            this.label1.Name = "label1";
            this.label1.Text = CommonResources.String_OperatorType;
            // 
            // cbOperator
            // 
            this.cbOperator.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbOperator.FormattingEnabled = true;
            this.cbOperator.Name = "cbOperator";
            this.cbOperator.Size = new System.Drawing.Size(180, 21);
            // 
            // label2
            // 
            this.label2.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.label2.AutoSize = true;
            this.label2.Name = "label2";
            this.label2.Text = targetLabel;
            // 
            // tbTarget
            // 
            this.tbTarget.Name = "tbTarget";
            this.tbTarget.Size = new System.Drawing.Size(80, 20);
            // 
            // rows: the operator and target rows are set off by a gap of 9 from the rows a
            // subclass puts above them, or else from the first row below them.
            // 
            this.AddLeadingRows();
            bool leading = this.tableLayoutPanel1.RowCount > 0;
            if (leading)
                this.cbOperator.Margin = new System.Windows.Forms.Padding(3, 9, 3, 3);
            this.addRow(this.label1, this.cbOperator, false);
            this.addRow(this.label2, this.tbTarget, false);
            int firstBelow = this.tableLayoutPanel1.Controls.Count;

            if (subTypeLabel != null)
            {
                this.lbSubTypes = this.AddListRows(subTypeLabel);
                this.lbSubTypes.Name = "lbSubTypes";
            }

            if (_correctGroups != null)
            {
                this.cbCorrectGroups = new System.Windows.Forms.CheckBox();
                this.cbCorrectGroups.AutoSize = true;
                this.cbCorrectGroups.Name = "cbCorrectGroups";
                this.cbCorrectGroups.Text = "Ungroup the groups on correction";
                this.cbCorrectGroups.UseVisualStyleBackColor = true;
                this.addRow(this.cbCorrectGroups, null, false);
            }

            if (!leading && this.tableLayoutPanel1.Controls.Count > firstBelow)
            {
                Control below = this.tableLayoutPanel1.Controls[firstBelow];
                below.Margin = new System.Windows.Forms.Padding(below.Margin.Left, 9, below.Margin.Right, below.Margin.Bottom);
            }

            // Without a list row, an empty last row takes the spare height.
            if (!_filled)
            {
                this.tableLayoutPanel1.RowCount++;
                this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            }
            // 
            // the control
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = this.GetType().Name;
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
        private System.Windows.Forms.ListBox lbSubTypes;
        private System.Windows.Forms.CheckBox cbCorrectGroups;
    }
}
