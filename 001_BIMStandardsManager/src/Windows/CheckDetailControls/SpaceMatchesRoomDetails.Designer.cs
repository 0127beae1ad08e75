namespace BIMStandardsManager.Windows.CheckDetailControls
{
    partial class SpaceMatchesRoomDetails
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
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
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CheckDetailControls.SpaceMatchesRoomDetails));
            System.Windows.Forms.TextBox textBox1 = new System.Windows.Forms.TextBox();
            this.gbMustMatch = new System.Windows.Forms.GroupBox();
            this.cbMatchRoomNumber = new System.Windows.Forms.CheckBox();
            this.cbMatchRoomName = new System.Windows.Forms.CheckBox();
            this.gbSuffixes = new System.Windows.Forms.GroupBox();
            this.tbAllowedSuffixesTxt = new System.Windows.Forms.TextBox();
            this.cbAllowSuffixes = new System.Windows.Forms.CheckBox();
            this.gbMustMatch.SuspendLayout();
            this.gbSuffixes.SuspendLayout();
            this.SuspendLayout();
            // 
            // textBox1
            // 
            textBox1.AccessibleRole = System.Windows.Forms.AccessibleRole.None;
            textBox1.BackColor = System.Drawing.SystemColors.Control;
            textBox1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            textBox1.CausesValidation = false;
            resources.ApplyResources(textBox1, "textBox1");
            textBox1.HideSelection = false;
            textBox1.Name = "textBox1";
            textBox1.ReadOnly = true;
            textBox1.ShortcutsEnabled = false;
            textBox1.TabStop = false;
            // 
            // gbMustMatch
            // 
            this.gbMustMatch.Controls.Add(this.cbMatchRoomNumber);
            this.gbMustMatch.Controls.Add(this.cbMatchRoomName);
            resources.ApplyResources(this.gbMustMatch, "gbMustMatch");
            this.gbMustMatch.Name = "gbMustMatch";
            this.gbMustMatch.TabStop = false;
            // 
            // cbMatchRoomNumber
            // 
            resources.ApplyResources(this.cbMatchRoomNumber, "cbMatchRoomNumber");
            this.cbMatchRoomNumber.Name = "cbMatchRoomNumber";
            this.cbMatchRoomNumber.UseVisualStyleBackColor = true;
            this.cbMatchRoomNumber.CheckedChanged += new System.EventHandler(this.cbMatchRoomNumber_CheckedChanged);
            // 
            // cbMatchRoomName
            // 
            resources.ApplyResources(this.cbMatchRoomName, "cbMatchRoomName");
            this.cbMatchRoomName.Name = "cbMatchRoomName";
            this.cbMatchRoomName.UseVisualStyleBackColor = true;
            this.cbMatchRoomName.CheckedChanged += new System.EventHandler(this.cbMatchRoomName_CheckedChanged);
            // 
            // gbSuffixes
            // 
            this.gbSuffixes.Controls.Add(textBox1);
            this.gbSuffixes.Controls.Add(this.tbAllowedSuffixesTxt);
            this.gbSuffixes.Controls.Add(this.cbAllowSuffixes);
            resources.ApplyResources(this.gbSuffixes, "gbSuffixes");
            this.gbSuffixes.Name = "gbSuffixes";
            this.gbSuffixes.TabStop = false;
            // 
            // tbAllowedSuffixesTxt
            // 
            resources.ApplyResources(this.tbAllowedSuffixesTxt, "tbAllowedSuffixesTxt");
            this.tbAllowedSuffixesTxt.Name = "tbAllowedSuffixesTxt";
            // 
            // cbAllowSuffixes
            // 
            resources.ApplyResources(this.cbAllowSuffixes, "cbAllowSuffixes");
            this.cbAllowSuffixes.Name = "cbAllowSuffixes";
            this.cbAllowSuffixes.UseVisualStyleBackColor = true;
            this.cbAllowSuffixes.CheckedChanged += new System.EventHandler(this.cbAllowSuffixes_CheckedChanged);
            // 
            // SpaceMatchesRoomDetails
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.gbSuffixes);
            this.Controls.Add(this.gbMustMatch);
            this.Name = "SpaceMatchesRoomDetails";
            this.gbMustMatch.ResumeLayout(false);
            this.gbSuffixes.ResumeLayout(false);
            this.gbSuffixes.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox gbMustMatch;
        private System.Windows.Forms.CheckBox cbMatchRoomNumber;
        private System.Windows.Forms.CheckBox cbMatchRoomName;
        private System.Windows.Forms.GroupBox gbSuffixes;
        private System.Windows.Forms.CheckBox cbAllowSuffixes;
        private System.Windows.Forms.TextBox tbAllowedSuffixesTxt;
    }
}
