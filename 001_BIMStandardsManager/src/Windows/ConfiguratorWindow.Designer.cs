namespace BIMStandardsManager.Windows
{
    partial class ConfiguratorWindow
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConfiguratorWindow));
            this.winHTMLEditorControl2 = new WinHTMLEditorControl.winHTMLEditorControl();
            this.winHTMLEditorControl1 = new WinHTMLEditorControl.winHTMLEditorControl();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.newToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.predefinedToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveAsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.checkToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.addToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.removeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.copyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.importToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.conditionsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.editToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.profileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.editToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.contentsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpOnThisCheckToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.pickTestToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.regularExpressionTesterToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.colCheckName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colCheckType = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colCheckEnabled = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colCheckCategory = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabIdentity = new System.Windows.Forms.TabPage();
            this.tbNotes = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.cbEnabled = new System.Windows.Forms.CheckBox();
            this.cbAllowCorrection = new System.Windows.Forms.CheckBox();
            this.cbReportOnly = new System.Windows.Forms.CheckBox();
            this.cbCategory = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.tbName = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.tabDetails = new System.Windows.Forms.TabPage();
            this.tabFilter = new System.Windows.Forms.TabPage();
            this.tabConditions = new System.Windows.Forms.TabPage();
            this.cbConditionOperator = new System.Windows.Forms.ComboBox();
            this.cbConditions2 = new System.Windows.Forms.ComboBox();
            this.label7 = new System.Windows.Forms.Label();
            this.cbConditions = new System.Windows.Forms.ComboBox();
            this.label6 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.tabFamilyFilter = new System.Windows.Forms.TabPage();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.rbEmbedFamilyOnly = new System.Windows.Forms.RadioButton();
            this.rbProjectOnly = new System.Windows.Forms.RadioButton();
            this.rbProjectAndEmbed = new System.Windows.Forms.RadioButton();
            this.familyElementFilterControl1 = new BIMStandardsManager.Windows.FilterControls.FamilyElementFilterControl();
            this.tabFailMessage = new System.Windows.Forms.TabPage();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.labelFailMsg = new System.Windows.Forms.Label();
            this.tabPassMessage = new System.Windows.Forms.TabPage();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this.label3 = new System.Windows.Forms.Label();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.cmsReportStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuItemInsert = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.cutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.copyToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
            this.pasteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.selectAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.tablePropertiesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.cellPropertiesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.linkPropertiesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.imagePropertiesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.winHTMLEditorControl2.SuspendLayout();
            this.winHTMLEditorControl1.SuspendLayout();
            this.menuStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.tabControl1.SuspendLayout();
            this.tabIdentity.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.tabConditions.SuspendLayout();
            this.tabFamilyFilter.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.tabFailMessage.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.tabPassMessage.SuspendLayout();
            this.tableLayoutPanel3.SuspendLayout();
            this.cmsReportStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // winHTMLEditorControl2
            // 
            resources.ApplyResources(this.winHTMLEditorControl2, "winHTMLEditorControl2");
            this.winHTMLEditorControl2.AccessibleRole = System.Windows.Forms.AccessibleRole.Alert;
            this.winHTMLEditorControl2.BackgroundImagePath = "";
            this.winHTMLEditorControl2.BaseURL = "";
            this.winHTMLEditorControl2.BodyColor = System.Drawing.Color.FromArgb(255, 255, 255);
            this.winHTMLEditorControl2.BodyHtml = "&nbsp;";
            this.winHTMLEditorControl2.BodyStyle = null;
            this.winHTMLEditorControl2.BodyText = " ";
            this.winHTMLEditorControl2.Charset = "unicode";
            this.winHTMLEditorControl2.DocumentHtml = resources.GetString("winHTMLEditorControl2.DocumentHtml");
            this.winHTMLEditorControl2.DocumentTitle = "";
            this.winHTMLEditorControl2.EditorToolStripFirst.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            resources.ApplyResources(this.winHTMLEditorControl2.EditorToolStripFirst, "winHTMLEditorControl2.WinHTMLEditorToolStrip1");
            this.winHTMLEditorControl2.EditorToolStripFirst.Name = "WinHTMLEditorToolStrip1";
            this.winHTMLEditorControl2.EditorToolStripFirst.RenderMode = System.Windows.Forms.ToolStripRenderMode.Professional;
            resources.ApplyResources(this.winHTMLEditorControl2.EditorToolStripSecond, "winHTMLEditorControl2.WinHTMLEditorToolStrip2");
            this.winHTMLEditorControl2.EditorToolStripSecond.Name = "WinHTMLEditorToolStrip2";
            this.winHTMLEditorControl2.EnterKeyResponse = WinHTMLEditorControl.EnteryKeyResponses.Paragraph;
            this.winHTMLEditorControl2.LanguageCulture = null;
            this.winHTMLEditorControl2.LicenseKey = "YOUR-WINHTMLEDITOR-LICENSE-KEY";
            this.winHTMLEditorControl2.Name = "winHTMLEditorControl2";
            this.winHTMLEditorControl2.OutputXHTML = false;
            this.winHTMLEditorControl2.ReadOnly = false;
            this.winHTMLEditorControl2.ScrollBars = WinHTMLEditorControl.ScrollBarVisibility.Auto;
            this.winHTMLEditorControl2.ToolbarConfigXML = resources.GetString("winHTMLEditorControl2.ToolbarConfigXML");
            this.winHTMLEditorControl2.WordWrap = true;
            this.winHTMLEditorControl2.ContextMenuShowing += new System.EventHandler<WinHTMLEditorControl.winHTMLEditorControl.ContextMenuShowingEventArgs>(this.onReportHTMLContextMenu);
            // 
            // winHTMLEditorControl1
            // 
            resources.ApplyResources(this.winHTMLEditorControl1, "winHTMLEditorControl1");
            this.winHTMLEditorControl1.AccessibleRole = System.Windows.Forms.AccessibleRole.Alert;
            this.winHTMLEditorControl1.BackgroundImagePath = "";
            this.winHTMLEditorControl1.BaseURL = "";
            this.winHTMLEditorControl1.BodyColor = System.Drawing.Color.FromArgb(255, 255, 255);
            this.winHTMLEditorControl1.BodyHtml = "&nbsp;";
            this.winHTMLEditorControl1.BodyStyle = null;
            this.winHTMLEditorControl1.BodyText = " ";
            this.winHTMLEditorControl1.Charset = "unicode";
            this.winHTMLEditorControl1.DocumentHtml = resources.GetString("winHTMLEditorControl1.DocumentHtml");
            this.winHTMLEditorControl1.DocumentTitle = "";
            this.winHTMLEditorControl1.EditorToolStripFirst.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            resources.ApplyResources(this.winHTMLEditorControl1.EditorToolStripFirst, "winHTMLEditorControl1.WinHTMLEditorToolStrip1");
            this.winHTMLEditorControl1.EditorToolStripFirst.Name = "WinHTMLEditorToolStrip1";
            this.winHTMLEditorControl1.EditorToolStripFirst.RenderMode = System.Windows.Forms.ToolStripRenderMode.Professional;
            resources.ApplyResources(this.winHTMLEditorControl1.EditorToolStripSecond, "winHTMLEditorControl1.WinHTMLEditorToolStrip2");
            this.winHTMLEditorControl1.EditorToolStripSecond.Name = "WinHTMLEditorToolStrip2";
            this.winHTMLEditorControl1.EnterKeyResponse = WinHTMLEditorControl.EnteryKeyResponses.Paragraph;
            this.winHTMLEditorControl1.LanguageCulture = null;
            this.winHTMLEditorControl1.LicenseKey = "YOUR-WINHTMLEDITOR-LICENSE-KEY";
            this.winHTMLEditorControl1.Name = "winHTMLEditorControl1";
            this.winHTMLEditorControl1.OutputXHTML = false;
            this.winHTMLEditorControl1.ReadOnly = false;
            this.winHTMLEditorControl1.ScrollBars = WinHTMLEditorControl.ScrollBarVisibility.Auto;
            this.winHTMLEditorControl1.ToolbarConfigXML = resources.GetString("winHTMLEditorControl1.ToolbarConfigXML");
            this.winHTMLEditorControl1.WordWrap = true;
            this.winHTMLEditorControl1.ContextMenuShowing += new System.EventHandler<WinHTMLEditorControl.winHTMLEditorControl.ContextMenuShowingEventArgs>(this.onReportHTMLContextMenu);
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.checkToolStripMenuItem,
            this.conditionsToolStripMenuItem,
            this.profileToolStripMenuItem,
            this.helpToolStripMenuItem});
            resources.ApplyResources(this.menuStrip1, "menuStrip1");
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.MenuActivate += new System.EventHandler(this.menuStrip1_MenuActivate);
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.newToolStripMenuItem,
            this.openToolStripMenuItem,
            this.predefinedToolStripMenuItem,
            this.saveToolStripMenuItem,
            this.saveAsToolStripMenuItem,
            this.toolStripSeparator1,
            this.exitToolStripMenuItem});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            resources.ApplyResources(this.fileToolStripMenuItem, "fileToolStripMenuItem");
            // 
            // newToolStripMenuItem
            // 
            this.newToolStripMenuItem.Name = "newToolStripMenuItem";
            resources.ApplyResources(this.newToolStripMenuItem, "newToolStripMenuItem");
            this.newToolStripMenuItem.Click += new System.EventHandler(this.newToolStripMenuItem_Click);
            // 
            // openToolStripMenuItem
            // 
            this.openToolStripMenuItem.Name = "openToolStripMenuItem";
            resources.ApplyResources(this.openToolStripMenuItem, "openToolStripMenuItem");
            this.openToolStripMenuItem.Click += new System.EventHandler(this.openToolStripMenuItem_Click);
            // 
            // predefinedToolStripMenuItem
            // 
            this.predefinedToolStripMenuItem.Name = "predefinedToolStripMenuItem";
            resources.ApplyResources(this.predefinedToolStripMenuItem, "predefinedToolStripMenuItem");
            // 
            // saveToolStripMenuItem
            // 
            this.saveToolStripMenuItem.Name = "saveToolStripMenuItem";
            resources.ApplyResources(this.saveToolStripMenuItem, "saveToolStripMenuItem");
            this.saveToolStripMenuItem.Click += new System.EventHandler(this.saveToolStripMenuItem_Click);
            // 
            // saveAsToolStripMenuItem
            // 
            this.saveAsToolStripMenuItem.Name = "saveAsToolStripMenuItem";
            resources.ApplyResources(this.saveAsToolStripMenuItem, "saveAsToolStripMenuItem");
            this.saveAsToolStripMenuItem.Click += new System.EventHandler(this.saveAsToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            resources.ApplyResources(this.exitToolStripMenuItem, "exitToolStripMenuItem");
            this.exitToolStripMenuItem.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
            // 
            // checkToolStripMenuItem
            // 
            this.checkToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.addToolStripMenuItem,
            this.removeToolStripMenuItem,
            this.toolStripSeparator2,
            this.copyToolStripMenuItem,
            this.importToolStripMenuItem});
            this.checkToolStripMenuItem.Name = "checkToolStripMenuItem";
            resources.ApplyResources(this.checkToolStripMenuItem, "checkToolStripMenuItem");
            // 
            // addToolStripMenuItem
            // 
            this.addToolStripMenuItem.Name = "addToolStripMenuItem";
            resources.ApplyResources(this.addToolStripMenuItem, "addToolStripMenuItem");
            // 
            // removeToolStripMenuItem
            // 
            this.removeToolStripMenuItem.Name = "removeToolStripMenuItem";
            resources.ApplyResources(this.removeToolStripMenuItem, "removeToolStripMenuItem");
            this.removeToolStripMenuItem.Click += new System.EventHandler(this.removeToolStripMenuItem_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            // 
            // copyToolStripMenuItem
            // 
            this.copyToolStripMenuItem.Name = "copyToolStripMenuItem";
            resources.ApplyResources(this.copyToolStripMenuItem, "copyToolStripMenuItem");
            this.copyToolStripMenuItem.Click += new System.EventHandler(this.copyToolStripMenuItem_Click);
            // 
            // importToolStripMenuItem
            // 
            this.importToolStripMenuItem.Name = "importToolStripMenuItem";
            resources.ApplyResources(this.importToolStripMenuItem, "importToolStripMenuItem");
            this.importToolStripMenuItem.Click += new System.EventHandler(this.importToolStripMenuItem_Click);
            // 
            // conditionsToolStripMenuItem
            // 
            this.conditionsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.editToolStripMenuItem1});
            this.conditionsToolStripMenuItem.Name = "conditionsToolStripMenuItem";
            resources.ApplyResources(this.conditionsToolStripMenuItem, "conditionsToolStripMenuItem");
            // 
            // editToolStripMenuItem1
            // 
            this.editToolStripMenuItem1.Name = "editToolStripMenuItem1";
            resources.ApplyResources(this.editToolStripMenuItem1, "editToolStripMenuItem1");
            this.editToolStripMenuItem1.Click += new System.EventHandler(this.editToolStripMenuItem1_Click);
            // 
            // profileToolStripMenuItem
            // 
            this.profileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.editToolStripMenuItem});
            this.profileToolStripMenuItem.Name = "profileToolStripMenuItem";
            resources.ApplyResources(this.profileToolStripMenuItem, "profileToolStripMenuItem");
            // 
            // editToolStripMenuItem
            // 
            this.editToolStripMenuItem.Name = "editToolStripMenuItem";
            resources.ApplyResources(this.editToolStripMenuItem, "editToolStripMenuItem");
            this.editToolStripMenuItem.Click += new System.EventHandler(this.editToolStripMenuItem_Click);
            // 
            // helpToolStripMenuItem
            // 
            this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.contentsToolStripMenuItem,
            this.helpOnThisCheckToolStripMenuItem,
            this.toolStripSeparator5,
            this.pickTestToolStripMenuItem,
            this.regularExpressionTesterToolStripMenuItem,
            this.toolStripSeparator6,
            this.aboutToolStripMenuItem});
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            resources.ApplyResources(this.helpToolStripMenuItem, "helpToolStripMenuItem");
            // 
            // contentsToolStripMenuItem
            // 
            this.contentsToolStripMenuItem.Name = "contentsToolStripMenuItem";
            resources.ApplyResources(this.contentsToolStripMenuItem, "contentsToolStripMenuItem");
            this.contentsToolStripMenuItem.Click += new System.EventHandler(this.contentsToolStripMenuItem_Click);
            // 
            // helpOnThisCheckToolStripMenuItem
            // 
            this.helpOnThisCheckToolStripMenuItem.Name = "helpOnThisCheckToolStripMenuItem";
            resources.ApplyResources(this.helpOnThisCheckToolStripMenuItem, "helpOnThisCheckToolStripMenuItem");
            this.helpOnThisCheckToolStripMenuItem.Click += new System.EventHandler(this.helpOnThisCheckToolStripMenuItem_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            resources.ApplyResources(this.toolStripSeparator5, "toolStripSeparator5");
            // 
            // pickTestToolStripMenuItem
            // 
            this.pickTestToolStripMenuItem.Name = "pickTestToolStripMenuItem";
            resources.ApplyResources(this.pickTestToolStripMenuItem, "pickTestToolStripMenuItem");
            this.pickTestToolStripMenuItem.Click += new System.EventHandler(this.pickTestToolStripMenuItem_Click);
            // 
            // regularExpressionTesterToolStripMenuItem
            // 
            this.regularExpressionTesterToolStripMenuItem.Name = "regularExpressionTesterToolStripMenuItem";
            resources.ApplyResources(this.regularExpressionTesterToolStripMenuItem, "regularExpressionTesterToolStripMenuItem");
            this.regularExpressionTesterToolStripMenuItem.Click += new System.EventHandler(this.regularExpressionTesterToolStripMenuItem_Click);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            resources.ApplyResources(this.toolStripSeparator6, "toolStripSeparator6");
            // 
            // aboutToolStripMenuItem
            // 
            this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
            resources.ApplyResources(this.aboutToolStripMenuItem, "aboutToolStripMenuItem");
            this.aboutToolStripMenuItem.Click += new System.EventHandler(this.aboutToolStripMenuItem_Click);
            // 
            // splitContainer1
            // 
            resources.ApplyResources(this.splitContainer1, "splitContainer1");
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Panel1.Controls.Add(this.dataGridView1);
            this.splitContainer1.Panel2.Controls.Add(this.tabControl1);
            this.splitContainer1.Panel2.Controls.Add(this.statusStrip1);
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colCheckName,
            this.colCheckType,
            this.colCheckEnabled,
            this.colCheckCategory});
            resources.ApplyResources(this.dataGridView1, "dataGridView1");
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.ReadOnly = true;
            this.dataGridView1.RowTemplate.Height = 24;
            this.dataGridView1.DataBindingComplete += new System.Windows.Forms.DataGridViewBindingCompleteEventHandler(this.dataGridView1_DataBindingComplete);
            this.dataGridView1.RowValidating += new System.Windows.Forms.DataGridViewCellCancelEventHandler(this.dataGridView1_RowValidating);
            this.dataGridView1.SelectionChanged += new System.EventHandler(this.onRowSelectionChanged);
            // 
            // colCheckName
            // 
            this.colCheckName.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colCheckName.DataPropertyName = "NameDisplay";
            this.colCheckName.FillWeight = 50F;
            resources.ApplyResources(this.colCheckName, "colCheckName");
            this.colCheckName.Name = "colCheckName";
            this.colCheckName.ReadOnly = true;
            // 
            // colCheckType
            // 
            this.colCheckType.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colCheckType.DataPropertyName = "DisplayName";
            this.colCheckType.FillWeight = 20F;
            resources.ApplyResources(this.colCheckType, "colCheckType");
            this.colCheckType.Name = "colCheckType";
            this.colCheckType.ReadOnly = true;
            // 
            // colCheckEnabled
            // 
            this.colCheckEnabled.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.colCheckEnabled.DataPropertyName = "EnabledDisplay";
            this.colCheckEnabled.FillWeight = 5F;
            resources.ApplyResources(this.colCheckEnabled, "colCheckEnabled");
            this.colCheckEnabled.Name = "colCheckEnabled";
            this.colCheckEnabled.ReadOnly = true;
            // 
            // colCheckCategory
            // 
            this.colCheckCategory.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colCheckCategory.DataPropertyName = "CategoryDisplay";
            this.colCheckCategory.FillWeight = 10F;
            resources.ApplyResources(this.colCheckCategory, "colCheckCategory");
            this.colCheckCategory.Name = "colCheckCategory";
            this.colCheckCategory.ReadOnly = true;
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabIdentity);
            this.tabControl1.Controls.Add(this.tabDetails);
            this.tabControl1.Controls.Add(this.tabFilter);
            this.tabControl1.Controls.Add(this.tabConditions);
            this.tabControl1.Controls.Add(this.tabFamilyFilter);
            this.tabControl1.Controls.Add(this.tabFailMessage);
            this.tabControl1.Controls.Add(this.tabPassMessage);
            resources.ApplyResources(this.tabControl1, "tabControl1");
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.SelectedIndexChanged += new System.EventHandler(this.onTabSelectedChange);
            // 
            // tabIdentity
            // 
            resources.ApplyResources(this.tabIdentity, "tabIdentity");
            this.tabIdentity.Controls.Add(this.tbNotes);
            this.tabIdentity.Controls.Add(this.label4);
            this.tabIdentity.Controls.Add(this.groupBox1);
            this.tabIdentity.Controls.Add(this.cbCategory);
            this.tabIdentity.Controls.Add(this.label2);
            this.tabIdentity.Controls.Add(this.tbName);
            this.tabIdentity.Controls.Add(this.label1);
            this.tabIdentity.Name = "tabIdentity";
            this.tabIdentity.UseVisualStyleBackColor = true;
            // 
            // tbNotes
            // 
            resources.ApplyResources(this.tbNotes, "tbNotes");
            this.tbNotes.Name = "tbNotes";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.cbEnabled);
            this.groupBox1.Controls.Add(this.cbAllowCorrection);
            this.groupBox1.Controls.Add(this.cbReportOnly);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // cbEnabled
            // 
            resources.ApplyResources(this.cbEnabled, "cbEnabled");
            this.cbEnabled.Name = "cbEnabled";
            this.cbEnabled.UseVisualStyleBackColor = true;
            this.cbEnabled.CheckedChanged += new System.EventHandler(this.updateModeOptions);
            // 
            // cbAllowCorrection
            // 
            resources.ApplyResources(this.cbAllowCorrection, "cbAllowCorrection");
            this.cbAllowCorrection.Name = "cbAllowCorrection";
            this.cbAllowCorrection.UseVisualStyleBackColor = true;
            // 
            // cbReportOnly
            // 
            resources.ApplyResources(this.cbReportOnly, "cbReportOnly");
            this.cbReportOnly.Name = "cbReportOnly";
            this.cbReportOnly.UseVisualStyleBackColor = true;
            this.cbReportOnly.CheckedChanged += new System.EventHandler(this.updateModeOptions);
            // 
            // cbCategory
            // 
            this.cbCategory.FormattingEnabled = true;
            resources.ApplyResources(this.cbCategory, "cbCategory");
            this.cbCategory.Name = "cbCategory";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // tbName
            // 
            resources.ApplyResources(this.tbName, "tbName");
            this.tbName.Name = "tbName";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // tabDetails
            // 
            resources.ApplyResources(this.tabDetails, "tabDetails");
            this.tabDetails.Name = "tabDetails";
            this.tabDetails.UseVisualStyleBackColor = true;
            this.tabDetails.Validating += new System.ComponentModel.CancelEventHandler(this.tabDetails_Validating);
            // 
            // tabFilter
            // 
            resources.ApplyResources(this.tabFilter, "tabFilter");
            this.tabFilter.Name = "tabFilter";
            this.tabFilter.UseVisualStyleBackColor = true;
            // 
            // tabConditions
            // 
            this.tabConditions.Controls.Add(this.cbConditionOperator);
            this.tabConditions.Controls.Add(this.cbConditions2);
            this.tabConditions.Controls.Add(this.label7);
            this.tabConditions.Controls.Add(this.cbConditions);
            this.tabConditions.Controls.Add(this.label6);
            this.tabConditions.Controls.Add(this.label5);
            resources.ApplyResources(this.tabConditions, "tabConditions");
            this.tabConditions.Name = "tabConditions";
            this.tabConditions.UseVisualStyleBackColor = true;
            this.tabConditions.Validating += new System.ComponentModel.CancelEventHandler(this.tabConditions_Validating);
            // 
            // cbConditionOperator
            // 
            this.cbConditionOperator.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbConditionOperator.FormattingEnabled = true;
            resources.ApplyResources(this.cbConditionOperator, "cbConditionOperator");
            this.cbConditionOperator.Name = "cbConditionOperator";
            this.cbConditionOperator.SelectedIndexChanged += new System.EventHandler(this.cbConditionOperator_SelectedIndexChanged);
            // 
            // cbConditions2
            // 
            this.cbConditions2.FormattingEnabled = true;
            resources.ApplyResources(this.cbConditions2, "cbConditions2");
            this.cbConditions2.Name = "cbConditions2";
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // cbConditions
            // 
            this.cbConditions.FormattingEnabled = true;
            resources.ApplyResources(this.cbConditions, "cbConditions");
            this.cbConditions.Name = "cbConditions";
            this.cbConditions.SelectedIndexChanged += new System.EventHandler(this.cbConditions_SelectedIndexChanged);
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // tabFamilyFilter
            // 
            this.tabFamilyFilter.Controls.Add(this.tableLayoutPanel1);
            resources.ApplyResources(this.tabFamilyFilter, "tabFamilyFilter");
            this.tabFamilyFilter.Name = "tabFamilyFilter";
            this.tabFamilyFilter.UseVisualStyleBackColor = true;
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.groupBox2, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.familyElementFilterControl1, 0, 1);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // groupBox2
            // 
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Controls.Add(this.rbEmbedFamilyOnly);
            this.groupBox2.Controls.Add(this.rbProjectOnly);
            this.groupBox2.Controls.Add(this.rbProjectAndEmbed);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // rbEmbedFamilyOnly
            // 
            resources.ApplyResources(this.rbEmbedFamilyOnly, "rbEmbedFamilyOnly");
            this.rbEmbedFamilyOnly.Name = "rbEmbedFamilyOnly";
            this.rbEmbedFamilyOnly.UseVisualStyleBackColor = true;
            // 
            // rbProjectOnly
            // 
            this.rbProjectOnly.Checked = true;
            resources.ApplyResources(this.rbProjectOnly, "rbProjectOnly");
            this.rbProjectOnly.Name = "rbProjectOnly";
            this.rbProjectOnly.TabStop = true;
            this.rbProjectOnly.UseVisualStyleBackColor = true;
            // 
            // rbProjectAndEmbed
            // 
            resources.ApplyResources(this.rbProjectAndEmbed, "rbProjectAndEmbed");
            this.rbProjectAndEmbed.Name = "rbProjectAndEmbed";
            this.rbProjectAndEmbed.UseVisualStyleBackColor = true;
            // 
            // familyElementFilterControl1
            // 
            resources.ApplyResources(this.familyElementFilterControl1, "familyElementFilterControl1");
            this.familyElementFilterControl1.Name = "familyElementFilterControl1";
            // 
            // tabFailMessage
            // 
            this.tabFailMessage.Controls.Add(this.tableLayoutPanel2);
            resources.ApplyResources(this.tabFailMessage, "tabFailMessage");
            this.tabFailMessage.Name = "tabFailMessage";
            this.tabFailMessage.UseVisualStyleBackColor = true;
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel2.Controls.Add(this.labelFailMsg, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.winHTMLEditorControl2, 0, 1);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // labelFailMsg
            // 
            resources.ApplyResources(this.labelFailMsg, "labelFailMsg");
            this.labelFailMsg.Name = "labelFailMsg";
            // 
            // tabPassMessage
            // 
            this.tabPassMessage.Controls.Add(this.tableLayoutPanel3);
            resources.ApplyResources(this.tabPassMessage, "tabPassMessage");
            this.tabPassMessage.Name = "tabPassMessage";
            this.tabPassMessage.UseVisualStyleBackColor = true;
            // 
            // tableLayoutPanel3
            // 
            resources.ApplyResources(this.tableLayoutPanel3, "tableLayoutPanel3");
            this.tableLayoutPanel3.Controls.Add(this.label3, 0, 0);
            this.tableLayoutPanel3.Controls.Add(this.winHTMLEditorControl1, 0, 1);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // statusStrip1
            // 
            resources.ApplyResources(this.statusStrip1, "statusStrip1");
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.SizingGrip = false;
            // 
            // cmsReportStrip
            // 
            this.cmsReportStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItemInsert,
            this.toolStripSeparator3,
            this.cutToolStripMenuItem,
            this.copyToolStripMenuItem1,
            this.pasteToolStripMenuItem,
            this.selectAllToolStripMenuItem,
            this.toolStripSeparator4,
            this.tablePropertiesToolStripMenuItem,
            this.cellPropertiesToolStripMenuItem,
            this.linkPropertiesToolStripMenuItem,
            this.imagePropertiesToolStripMenuItem});
            this.cmsReportStrip.Name = "cmsReportStrip";
            resources.ApplyResources(this.cmsReportStrip, "cmsReportStrip");
            // 
            // toolStripMenuItemInsert
            // 
            this.toolStripMenuItemInsert.Name = "toolStripMenuItemInsert";
            resources.ApplyResources(this.toolStripMenuItemInsert, "toolStripMenuItemInsert");
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
            // 
            // cutToolStripMenuItem
            // 
            this.cutToolStripMenuItem.Name = "cutToolStripMenuItem";
            resources.ApplyResources(this.cutToolStripMenuItem, "cutToolStripMenuItem");
            this.cutToolStripMenuItem.Tag = "Cut";
            this.cutToolStripMenuItem.Click += new System.EventHandler(this.onContextStdOperation);
            // 
            // copyToolStripMenuItem1
            // 
            this.copyToolStripMenuItem1.Name = "copyToolStripMenuItem1";
            resources.ApplyResources(this.copyToolStripMenuItem1, "copyToolStripMenuItem1");
            this.copyToolStripMenuItem1.Tag = "Copy";
            this.copyToolStripMenuItem1.Click += new System.EventHandler(this.onContextStdOperation);
            // 
            // pasteToolStripMenuItem
            // 
            this.pasteToolStripMenuItem.Name = "pasteToolStripMenuItem";
            resources.ApplyResources(this.pasteToolStripMenuItem, "pasteToolStripMenuItem");
            this.pasteToolStripMenuItem.Tag = "Paste";
            this.pasteToolStripMenuItem.Click += new System.EventHandler(this.onContextStdOperation);
            // 
            // selectAllToolStripMenuItem
            // 
            this.selectAllToolStripMenuItem.Name = "selectAllToolStripMenuItem";
            resources.ApplyResources(this.selectAllToolStripMenuItem, "selectAllToolStripMenuItem");
            this.selectAllToolStripMenuItem.Tag = "Select All";
            this.selectAllToolStripMenuItem.Click += new System.EventHandler(this.onContextStdOperation);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            resources.ApplyResources(this.toolStripSeparator4, "toolStripSeparator4");
            // 
            // tablePropertiesToolStripMenuItem
            // 
            this.tablePropertiesToolStripMenuItem.Name = "tablePropertiesToolStripMenuItem";
            resources.ApplyResources(this.tablePropertiesToolStripMenuItem, "tablePropertiesToolStripMenuItem");
            this.tablePropertiesToolStripMenuItem.Tag = "Table";
            this.tablePropertiesToolStripMenuItem.Click += new System.EventHandler(this.onContextStdOperation);
            // 
            // cellPropertiesToolStripMenuItem
            // 
            this.cellPropertiesToolStripMenuItem.Name = "cellPropertiesToolStripMenuItem";
            resources.ApplyResources(this.cellPropertiesToolStripMenuItem, "cellPropertiesToolStripMenuItem");
            this.cellPropertiesToolStripMenuItem.Tag = "Cell";
            this.cellPropertiesToolStripMenuItem.Click += new System.EventHandler(this.onContextStdOperation);
            // 
            // linkPropertiesToolStripMenuItem
            // 
            this.linkPropertiesToolStripMenuItem.Name = "linkPropertiesToolStripMenuItem";
            resources.ApplyResources(this.linkPropertiesToolStripMenuItem, "linkPropertiesToolStripMenuItem");
            this.linkPropertiesToolStripMenuItem.Tag = "Link";
            this.linkPropertiesToolStripMenuItem.Click += new System.EventHandler(this.onContextStdOperation);
            // 
            // imagePropertiesToolStripMenuItem
            // 
            this.imagePropertiesToolStripMenuItem.Name = "imagePropertiesToolStripMenuItem";
            resources.ApplyResources(this.imagePropertiesToolStripMenuItem, "imagePropertiesToolStripMenuItem");
            this.imagePropertiesToolStripMenuItem.Tag = "Image";
            this.imagePropertiesToolStripMenuItem.Click += new System.EventHandler(this.onContextStdOperation);
            // 
            // ConfiguratorWindow
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.menuStrip1);
            this.KeyPreview = true;
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "ConfiguratorWindow";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ConfiguratorWindow_FormClosing);
            this.Load += new System.EventHandler(this.onFormLoad);
            this.VisibleChanged += new System.EventHandler(this.ConfiguratorWindow_VisibleChanged);
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.ConfiguratorWindow_HelpRequested);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.onKeyDown);
            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.onKeyPress);
            this.winHTMLEditorControl2.ResumeLayout(false);
            this.winHTMLEditorControl2.PerformLayout();
            this.winHTMLEditorControl1.ResumeLayout(false);
            this.winHTMLEditorControl1.PerformLayout();
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.Panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.tabControl1.ResumeLayout(false);
            this.tabIdentity.ResumeLayout(false);
            this.tabIdentity.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.tabConditions.ResumeLayout(false);
            this.tabFamilyFilter.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.tabFailMessage.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tabPassMessage.ResumeLayout(false);
            this.tableLayoutPanel3.ResumeLayout(false);
            this.cmsReportStrip.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.DataGridView dataGridView1;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabIdentity;
        private System.Windows.Forms.TabPage tabPassMessage;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.TextBox tbName;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.CheckBox cbEnabled;
        private System.Windows.Forms.ComboBox cbCategory;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TabPage tabDetails;
        private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem openToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem checkToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem addToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem removeToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem aboutToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveAsToolStripMenuItem;
        private System.Windows.Forms.TabPage tabFilter;
        private System.Windows.Forms.ToolStripMenuItem predefinedToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem copyToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem pickTestToolStripMenuItem;
        private System.Windows.Forms.CheckBox cbReportOnly;
        private System.Windows.Forms.ContextMenuStrip cmsReportStrip;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemInsert;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripMenuItem cutToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem copyToolStripMenuItem1;
        private System.Windows.Forms.ToolStripMenuItem pasteToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem selectAllToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.TabPage tabFailMessage;
        private System.Windows.Forms.Label labelFailMsg;
        private WinHTMLEditorControl.winHTMLEditorControl winHTMLEditorControl2;
        private System.Windows.Forms.Label label3;
        private WinHTMLEditorControl.winHTMLEditorControl winHTMLEditorControl1;
        private System.Windows.Forms.ToolStripMenuItem tablePropertiesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem cellPropertiesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem linkPropertiesToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem imagePropertiesToolStripMenuItem;
        private System.Windows.Forms.CheckBox cbAllowCorrection;
        private System.Windows.Forms.ToolStripMenuItem regularExpressionTesterToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem profileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem editToolStripMenuItem;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.TextBox tbNotes;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.ToolStripMenuItem contentsToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
        private System.Windows.Forms.ToolStripMenuItem newToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem importToolStripMenuItem;
        private System.Windows.Forms.TabPage tabFamilyFilter;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.RadioButton rbProjectOnly;
        private System.Windows.Forms.RadioButton rbProjectAndEmbed;
        private System.Windows.Forms.RadioButton rbEmbedFamilyOnly;
        private BIMStandardsManager.Windows.FilterControls.FamilyElementFilterControl familyElementFilterControl1;
        private System.Windows.Forms.ToolStripMenuItem helpOnThisCheckToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem conditionsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem editToolStripMenuItem1;
        private System.Windows.Forms.TabPage tabConditions;
        private System.Windows.Forms.ComboBox cbConditions;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.ComboBox cbConditionOperator;
        private System.Windows.Forms.ComboBox cbConditions2;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.DataGridViewTextBoxColumn colCheckName;
        private System.Windows.Forms.DataGridViewTextBoxColumn colCheckType;
        private System.Windows.Forms.DataGridViewTextBoxColumn colCheckEnabled;
        private System.Windows.Forms.DataGridViewTextBoxColumn colCheckCategory;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
    }
}
