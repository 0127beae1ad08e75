namespace BIMStandardsManager.Windows.CheckDetailControls
{
    partial class RoomHeightDetails 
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CheckDetailControls.RoomHeightDetails));
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.rbIncludeGeometry = new System.Windows.Forms.RadioButton();
            this.rbLevelsOnly = new System.Windows.Forms.RadioButton();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.rbIncludeGeometry);
            this.groupBox1.Controls.Add(this.rbLevelsOnly);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // rbIncludeGeometry
            // 
            resources.ApplyResources(this.rbIncludeGeometry, "rbIncludeGeometry");
            this.rbIncludeGeometry.Name = "rbIncludeGeometry";
            this.rbIncludeGeometry.UseVisualStyleBackColor = true;
            // 
            // rbLevelsOnly
            // 
            this.rbLevelsOnly.Checked = true;
            resources.ApplyResources(this.rbLevelsOnly, "rbLevelsOnly");
            this.rbLevelsOnly.Name = "rbLevelsOnly";
            this.rbLevelsOnly.TabStop = true;
            this.rbLevelsOnly.UseVisualStyleBackColor = true;
            // 
            // pictureBox1
            // 
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // RoomHeightDetails
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.groupBox1);
            this.Name = "RoomHeightDetails";
            this.groupBox1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.RadioButton rbLevelsOnly;
        private System.Windows.Forms.RadioButton rbIncludeGeometry;
        private System.Windows.Forms.PictureBox pictureBox1;
    }
}
