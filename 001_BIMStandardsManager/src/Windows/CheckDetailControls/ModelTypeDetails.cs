/*
 * Lets the user choose which entries of ModelType.ModelTypeNameExtensionPairs a ModelType check
 * accepts, and stores their list positions. InitializeUI must run first: it binds the check, fills
 * the list and restores the saved choice. ValidateDetails then requires at least one entry.
 * PublishDetails replaces the stored indices with the current selection.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using BIMStandardsManager.Checks;
using BIMStandardsManager.Resources;

namespace BIMStandardsManager.Windows.CheckDetailControls
{
    /// <summary>
    /// Edits the model types a ModelType check accepts. SettingsObj.SelectedIndices holds positions
    /// in ModelType.ModelTypeNameExtensionPairs, which is listed here in the same order.
    /// </summary>
    public partial class ModelTypeDetails : UserControl, ICheckDetails
    {
        /// <summary>
        /// Set by InitializeUI and read by PublishDetails, so PublishDetails is only usable after
        /// InitializeUI.
        /// </summary>
        private ModelType mCheck;

        public ModelTypeDetails()
        {
            InitializeComponent();
        }

        public void InitializeUI(Check check)
        {
            mCheck =
                check as ModelType;

            // The "as" cast yields null both for a null argument and for any other check type, so
            // both cases throw here.
            if (mCheck == null)
            {
                throw new Exception(ExceptionResources.String_WrongCheckType);
            }

            // Entries show Key, for example "Revit Project (RVT)". The list index is what is
            // stored.
            lbModelTypes.Items.Clear();
            lbModelTypes.DisplayMember = "Key";
            foreach (KeyValuePair<string, string> item in ModelType.ModelTypeNameExtensionPairs)
                lbModelTypes.Items.Add(item);

            lbModelTypes.SelectedItems.Clear();
            // Now, highlight what the user has previously chosen. Indices outside the list are
            // skipped.
            foreach (int index in mCheck.SettingsObj.SelectedIndices)
            {
                // For example, with three pairs and saved indices {0, 5}, only the first entry is
                // highlighted and 5 is ignored.
                if (index >= 0 && index < lbModelTypes.Items.Count)
                    lbModelTypes.SetSelected(index, true);
            }
        }

        public bool ValidateDetails()
        {
            // At least one model type must be chosen.
            if (lbModelTypes.SelectedIndices.Count == 0)
            {
                // Focus goes back to the list so the user can correct the choice at once.
                MessageBox.Show(this.ParentForm, CommonResources.String_SelectOne);
                lbModelTypes.Focus();
                return false;
            }

            return true;
        }

        public void PublishDetails()
        {
            // Clearing first makes the stored list exactly the current selection rather than a
            // union with the old one, e.g. saved {0, 2} and selected {1} gives {1}.
            mCheck.SettingsObj.SelectedIndices.Clear();
            foreach (int index in lbModelTypes.SelectedIndices)
                mCheck.SettingsObj.SelectedIndices.Add(index);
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
        /// MultiExtended allows Shift and Ctrl selection, so several model types can be chosen.
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.lbModelTypes = new System.Windows.Forms.ListBox();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(9, 9);
            this.label1.Name = "label1";
            this.label1.TabIndex = 0;
            this.label1.Text = CheckResources.String_SpecifiedModelType;
            // 
            // lbModelTypes
            // 
            this.lbModelTypes.FormattingEnabled = true;
            this.lbModelTypes.IntegralHeight = false;
            this.lbModelTypes.Location = new System.Drawing.Point(12, 28);
            this.lbModelTypes.Name = "lbModelTypes";
            this.lbModelTypes.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.lbModelTypes.Size = new System.Drawing.Size(250, 60);
            this.lbModelTypes.TabIndex = 1;
            // 
            // ModelTypeDetails
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lbModelTypes);
            this.Controls.Add(this.label1);
            this.Name = "ModelTypeDetails";
            this.Size = new System.Drawing.Size(400, 300);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ListBox lbModelTypes;
    }
}
