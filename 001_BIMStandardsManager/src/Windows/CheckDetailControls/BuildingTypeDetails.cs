/*
 * Lets the user pick which building types a BuildingType check accepts and which type a correction
 * sets, loading both from the check's settings and writing them back. InitializeUI must run first:
 * it stores the check, fills the list box and the drop-down from the check's enum data, and
 * selects the saved entries. ValidateDetails refuses an empty selection. PublishDetails then
 * copies the selected names and the drop-down's name into SettingsObj.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using BIMStandardsManager.Checks;
using BIMStandardsManager.Helpers;
using BIMStandardsManager.Resources;

namespace BIMStandardsManager.Windows.CheckDetailControls
{
    /// <summary>
    /// Edits a BuildingType check: the building types that pass (SettingsObj.ChosenItems) and the
    /// type a correction sets (SettingsObj.ForceTypeItem). Both store EnumDisplay.Name, the
    /// gbXMLBuildingType member name; the None entry (BuildingType.None_Name) means no correction.
    /// </summary>
    public partial class BuildingTypeDetails : UserControl, ICheckDetails
    {
        /// <summary>
        /// Set by InitializeUI and written through by PublishDetails, so PublishDetails must not
        /// run before InitializeUI.
        /// </summary>
        private BuildingType mCheck;

        public BuildingTypeDetails()
        {
            InitializeComponent();
        }

        public void InitializeUI(Check check)
        {
            mCheck =
                check as BuildingType;

            if (mCheck == null)
            {
                // Reached for a null check as well as for any other Check type.
                throw new Exception(ExceptionResources.String_WrongCheckType);
            }

            // Entries show Display, but the settings hold Name, so both the lookup and the publish
            // compare on Name.
            lbBuildingTypes.Items.Clear();
            lbBuildingTypes.DisplayMember = "Display";
            foreach (EnumDisplayHelper.EnumDisplay item in mCheck.ListOfBuildingTypeEnumData)
                lbBuildingTypes.Items.Add(item);

            lbBuildingTypes.SelectedItems.Clear();
            // Now, highlight what the user has previously chosen. Saved names no longer listed
            // are skipped.
            if (mCheck.SettingsObj.ChosenItems != null)
            {
                foreach (string chosenName in mCheck.SettingsObj.ChosenItems)
                {
                    // Every entry whose Name matches is selected, so a saved name listed twice
                    // just selects the same entry again.
                    for (int i = 0; i < lbBuildingTypes.Items.Count; i++)
                    {
                        if (((EnumDisplayHelper.EnumDisplay)lbBuildingTypes.Items[i]).Name == chosenName)
                            lbBuildingTypes.SetSelected(i, true);
                    }
                }
            }

            cbForceType.Items.Clear();
            cbForceType.DisplayMember = "Display";
            foreach (EnumDisplayHelper.EnumDisplay item in mCheck.ListOfBuildingTypeEnumDataWithNone)
                cbForceType.Items.Add(item);

            // The None entry is last. It is also the choice when the saved name is not listed.
            cbForceType.SelectedIndex = cbForceType.Items.Count - 1;
            // The first entry whose Name equals the saved value wins and replaces the None default
            // set just above.
            for (int i = 0; i < cbForceType.Items.Count; i++)
            {
                if (((EnumDisplayHelper.EnumDisplay)cbForceType.Items[i]).Name == mCheck.SettingsObj.ForceTypeItem)
                {
                    cbForceType.SelectedIndex = i;
                    break;
                }
            }
        }

        public bool ValidateDetails()
        {
            // At least one building type must be chosen, or the check can never pass.
            if (lbBuildingTypes.SelectedIndices.Count == 0)
            {
                // The message is owned by the parent form, and focus returns to the list so the
                // user can pick at once.
                MessageBox.Show(this.ParentForm, CommonResources.String_SelectOne);
                lbBuildingTypes.Focus();
                return false;
            }

            return true;
        }

        public void PublishDetails()
        {
            // A new list replaces the saved one, so types deselected here are dropped from the
            // settings.
            List<string> chosen = new List<string>();
            foreach (EnumDisplayHelper.EnumDisplay item in lbBuildingTypes.SelectedItems)
                chosen.Add(item.Name);
            mCheck.SettingsObj.ChosenItems = chosen;

            // SelectedItem is never null: InitializeUI selects an entry and DropDownList allows
            // no free text.
            mCheck.SettingsObj.ForceTypeItem = ((EnumDisplayHelper.EnumDisplay)cbForceType.SelectedItem).Name;
        }

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Disposes the designer container when there is one, then lets the base class dispose the
        /// control and its children.
        /// </summary>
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
        /// Lays out three rows in a two-column table. The first label spans both columns, the
        /// multi-select list also spans both and takes the spare height, and the correction label
        /// sits beside the drop-down, whose DropDownList style allows only listed entries.
        /// </summary>
        private void InitializeComponent()
        {
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.label1 = new System.Windows.Forms.Label();
            this.lbBuildingTypes = new System.Windows.Forms.ListBox();
            this.label2 = new System.Windows.Forms.Label();
            this.cbForceType = new System.Windows.Forms.ComboBox();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 2;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.label1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.lbBuildingTypes, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.label2, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.cbForceType, 1, 2);
            this.tableLayoutPanel1.SetColumnSpan(this.label1, 2);
            this.tableLayoutPanel1.SetColumnSpan(this.lbBuildingTypes, 2);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.Padding = new System.Windows.Forms.Padding(6);
            this.tableLayoutPanel1.RowCount = 3;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(400, 300);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Name = "label1";
            this.label1.TabIndex = 0;
            this.label1.Text = CheckResources.String_ValidOptions;
            // 
            // lbBuildingTypes
            // 
            this.lbBuildingTypes.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lbBuildingTypes.FormattingEnabled = true;
            this.lbBuildingTypes.IntegralHeight = false;
            this.lbBuildingTypes.Name = "lbBuildingTypes";
            this.lbBuildingTypes.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.lbBuildingTypes.TabIndex = 1;
            // 
            // label2
            // 
            this.label2.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.label2.AutoSize = true;
            this.label2.Name = "label2";
            this.label2.TabIndex = 2;
            this.label2.Text = "Building type set on correction";
            // 
            // cbForceType
            // 
            this.cbForceType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbForceType.FormattingEnabled = true;
            this.cbForceType.Margin = new System.Windows.Forms.Padding(3, 9, 3, 3);
            this.cbForceType.Name = "cbForceType";
            this.cbForceType.Size = new System.Drawing.Size(220, 21);
            this.cbForceType.TabIndex = 3;
            // 
            // BuildingTypeDetails
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "BuildingTypeDetails";
            this.Size = new System.Drawing.Size(400, 300);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ListBox lbBuildingTypes;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox cbForceType;
    }
}
