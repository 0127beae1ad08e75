using System.Collections.Generic;
using System.Windows.Forms;

using BIMStandardsManager.Checks;
using BIMStandardsManager.Resources;

namespace BIMStandardsManager.Windows.CheckDetailControls
{
    /// <summary>
    /// Edits a GroupContents check: the chosen categories (SettingsObj.ChosenItems), Operator,
    /// NumTarget and CorrectGroups. The check looks at groups only, so its RevitElementFilter is
    /// always given the single subtype Group.
    /// </summary>
    public partial class GroupContentsDetails : CountDetails
    {
        private ListBox lbCategories;

        public GroupContentsDetails()
            : base(typeof(GroupContents), CheckResources.String_TargetNumberofGroups, correctGroups: true)
        {
        }

        protected override void AddLeadingRows()
        {
            lbCategories = AddListRows(CheckResources.String_Category);
            lbCategories.Name = "lbCategories";
        }

        #region ICheckDetails Implementation

        public override void InitializeUI(Check check)
        {
            base.InitializeUI(check);
            GroupContents mCheck = (GroupContents)_check;

            // Entries show Key, but ChosenItems holds Value (the BuiltInCategory name), so both the
            // lookup and the publish compare on Value.
            lbCategories.Items.Clear();
            lbCategories.DisplayMember = "Key";
            foreach (KeyValuePair<string, string> item in mCheck.CategoryNameList)
                lbCategories.Items.Add(item);

            lbCategories.SelectedItems.Clear();
            // Now, highlight what the user has previously chosen. Saved names no longer listed
            // are skipped.
            foreach (string curCategoryName in mCheck.SettingsObj.ChosenItems)
            {
                for (int i = 0; i < lbCategories.Items.Count; i++)
                {
                    if (((KeyValuePair<string, string>)lbCategories.Items[i]).Value == curCategoryName)
                        lbCategories.SetSelected(i, true);
                }
            }

            if (lbCategories.SelectedItems.Count == 0 && lbCategories.Items.Count > 0)
            {
                // With nothing saved, the first entry is chosen.
                lbCategories.SetSelected(0, true);
            }
        }

        public override bool ValidateDetails()
        {
            if (!base.ValidateDetails())
            {
                return false;
            }

            if (lbCategories.SelectedIndices.Count == 0)
            {
                MessageBox.Show(this.ParentForm, CheckResources.String_NoFamilyCategoryHasBeenSelected);
                lbCategories.Focus();
                return false;
            }

            return true;
        }

        public override void PublishDetails()
        {
            GroupContents mCheck = (GroupContents)_check;
            mCheck.SettingsObj.ChosenItems.Clear();
            foreach (KeyValuePair<string, string> item in lbCategories.SelectedItems)
                mCheck.SettingsObj.ChosenItems.Add(item.Value);

            base.PublishDetails();
        }

        #endregion
    }
}
