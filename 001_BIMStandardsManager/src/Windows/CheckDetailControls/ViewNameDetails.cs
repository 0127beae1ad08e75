/*
 * Extends ModelNameDetails with a list of view types. Each ICheckDetails step first runs the base
 * step for the convention, then the matching SubTypeList call on the check's filter.
 * AddTrailingRows appends a label and the list as rows 2 and 3 of the base table.
 */
using BIMStandardsManager.Checks;
using BIMStandardsManager.Resources;

namespace BIMStandardsManager.Windows.CheckDetailControls
{
    /// <summary>
    /// Edits a ViewName check: its Convention, one regular expression a line, and the view types
    /// its ViewFilter selects. View names are upper-cased before they are matched, so the
    /// convention is not case sensitive.
    /// </summary>
    public partial class ViewNameDetails : ModelNameDetails
    {
        public ViewNameDetails()
            : base(typeof(ViewName))
        {
        }

        #region ICheckDetails Members

        /// <summary>
        /// The base call comes first. The filter is then read from _check.
        /// </summary>
        public override void InitializeUI(Check check)
        {
            base.InitializeUI(check);
            SubTypeList.Fill(lbViewTypes, _check.Filter);
        }

        public override bool ValidateDetails()
        {
            // Because && short-circuits, the view types are checked, and a second message can
            // appear, only after the convention passes.
            return base.ValidateDetails() && SubTypeList.Validate(lbViewTypes, this.ParentForm);
        }

        public override void PublishDetails()
        {
            base.PublishDetails();
            // Runs after the base has written the convention, and sets the filter's subtypes to
            // the selected names.
            SubTypeList.Publish(lbViewTypes, _check.Filter);
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Adds the view-type rows to tableLayoutPanel1, which comes from ModelNameDetails.
        /// </summary>
        protected override void AddTrailingRows()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.lbViewTypes = new System.Windows.Forms.ListBox();
            // 
            // tableLayoutPanel1: the convention and the view types share the spare height
            // 
            this.tableLayoutPanel1.Controls.Add(this.label1, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.lbViewTypes, 0, 3);
            // Four rows: 0 and 1 come from the base, 2 holds the label and 3 holds the list.
            this.tableLayoutPanel1.RowCount = 4;
            // Row 1 shrinks to 50 percent and row 3 takes the other 50 percent. Row 2 sizes itself
            // to the label.
            this.tableLayoutPanel1.RowStyles[1].Height = 50F;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            // A top margin of 9 sets the label apart from the convention box above it.
            this.label1.Margin = new System.Windows.Forms.Padding(3, 9, 3, 0);
            this.label1.Name = "label1";
            this.label1.TabIndex = 2;
            this.label1.Text = CommonResources.String_ViewType;
            // 
            // lbViewTypes
            // 
            this.lbViewTypes.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lbViewTypes.FormattingEnabled = true;
            this.lbViewTypes.IntegralHeight = false;
            this.lbViewTypes.Name = "lbViewTypes";
            // Several view types can be chosen together, and validation rejects ALL mixed with
            // others.
            this.lbViewTypes.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.lbViewTypes.TabIndex = 3;
        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ListBox lbViewTypes;
    }
}
