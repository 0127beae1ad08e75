/*
 * Binds a ViewsWithHiddenElements check to one multi-select list of view types. InitializeUI keeps
 * the check and fills the list from its filter through SubTypeList. ValidateDetails requires a
 * valid choice, and PublishDetails writes the chosen names back to the filter. InitializeUI must
 * therefore run before PublishDetails.
 */
using System;
using System.Windows.Forms;

using BIMStandardsManager.Checks;
using BIMStandardsManager.Resources;

namespace BIMStandardsManager.Windows.CheckDetailControls
{
    /// <summary>
    /// Edits the view types a ViewsWithHiddenElements check looks at, which are the subtypes of
    /// its ViewFilter. The check has no other settings.
    /// </summary>
    public partial class ViewsWithHiddenElementsDetails : UserControl, ICheckDetails
    {
        /// <summary>
        /// Set by InitializeUI; PublishDetails reads its Filter.
        /// </summary>
        private ViewsWithHiddenElements _check;

        public ViewsWithHiddenElementsDetails()
        {
            InitializeComponent();
        }

        #region ICheckDetails Implementation

        public void InitializeUI(Check check)
        {
            _check = check as ViewsWithHiddenElements;
            // A null argument also lands here, since "as" yields null for it as well.
            if (_check == null)
            {
                throw new Exception(ExceptionResources.String_WrongCheckType);
            }

            SubTypeList.Fill(lbViewTypes, _check.Filter);
        }

        public bool ValidateDetails()
        {
            // Shows messages over the parent form and rejects an empty choice or ALL combined with
            // other types.
            return SubTypeList.Validate(lbViewTypes, this.ParentForm);
        }

        public void PublishDetails()
        {
            SubTypeList.Publish(lbViewTypes, _check.Filter);
        }

        #endregion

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

        /// <summary>
        /// Two rows: the label sizes to its text, and the list fills all remaining height.
        /// </summary>
        private void InitializeComponent()
        {
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.label1 = new System.Windows.Forms.Label();
            this.lbViewTypes = new System.Windows.Forms.ListBox();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.label1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.lbViewTypes, 0, 1);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.Padding = new System.Windows.Forms.Padding(6);
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(400, 300);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Name = "label1";
            this.label1.TabIndex = 0;
            this.label1.Text = CommonResources.String_ViewType;
            // 
            // lbViewTypes
            // 
            this.lbViewTypes.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lbViewTypes.FormattingEnabled = true;
            this.lbViewTypes.IntegralHeight = false;
            this.lbViewTypes.Name = "lbViewTypes";
            this.lbViewTypes.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.lbViewTypes.TabIndex = 1;
            // 
            // ViewsWithHiddenElementsDetails
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "ViewsWithHiddenElementsDetails";
            this.Size = new System.Drawing.Size(400, 300);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ListBox lbViewTypes;
    }
}
