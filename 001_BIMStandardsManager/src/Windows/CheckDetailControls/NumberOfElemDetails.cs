using System;
using System.Collections.Generic;
using System.Windows.Forms;

using BIMStandardsManager.Checks;
using BIMStandardsManager.Resources;

namespace BIMStandardsManager.Windows.CheckDetailControls
{
    /// <summary>
    /// Edits the Operator and NumTarget of a NumberOfElements check, and the element types its
    /// RevitElementFilter counts.
    /// </summary>
    public partial class NumberOfElemDetails : UserControl, ICheckDetails
    {
        private NumberOfElements _check;

        public NumberOfElemDetails()
        {
            InitializeComponent();

            // The items are the enum names, so PublishDetails can turn the selection back into a
            // value with Enum.Parse.
            foreach (string operatorName in Enum.GetNames(typeof(NumberOfElements.OperatorEnum)))
                cbOperator.Items.Add(operatorName);
            cbOperator.SelectedIndex = 0;
        }

        #region ICheckDetails Implementation

        public void InitializeUI(Check check)
        {
            _check = check as NumberOfElements;
            if (_check == null)
            {
                throw new Exception(ExceptionResources.String_WrongCheckType);
            }

            cbOperator.SelectedItem = _check.Operator.ToString();
            tbTarget.Text = _check.NumTarget.ToString();

            RevitElementFilter filter = _check.Filter as RevitElementFilter;

            // Index 0 is the localized ALL entry.
            lbElements.Items.Clear();
            lbElements.Items.AddRange(filter.GetAvailableSubTypes());

            // Null means no saved choice, and ALL is then selected. Saved names no longer listed
            // are skipped.
            string[] selected = filter.GetSelectedSubTypes();
            if (selected != null)
            {
                foreach (string s in selected)
                {
                    int index = lbElements.Items.IndexOf(s);
                    if (index >= 0)
                        lbElements.SetSelected(index, true);
                }
            }
            else
            {
                lbElements.SelectedIndex = 0;
            }
        }

        public bool ValidateDetails()
        {
            if (!this.testNumeric(tbTarget))
            {
                return false;
            }

            if (lbElements.SelectedIndices.Count == 0)
            {
                MessageBox.Show(this.ParentForm, CheckResources.String_NoElementsHaveBeenSelected);
                lbElements.Focus();
                return false;
            }

            // ALL may only be chosen on its own.
            if (lbElements.SelectedIndices.Contains(0) && lbElements.SelectedIndices.Count != 1)
            {
                MessageBox.Show(this.ParentForm, ExceptionResources.String_AllAndOtherTypeCannotBeChosenAtTheSameTime);
                lbElements.Focus();
                return false;
            }

            return true;
        }

        public void PublishDetails()
        {
            _check.Operator = (NumberOfElements.OperatorEnum)Enum.Parse(
                typeof(NumberOfElements.OperatorEnum), cbOperator.SelectedItem.ToString());

            // TryParse leaves 0 on failure, so a blank box, which testNumeric accepts, stores 0.
            int num = 0;
            int.TryParse(tbTarget.Text.Trim(), out num);
            _check.NumTarget = num;

            // The filter throws on save and run until it has subtypes, so they are always set.
            RevitElementFilter filter = _check.Filter as RevitElementFilter;
            List<string> result = new List<string>();
            foreach (object o in lbElements.SelectedItems)
            {
                result.Add(o.ToString());
            }
            filter.SetSubTypes(result.ToArray());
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
            this.label3 = new System.Windows.Forms.Label();
            this.lbElements = new System.Windows.Forms.ListBox();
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
            this.tableLayoutPanel1.Controls.Add(this.label3, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.lbElements, 0, 3);
            this.tableLayoutPanel1.SetColumnSpan(this.label3, 2);
            this.tableLayoutPanel1.SetColumnSpan(this.lbElements, 2);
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
            this.label2.Text = CheckResources.String_TargetNumberofElements;
            // 
            // tbTarget
            // 
            this.tbTarget.Name = "tbTarget";
            this.tbTarget.Size = new System.Drawing.Size(80, 20);
            this.tbTarget.TabIndex = 3;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Margin = new System.Windows.Forms.Padding(3, 9, 3, 0);
            this.label3.Name = "label3";
            this.label3.TabIndex = 4;
            this.label3.Text = CommonResources.String_ElementType;
            // 
            // lbElements
            // 
            this.lbElements.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lbElements.FormattingEnabled = true;
            this.lbElements.IntegralHeight = false;
            this.lbElements.Name = "lbElements";
            this.lbElements.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.lbElements.TabIndex = 5;
            // 
            // NumberOfElemDetails
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "NumberOfElemDetails";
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
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ListBox lbElements;
    }
}
