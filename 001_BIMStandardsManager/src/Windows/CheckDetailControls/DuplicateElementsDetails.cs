/*
 * Edits the settings of a DuplicateElements check: a linear tolerance and its unit, whether type
 * is included, whether rotation is compared with an angular tolerance and unit, and whether
 * overlapping phases are checked. The unit drop-downs hold the names of the check's two unit
 * enums. Values move between the drop-downs and the check by name through ToString and Enum.Parse.
 * InitializeUI must run before PublishDetails, which writes to the stored check, and
 * ValidateDetails runs between them so the tolerance text parses.
 */
using BIMStandardsManager.Checks;
using BIMStandardsManager.Resources;

using System;
using System.Windows.Forms;

namespace BIMStandardsManager.Windows.CheckDetailControls
{
    public partial class DuplicateElementsDetails : UserControl, ICheckDetails
    {
        /// <summary>
        /// Assigned by InitializeUI and used by PublishDetails.
        /// </summary>
        private DuplicateElements _check;

        public DuplicateElementsDetails()
        {
            InitializeComponent();

            foreach (string unitName in Enum.GetNames(typeof(DuplicateElements.LinearUnitEnum)))
                cbLinearUnit.Items.Add(unitName);
            foreach (string unitName in Enum.GetNames(typeof(DuplicateElements.AngularUnitEnum)))
                cbAngularUnit.Items.Add(unitName);
            // Selecting the first name of each enum gives the unit boxes a value before any check
            // is loaded.
            cbLinearUnit.SelectedIndex = 0;
            cbAngularUnit.SelectedIndex = 0;
        }

        /// <summary>
        /// Tolerances are shown as stored, in the unit chosen beside them.
        /// </summary>
        public void InitializeUI(Check check)
        {
            _check = check as DuplicateElements;
            if (_check == null)
            {
                throw new Exception(ExceptionResources.String_WrongCheckType);
            }

            // ToString here and double.TryParse in PublishDetails both use the current culture.
            // For example, 0.5 shown as "0,5" in a comma-decimal culture parses back to 0.5.
            tbLinearTolerance.Text = _check.LinearTolerance.ToString();
            cbLinearUnit.SelectedItem = _check.LinearUnit.ToString();

            cbIncludeType.Checked = _check.IncludeType;

            cbIncludeRotation.Checked = _check.IncludeRotation;
            tbAngularTolerance.Text = _check.AngularTolerance.ToString();
            cbAngularUnit.SelectedItem = _check.AngularUnit.ToString();
            // Called directly because setting Checked raises CheckedChanged only when the value
            // actually changes.
            updateRotationEnabled();

            cbCheckPhases.Checked = _check.CheckOverlappingPhases;
        }

        public bool ValidateDetails()
        {
            if (!this.testNumeric(tbLinearTolerance))
            {
                return false;
            }

            // The angular tolerance is only used when rotation is compared.
            if (cbIncludeRotation.Checked && !this.testNumeric(tbAngularTolerance))
            {
                return false;
            }

            return true;
        }

        public void PublishDetails()
        {
            double num;
            // Text that fails to parse leaves the stored tolerance unchanged.
            if (double.TryParse(tbLinearTolerance.Text.Trim(), out num))
            {
                _check.LinearTolerance = num;
            }
            // The selected text is one of the enum's own names, so Enum.Parse finds it.
            _check.LinearUnit = (DuplicateElements.LinearUnitEnum)Enum.Parse(
                typeof(DuplicateElements.LinearUnitEnum), cbLinearUnit.SelectedItem.ToString());

            _check.IncludeType = cbIncludeType.Checked;

            _check.IncludeRotation = cbIncludeRotation.Checked;
            // The angular text is not validated when rotation is off, so unparsable text there
            // keeps the old tolerance.
            if (double.TryParse(tbAngularTolerance.Text.Trim(), out num))
            {
                _check.AngularTolerance = num;
            }
            _check.AngularUnit = (DuplicateElements.AngularUnitEnum)Enum.Parse(
                typeof(DuplicateElements.AngularUnitEnum), cbAngularUnit.SelectedItem.ToString());

            _check.CheckOverlappingPhases = cbCheckPhases.Checked;
        }

        private void cbIncludeRotation_CheckedChanged(object sender, EventArgs e)
        {
            updateRotationEnabled();
        }

        /// <summary>
        /// Disabled fields still keep their text, and PublishDetails stores it whenever it parses.
        /// </summary>
        private void updateRotationEnabled()
        {
            tbAngularTolerance.Enabled = cbIncludeRotation.Checked;
            cbAngularUnit.Enabled = cbIncludeRotation.Checked;
        }

        /// <summary>
        /// The trimmed text must parse as a number above zero; if it doesn't, a message is shown
        /// and the box is selected.
        /// </summary>
        private bool testNumeric(TextBox tb)
        {
            // The -1 is overwritten by TryParse. For example, "abc" fails the parse test, "0"
            // parses but fails the zero test, and "0.01" passes.
            double num = -1;
            bool testNum =
                double.TryParse(tb.Text.Trim(), out num);

            if (!testNum)
            {
                MessageBox.Show(
                    this.ParentForm, ExceptionResources.String_PleaseEnterDecimalValue);

                tb.Focus();
                tb.SelectAll();

                return false;
            }

            if (num <= 0)
            {
                MessageBox.Show(
                    this.ParentForm, ExceptionResources.String_PleaseEnterPositiveValue);

                tb.Focus();
                tb.SelectAll();

                return false;
            }

            return true;
        }

        #region Component Designer generated code

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Stacks a distance group and a rotation group at fixed positions, with the phases box
        /// below them. It also connects the rotation box's CheckedChanged to the handler that
        /// enables or disables the angular fields.
        /// </summary>
        private void InitializeComponent()
        {
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this.tbLinearTolerance = new System.Windows.Forms.TextBox();
            this.cbLinearUnit = new System.Windows.Forms.ComboBox();
            this.cbIncludeType = new System.Windows.Forms.CheckBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.cbIncludeRotation = new System.Windows.Forms.CheckBox();
            this.label2 = new System.Windows.Forms.Label();
            this.tbAngularTolerance = new System.Windows.Forms.TextBox();
            this.cbAngularUnit = new System.Windows.Forms.ComboBox();
            this.cbCheckPhases = new System.Windows.Forms.CheckBox();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.tbLinearTolerance);
            this.groupBox1.Controls.Add(this.cbLinearUnit);
            this.groupBox1.Controls.Add(this.cbIncludeType);
            this.groupBox1.Location = new System.Drawing.Point(6, 6);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(380, 80);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = CheckResources.String_Distance;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(10, 23);
            this.label1.Name = "label1";
            this.label1.Text = CheckResources.String_Tolerance;
            // 
            // tbLinearTolerance
            // 
            this.tbLinearTolerance.Location = new System.Drawing.Point(120, 20);
            this.tbLinearTolerance.Name = "tbLinearTolerance";
            this.tbLinearTolerance.Size = new System.Drawing.Size(100, 20);
            this.tbLinearTolerance.TabIndex = 0;
            // 
            // cbLinearUnit
            // 
            this.cbLinearUnit.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbLinearUnit.FormattingEnabled = true;
            this.cbLinearUnit.Location = new System.Drawing.Point(230, 20);
            this.cbLinearUnit.Name = "cbLinearUnit";
            this.cbLinearUnit.Size = new System.Drawing.Size(130, 21);
            this.cbLinearUnit.TabIndex = 1;
            // 
            // cbIncludeType
            // 
            this.cbIncludeType.AutoSize = true;
            this.cbIncludeType.Location = new System.Drawing.Point(13, 52);
            this.cbIncludeType.Name = "cbIncludeType";
            this.cbIncludeType.TabIndex = 2;
            this.cbIncludeType.Text = "Include type";
            this.cbIncludeType.UseVisualStyleBackColor = true;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.cbIncludeRotation);
            this.groupBox2.Controls.Add(this.label2);
            this.groupBox2.Controls.Add(this.tbAngularTolerance);
            this.groupBox2.Controls.Add(this.cbAngularUnit);
            this.groupBox2.Location = new System.Drawing.Point(6, 94);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(380, 80);
            this.groupBox2.TabIndex = 1;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = CommonResources.String_Rotation;
            // 
            // cbIncludeRotation
            // 
            this.cbIncludeRotation.AutoSize = true;
            this.cbIncludeRotation.Location = new System.Drawing.Point(13, 22);
            this.cbIncludeRotation.Name = "cbIncludeRotation";
            this.cbIncludeRotation.TabIndex = 0;
            this.cbIncludeRotation.Text = "Include rotation";
            this.cbIncludeRotation.UseVisualStyleBackColor = true;
            this.cbIncludeRotation.CheckedChanged += new System.EventHandler(this.cbIncludeRotation_CheckedChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(10, 51);
            this.label2.Name = "label2";
            this.label2.Text = CheckResources.String_Tolerance;
            // 
            // tbAngularTolerance
            // 
            this.tbAngularTolerance.Location = new System.Drawing.Point(120, 48);
            this.tbAngularTolerance.Name = "tbAngularTolerance";
            this.tbAngularTolerance.Size = new System.Drawing.Size(100, 20);
            this.tbAngularTolerance.TabIndex = 1;
            // 
            // cbAngularUnit
            // 
            this.cbAngularUnit.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbAngularUnit.FormattingEnabled = true;
            this.cbAngularUnit.Location = new System.Drawing.Point(230, 48);
            this.cbAngularUnit.Name = "cbAngularUnit";
            this.cbAngularUnit.Size = new System.Drawing.Size(130, 21);
            this.cbAngularUnit.TabIndex = 2;
            // 
            // cbCheckPhases
            // 
            this.cbCheckPhases.AutoSize = true;
            this.cbCheckPhases.Location = new System.Drawing.Point(19, 186);
            this.cbCheckPhases.Name = "cbCheckPhases";
            this.cbCheckPhases.TabIndex = 2;
            this.cbCheckPhases.Text = "Check overlapping phases";
            this.cbCheckPhases.UseVisualStyleBackColor = true;
            // 
            // DuplicateElementsDetails
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.cbCheckPhases);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Name = "DuplicateElementsDetails";
            this.Size = new System.Drawing.Size(400, 215);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox tbLinearTolerance;
        private System.Windows.Forms.ComboBox cbLinearUnit;
        private System.Windows.Forms.CheckBox cbIncludeType;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.CheckBox cbIncludeRotation;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox tbAngularTolerance;
        private System.Windows.Forms.ComboBox cbAngularUnit;
        private System.Windows.Forms.CheckBox cbCheckPhases;
    }
}
