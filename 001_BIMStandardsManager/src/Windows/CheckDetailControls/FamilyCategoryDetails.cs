/*
 * Edits the settings of a FamilyCategory check. InitializeUI binds the match-mode combo box and a
 * multi-select category list to the check's lists and restores the saved choices. ValidateDetails
 * requires at least one selected category, and PublishDetails writes the selection back into the
 * check's SettingsObj. InitializeUI must run first, since it sets the check field the other two
 * methods read.
 */
using BIMStandardsManager.Checks;

using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
namespace BIMStandardsManager.Windows.CheckDetailControls
{
    public partial class FamilyCategoryDetails : UserControl, ICheckDetails
    {
        private FamilyCategory mCheck;

        public FamilyCategoryDetails()
        {
            InitializeComponent();
        }


        public void InitializeUI(Check check)
        {
            mCheck =
                check as FamilyCategory;

            // Any other check type is rejected, as the bindings below read lists that only
            // FamilyCategory provides.
            if (mCheck == null)
            {
                throw new Exception(Resources.ExceptionResources.String_WrongCheckType);
            }

            // Detaching the old source and bindings lets InitializeUI run again on the same
            // control without keeping stale items.
            cbMatchOrNot.DataSource = null;
            cbMatchOrNot.DataBindings.Clear();
            cbMatchOrNot.DataSource = new System.ComponentModel.BindingList<string>(mCheck.MatchOrNot);
            cbMatchOrNot.SelectedIndex =
                mCheck.SettingsObj.MatchIndex;
            // initialize the listbox
            lbCategories.SelectionMode =
                SelectionMode.MultiExtended;


            lbCategories.DataSource = null;
            lbCategories.DataBindings.Clear();
            // Each item shows the pair's Key but is matched and saved by its Value, the string
            // kept in ChosenItems.
            lbCategories.DisplayMember = "Key";
            lbCategories.ValueMember = "Value";
            lbCategories.DataSource =
                new BindingList<KeyValuePair<string, string>>(mCheck.CategoryNameList);
            // clear the selection
            lbCategories.SelectedItems.Clear();
            // Now, highlight what the user has previously chosen
            foreach (string curCategoryName in mCheck.SettingsObj.ChosenItems)
            {
                // First throws if a saved value has no matching category in the list.
                lbCategories.SelectedItems.Add((lbCategories.DataSource as BindingList<KeyValuePair<string, string>>).First(e => e.Value == curCategoryName));

            }

            // With nothing saved, the first category is preselected so validation can pass.
            if (lbCategories.SelectedItems.Count == 0)
            {
                lbCategories.SelectedItems.Add((lbCategories.DataSource as BindingList<KeyValuePair<string, string>>)[0]);
            }

        }

        public bool ValidateDetails()
        {
            if (lbCategories.SelectedIndices.Count == 0)
            {
                lbCategories.Focus();
                return false;
            }

            return true;
        }

        public void PublishDetails()
        {
            // Saved choices are replaced wholesale by the Values of the current selection.
            mCheck.SettingsObj.ChosenItems.Clear();
            foreach (KeyValuePair<string, string> item in lbCategories.SelectedItems)
                mCheck.SettingsObj.ChosenItems.Add(item.Value);


            mCheck.SettingsObj.MatchIndex =
                 cbMatchOrNot.SelectedIndex;
        }
    }

}
