/*
 * A detail panel for a check with no settings: it shows a fixed explanatory label, accepts any
 * state as valid and writes nothing back to the check. The ICheckDetails members are implemented
 * explicitly, so they are reached only through the interface.
 */
using System.Windows.Forms;

namespace BIMStandardsManager.Windows.CheckDetailControls
{
    public partial class FamilySharedParametersDetails : UserControl, ICheckDetails
    {
        public FamilySharedParametersDetails()
        {
            this.InitializeComponent();
        }

        #region ICheckDetails Members implementation

        /// <summary>
        /// The check has no settings, so this panel only explains what it compares.
        /// </summary>
        void ICheckDetails.InitializeUI(Check check)
        {
        }

        /// <summary>
        /// Nothing on the panel can be edited, so there is nothing to reject.
        /// </summary>
        bool ICheckDetails.ValidateDetails()
        {
            return true;
        }

        void ICheckDetails.PublishDetails()
        {
        }

        #endregion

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

        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Dock = System.Windows.Forms.DockStyle.Top;
            this.label1.Location = new System.Drawing.Point(0, 0);
            this.label1.Name = "label1";
            this.label1.Padding = new System.Windows.Forms.Padding(6);
            this.label1.Size = new System.Drawing.Size(400, 60);
            this.label1.Text = "This check has no settings. Each shared parameter of the family must have a definition " +
                "of the same name and GUID in the shared parameter file.";
            // 
            // FamilySharedParametersDetails
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label1);
            this.Name = "FamilySharedParametersDetails";
            this.Size = new System.Drawing.Size(400, 150);
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Label label1;
    }
}
