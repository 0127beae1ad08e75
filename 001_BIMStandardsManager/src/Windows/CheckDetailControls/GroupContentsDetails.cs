using System;
using System.Collections.Generic;
using System.Windows.Forms;

using BIMStandardsManager.Checks;
using BIMStandardsManager.Resources;

namespace BIMStandardsManager.Windows.CheckDetailControls
{
    /// <summary>
    /// Edits a GroupContents check: the chosen categories (SettingsObj.ChosenItems), Operator,
    /// NumTarget and CorrectGroups. The check looks at groups only, so its RevitElementFilter is
    /// always given the single subtype Group.
    /// </summary>
    public partial class GroupContentsDetails : UserControl, ICheckDetails
    {
        private GroupContents mCheck;

        public GroupContentsDetails()
        {
            InitializeComponent();

            // The items are the enum names, so PublishDetails can turn the selection back into a
            // value with Enum.Parse.
            foreach (string operatorName in Enum.GetNames(typeof(GroupContents.OperatorEnum)))
                cbOperator.Items.Add(operatorName);
            cbOperator.SelectedIndex = 0;
        }

        #region ICheckDetails Implementation

        public void InitializeUI(Check check)
        {
            mCheck =
                check as GroupContents;

            if (mCheck == null)
            {
                throw new Exception(ExceptionResources.String_WrongCheckType);
            }

            cbOperator.SelectedItem = mCheck.Operator.ToString();
            tbTarget.Text = mCheck.NumTarget.ToString();
            cbCorrectGroups.Checked = mCheck.CorrectGroups;

            // Entries show Key, but ChosenItems holds Value (the BuiltInCategory name), so both the
            // lookup and the publish compare on Value.
            lbCategories.Items.Clear();
            lbCategories.DisplayMember = "Key";
            foreach (KeyValuePair<string, string> item in mCheck.CategoryNameList)
                lbCategories.Items.Add(item);

            lbCategories.SelectedItems.Clear();
            // Now, highlight what the user has previously chosen. Saved names no longer listed
            // are skipped.
            foreach (string curCategoryName in mCheck.SettingsObj.ChosenItems)
            {
                for (int i = 0; i < lbCategories.Items.Count; i++)
                {
                    if (((KeyValuePair<string, string>)lbCategories.Items[i]).Value == curCategoryName)
                        lbCategories.SetSelected(i, true);
                }
            }

            if (lbCategories.SelectedItems.Count == 0 && lbCategories.Items.Count > 0)
            {
                // With nothing saved, the first entry is chosen.
                lbCategories.SetSelected(0, true);
            }
        }

        public bool ValidateDetails()
        {
            if (!this.testNumeric(tbTarget))
            {
                return false;
            }

            if (lbCategories.SelectedIndices.Count == 0)
            {
                MessageBox.Show(this.ParentForm, CheckResources.String_NoFamilyCategoryHasBeenSelected);
                lbCategories.Focus();
                return false;
            }

            return true;
        }

        public void PublishDetails()
        {
            mCheck.SettingsObj.ChosenItems.Clear();
            foreach (KeyValuePair<string, string> item in lbCategories.SelectedItems)
                mCheck.SettingsObj.ChosenItems.Add(item.Value);

            mCheck.Operator = (GroupContents.OperatorEnum)Enum.Parse(
                typeof(GroupContents.OperatorEnum), cbOperator.SelectedItem.ToString());

            // TryParse leaves 0 on failure, so a blank box, which testNumeric accepts, stores 0.
            int num = 0;
            int.TryParse(tbTarget.Text.Trim(), out num);
            mCheck.NumTarget = num;

            mCheck.CorrectGroups = cbCorrectGroups.Checked;

            // Run casts every filtered element to Group, and the filter throws until it has
            // subtypes.
            RevitElementFilter filter = mCheck.Filter as RevitElementFilter;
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
            this.lbCategories = new System.Windows.Forms.ListBox();
            this.label2 = new System.Windows.Forms.Label();
            this.cbOperator = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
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
            this.tableLayoutPanel1.Controls.Add(this.lbCategories, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.label2, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.cbOperator, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this.label3, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.tbTarget, 1, 3);
            this.tableLayoutPanel1.Controls.Add(this.cbCorrectGroups, 0, 4);
            this.tableLayoutPanel1.SetColumnSpan(this.label1, 2);
            this.tableLayoutPanel1.SetColumnSpan(this.lbCategories, 2);
            this.tableLayoutPanel1.SetColumnSpan(this.cbCorrectGroups, 2);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.Padding = new System.Windows.Forms.Padding(6);
            this.tableLayoutPanel1.RowCount = 5;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(400, 300);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Name = "label1";
            this.label1.TabIndex = 0;
            this.label1.Text = CheckResources.String_Category;
            // 
            // lbCategories
            // 
            this.lbCategories.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lbCategories.FormattingEnabled = true;
            this.lbCategories.IntegralHeight = false;
            this.lbCategories.Name = "lbCategories";
            this.lbCategories.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.lbCategories.TabIndex = 1;
            // 
            // label2
            // 
            this.label2.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.label2.AutoSize = true;
            this.label2.Name = "label2";
            this.label2.TabIndex = 2;
            this.label2.Text = CommonResources.String_OperatorType;
            // 
            // cbOperator
            // 
            this.cbOperator.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbOperator.FormattingEnabled = true;
            this.cbOperator.Margin = new System.Windows.Forms.Padding(3, 9, 3, 3);
            this.cbOperator.Name = "cbOperator";
            this.cbOperator.Size = new System.Drawing.Size(180, 21);
            this.cbOperator.TabIndex = 3;
            // 
            // label3
            // 
            this.label3.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.label3.AutoSize = true;
            this.label3.Name = "label3";
            this.label3.TabIndex = 4;
            this.label3.Text = CheckResources.String_TargetNumberofGroups;
            // 
            // tbTarget
            // 
            this.tbTarget.Name = "tbTarget";
            this.tbTarget.Size = new System.Drawing.Size(80, 20);
            this.tbTarget.TabIndex = 5;
            // 
            // cbCorrectGroups
            // 
            this.cbCorrectGroups.AutoSize = true;
            this.cbCorrectGroups.Name = "cbCorrectGroups";
            this.cbCorrectGroups.TabIndex = 6;
            this.cbCorrectGroups.Text = "Ungroup the groups on correction";
            this.cbCorrectGroups.UseVisualStyleBackColor = true;
            // 
            // GroupContentsDetails
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "GroupContentsDetails";
            this.Size = new System.Drawing.Size(400, 300);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ListBox lbCategories;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox cbOperator;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox tbTarget;
        private System.Windows.Forms.CheckBox cbCorrectGroups;
    }
}
