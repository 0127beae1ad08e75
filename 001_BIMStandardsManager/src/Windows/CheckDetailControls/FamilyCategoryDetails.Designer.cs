namespace BIMStandardsManager.Windows.CheckDetailControls
{
    partial class FamilyCategoryDetails
    {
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FamilyCategoryDetails));
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.lbCategories = new System.Windows.Forms.ListBox();
            this.cbMatchOrNot = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // lbCategories
            // 
            this.lbCategories.FormattingEnabled = true;
            resources.ApplyResources(this.lbCategories, "lbCategories");
            this.lbCategories.Name = "lbCategories";
            // 
            // cbMatchOrNot
            // 
            this.cbMatchOrNot.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbMatchOrNot.FormattingEnabled = true;
            resources.ApplyResources(this.cbMatchOrNot, "cbMatchOrNot");
            this.cbMatchOrNot.Name = "cbMatchOrNot";
            // 
            // FamilyCategoryDetails
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.cbMatchOrNot);
            this.Controls.Add(this.lbCategories);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Name = "FamilyCategoryDetails";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ListBox lbCategories;
        private System.Windows.Forms.ComboBox cbMatchOrNot;
    }
}
