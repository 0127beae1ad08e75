namespace BIMStandardsManager.Windows.CheckDetailControls
{
    partial class FamilyContentSizeDetails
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FamilyContentSizeDetails));
            this.label1 = new System.Windows.Forms.Label();
            this.lbElements = new System.Windows.Forms.ListBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.cbUnits = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.tbFine = new System.Windows.Forms.TextBox();
            this.tbMedium = new System.Windows.Forms.TextBox();
            this.tbCoarse = new System.Windows.Forms.TextBox();
            this.cbFineView = new System.Windows.Forms.CheckBox();
            this.cbMediumView = new System.Windows.Forms.CheckBox();
            this.cbCoarseView = new System.Windows.Forms.CheckBox();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // lbElements
            // 
            resources.ApplyResources(this.lbElements, "lbElements");
            this.lbElements.FormattingEnabled = true;
            this.lbElements.Name = "lbElements";
            this.lbElements.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.cbUnits);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.tbFine);
            this.groupBox1.Controls.Add(this.tbMedium);
            this.groupBox1.Controls.Add(this.tbCoarse);
            this.groupBox1.Controls.Add(this.cbFineView);
            this.groupBox1.Controls.Add(this.cbMediumView);
            this.groupBox1.Controls.Add(this.cbCoarseView);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // cbUnits
            // 
            this.cbUnits.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbUnits.FormattingEnabled = true;
            resources.ApplyResources(this.cbUnits, "cbUnits");
            this.cbUnits.Name = "cbUnits";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // tbFine
            // 
            resources.ApplyResources(this.tbFine, "tbFine");
            this.tbFine.Name = "tbFine";
            // 
            // tbMedium
            // 
            resources.ApplyResources(this.tbMedium, "tbMedium");
            this.tbMedium.Name = "tbMedium";
            // 
            // tbCoarse
            // 
            resources.ApplyResources(this.tbCoarse, "tbCoarse");
            this.tbCoarse.Name = "tbCoarse";
            // 
            // cbFineView
            // 
            resources.ApplyResources(this.cbFineView, "cbFineView");
            this.cbFineView.Name = "cbFineView";
            this.cbFineView.UseVisualStyleBackColor = true;
            // 
            // cbMediumView
            // 
            resources.ApplyResources(this.cbMediumView, "cbMediumView");
            this.cbMediumView.Name = "cbMediumView";
            this.cbMediumView.UseVisualStyleBackColor = true;
            // 
            // cbCoarseView
            // 
            this.cbCoarseView.Checked = true;
            this.cbCoarseView.CheckState = System.Windows.Forms.CheckState.Checked;
            resources.ApplyResources(this.cbCoarseView, "cbCoarseView");
            this.cbCoarseView.Name = "cbCoarseView";
            this.cbCoarseView.UseVisualStyleBackColor = true;
            // 
            // FamilyContentSizeDetails
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.lbElements);
            this.Name = "FamilyContentSizeDetails";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ListBox lbElements;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.CheckBox cbFineView;
        private System.Windows.Forms.CheckBox cbMediumView;
        private System.Windows.Forms.CheckBox cbCoarseView;
        private System.Windows.Forms.TextBox tbFine;
        private System.Windows.Forms.TextBox tbMedium;
        private System.Windows.Forms.TextBox tbCoarse;
        private System.Windows.Forms.ComboBox cbUnits;
        private System.Windows.Forms.Label label2;
    }
}
