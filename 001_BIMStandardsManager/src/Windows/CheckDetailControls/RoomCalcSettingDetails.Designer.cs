namespace BIMStandardsManager.Windows.CheckDetailControls
{
  partial class RoomCalcSettingDetails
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
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RoomCalcSettingDetails));
      this.cbCalcVolume = new System.Windows.Forms.CheckBox();
      this.cbCheckBoundary = new System.Windows.Forms.CheckBox();
      this.cbAreaOption = new System.Windows.Forms.ComboBox();
      this.cbBoundaryOption = new System.Windows.Forms.ComboBox();
      this.SuspendLayout();
      // 
      // cbCalcVolume
      // 
      resources.ApplyResources(this.cbCalcVolume, "cbCalcVolume");
      this.cbCalcVolume.Name = "cbCalcVolume";
      this.cbCalcVolume.UseVisualStyleBackColor = true;
      // 
      // cbCheckBoundary
      // 
      resources.ApplyResources(this.cbCheckBoundary, "cbCheckBoundary");
      this.cbCheckBoundary.Name = "cbCheckBoundary";
      this.cbCheckBoundary.UseVisualStyleBackColor = true;
      // 
      // cbAreaOption
      // 
      this.cbAreaOption.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cbAreaOption.FormattingEnabled = true;
      resources.ApplyResources(this.cbAreaOption, "cbAreaOption");
      this.cbAreaOption.Name = "cbAreaOption";
      // 
      // cbBoundaryOption
      // 
      this.cbBoundaryOption.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.cbBoundaryOption.FormattingEnabled = true;
      resources.ApplyResources(this.cbBoundaryOption, "cbBoundaryOption");
      this.cbBoundaryOption.Name = "cbBoundaryOption";
      // 
      // RoomCalcSettingDetails
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.cbBoundaryOption);
      this.Controls.Add(this.cbAreaOption);
      this.Controls.Add(this.cbCheckBoundary);
      this.Controls.Add(this.cbCalcVolume);
      this.Name = "RoomCalcSettingDetails";
      this.ResumeLayout(false);

    }

    #endregion

    private System.Windows.Forms.CheckBox cbCalcVolume;
    private System.Windows.Forms.CheckBox cbCheckBoundary;
    private System.Windows.Forms.ComboBox cbAreaOption;
    private System.Windows.Forms.ComboBox cbBoundaryOption;
  }
}
