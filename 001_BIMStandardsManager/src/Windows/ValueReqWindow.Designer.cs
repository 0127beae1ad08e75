namespace BIMStandardsManager.Windows
{
    partial class ValueReqWindow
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ValueReqWindow));
            this.bnCancel = new System.Windows.Forms.Button();
            this.bnOk = new System.Windows.Forms.Button();
            this.tbValueList = new System.Windows.Forms.TextBox();
            this.cbElementName = new System.Windows.Forms.CheckBox();
            this.cbCaseSensitive = new System.Windows.Forms.CheckBox();
            this.rbMustNot = new System.Windows.Forms.RadioButton();
            this.rbMust = new System.Windows.Forms.RadioButton();
            this.cbUseRegEx = new System.Windows.Forms.CheckBox();
            this.comUnit = new System.Windows.Forms.ComboBox();
            this.lblValues = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this.lblValueExamples = new System.Windows.Forms.Label();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // bnCancel
            // 
            resources.ApplyResources(this.bnCancel, "bnCancel");
            this.bnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.bnCancel.Name = "bnCancel";
            this.bnCancel.UseVisualStyleBackColor = true;
            this.bnCancel.Click += new System.EventHandler(this.bnCancel_Click);
            // 
            // bnOk
            // 
            resources.ApplyResources(this.bnOk, "bnOk");
            this.bnOk.Name = "bnOk";
            this.bnOk.UseVisualStyleBackColor = true;
            this.bnOk.Click += new System.EventHandler(this.bnOk_Click);
            // 
            // tbValueList
            // 
            resources.ApplyResources(this.tbValueList, "tbValueList");
            this.tbValueList.Name = "tbValueList";
            // 
            // cbElementName
            // 
            resources.ApplyResources(this.cbElementName, "cbElementName");
            this.cbElementName.Name = "cbElementName";
            this.cbElementName.UseVisualStyleBackColor = true;
            this.cbElementName.CheckedChanged += new System.EventHandler(this.cbElementName_CheckedChanged);
            // 
            // cbCaseSensitive
            // 
            resources.ApplyResources(this.cbCaseSensitive, "cbCaseSensitive");
            this.cbCaseSensitive.Name = "cbCaseSensitive";
            this.cbCaseSensitive.UseVisualStyleBackColor = true;
            // 
            // rbMustNot
            // 
            resources.ApplyResources(this.rbMustNot, "rbMustNot");
            this.rbMustNot.Name = "rbMustNot";
            this.rbMustNot.TabStop = true;
            this.rbMustNot.UseVisualStyleBackColor = true;
            // 
            // rbMust
            // 
            resources.ApplyResources(this.rbMust, "rbMust");
            this.rbMust.Name = "rbMust";
            this.rbMust.TabStop = true;
            this.rbMust.UseVisualStyleBackColor = true;
            this.rbMust.CheckedChanged += new System.EventHandler(this.rbMust_CheckedChanged);
            // 
            // cbUseRegEx
            // 
            resources.ApplyResources(this.cbUseRegEx, "cbUseRegEx");
            this.cbUseRegEx.Name = "cbUseRegEx";
            this.cbUseRegEx.UseVisualStyleBackColor = true;
            this.cbUseRegEx.CheckedChanged += new System.EventHandler(this.cbUseRegEx_CheckedChanged);
            // 
            // comUnit
            // 
            this.comUnit.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comUnit.FormattingEnabled = true;
            resources.ApplyResources(this.comUnit, "comUnit");
            this.comUnit.Name = "comUnit";
            this.comUnit.SelectedIndexChanged += new System.EventHandler(this.comboBox1_SelectedIndexChanged);
            // 
            // lblValues
            // 
            resources.ApplyResources(this.lblValues, "lblValues");
            this.lblValues.Name = "lblValues";
            this.lblValues.Click += new System.EventHandler(this.lblUnit_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.rbMust);
            this.groupBox1.Controls.Add(this.rbMustNot);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // lblValueExamples
            // 
            resources.ApplyResources(this.lblValueExamples, "lblValueExamples");
            this.lblValueExamples.Name = "lblValueExamples";
            // 
            // ValueReqWindow
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.bnCancel;
            this.ControlBox = false;
            this.Controls.Add(this.lblValueExamples);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.lblValues);
            this.Controls.Add(this.comUnit);
            this.Controls.Add(this.cbUseRegEx);
            this.Controls.Add(this.tbValueList);
            this.Controls.Add(this.cbElementName);
            this.Controls.Add(this.bnCancel);
            this.Controls.Add(this.cbCaseSensitive);
            this.Controls.Add(this.bnOk);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ValueReqWindow";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.TopMost = true;
            this.Load += new System.EventHandler(this.ValueReqEntryWindow_Load);
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Button bnCancel;
        private System.Windows.Forms.Button bnOk;
        private System.Windows.Forms.TextBox tbValueList;
        private System.Windows.Forms.CheckBox cbElementName;
        private System.Windows.Forms.CheckBox cbCaseSensitive;
        private System.Windows.Forms.RadioButton rbMustNot;
        private System.Windows.Forms.RadioButton rbMust;
        private System.Windows.Forms.CheckBox cbUseRegEx;
        private System.Windows.Forms.ComboBox comUnit;
        private System.Windows.Forms.Label lblValues;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label lblValueExamples;
    }
}
