namespace BIMStandardsManager.Windows.CheckDetailControls
{
  partial class RestrictedTextDetails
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
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RestrictedTextDetails));
      this.cbRegex = new System.Windows.Forms.CheckBox();
      this.tbSearch = new System.Windows.Forms.TextBox();
      this.cbReplace = new System.Windows.Forms.CheckBox();
      this.label3 = new System.Windows.Forms.Label();
      this.tbReplacement = new System.Windows.Forms.TextBox();
      this.cbCase = new System.Windows.Forms.CheckBox();
      this.btnAdd = new System.Windows.Forms.Button();
      this.btnUpdate = new System.Windows.Forms.Button();
      this.btnRemove = new System.Windows.Forms.Button();
      this.dgvConfigs = new System.Windows.Forms.DataGridView();
      this.colConfigType = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.colCase = new System.Windows.Forms.DataGridViewCheckBoxColumn();
      this.colTextSearch = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.colReplaceText = new System.Windows.Forms.DataGridViewCheckBoxColumn();
      this.colReplacementText = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.groupBox1 = new System.Windows.Forms.GroupBox();
      this.label1 = new System.Windows.Forms.Label();
      this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
      ((System.ComponentModel.ISupportInitialize)(this.dgvConfigs)).BeginInit();
      this.groupBox1.SuspendLayout();
      this.tableLayoutPanel1.SuspendLayout();
      this.SuspendLayout();
      // 
      // cbRegex
      // 
      resources.ApplyResources(this.cbRegex, "cbRegex");
      this.cbRegex.Name = "cbRegex";
      this.cbRegex.UseVisualStyleBackColor = true;
      // 
      // tbSearch
      // 
      resources.ApplyResources(this.tbSearch, "tbSearch");
      this.tbSearch.Name = "tbSearch";
      // 
      // cbReplace
      // 
      resources.ApplyResources(this.cbReplace, "cbReplace");
      this.cbReplace.Name = "cbReplace";
      this.cbReplace.UseVisualStyleBackColor = true;
      // 
      // label3
      // 
      resources.ApplyResources(this.label3, "label3");
      this.label3.Name = "label3";
      // 
      // tbReplacement
      // 
      resources.ApplyResources(this.tbReplacement, "tbReplacement");
      this.tbReplacement.Name = "tbReplacement";
      // 
      // cbCase
      // 
      resources.ApplyResources(this.cbCase, "cbCase");
      this.cbCase.Name = "cbCase";
      this.cbCase.UseVisualStyleBackColor = true;
      // 
      // btnAdd
      // 
      resources.ApplyResources(this.btnAdd, "btnAdd");
      this.btnAdd.Name = "btnAdd";
      this.btnAdd.UseVisualStyleBackColor = true;
      this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
      // 
      // btnUpdate
      // 
      resources.ApplyResources(this.btnUpdate, "btnUpdate");
      this.btnUpdate.Name = "btnUpdate";
      this.btnUpdate.UseVisualStyleBackColor = true;
      this.btnUpdate.Click += new System.EventHandler(this.btnUpdate_Click);
      // 
      // btnRemove
      // 
      resources.ApplyResources(this.btnRemove, "btnRemove");
      this.btnRemove.Name = "btnRemove";
      this.btnRemove.UseVisualStyleBackColor = true;
      this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
      // 
      // dgvConfigs
      // 
      this.dgvConfigs.AllowDrop = true;
      this.dgvConfigs.AllowUserToAddRows = false;
      this.dgvConfigs.AllowUserToDeleteRows = false;
      this.dgvConfigs.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
      this.dgvConfigs.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colConfigType,
            this.colCase,
            this.colTextSearch,
            this.colReplaceText,
            this.colReplacementText});
      resources.ApplyResources(this.dgvConfigs, "dgvConfigs");
      this.dgvConfigs.Name = "dgvConfigs";
      this.dgvConfigs.ReadOnly = true;
      this.dgvConfigs.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvConfigs_CellContentClick);
      // 
      // colConfigType
      // 
      this.colConfigType.DataPropertyName = "ConfigType";
      this.colConfigType.HeaderText = BIMStandardsManager.Resources.CommonResources.String_Type;
      this.colConfigType.Name = "colConfigType";
      this.colConfigType.ReadOnly = true;
      // 
      // colCase
      // 
      this.colCase.DataPropertyName = "CaseSensitive";
      this.colCase.HeaderText = BIMStandardsManager.Resources.CommonResources.String_Case;
      this.colCase.Name = "colCase";
      this.colCase.ReadOnly = true;
      // 
      // colTextSearch
      // 
      this.colTextSearch.DataPropertyName = "PlainText";
      this.colTextSearch.HeaderText = BIMStandardsManager.Resources.CommonResources.String_TextToSeachFor;
      this.colTextSearch.Name = "colTextSearch";
      this.colTextSearch.ReadOnly = true;
      // 
      // colReplaceText
      // 
      this.colReplaceText.DataPropertyName = "Replace";
      this.colReplaceText.HeaderText = BIMStandardsManager.Resources.CommonResources.String_Replace;
      this.colReplaceText.Name = "colReplaceText";
      this.colReplaceText.ReadOnly = true;
      // 
      // colReplacementText
      // 
      this.colReplacementText.DataPropertyName = "Replacement";
      this.colReplacementText.HeaderText = BIMStandardsManager.Resources.CommonResources.String_ReplacementText;
      this.colReplacementText.Name = "colReplacementText";
      this.colReplacementText.ReadOnly = true;
      // 
      // groupBox1
      // 
      this.groupBox1.Controls.Add(this.cbCase);
      this.groupBox1.Controls.Add(this.cbReplace);
      this.groupBox1.Controls.Add(this.cbRegex);
      resources.ApplyResources(this.groupBox1, "groupBox1");
      this.groupBox1.Name = "groupBox1";
      this.groupBox1.TabStop = false;
      // 
      // label1
      // 
      resources.ApplyResources(this.label1, "label1");
      this.label1.Name = "label1";
      // 
      // tableLayoutPanel1
      // 
      resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
      this.tableLayoutPanel1.Controls.Add(this.label1, 0, 0);
      this.tableLayoutPanel1.Controls.Add(this.tbSearch, 0, 1);
      this.tableLayoutPanel1.Controls.Add(this.tbReplacement, 0, 3);
      this.tableLayoutPanel1.Controls.Add(this.label3, 0, 2);
      this.tableLayoutPanel1.Name = "tableLayoutPanel1";
      // 
      // RestrictedTextDetails
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.tableLayoutPanel1);
      this.Controls.Add(this.groupBox1);
      this.Controls.Add(this.dgvConfigs);
      this.Controls.Add(this.btnRemove);
      this.Controls.Add(this.btnUpdate);
      this.Controls.Add(this.btnAdd);
      this.Name = "RestrictedTextDetails";
      ((System.ComponentModel.ISupportInitialize)(this.dgvConfigs)).EndInit();
      this.groupBox1.ResumeLayout(false);
      this.tableLayoutPanel1.ResumeLayout(false);
      this.tableLayoutPanel1.PerformLayout();
      this.ResumeLayout(false);

    }

    #endregion

    private System.Windows.Forms.CheckBox cbRegex;
    private System.Windows.Forms.TextBox tbSearch;
    private System.Windows.Forms.CheckBox cbReplace;
    private System.Windows.Forms.Label label3;
    private System.Windows.Forms.TextBox tbReplacement;
    private System.Windows.Forms.Button btnAdd;
    private System.Windows.Forms.Button btnUpdate;
    private System.Windows.Forms.Button btnRemove;
    private System.Windows.Forms.CheckBox cbCase;
    private System.Windows.Forms.DataGridView dgvConfigs;
    private System.Windows.Forms.GroupBox groupBox1;
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.DataGridViewTextBoxColumn colConfigType;
    private System.Windows.Forms.DataGridViewCheckBoxColumn colCase;
    private System.Windows.Forms.DataGridViewTextBoxColumn colTextSearch;
    private System.Windows.Forms.DataGridViewCheckBoxColumn colReplaceText;
    private System.Windows.Forms.DataGridViewTextBoxColumn colReplacementText;
    private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
  }
}
