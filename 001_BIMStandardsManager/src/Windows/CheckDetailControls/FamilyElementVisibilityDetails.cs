/*
 * Edits a FamilyElementVisibilityCheck through a multi-select list of element type names and seven
 * drop-downs. InitializeUI must run first: it stores the check, fills the list, preselects the
 * names held in the check's RevitElementFilter, and sets each drop-down to the check's current
 * value. ValidateDetails only requires at least one selected type. PublishDetails writes the
 * selected names back to the filter and parses each drop-down's text back into the check's enum
 * properties; the check is not changed anywhere else in this class.
 */
using BIMStandardsManager.Checks;
using BIMStandardsManager.Resources;

using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace BIMStandardsManager.Windows.CheckDetailControls
{
    public partial class FamilyElementVisibilityDetails : UserControl, ICheckDetails
    {
        /// <summary>
        /// Set by InitializeUI and read by PublishDetails, so InitializeUI has to be called before
        /// PublishDetails.
        /// </summary>
        private FamilyElementVisibilityCheck _check;

        public FamilyElementVisibilityDetails()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Loads the element types from the check's family view element names and the seven
        /// True/False/Ignore settings.
        /// </summary>
        public void InitializeUI(Check check)
        {
            // A null or differently typed check fails here with the localized wrong-type message,
            // before any control is touched.
            _check = check as FamilyElementVisibilityCheck;
            if (_check == null)
            {
                throw new Exception(ExceptionResources.String_WrongCheckType);
            }

            lbElements.Items.Clear();
            // The saved names are matched against these items by equality below, so a saved name
            // is selected only if it is spelled exactly as it is listed.
            lbElements.Items.AddRange(_check.FamilyViewElementNames.ToArray());

            RevitElementFilter filter = _check.Filter as RevitElementFilter;

            // A null array (nothing published yet) or ALL selects every type. Saved names no
            // longer listed are skipped.
            string[] arr = filter.GetSelectedSubTypes();
            if (arr != null && Array.IndexOf(arr, FilterResources.ALL) < 0)
            {
                foreach (string item in arr)
                {
                    int idx = lbElements.Items.IndexOf(item);
                    if (idx >= 0)
                    {
                        lbElements.SetSelected(idx, true);
                    }
                }
            }
            else
            {
                for (int i = 0; i < lbElements.Items.Count; i++)
                { lbElements.SetSelected(i, true); }
            }

            // Every drop-down gets the same list, and each is then selected by the ToString of the
            // check's enum value. A value whose name is not in the list leaves that drop-down with
            // no selection.
            string[] types = _check.GetVisibilitySelectionTypes();
            foreach (ComboBox cb in new ComboBox[] { cbPlanRCP, cbFrontBack, cbLeftRight, cbWhenCut, cbCoarse, cbMedium, cbFine })
            {
                cb.Items.Clear();
                cb.Items.AddRange(types);
            }

            cbPlanRCP.SelectedItem = _check.ViewDispPlanRCP.ToString();
            cbFrontBack.SelectedItem = _check.ViewDispFrontBack.ToString();
            cbLeftRight.SelectedItem = _check.ViewDispLeftRight.ToString();
            cbWhenCut.SelectedItem = _check.ViewDispWhenCutPlanRCP.ToString();

            cbCoarse.SelectedItem = _check.DetailLevelCoarse.ToString();
            cbMedium.SelectedItem = _check.DetailLevelMedium.ToString();
            cbFine.SelectedItem = _check.DetailLevelFine.ToString();
        }

        public bool ValidateDetails()
        {
            // At least one element type must be selected.
            if (lbElements.SelectedItems.Count == 0)
            {
                // Focus goes to the list so the user sees what to fix; nothing is published from
                // here.
                lbElements.Focus();
                return false;
            }

            return true;
        }

        public void PublishDetails()
        {
            RevitElementFilter filter = _check.Filter as RevitElementFilter;

            List<string> selected = new List<string>();
            for (int i = 0; i < lbElements.Items.Count; i++)
            {
                // Indexes are walked in list order, so the saved names follow the display order,
                // not the order they were clicked.
                if (lbElements.GetSelected(i)) { selected.Add(lbElements.Items[i].ToString()); }
            }
            // Even when every item is selected, the explicit names are stored, not
            // FilterResources.ALL.
            filter.SetSubTypes(selected.ToArray());

            _check.ViewDispPlanRCP = getSelection(cbPlanRCP);
            _check.ViewDispFrontBack = getSelection(cbFrontBack);
            _check.ViewDispLeftRight = getSelection(cbLeftRight);
            _check.ViewDispWhenCutPlanRCP = getSelection(cbWhenCut);

            _check.DetailLevelCoarse = getSelection(cbCoarse);
            _check.DetailLevelMedium = getSelection(cbMedium);
            _check.DetailLevelFine = getSelection(cbFine);
        }

        /// <summary>
        /// The items are the enum names, so the selection parses back into the value.
        /// </summary>
        private FamilyElementVisibilityCheck.VisibilitySelectionEnum getSelection(ComboBox cb)
        {
            // Enum.Parse here is case-sensitive, so the drop-down texts must match the enum names
            // exactly.
            return (FamilyElementVisibilityCheck.VisibilitySelectionEnum)Enum.Parse(
                typeof(FamilyElementVisibilityCheck.VisibilitySelectionEnum), cb.SelectedItem.ToString());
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
        /// The drop-downs are DropDownList style, so only the listed type names can be chosen,
        /// which is what getSelection depends on.
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.lbElements = new System.Windows.Forms.ListBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.lblPlanRCP = new System.Windows.Forms.Label();
            this.cbPlanRCP = new System.Windows.Forms.ComboBox();
            this.lblFrontBack = new System.Windows.Forms.Label();
            this.cbFrontBack = new System.Windows.Forms.ComboBox();
            this.lblLeftRight = new System.Windows.Forms.Label();
            this.cbLeftRight = new System.Windows.Forms.ComboBox();
            this.lblWhenCut = new System.Windows.Forms.Label();
            this.cbWhenCut = new System.Windows.Forms.ComboBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.lblCoarse = new System.Windows.Forms.Label();
            this.cbCoarse = new System.Windows.Forms.ComboBox();
            this.lblMedium = new System.Windows.Forms.Label();
            this.cbMedium = new System.Windows.Forms.ComboBox();
            this.lblFine = new System.Windows.Forms.Label();
            this.cbFine = new System.Windows.Forms.ComboBox();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(3, 3);
            this.label1.Name = "label1";
            this.label1.Text = CommonResources.String_ElementType;
            // 
            // lbElements
            // 
            this.lbElements.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)));
            this.lbElements.FormattingEnabled = true;
            this.lbElements.IntegralHeight = false;
            this.lbElements.Location = new System.Drawing.Point(6, 20);
            this.lbElements.Name = "lbElements";
            this.lbElements.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.lbElements.Size = new System.Drawing.Size(200, 297);
            this.lbElements.TabIndex = 0;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.lblPlanRCP);
            this.groupBox1.Controls.Add(this.cbPlanRCP);
            this.groupBox1.Controls.Add(this.lblFrontBack);
            this.groupBox1.Controls.Add(this.cbFrontBack);
            this.groupBox1.Controls.Add(this.lblLeftRight);
            this.groupBox1.Controls.Add(this.cbLeftRight);
            this.groupBox1.Controls.Add(this.lblWhenCut);
            this.groupBox1.Controls.Add(this.cbWhenCut);
            this.groupBox1.Location = new System.Drawing.Point(220, 14);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(270, 135);
            this.groupBox1.TabIndex = 1;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = CheckResources.String_Visibility;
            // 
            // lblPlanRCP
            // 
            this.lblPlanRCP.AutoSize = true;
            this.lblPlanRCP.Location = new System.Drawing.Point(10, 23);
            this.lblPlanRCP.Name = "lblPlanRCP";
            this.lblPlanRCP.Text = CheckResources.String_PlanRCP;
            // 
            // cbPlanRCP
            // 
            this.cbPlanRCP.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbPlanRCP.FormattingEnabled = true;
            this.cbPlanRCP.Location = new System.Drawing.Point(160, 20);
            this.cbPlanRCP.Name = "cbPlanRCP";
            this.cbPlanRCP.Size = new System.Drawing.Size(95, 21);
            this.cbPlanRCP.TabIndex = 0;
            // 
            // lblFrontBack
            // 
            this.lblFrontBack.AutoSize = true;
            this.lblFrontBack.Location = new System.Drawing.Point(10, 50);
            this.lblFrontBack.Name = "lblFrontBack";
            this.lblFrontBack.Text = CheckResources.String_FrontBack;
            // 
            // cbFrontBack
            // 
            this.cbFrontBack.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbFrontBack.FormattingEnabled = true;
            this.cbFrontBack.Location = new System.Drawing.Point(160, 47);
            this.cbFrontBack.Name = "cbFrontBack";
            this.cbFrontBack.Size = new System.Drawing.Size(95, 21);
            this.cbFrontBack.TabIndex = 1;
            // 
            // lblLeftRight
            // 
            this.lblLeftRight.AutoSize = true;
            this.lblLeftRight.Location = new System.Drawing.Point(10, 77);
            this.lblLeftRight.Name = "lblLeftRight";
            this.lblLeftRight.Text = CheckResources.String_LeftRight;
            // 
            // cbLeftRight
            // 
            this.cbLeftRight.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbLeftRight.FormattingEnabled = true;
            this.cbLeftRight.Location = new System.Drawing.Point(160, 74);
            this.cbLeftRight.Name = "cbLeftRight";
            this.cbLeftRight.Size = new System.Drawing.Size(95, 21);
            this.cbLeftRight.TabIndex = 2;
            // 
            // lblWhenCut
            // 
            this.lblWhenCut.AutoSize = true;
            this.lblWhenCut.Location = new System.Drawing.Point(10, 104);
            this.lblWhenCut.Name = "lblWhenCut";
            this.lblWhenCut.Text = CheckResources.String_WhenCutInPlanRCP;
            // 
            // cbWhenCut
            // 
            this.cbWhenCut.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbWhenCut.FormattingEnabled = true;
            this.cbWhenCut.Location = new System.Drawing.Point(160, 101);
            this.cbWhenCut.Name = "cbWhenCut";
            this.cbWhenCut.Size = new System.Drawing.Size(95, 21);
            this.cbWhenCut.TabIndex = 3;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.lblCoarse);
            this.groupBox2.Controls.Add(this.cbCoarse);
            this.groupBox2.Controls.Add(this.lblMedium);
            this.groupBox2.Controls.Add(this.cbMedium);
            this.groupBox2.Controls.Add(this.lblFine);
            this.groupBox2.Controls.Add(this.cbFine);
            this.groupBox2.Location = new System.Drawing.Point(220, 157);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(270, 108);
            this.groupBox2.TabIndex = 2;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = CommonResources.String_DetailLevel;
            // 
            // lblCoarse
            // 
            this.lblCoarse.AutoSize = true;
            this.lblCoarse.Location = new System.Drawing.Point(10, 23);
            this.lblCoarse.Name = "lblCoarse";
            this.lblCoarse.Text = CheckResources.String_Coarse;
            // 
            // cbCoarse
            // 
            this.cbCoarse.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbCoarse.FormattingEnabled = true;
            this.cbCoarse.Location = new System.Drawing.Point(160, 20);
            this.cbCoarse.Name = "cbCoarse";
            this.cbCoarse.Size = new System.Drawing.Size(95, 21);
            this.cbCoarse.TabIndex = 0;
            // 
            // lblMedium
            // 
            this.lblMedium.AutoSize = true;
            this.lblMedium.Location = new System.Drawing.Point(10, 50);
            this.lblMedium.Name = "lblMedium";
            this.lblMedium.Text = CheckResources.String_Medium;
            // 
            // cbMedium
            // 
            this.cbMedium.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbMedium.FormattingEnabled = true;
            this.cbMedium.Location = new System.Drawing.Point(160, 47);
            this.cbMedium.Name = "cbMedium";
            this.cbMedium.Size = new System.Drawing.Size(95, 21);
            this.cbMedium.TabIndex = 1;
            // 
            // lblFine
            // 
            this.lblFine.AutoSize = true;
            this.lblFine.Location = new System.Drawing.Point(10, 77);
            this.lblFine.Name = "lblFine";
            this.lblFine.Text = CheckResources.String_Fine;
            // 
            // cbFine
            // 
            this.cbFine.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbFine.FormattingEnabled = true;
            this.cbFine.Location = new System.Drawing.Point(160, 74);
            this.cbFine.Name = "cbFine";
            this.cbFine.Size = new System.Drawing.Size(95, 21);
            this.cbFine.TabIndex = 2;
            // 
            // FamilyElementVisibilityDetails
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.lbElements);
            this.Name = "FamilyElementVisibilityDetails";
            this.Size = new System.Drawing.Size(500, 325);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ListBox lbElements;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label lblPlanRCP;
        private System.Windows.Forms.ComboBox cbPlanRCP;
        private System.Windows.Forms.Label lblFrontBack;
        private System.Windows.Forms.ComboBox cbFrontBack;
        private System.Windows.Forms.Label lblLeftRight;
        private System.Windows.Forms.ComboBox cbLeftRight;
        private System.Windows.Forms.Label lblWhenCut;
        private System.Windows.Forms.ComboBox cbWhenCut;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Label lblCoarse;
        private System.Windows.Forms.ComboBox cbCoarse;
        private System.Windows.Forms.Label lblMedium;
        private System.Windows.Forms.ComboBox cbMedium;
        private System.Windows.Forms.Label lblFine;
        private System.Windows.Forms.ComboBox cbFine;
    }
}
