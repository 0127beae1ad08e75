/*
 * Edits a StringRELC property named Convention, found by reflection on the check type passed to
 * the constructor, so any check type with such a property can reuse this control through a
 * subclass. InitializeUI keeps the check only if it is an instance of that type and loads
 * RequiredValues one per line. ValidateDetails builds a throwaway StringRELC from the lines to
 * catch empty input and bad expressions, and PublishDetails stores a new StringRELC built the same
 * way.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;

using BIMStandardsManager.Checks;
using BIMStandardsManager.Resources;

namespace BIMStandardsManager.Windows.CheckDetailControls
{
    /// <summary>
    /// Edits the Convention of a ModelName check: one regular expression a line. The model name is
    /// upper-cased and loses ".RVT" before it is matched, so the convention is not case sensitive.
    /// A subclass edits the StringRELC Convention property of the check type it gives, and may add
    /// rows below (AddTrailingRows).
    /// </summary>
    public partial class ModelNameDetails : UserControl, ICheckDetails
    {
        /// <summary>
        /// Protected so subclasses can read the check that InitializeUI accepted.
        /// </summary>
        protected Check _check;

        private Type _checkType;
        private PropertyInfo _convention;

        public ModelNameDetails()
            : this(typeof(ModelName))
        {
        }

        protected ModelNameDetails(Type checkType)
        {
            _checkType = checkType;
            // Looked up once by name; a type without a public Convention property leaves this
            // null.
            _convention = checkType.GetProperty("Convention");
            // InitializeComponent calls the virtual AddTrailingRows, so a subclass override runs
            // before the subclass's own constructor body.
            InitializeComponent();
        }

        #region ICheckDetails Members

        public virtual void InitializeUI(Check check)
        {
            // IsInstanceOfType also accepts subclasses of the check type.
            _check = _checkType.IsInstanceOfType(check) ? check : null;
            if (_check == null) throw new Exception(ExceptionResources.String_WrongCheckType);

            tbStringMatch.Text = string.Empty;
            // The property must hold a StringRELC or null; the cast throws for any other type.
            StringRELC convention = (StringRELC)_convention.GetValue(_check, null);
            if (convention != null)
                tbStringMatch.Lines = convention.RequiredValues;
        }

        public virtual bool ValidateDetails()
        {
            // StringRELC needs at least one value.
            if (tbStringMatch.Text.Trim() == string.Empty)
            {
                MessageBox.Show(this.ParentForm, ExceptionResources.String_RequiredValuesMustNotBeEmpty);
                tbStringMatch.Focus();
                return false;
            }

            // StringRELC compiles every line as a regular expression and throws on a bad one.
            try
            {
                // The object is discarded; only whether its constructor throws matters.
                new StringRELC(getValues(tbStringMatch), false);
            }
            catch (ArgumentException ex)
            {
                MessageBox.Show(this.ParentForm, ExceptionResources.String_RegularExpressionError + Environment.NewLine + ex.Message);
                tbStringMatch.Focus();
                return false;
            }

            return true;
        }

        public virtual void PublishDetails()
        {
            _convention.SetValue(_check, new StringRELC(getValues(tbStringMatch), false), null);
        }

        #endregion

        /// <summary>
        /// Called from the constructor, after the convention rows, for rows of a subclass's own.
        /// </summary>
        protected virtual void AddTrailingRows()
        {
        }

        /// <summary>
        /// Every line is passed on, blank ones included; Lines yields a final empty string when the
        /// text ends with a line break.
        /// </summary>
        private List<string> getValues(TextBox tb)
        {
            List<string> values = new List<string>();
            values.AddRange(tb.Lines);
            return values;
        }

        private System.ComponentModel.IContainer components = null;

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
        /// AddTrailingRows runs after the two convention rows are placed and before layout resumes;
        /// Name takes the runtime type's name, so each subclass gets its own.
        /// </summary>
        private void InitializeComponent()
        {
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.labelTextOrRegex = new System.Windows.Forms.Label();
            this.tbStringMatch = new System.Windows.Forms.TextBox();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.labelTextOrRegex, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.tbStringMatch, 0, 1);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.Padding = new System.Windows.Forms.Padding(6);
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(400, 300);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // labelTextOrRegex
            // 
            this.labelTextOrRegex.AutoSize = true;
            this.labelTextOrRegex.Name = "labelTextOrRegex";
            this.labelTextOrRegex.TabIndex = 0;
            this.labelTextOrRegex.Text = CheckResources.String_PleaseSpecifyOneOrMoreRegex;
            // 
            // tbStringMatch
            // 
            this.tbStringMatch.AcceptsReturn = true;
            this.tbStringMatch.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tbStringMatch.Multiline = true;
            this.tbStringMatch.Name = "tbStringMatch";
            this.tbStringMatch.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.tbStringMatch.TabIndex = 1;
            this.tbStringMatch.WordWrap = false;
            this.AddTrailingRows();
            // 
            // the control
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = this.GetType().Name;
            this.Size = new System.Drawing.Size(400, 300);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        protected System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Label labelTextOrRegex;
        private System.Windows.Forms.TextBox tbStringMatch;
    }
}
