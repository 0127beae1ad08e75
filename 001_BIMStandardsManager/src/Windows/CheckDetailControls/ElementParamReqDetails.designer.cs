namespace BIMStandardsManager.Windows.CheckDetailControls
{
    partial class ElementParamReqDetails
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ElementParamReqDetails));
            this.label1 = new System.Windows.Forms.Label();
            this.lbElements = new System.Windows.Forms.ListBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.btnElemPick = new System.Windows.Forms.Button();
            this.cbParamLocation = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.cbDataType = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.tbOtherParamName = new System.Windows.Forms.TextBox();
            this.cbBuiltInParams = new System.Windows.Forms.ComboBox();
            this.rbOther = new System.Windows.Forms.RadioButton();
            this.rbBuiltIn = new System.Windows.Forms.RadioButton();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.rbMustNotExist = new System.Windows.Forms.RadioButton();
            this.rbMayExist = new System.Windows.Forms.RadioButton();
            this.rbMustExist = new System.Windows.Forms.RadioButton();
            this.grpTextValue = new System.Windows.Forms.GroupBox();
            this.labelTextOrRegex = new System.Windows.Forms.Label();
            this.cbRegex = new System.Windows.Forms.CheckBox();
            this.cbCaseSensitive = new System.Windows.Forms.CheckBox();
            this.tbStringMatch = new System.Windows.Forms.TextBox();
            this.rbTextMustNot = new System.Windows.Forms.RadioButton();
            this.rbMustMatch = new System.Windows.Forms.RadioButton();
            this.grpElement = new System.Windows.Forms.GroupBox();
            this.cbCheckElementName = new System.Windows.Forms.CheckBox();
            this.labelElementNames = new System.Windows.Forms.Label();
            this.cbElementUseReg = new System.Windows.Forms.CheckBox();
            this.cbElementCase = new System.Windows.Forms.CheckBox();
            this.tbElementNames = new System.Windows.Forms.TextBox();
            this.rbElementMustNot = new System.Windows.Forms.RadioButton();
            this.rbElementMust = new System.Windows.Forms.RadioButton();
            this.grpIntegerValue = new System.Windows.Forms.GroupBox();
            this.tbIntegerValue = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.rbIntegerMustNot = new System.Windows.Forms.RadioButton();
            this.rbIntegerMust = new System.Windows.Forms.RadioButton();
            this.grpNumberValue = new System.Windows.Forms.GroupBox();
            this.cbUnit = new System.Windows.Forms.ComboBox();
            this.tbNumberValues = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.rbNumberMustNot = new System.Windows.Forms.RadioButton();
            this.rbNumberMust = new System.Windows.Forms.RadioButton();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.grpTextValue.SuspendLayout();
            this.grpElement.SuspendLayout();
            this.grpIntegerValue.SuspendLayout();
            this.grpNumberValue.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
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
            this.lbElements.Name = "lbElements";
            this.tableLayoutPanel1.SetRowSpan(this.lbElements, 3);
            this.lbElements.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this.btnElemPick);
            this.groupBox1.Controls.Add(this.cbParamLocation);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.cbDataType);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.tbOtherParamName);
            this.groupBox1.Controls.Add(this.cbBuiltInParams);
            this.groupBox1.Controls.Add(this.rbOther);
            this.groupBox1.Controls.Add(this.rbBuiltIn);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // btnElemPick
            // 
            resources.ApplyResources(this.btnElemPick, "btnElemPick");
            this.btnElemPick.Name = "btnElemPick";
            this.btnElemPick.UseVisualStyleBackColor = true;
            this.btnElemPick.Click += new System.EventHandler(this.btnElemPick_Click);
            // 
            // cbParamLocation
            // 
            this.cbParamLocation.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbParamLocation.FormattingEnabled = true;
            this.cbParamLocation.Items.AddRange(new object[] {
            resources.GetString("cbParamLocation.Items"),
            resources.GetString("cbParamLocation.Items1")});
            resources.ApplyResources(this.cbParamLocation, "cbParamLocation");
            this.cbParamLocation.Name = "cbParamLocation";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // cbDataType
            // 
            this.cbDataType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbDataType.FormattingEnabled = true;
            this.cbDataType.Items.AddRange(new object[] {
            resources.GetString("cbDataType.Items"),
            resources.GetString("cbDataType.Items1"),
            resources.GetString("cbDataType.Items2"),
            resources.GetString("cbDataType.Items3")});
            resources.ApplyResources(this.cbDataType, "cbDataType");
            this.cbDataType.Name = "cbDataType";
            this.cbDataType.SelectedIndexChanged += new System.EventHandler(this.onUIChange);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // tbOtherParamName
            // 
            resources.ApplyResources(this.tbOtherParamName, "tbOtherParamName");
            this.tbOtherParamName.Name = "tbOtherParamName";
            // 
            // cbBuiltInParams
            // 
            this.cbBuiltInParams.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbBuiltInParams.DropDownWidth = 650;
            this.cbBuiltInParams.FormattingEnabled = true;
            resources.ApplyResources(this.cbBuiltInParams, "cbBuiltInParams");
            this.cbBuiltInParams.Name = "cbBuiltInParams";
            this.cbBuiltInParams.DropDown += new System.EventHandler(this.cbBuiltInParams_DropDown);
            this.cbBuiltInParams.SelectedIndexChanged += new System.EventHandler(this.onBIPChange);
            // 
            // rbOther
            // 
            resources.ApplyResources(this.rbOther, "rbOther");
            this.rbOther.Name = "rbOther";
            this.rbOther.UseVisualStyleBackColor = true;
            // 
            // rbBuiltIn
            // 
            this.rbBuiltIn.Checked = true;
            resources.ApplyResources(this.rbBuiltIn, "rbBuiltIn");
            this.rbBuiltIn.Name = "rbBuiltIn";
            this.rbBuiltIn.TabStop = true;
            this.rbBuiltIn.UseVisualStyleBackColor = true;
            this.rbBuiltIn.CheckedChanged += new System.EventHandler(this.onUIChange);
            // 
            // groupBox2
            // 
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Controls.Add(this.rbMustNotExist);
            this.groupBox2.Controls.Add(this.rbMayExist);
            this.groupBox2.Controls.Add(this.rbMustExist);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // rbMustNotExist
            // 
            resources.ApplyResources(this.rbMustNotExist, "rbMustNotExist");
            this.rbMustNotExist.Name = "rbMustNotExist";
            this.rbMustNotExist.TabStop = true;
            this.rbMustNotExist.UseVisualStyleBackColor = true;
            this.rbMustNotExist.CheckedChanged += new System.EventHandler(this.onUIChange);
            // 
            // rbMayExist
            // 
            resources.ApplyResources(this.rbMayExist, "rbMayExist");
            this.rbMayExist.Name = "rbMayExist";
            this.rbMayExist.TabStop = true;
            this.rbMayExist.UseVisualStyleBackColor = true;
            this.rbMayExist.CheckedChanged += new System.EventHandler(this.onUIChange);
            // 
            // rbMustExist
            // 
            this.rbMustExist.Checked = true;
            resources.ApplyResources(this.rbMustExist, "rbMustExist");
            this.rbMustExist.Name = "rbMustExist";
            this.rbMustExist.TabStop = true;
            this.rbMustExist.UseVisualStyleBackColor = true;
            this.rbMustExist.CheckedChanged += new System.EventHandler(this.onUIChange);
            // 
            // grpTextValue
            // 
            resources.ApplyResources(this.grpTextValue, "grpTextValue");
            this.grpTextValue.Controls.Add(this.labelTextOrRegex);
            this.grpTextValue.Controls.Add(this.cbRegex);
            this.grpTextValue.Controls.Add(this.cbCaseSensitive);
            this.grpTextValue.Controls.Add(this.tbStringMatch);
            this.grpTextValue.Controls.Add(this.rbTextMustNot);
            this.grpTextValue.Controls.Add(this.rbMustMatch);
            this.grpTextValue.Name = "grpTextValue";
            this.grpTextValue.TabStop = false;
            // 
            // labelTextOrRegex
            // 
            resources.ApplyResources(this.labelTextOrRegex, "labelTextOrRegex");
            this.labelTextOrRegex.Name = "labelTextOrRegex";
            // 
            // cbRegex
            // 
            resources.ApplyResources(this.cbRegex, "cbRegex");
            this.cbRegex.Name = "cbRegex";
            this.cbRegex.UseVisualStyleBackColor = true;
            this.cbRegex.CheckedChanged += new System.EventHandler(this.onRegexChanged);
            // 
            // cbCaseSensitive
            // 
            resources.ApplyResources(this.cbCaseSensitive, "cbCaseSensitive");
            this.cbCaseSensitive.Name = "cbCaseSensitive";
            this.cbCaseSensitive.UseVisualStyleBackColor = true;
            // 
            // tbStringMatch
            // 
            resources.ApplyResources(this.tbStringMatch, "tbStringMatch");
            this.tbStringMatch.Name = "tbStringMatch";
            // 
            // rbTextMustNot
            // 
            resources.ApplyResources(this.rbTextMustNot, "rbTextMustNot");
            this.rbTextMustNot.Name = "rbTextMustNot";
            this.rbTextMustNot.UseVisualStyleBackColor = true;
            // 
            // rbMustMatch
            // 
            this.rbMustMatch.Checked = true;
            resources.ApplyResources(this.rbMustMatch, "rbMustMatch");
            this.rbMustMatch.Name = "rbMustMatch";
            this.rbMustMatch.TabStop = true;
            this.rbMustMatch.UseVisualStyleBackColor = true;
            // 
            // grpElement
            // 
            this.grpElement.Controls.Add(this.cbCheckElementName);
            this.grpElement.Controls.Add(this.labelElementNames);
            this.grpElement.Controls.Add(this.cbElementUseReg);
            this.grpElement.Controls.Add(this.cbElementCase);
            this.grpElement.Controls.Add(this.tbElementNames);
            this.grpElement.Controls.Add(this.rbElementMustNot);
            this.grpElement.Controls.Add(this.rbElementMust);
            resources.ApplyResources(this.grpElement, "grpElement");
            this.grpElement.Name = "grpElement";
            this.grpElement.TabStop = false;
            // 
            // cbCheckElementName
            // 
            resources.ApplyResources(this.cbCheckElementName, "cbCheckElementName");
            this.cbCheckElementName.Name = "cbCheckElementName";
            this.cbCheckElementName.UseVisualStyleBackColor = true;
            this.cbCheckElementName.CheckedChanged += new System.EventHandler(this.onCheckElementChanged);
            // 
            // labelElementNames
            // 
            resources.ApplyResources(this.labelElementNames, "labelElementNames");
            this.labelElementNames.Name = "labelElementNames";
            // 
            // cbElementUseReg
            // 
            resources.ApplyResources(this.cbElementUseReg, "cbElementUseReg");
            this.cbElementUseReg.Name = "cbElementUseReg";
            this.cbElementUseReg.UseVisualStyleBackColor = true;
            // 
            // cbElementCase
            // 
            resources.ApplyResources(this.cbElementCase, "cbElementCase");
            this.cbElementCase.Name = "cbElementCase";
            this.cbElementCase.UseVisualStyleBackColor = true;
            // 
            // tbElementNames
            // 
            resources.ApplyResources(this.tbElementNames, "tbElementNames");
            this.tbElementNames.Name = "tbElementNames";
            // 
            // rbElementMustNot
            // 
            resources.ApplyResources(this.rbElementMustNot, "rbElementMustNot");
            this.rbElementMustNot.Name = "rbElementMustNot";
            this.rbElementMustNot.UseVisualStyleBackColor = true;
            // 
            // rbElementMust
            // 
            this.rbElementMust.Checked = true;
            resources.ApplyResources(this.rbElementMust, "rbElementMust");
            this.rbElementMust.Name = "rbElementMust";
            this.rbElementMust.TabStop = true;
            this.rbElementMust.UseVisualStyleBackColor = true;
            // 
            // grpIntegerValue
            // 
            this.grpIntegerValue.Controls.Add(this.tbIntegerValue);
            this.grpIntegerValue.Controls.Add(this.label4);
            this.grpIntegerValue.Controls.Add(this.rbIntegerMustNot);
            this.grpIntegerValue.Controls.Add(this.rbIntegerMust);
            resources.ApplyResources(this.grpIntegerValue, "grpIntegerValue");
            this.grpIntegerValue.Name = "grpIntegerValue";
            this.grpIntegerValue.TabStop = false;
            // 
            // tbIntegerValue
            // 
            resources.ApplyResources(this.tbIntegerValue, "tbIntegerValue");
            this.tbIntegerValue.Name = "tbIntegerValue";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // rbIntegerMustNot
            // 
            resources.ApplyResources(this.rbIntegerMustNot, "rbIntegerMustNot");
            this.rbIntegerMustNot.Name = "rbIntegerMustNot";
            this.rbIntegerMustNot.TabStop = true;
            this.rbIntegerMustNot.UseVisualStyleBackColor = true;
            this.rbIntegerMustNot.CheckedChanged += new System.EventHandler(this.onIntegerRequirementChanged);
            // 
            // rbIntegerMust
            // 
            this.rbIntegerMust.Checked = true;
            resources.ApplyResources(this.rbIntegerMust, "rbIntegerMust");
            this.rbIntegerMust.Name = "rbIntegerMust";
            this.rbIntegerMust.TabStop = true;
            this.rbIntegerMust.UseVisualStyleBackColor = true;
            this.rbIntegerMust.CheckedChanged += new System.EventHandler(this.onIntegerRequirementChanged);
            // 
            // grpNumberValue
            // 
            this.grpNumberValue.Controls.Add(this.cbUnit);
            this.grpNumberValue.Controls.Add(this.tbNumberValues);
            this.grpNumberValue.Controls.Add(this.label5);
            this.grpNumberValue.Controls.Add(this.rbNumberMustNot);
            this.grpNumberValue.Controls.Add(this.rbNumberMust);
            resources.ApplyResources(this.grpNumberValue, "grpNumberValue");
            this.grpNumberValue.Name = "grpNumberValue";
            this.grpNumberValue.TabStop = false;
            // 
            // cbUnit
            // 
            this.cbUnit.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbUnit.FormattingEnabled = true;
            resources.ApplyResources(this.cbUnit, "cbUnit");
            this.cbUnit.Name = "cbUnit";
            // 
            // tbNumberValues
            // 
            resources.ApplyResources(this.tbNumberValues, "tbNumberValues");
            this.tbNumberValues.Name = "tbNumberValues";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // rbNumberMustNot
            // 
            resources.ApplyResources(this.rbNumberMustNot, "rbNumberMustNot");
            this.rbNumberMustNot.Name = "rbNumberMustNot";
            this.rbNumberMustNot.TabStop = true;
            this.rbNumberMustNot.UseVisualStyleBackColor = true;
            this.rbNumberMustNot.CheckedChanged += new System.EventHandler(this.onNumberRequirementChanged);
            // 
            // rbNumberMust
            // 
            this.rbNumberMust.Checked = true;
            resources.ApplyResources(this.rbNumberMust, "rbNumberMust");
            this.rbNumberMust.Name = "rbNumberMust";
            this.rbNumberMust.TabStop = true;
            this.rbNumberMust.UseVisualStyleBackColor = true;
            this.rbNumberMust.CheckedChanged += new System.EventHandler(this.onNumberRequirementChanged);
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.groupBox1, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.groupBox2, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.lbElements, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.grpTextValue, 1, 2);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // ElementParamReqDetails
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.grpElement);
            this.Controls.Add(this.grpNumberValue);
            this.Controls.Add(this.grpIntegerValue);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "ElementParamReqDetails";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.grpTextValue.ResumeLayout(false);
            this.grpTextValue.PerformLayout();
            this.grpElement.ResumeLayout(false);
            this.grpElement.PerformLayout();
            this.grpIntegerValue.ResumeLayout(false);
            this.grpIntegerValue.PerformLayout();
            this.grpNumberValue.ResumeLayout(false);
            this.grpNumberValue.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ListBox lbElements;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.ComboBox cbDataType;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox tbOtherParamName;
        private System.Windows.Forms.ComboBox cbBuiltInParams;
        private System.Windows.Forms.RadioButton rbOther;
        private System.Windows.Forms.RadioButton rbBuiltIn;
        private System.Windows.Forms.ComboBox cbParamLocation;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.RadioButton rbMustNotExist;
        private System.Windows.Forms.RadioButton rbMayExist;
        private System.Windows.Forms.RadioButton rbMustExist;
        private System.Windows.Forms.GroupBox grpTextValue;
        private System.Windows.Forms.CheckBox cbCaseSensitive;
        private System.Windows.Forms.TextBox tbStringMatch;
        private System.Windows.Forms.RadioButton rbTextMustNot;
        private System.Windows.Forms.RadioButton rbMustMatch;
        private System.Windows.Forms.GroupBox grpIntegerValue;
        private System.Windows.Forms.RadioButton rbIntegerMust;
        private System.Windows.Forms.TextBox tbIntegerValue;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.RadioButton rbIntegerMustNot;
        private System.Windows.Forms.GroupBox grpNumberValue;
        private System.Windows.Forms.TextBox tbNumberValues;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.RadioButton rbNumberMustNot;
        private System.Windows.Forms.RadioButton rbNumberMust;
        private System.Windows.Forms.CheckBox cbRegex;
        private System.Windows.Forms.Label labelTextOrRegex;
        private System.Windows.Forms.GroupBox grpElement;
        private System.Windows.Forms.CheckBox cbCheckElementName;
        private System.Windows.Forms.Label labelElementNames;
        private System.Windows.Forms.CheckBox cbElementUseReg;
        private System.Windows.Forms.CheckBox cbElementCase;
        private System.Windows.Forms.TextBox tbElementNames;
        private System.Windows.Forms.RadioButton rbElementMustNot;
        private System.Windows.Forms.RadioButton rbElementMust;
        private System.Windows.Forms.Button btnElemPick;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.ComboBox cbUnit;

    }
}
