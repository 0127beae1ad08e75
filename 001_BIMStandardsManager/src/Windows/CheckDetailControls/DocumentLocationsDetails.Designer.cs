namespace BIMStandardsManager.Windows.CheckDetailControls {
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using BIMStandardsManager.Checks;
    using BIMStandardsManager.Resources;

    public class DocumentLocationsDetails : UserControl, ICheckDetails {
        private DocumentLocations _check;
        private IContainer components;
        private Label labelTextOrRegex;
        private GroupBox grpTextValue;
        private CheckBox cbRegex;
        private TextBox tbStringMatch;
        private RadioButton rbTextMustNot;
        private RadioButton rbMustMatch;
        private GroupBox groupBox2;
        private RadioButton rbBoth;
        private RadioButton rbLinkedDocument;
        private RadioButton rbCurrentDocument;
        private Label lblExample;

        public DocumentLocationsDetails() {
            InitializeComponent();
        }

        #region ICheckDetails Members

        void ICheckDetails.InitializeUI(Check check) {
            _check = check as DocumentLocations;
            if(_check == null) throw new Exception(ExceptionResources.String_WrongCheckType);
            switch(_check.DocRequirement) {
                case DocumentLocations.DocumentRequirement.CurrentDocument:
                    rbCurrentDocument.Checked = true;
                    break;
                case DocumentLocations.DocumentRequirement.LinkedDocument:
                    rbLinkedDocument.Checked = true;
                    break;
                case DocumentLocations.DocumentRequirement.Both:
                    rbBoth.Checked = true;
                    break;
                default:
                    throw new Exception(ExceptionResources.String_DocumentRequirementNotRecognized);
            }
            switch(_check.ValueRequirement) {
                case DocumentLocations.Requirement.MustMatch:
                    rbMustMatch.Checked = true;
                    break;
                case DocumentLocations.Requirement.MustNotMatch:
                    rbTextMustNot.Checked = true;
                    break;
                default:
                    throw new Exception(ExceptionResources.String_MatchingRequirementNotRecognized);
            }
            cbRegex.Checked = _check.UseRegex;
            tbStringMatch.Text = string.Empty;
            if(_check.UseRegex || (_check.Operator != null && _check.Operator is StringRELC)) {
                StringRELC op = _check.Operator as StringRELC;
                if(op != null)
                    tbStringMatch.Lines = op.RequiredValues;
            }
            else {
                StringLC op = _check.Operator as StringLC;
                if(op != null)
                    tbStringMatch.Lines = op.RequiredValues;
            }
        }

        bool ICheckDetails.ValidateDetails() {
            return true;
        }

        void ICheckDetails.PublishDetails() {
            if(rbCurrentDocument.Checked) _check.DocRequirement = DocumentLocations.DocumentRequirement.CurrentDocument;
            if(rbLinkedDocument.Checked) _check.DocRequirement = DocumentLocations.DocumentRequirement.LinkedDocument;
            if(rbBoth.Checked) _check.DocRequirement = DocumentLocations.DocumentRequirement.Both;
            if(rbMustMatch.Checked) _check.ValueRequirement = DocumentLocations.Requirement.MustMatch;
            if(rbTextMustNot.Checked) _check.ValueRequirement = DocumentLocations.Requirement.MustNotMatch;
            _check.UseRegex = cbRegex.Checked;

            if(_check.UseRegex) {
                // The RequiredValues Array has to be either a string or a regex
                StringRELC op = new StringRELC(getValues(tbStringMatch), false);
                _check.Operator = op;
            }
            else {
                StringLC op = new StringLC(getValues(tbStringMatch), false);
                _check.Operator = op;
            }
        }

        #endregion

        private System.Collections.Generic.List<string> getValues(TextBox tb) {
            System.Collections.Generic.List<string> values = new System.Collections.Generic.List<string>();
            values.AddRange(tb.Lines);
            return values;
        }

        private void cbRegex_CheckedChanged(object sender, EventArgs e) {
            if(cbRegex.Checked) {
                labelTextOrRegex.Text = CheckResources.String_PleaseSpecifyOneOrMoreRegex;
                lblExample.Text = CheckResources.String_ExampleContainsFile;
            }
            else {
                labelTextOrRegex.Text = CheckResources.String_PleaseSpecifyOneOrMoreValues;
                lblExample.Text = CheckResources.String_ExampleStartsWithCFiles;
            }
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if(disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DocumentLocationsDetails));
            this.labelTextOrRegex = new System.Windows.Forms.Label();
            this.grpTextValue = new System.Windows.Forms.GroupBox();
            this.lblExample = new System.Windows.Forms.Label();
            this.cbRegex = new System.Windows.Forms.CheckBox();
            this.tbStringMatch = new System.Windows.Forms.TextBox();
            this.rbTextMustNot = new System.Windows.Forms.RadioButton();
            this.rbMustMatch = new System.Windows.Forms.RadioButton();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.rbBoth = new System.Windows.Forms.RadioButton();
            this.rbLinkedDocument = new System.Windows.Forms.RadioButton();
            this.rbCurrentDocument = new System.Windows.Forms.RadioButton();
            this.grpTextValue.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelTextOrRegex
            // 
            resources.ApplyResources(this.labelTextOrRegex, "labelTextOrRegex");
            this.labelTextOrRegex.Name = "labelTextOrRegex";
            // 
            // grpTextValue
            // 
            this.grpTextValue.Controls.Add(this.lblExample);
            this.grpTextValue.Controls.Add(this.labelTextOrRegex);
            this.grpTextValue.Controls.Add(this.cbRegex);
            this.grpTextValue.Controls.Add(this.tbStringMatch);
            this.grpTextValue.Controls.Add(this.rbTextMustNot);
            this.grpTextValue.Controls.Add(this.rbMustMatch);
            resources.ApplyResources(this.grpTextValue, "grpTextValue");
            this.grpTextValue.Name = "grpTextValue";
            this.grpTextValue.TabStop = false;
            // 
            // lblExample
            // 
            resources.ApplyResources(this.lblExample, "lblExample");
            this.lblExample.Name = "lblExample";
            // 
            // cbRegex
            // 
            resources.ApplyResources(this.cbRegex, "cbRegex");
            this.cbRegex.Name = "cbRegex";
            this.cbRegex.UseVisualStyleBackColor = true;
            this.cbRegex.CheckedChanged += new System.EventHandler(this.cbRegex_CheckedChanged);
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
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.rbBoth);
            this.groupBox2.Controls.Add(this.rbLinkedDocument);
            this.groupBox2.Controls.Add(this.rbCurrentDocument);
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // rbBoth
            // 
            resources.ApplyResources(this.rbBoth, "rbBoth");
            this.rbBoth.Name = "rbBoth";
            this.rbBoth.TabStop = true;
            this.rbBoth.UseVisualStyleBackColor = true;
            // 
            // rbLinkedDocument
            // 
            resources.ApplyResources(this.rbLinkedDocument, "rbLinkedDocument");
            this.rbLinkedDocument.Name = "rbLinkedDocument";
            this.rbLinkedDocument.TabStop = true;
            this.rbLinkedDocument.UseVisualStyleBackColor = true;
            // 
            // rbCurrentDocument
            // 
            resources.ApplyResources(this.rbCurrentDocument, "rbCurrentDocument");
            this.rbCurrentDocument.Checked = true;
            this.rbCurrentDocument.Name = "rbCurrentDocument";
            this.rbCurrentDocument.TabStop = true;
            this.rbCurrentDocument.UseVisualStyleBackColor = true;
            // 
            // DocumentLocationsDetails
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.grpTextValue);
            this.Name = "DocumentLocationsDetails";
            this.grpTextValue.ResumeLayout(false);
            this.grpTextValue.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
