namespace BIMStandardsManager.Windows.CheckDetailControls
{
    partial class UnenclosedRoomsDetails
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CheckDetailControls.UnenclosedRoomsDetails));
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.rbUnplaceRooms = new System.Windows.Forms.RadioButton();
            this.rbDeleteRooms = new System.Windows.Forms.RadioButton();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.rbUnplaceRooms);
            this.groupBox2.Controls.Add(this.rbDeleteRooms);
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // rbUnplaceRooms
            // 
            resources.ApplyResources(this.rbUnplaceRooms, "rbUnplaceRooms");
            this.rbUnplaceRooms.Name = "rbUnplaceRooms";
            this.rbUnplaceRooms.TabStop = true;
            this.rbUnplaceRooms.UseVisualStyleBackColor = true;
            // 
            // rbDeleteRooms
            // 
            this.rbDeleteRooms.Checked = true;
            resources.ApplyResources(this.rbDeleteRooms, "rbDeleteRooms");
            this.rbDeleteRooms.Name = "rbDeleteRooms";
            this.rbDeleteRooms.TabStop = true;
            this.rbDeleteRooms.UseVisualStyleBackColor = true;
            // 
            // UnenclosedRoomsDetails
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox2);
            this.Name = "UnenclosedRoomsDetails";
            this.groupBox2.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.RadioButton rbUnplaceRooms;
        private System.Windows.Forms.RadioButton rbDeleteRooms;
    }
}
