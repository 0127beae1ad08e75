/*
 * Fills the detail area for checks without settings: every ICheckDetails member does nothing, and
 * validation always passes.
 */
using System.Windows.Forms;

namespace BIMStandardsManager.Windows.CheckDetailControls
{
    /// <summary>
    /// The detail control of checks that have no settings of their own. It only shows a label.
    /// </summary>
    public partial class NoDetailsAvailable : UserControl, ICheckDetails
    {
        public NoDetailsAvailable()
        {
            InitializeComponent();
        }

        #region ICheckDetails Members

        /// <summary>
        /// The check is neither read nor kept.
        /// </summary>
        public void InitializeUI(Check check)
        {
        }

        /// <summary>
        /// There is nothing to get wrong, so this control never blocks the dialog.
        /// </summary>
        public bool ValidateDetails()
        {
            return true;
        }

        public void PublishDetails()
        {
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
        /// The label text is a literal, not a resource string.
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 12);
            this.label1.Name = "label1";
            this.label1.TabIndex = 0;
            this.label1.Text = "No details available";
            // 
            // NoDetailsAvailable
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label1);
            this.Name = "NoDetailsAvailable";
            this.Size = new System.Drawing.Size(400, 300);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label label1;
    }
}
