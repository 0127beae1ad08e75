namespace BIMStandardsManager.Windows.CheckDetailControls
{
  partial class ProjectUnitsDetails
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
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProjectUnitsDetails));
      this.label1 = new System.Windows.Forms.Label();
      this.cbUnitType = new System.Windows.Forms.ComboBox();
      this.label2 = new System.Windows.Forms.Label();
      this.lbValidValues = new System.Windows.Forms.ListBox();
      this.cbCheckRounding = new System.Windows.Forms.CheckBox();
      this.tbRoundingValues = new System.Windows.Forms.TextBox();
      this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
      this.btnGetFromModel = new System.Windows.Forms.Button();
      this.SuspendLayout();
      // 
      // label1
      // 
      resources.ApplyResources(this.label1, "label1");
      this.label1.Name = "label1";
      // 
      // cbUnitType
      // 
      this.cbUnitType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cbUnitType.FormattingEnabled = true;
      resources.ApplyResources(this.cbUnitType, "cbUnitType");
      this.cbUnitType.Name = "cbUnitType";
      // 
      // label2
      // 
      resources.ApplyResources(this.label2, "label2");
      this.label2.Name = "label2";
      // 
      // lbValidValues
      // 
      this.lbValidValues.FormattingEnabled = true;
      resources.ApplyResources(this.lbValidValues, "lbValidValues");
      this.lbValidValues.Name = "lbValidValues";
      // 
      // cbCheckRounding
      // 
      resources.ApplyResources(this.cbCheckRounding, "cbCheckRounding");
      this.cbCheckRounding.Name = "cbCheckRounding";
      this.cbCheckRounding.UseVisualStyleBackColor = true;
      // 
      // tbRoundingValues
      // 
      resources.ApplyResources(this.tbRoundingValues, "tbRoundingValues");
      this.tbRoundingValues.Name = "tbRoundingValues";
      this.toolTip1.SetToolTip(this.tbRoundingValues, resources.GetString("tbRoundingValues.ToolTip"));
      // 
      // btnGetFromModel
      // 
      resources.ApplyResources(this.btnGetFromModel, "btnGetFromModel");
      this.btnGetFromModel.Name = "btnGetFromModel";
      this.toolTip1.SetToolTip(this.btnGetFromModel, resources.GetString("btnGetFromModel.ToolTip"));
      this.btnGetFromModel.UseVisualStyleBackColor = true;
      this.btnGetFromModel.Click += new System.EventHandler(this.btnGetFromModel_Click);
      // 
      // ProjectUnitsDetails
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.btnGetFromModel);
      this.Controls.Add(this.tbRoundingValues);
      this.Controls.Add(this.cbCheckRounding);
      this.Controls.Add(this.lbValidValues);
      this.Controls.Add(this.label2);
      this.Controls.Add(this.cbUnitType);
      this.Controls.Add(this.label1);
      this.Name = "ProjectUnitsDetails";
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion

    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.ComboBox cbUnitType;
    private System.Windows.Forms.Label label2;
    private System.Windows.Forms.ListBox lbValidValues;
    private System.Windows.Forms.CheckBox cbCheckRounding;
    private System.Windows.Forms.TextBox tbRoundingValues;
    private System.Windows.Forms.ToolTip toolTip1;
    private System.Windows.Forms.Button btnGetFromModel;
  }
}
