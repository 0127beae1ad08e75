using System;
using System.Collections.Generic;
using System.Windows.Forms;

using BIMStandardsManager.Checks;
using BIMStandardsManager.Resources;

namespace BIMStandardsManager.Windows.CheckDetailControls
{
    /// <summary>
    /// Edits a ViewName check: its Convention, one regular expression a line, and the view types
    /// its ViewFilter selects. View names are upper-cased before they are matched, so the
    /// convention is not case sensitive.
    /// </summary>
    public partial class ViewNameDetails : UserControl, ICheckDetails
    {
        private ViewName _check;

        public ViewNameDetails()
        {
            InitializeComponent();
        }

        #region ICheckDetails Members

        void ICheckDetails.InitializeUI(Check check)
        {
            _check = check as ViewName;
            if (_check == null) throw new Exception(ExceptionResources.String_WrongCheckType);

            tbStringMatch.Text = string.Empty;
            if (_check.Convention != null)
                tbStringMatch.Lines = _check.Convention.RequiredValues;

            ViewFilter filter = _check.Filter as ViewFilter;

            // Index 0 is the localized ALL entry.
            lbViewTypes.Items.Clear();
            lbViewTypes.Items.AddRange(filter.GetAvailableSubTypes());

            // Null means no saved choice, and ALL is then selected. Saved names no longer listed
            // are skipped.
            string[] selected = filter.GetSelectedSubTypes();
            if (selected != null)
            {
                foreach (string s in selected)
                {
                    int index = lbViewTypes.Items.IndexOf(s);
                    if (index >= 0)
                        lbViewTypes.SetSelected(index, true);
                }
            }
            else
            {
                lbViewTypes.SelectedIndex = 0;
            }
        }

        bool ICheckDetails.ValidateDetails()
        {
            // StringRELC needs at least one value.
            if (tbStringMatch.Text.Trim() == string.Empty)
            {
                MessageBox.Show(this.ParentForm, ExceptionResources.String_RequiredValuesMustNotBeEmpty);
                tbStringMatch.Focus();
                return false;
            }

            // StringRELC compiles every line as a regular expression and throws on a bad one.
            try
            {
                new StringRELC(getValues(tbStringMatch), false);
            }
            catch (ArgumentException ex)
            {
                MessageBox.Show(this.ParentForm, ExceptionResources.String_RegularExpressionError + Environment.NewLine + ex.Message);
                tbStringMatch.Focus();
                return false;
            }

            if (lbViewTypes.SelectedIndices.Count == 0)
            {
                MessageBox.Show(this.ParentForm, CheckResources.String_NoElementsHaveBeenSelected);
                lbViewTypes.Focus();
                return false;
            }

            // ALL may only be chosen on its own.
            if (lbViewTypes.SelectedIndices.Contains(0) && lbViewTypes.SelectedIndices.Count != 1)
            {
                MessageBox.Show(this.ParentForm, ExceptionResources.String_AllAndOtherTypeCannotBeChosenAtTheSameTime);
                lbViewTypes.Focus();
                return false;
            }

            return true;
        }

        void ICheckDetails.PublishDetails()
        {
            _check.Convention = new StringRELC(getValues(tbStringMatch), false);

            // The filter throws on save and run until it has subtypes, so they are always set.
            ViewFilter filter = _check.Filter as ViewFilter;
            List<string> result = new List<string>();
            foreach (object o in lbViewTypes.SelectedItems)
            {
                result.Add(o.ToString());
            }
            filter.SetSubTypes(result.ToArray());
        }

        #endregion

        private List<string> getValues(TextBox tb)
        {
            List<string> values = new List<string>();
            values.AddRange(tb.Lines);
            return values;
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
            this.labelTextOrRegex = new System.Windows.Forms.Label();
            this.tbStringMatch = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.lbViewTypes = new System.Windows.Forms.ListBox();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.labelTextOrRegex, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.tbStringMatch, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.label1, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.lbViewTypes, 0, 3);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.Padding = new System.Windows.Forms.Padding(6);
            this.tableLayoutPanel1.RowCount = 4;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(400, 300);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // labelTextOrRegex
            // 
            this.labelTextOrRegex.AutoSize = true;
            this.labelTextOrRegex.Name = "labelTextOrRegex";
            this.labelTextOrRegex.TabIndex = 0;
            this.labelTextOrRegex.Text = CheckResources.String_PleaseSpecifyOneOrMoreRegex;
            // 
            // tbStringMatch
            // 
            this.tbStringMatch.AcceptsReturn = true;
            this.tbStringMatch.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tbStringMatch.Multiline = true;
            this.tbStringMatch.Name = "tbStringMatch";
            this.tbStringMatch.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.tbStringMatch.TabIndex = 1;
            this.tbStringMatch.WordWrap = false;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Margin = new System.Windows.Forms.Padding(3, 9, 3, 0);
            this.label1.Name = "label1";
            this.label1.TabIndex = 2;
            this.label1.Text = CommonResources.String_ViewType;
            // 
            // lbViewTypes
            // 
            this.lbViewTypes.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lbViewTypes.FormattingEnabled = true;
            this.lbViewTypes.IntegralHeight = false;
            this.lbViewTypes.Name = "lbViewTypes";
            this.lbViewTypes.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.lbViewTypes.TabIndex = 3;
            // 
            // ViewNameDetails
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "ViewNameDetails";
            this.Size = new System.Drawing.Size(400, 300);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Label labelTextOrRegex;
        private System.Windows.Forms.TextBox tbStringMatch;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ListBox lbViewTypes;
    }
}
