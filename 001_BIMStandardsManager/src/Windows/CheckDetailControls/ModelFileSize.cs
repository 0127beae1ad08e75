/*
 * Edits the Model File Size check: an optional minimum and maximum size typed in a chosen unit and
 * stored on the check as a byte range in AllowedRange, along with Unit, CheckMin and CheckMax.
 * InitializeUI sets _check, picks the saved unit, reads the first range with getRange and shows
 * each end in that unit through fromBytes. ValidateDetails and PublishDetails convert the boxes
 * back with getBytes and toBytes, using whatever unit cbUnit shows at that moment. No handler
 * watches cbUnit, so switching units after loading reinterprets the typed numbers in the new unit
 * rather than converting them.
 */
using BIMStandardsManager.Resources;

using System;
using System.Globalization;
using System.Windows.Forms;

namespace BIMStandardsManager.Windows.CheckDetailControls
{
    /// <summary>
    /// Detail control of the Model File Size check; the check class has the same short name, so it
    /// is named here as Checks.ModelFileSize.
    /// </summary>
    public partial class ModelFileSize : UserControl, ICheckDetails
    {
        /// <summary>
        /// Set by InitializeUI and written by PublishDetails, so InitializeUI must run first.
        /// </summary>
        private Checks.ModelFileSize _check;

        public ModelFileSize()
        {
            InitializeComponent();

            // The list follows the enum's declared order; index 0 stays selected until
            // InitializeUI selects the saved unit.
            foreach (string unitName in Enum.GetNames(typeof(Checks.ModelFileSize.FileSizeUnit)))
                cbUnit.Items.Add(unitName);
            cbUnit.SelectedIndex = 0;
        }

        /// <summary>
        /// AllowedRange is held in bytes and shown in the chosen unit. A limit that is not checked
        /// is shown blank.
        /// </summary>
        public void InitializeUI(Check check)
        {
            _check = check as Checks.ModelFileSize;
            if (_check == null)
            {
                throw new Exception(ExceptionResources.String_WrongCheckType);
            }

            // Set before the sizes are converted, because fromBytes divides by the factor of the
            // selected unit.
            cbUnit.SelectedItem = _check.Unit.ToString();

            long low, high;
            getRange(out low, out high);

            cbCheckMin.Checked = _check.CheckMin;
            cbCheckMax.Checked = _check.CheckMax;
            // With Unit MB and a low end of 1048576 bytes, the box shows 1048576 / 1048576 = 1.
            tbMin.Text = _check.CheckMin ? fromBytes(low).ToString() : string.Empty;
            tbMax.Text = _check.CheckMax ? fromBytes(high).ToString() : string.Empty;
            updateEnabled();
        }

        public bool ValidateDetails()
        {
            // An unchecked box is not looked at, so its text may be anything.
            if (cbCheckMin.Checked && !this.testNumeric(tbMin))
            {
                return false;
            }

            if (cbCheckMax.Checked && !this.testNumeric(tbMax))
            {
                return false;
            }

            // Checked boxes already hold positive numbers here, so a failure means a size too
            // large for a long once converted to bytes.
            long low, high;
            if (!getBytes(out low, out high))
            {
                MessageBox.Show(this.ParentForm, ExceptionResources.String_InvalidNumberOrRange);
                tbMax.Focus();
                return false;
            }

            // IntegerRangeList needs the lower end below the upper end.
            if (low >= high)
            {
                // Equal ends are refused too: a minimum and maximum of 5 MB both become 5242880
                // bytes.
                MessageBox.Show(this.ParentForm, ExceptionResources.String_MustHaveLowerNumber);
                tbMin.Focus();
                tbMin.SelectAll();
                return false;
            }

            return true;
        }

        /// <summary>
        /// Run tests only AllowedRange, so an unchecked minimum is stored as 0 bytes and an
        /// unchecked maximum as the largest size.
        /// </summary>
        public void PublishDetails()
        {
            // The combo holds only enum names, so parsing the selected name always finds a member.
            _check.Unit = (Checks.ModelFileSize.FileSizeUnit)Enum.Parse(
                typeof(Checks.ModelFileSize.FileSizeUnit), cbUnit.SelectedItem.ToString());

            _check.CheckMin = cbCheckMin.Checked;
            _check.CheckMax = cbCheckMax.Checked;

            long low, high;
            // If conversion fails, AllowedRange keeps its earlier value while Unit and the two
            // flags are still updated.
            if (getBytes(out low, out high))
            {
                // A minimum of 1 MB with no maximum gives the text "1048576-9223372036854775807".
                _check.AllowedRange = new IntegerRangeList(
                    low.ToString(CultureInfo.CurrentCulture) + "-" + high.ToString(CultureInfo.CurrentCulture));
            }
        }

        /// <summary>
        /// Shared by both check boxes, so toggling either one updates the enabled state of both
        /// text boxes.
        /// </summary>
        private void cbCheck_CheckedChanged(object sender, EventArgs e)
        {
            updateEnabled();
        }

        private void updateEnabled()
        {
            tbMin.Enabled = cbCheckMin.Checked;
            tbMax.Enabled = cbCheckMax.Checked;
        }

        /// <summary>
        /// Reads the first range of AllowedRange, e.g. "1048576-104857600"; a single value gives
        /// both ends.
        /// </summary>
        private void getRange(out long low, out long high)
        {
            // These defaults stand for an unchecked range and are kept when AllowedRange is null.
            low = 0;
            high = long.MaxValue;
            if (_check.AllowedRange == null)
            {
                return;
            }

            // Only the part before the first ';' is read; later ranges are ignored.
            string text = _check.AllowedRange.TextValue.Split(';')[0].Trim();
            int dash = text.IndexOf('-');
            // dash > 0 needs text before the dash, so a leading '-' falls to the single-value
            // branch. In this branch a failed TryParse sets that end to 0.
            if (dash > 0)
            {
                long.TryParse(text.Substring(0, dash).Trim(), NumberStyles.Number, CultureInfo.CurrentCulture, out low);
                long.TryParse(text.Substring(dash + 1).Trim(), NumberStyles.Number, CultureInfo.CurrentCulture, out high);
            }
            else if (long.TryParse(text, NumberStyles.Number, CultureInfo.CurrentCulture, out low))
            {
                high = low;
            }
        }

        /// <summary>
        /// Converts the boxes to bytes. False when a checked box does not hold a number or the
        /// size is too large.
        /// </summary>
        private bool getBytes(out long low, out long high)
        {
            // Unchecked ends keep these defaults, the same ones getRange uses for a missing range.
            low = 0;
            high = long.MaxValue;
            double num;

            if (cbCheckMin.Checked)
            {
                if (!double.TryParse(tbMin.Text.Trim(), out num) || !toBytes(num, out low))
                {
                    return false;
                }
            }

            if (cbCheckMax.Checked)
            {
                if (!double.TryParse(tbMax.Text.Trim(), out num) || !toBytes(num, out high))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Binary units, as in the check's report: 1 KB is 1024 bytes.
        /// </summary>
        private double unitFactor()
        {
            // The factor is read from cbUnit on every call, not from the check's saved Unit.
            switch ((Checks.ModelFileSize.FileSizeUnit)Enum.Parse(
                typeof(Checks.ModelFileSize.FileSizeUnit), cbUnit.SelectedItem.ToString()))
            {
                case Checks.ModelFileSize.FileSizeUnit.KB:
                    return 1024.0;
                case Checks.ModelFileSize.FileSizeUnit.MB:
                    return 1024.0 * 1024.0;
                case Checks.ModelFileSize.FileSizeUnit.GB:
                    return 1024.0 * 1024.0 * 1024.0;
                default:
                    return 1.0;
            }
        }

        private double fromBytes(long bytes)
        {
            // Rounded to three decimals, e.g. 1500000 bytes in MB is 1.4305… shown as 1.431;
            // converting that back gives 1500512 bytes.
            return Math.Round(bytes / unitFactor(), 3);
        }

        private bool toBytes(double val, out long bytes)
        {
            // Rounded to whole bytes, e.g. 2.5 KB gives 2560; values that reach long.MaxValue as a
            // double are refused before the cast.
            double b = Math.Round(val * unitFactor());
            bytes = 0;
            if (b < 0 || b >= long.MaxValue)
            {
                return false;
            }

            bytes = (long)b;
            return true;
        }

        /// <summary>
        /// The trimmed text must parse as a number above zero; if it doesn't, a message is shown
        /// and the box is selected.
        /// </summary>
        private bool testNumeric(TextBox tb)
        {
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

            // A positive value can still round to 0 bytes in toBytes, e.g. 0.4 in a unit whose
            // factor is 1.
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
        /// Both check boxes share cbCheck_CheckedChanged, and cbUnit is a drop-down list, so only
        /// the enum names added in the constructor can be chosen.
        /// </summary>
        private void InitializeComponent()
        {
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.cbCheckMin = new System.Windows.Forms.CheckBox();
            this.tbMin = new System.Windows.Forms.TextBox();
            this.cbCheckMax = new System.Windows.Forms.CheckBox();
            this.tbMax = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.cbUnit = new System.Windows.Forms.ComboBox();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.cbCheckMin);
            this.groupBox1.Controls.Add(this.tbMin);
            this.groupBox1.Controls.Add(this.cbCheckMax);
            this.groupBox1.Controls.Add(this.tbMax);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.cbUnit);
            this.groupBox1.Location = new System.Drawing.Point(6, 6);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(300, 110);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = CheckResources.String_ModelFileSize;
            // 
            // cbCheckMin
            // 
            this.cbCheckMin.AutoSize = true;
            this.cbCheckMin.Location = new System.Drawing.Point(13, 22);
            this.cbCheckMin.Name = "cbCheckMin";
            this.cbCheckMin.TabIndex = 0;
            this.cbCheckMin.Text = "Minimum";
            this.cbCheckMin.UseVisualStyleBackColor = true;
            this.cbCheckMin.CheckedChanged += new System.EventHandler(this.cbCheck_CheckedChanged);
            // 
            // tbMin
            // 
            this.tbMin.Location = new System.Drawing.Point(120, 20);
            this.tbMin.Name = "tbMin";
            this.tbMin.Size = new System.Drawing.Size(160, 20);
            this.tbMin.TabIndex = 1;
            // 
            // cbCheckMax
            // 
            this.cbCheckMax.AutoSize = true;
            this.cbCheckMax.Location = new System.Drawing.Point(13, 50);
            this.cbCheckMax.Name = "cbCheckMax";
            this.cbCheckMax.TabIndex = 2;
            this.cbCheckMax.Text = "Maximum";
            this.cbCheckMax.UseVisualStyleBackColor = true;
            this.cbCheckMax.CheckedChanged += new System.EventHandler(this.cbCheck_CheckedChanged);
            // 
            // tbMax
            // 
            this.tbMax.Location = new System.Drawing.Point(120, 48);
            this.tbMax.Name = "tbMax";
            this.tbMax.Size = new System.Drawing.Size(160, 20);
            this.tbMax.TabIndex = 3;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(13, 79);
            this.label1.Name = "label1";
            this.label1.Text = "Unit";
            // 
            // cbUnit
            // 
            this.cbUnit.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbUnit.FormattingEnabled = true;
            this.cbUnit.Location = new System.Drawing.Point(120, 76);
            this.cbUnit.Name = "cbUnit";
            this.cbUnit.Size = new System.Drawing.Size(80, 21);
            this.cbUnit.TabIndex = 4;
            // 
            // ModelFileSize
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox1);
            this.Name = "ModelFileSize";
            this.Size = new System.Drawing.Size(320, 130);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.CheckBox cbCheckMin;
        private System.Windows.Forms.TextBox tbMin;
        private System.Windows.Forms.CheckBox cbCheckMax;
        private System.Windows.Forms.TextBox tbMax;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox cbUnit;
    }
}
