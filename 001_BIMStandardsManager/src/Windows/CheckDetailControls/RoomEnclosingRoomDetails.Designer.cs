namespace BIMStandardsManager.Windows.CheckDetailControls
{
  partial class RoomEnclosingRoomDetails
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
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RoomEnclosingRoomDetails));
      this.groupBox1 = new System.Windows.Forms.GroupBox();
      this.rbTwoD = new System.Windows.Forms.RadioButton();
      this.rbThreeD = new System.Windows.Forms.RadioButton();
      this.groupBox1.SuspendLayout();
      this.SuspendLayout();
      // 
      // groupBox1
      // 
      this.groupBox1.Controls.Add(this.rbTwoD);
      this.groupBox1.Controls.Add(this.rbThreeD);
      resources.ApplyResources(this.groupBox1, "groupBox1");
      this.groupBox1.Name = "groupBox1";
      this.groupBox1.TabStop = false;
      // 
      // rbTwoD
      // 
      resources.ApplyResources(this.rbTwoD, "rbTwoD");
      this.rbTwoD.Name = "rbTwoD";
      this.rbTwoD.UseVisualStyleBackColor = true;
      // 
      // rbThreeD
      // 
      this.rbThreeD.Checked = true;
      resources.ApplyResources(this.rbThreeD, "rbThreeD");
      this.rbThreeD.Name = "rbThreeD";
      this.rbThreeD.TabStop = true;
      this.rbThreeD.UseVisualStyleBackColor = true;
      // 
      // RoomEnclosingRoomDetails
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.groupBox1);
      this.Name = "RoomEnclosingRoomDetails";
      this.groupBox1.ResumeLayout(false);
      this.ResumeLayout(false);

    }

    #endregion

    private System.Windows.Forms.GroupBox groupBox1;
    private System.Windows.Forms.RadioButton rbTwoD;
    private System.Windows.Forms.RadioButton rbThreeD;
  }
}
