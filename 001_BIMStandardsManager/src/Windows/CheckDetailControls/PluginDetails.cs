/*
 * Shows the plug-in name, GUID and display name of a PluginCheck, and opens the plug-in's own
 * settings window when it is configurable. The ICheckDetails members are implemented explicitly,
 * so they are reachable only through the interface. InitializeUI keeps the check and fills the
 * labels. The Configure button calls the check and then refills the labels.
 */
using System;
using System.Windows.Forms;
using BIMStandardsManager.Checks;

namespace BIMStandardsManager.Windows.CheckDetailControls
{
    /// <summary>
    /// The detail control of a plug-in check: shows which plug-in it runs, and lets a configurable
    /// plug-in show its own settings window.
    /// </summary>
    public partial class PluginDetails : UserControl, ICheckDetails
    {
        /// <summary>
        /// Set by InitializeUI; showPlugin and the Configure button both read it.
        /// </summary>
        private PluginCheck _check;

        public PluginDetails()
        {
            InitializeComponent();
        }

        #region ICheckDetails Members

        void ICheckDetails.InitializeUI(Check check)
        {
            _check = check as PluginCheck;
            showPlugin();
        }

        bool ICheckDetails.ValidateDetails()
        {
            return true;
        }

        /// <summary>
        /// The plug-in keeps its settings itself (ConfigData) when it is configured.
        /// </summary>
        void ICheckDetails.PublishDetails()
        {
        }

        #endregion

        private void showPlugin()
        {
            lblNameValue.Text = _check.PluginName;
            lblGuidValue.Text = _check.PluginGUID;
            lblDisplayNameValue.Text = _check.DisplayName;
            // The button stays disabled for plug-ins that are not configurable.
            btnConfigure.Enabled = _check.Configurable;
        }

        private void btnConfigure_Click(object sender, EventArgs e)
        {
            // Passes the containing form to the check's Configure, then refreshes the labels from
            // the check afterwards.
            _check.Configure(FindForm());
            showPlugin();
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

        private void InitializeComponent()
        {
            this.lblName = new System.Windows.Forms.Label();
            this.lblNameValue = new System.Windows.Forms.Label();
            this.lblGuid = new System.Windows.Forms.Label();
            this.lblGuidValue = new System.Windows.Forms.Label();
            this.lblDisplayName = new System.Windows.Forms.Label();
            this.lblDisplayNameValue = new System.Windows.Forms.Label();
            this.btnConfigure = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblName
            // 
            this.lblName.Location = new System.Drawing.Point(12, 15);
            this.lblName.Name = "lblName";
            this.lblName.Size = new System.Drawing.Size(90, 18);
            this.lblName.Text = "Plug-in:";
            // 
            // lblNameValue
            // 
            this.lblNameValue.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.lblNameValue.AutoEllipsis = true;
            this.lblNameValue.Location = new System.Drawing.Point(105, 15);
            this.lblNameValue.Name = "lblNameValue";
            this.lblNameValue.Size = new System.Drawing.Size(280, 18);
            // 
            // lblGuid
            // 
            this.lblGuid.Location = new System.Drawing.Point(12, 40);
            this.lblGuid.Name = "lblGuid";
            this.lblGuid.Size = new System.Drawing.Size(90, 18);
            this.lblGuid.Text = "GUID:";
            // 
            // lblGuidValue
            // 
            this.lblGuidValue.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.lblGuidValue.AutoEllipsis = true;
            this.lblGuidValue.Location = new System.Drawing.Point(105, 40);
            this.lblGuidValue.Name = "lblGuidValue";
            this.lblGuidValue.Size = new System.Drawing.Size(280, 18);
            // 
            // lblDisplayName
            // 
            this.lblDisplayName.Location = new System.Drawing.Point(12, 65);
            this.lblDisplayName.Name = "lblDisplayName";
            this.lblDisplayName.Size = new System.Drawing.Size(90, 18);
            this.lblDisplayName.Text = "Check type:";
            // 
            // lblDisplayNameValue
            // 
            this.lblDisplayNameValue.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.lblDisplayNameValue.AutoEllipsis = true;
            this.lblDisplayNameValue.Location = new System.Drawing.Point(105, 65);
            this.lblDisplayNameValue.Name = "lblDisplayNameValue";
            this.lblDisplayNameValue.Size = new System.Drawing.Size(280, 18);
            // 
            // btnConfigure
            // 
            this.btnConfigure.Location = new System.Drawing.Point(105, 95);
            this.btnConfigure.Name = "btnConfigure";
            this.btnConfigure.Size = new System.Drawing.Size(100, 23);
            this.btnConfigure.TabIndex = 0;
            this.btnConfigure.Text = "Configure...";
            this.btnConfigure.UseVisualStyleBackColor = true;
            this.btnConfigure.Click += new System.EventHandler(this.btnConfigure_Click);
            // 
            // PluginDetails
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lblName);
            this.Controls.Add(this.lblNameValue);
            this.Controls.Add(this.lblGuid);
            this.Controls.Add(this.lblGuidValue);
            this.Controls.Add(this.lblDisplayName);
            this.Controls.Add(this.lblDisplayNameValue);
            this.Controls.Add(this.btnConfigure);
            this.Name = "PluginDetails";
            this.Size = new System.Drawing.Size(400, 300);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label lblName;
        private System.Windows.Forms.Label lblNameValue;
        private System.Windows.Forms.Label lblGuid;
        private System.Windows.Forms.Label lblGuidValue;
        private System.Windows.Forms.Label lblDisplayName;
        private System.Windows.Forms.Label lblDisplayNameValue;
        private System.Windows.Forms.Button btnConfigure;
    }
}
