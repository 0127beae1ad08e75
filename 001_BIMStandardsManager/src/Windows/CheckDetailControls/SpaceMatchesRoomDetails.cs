/*
 * Edits a space-matches-room check: whether space names and numbers must match their rooms, and
 * which suffixes on numbers are allowed. InitializeUI copies the check's settings into the
 * controls and PublishDetails copies them back. The CheckedChanged handlers keep at least one
 * match option ticked and enable the suffix controls only when number matching is on.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using BIMStandardsManager.Resources;

namespace BIMStandardsManager.Windows.CheckDetailControls
{
    public partial class SpaceMatchesRoomDetails : UserControl, ICheckDetails
    {
        #region Private fields

        private Checks.SpaceMatchesRoom _check;

        #endregion
        
        #region Constructors and initialization

        public SpaceMatchesRoomDetails()
        {
            InitializeComponent();
        }

        #endregion

        #region ICheckDetails Members

        /// <summary>
        /// Throws if given any other check type. When the check is used as a condition, the suffix
        /// group is hidden, but its values are still loaded and later published.
        /// </summary>
        public void InitializeUI(Check check)
        {
            _check = check as Checks.SpaceMatchesRoom;

            if (_check == null) 
                throw new Exception(ExceptionResources.String_WrongCheckType);

            cbMatchRoomName.Checked = _check.MatchName;
            cbMatchRoomNumber.Checked = _check.MatchNumber;
            if (_check.IsACondition)
            {
                gbSuffixes.Visible = false;
            }
            cbAllowSuffixes.Checked = _check.AllowSuffixes;
            // Each required suffix value goes on its own line of the text box.
            tbAllowedSuffixesTxt.Lines = _check.SuffixesOnNumber.RequiredValues;
        }

        public bool ValidateDetails()
        {
            return true;
        }

        public void PublishDetails()
        {
            _check.MatchName = cbMatchRoomName.Checked;
            _check.MatchNumber = cbMatchRoomNumber.Checked;
            _check.AllowSuffixes = cbAllowSuffixes.Checked;
            // Rebuilds the suffix list from the text box lines, so editing the lines replaces the
            // whole list.
            _check.SuffixesOnNumber = new StringLC(new List<string>(tbAllowedSuffixesTxt.Lines), false);
        }

        #endregion

        /// <summary>
        /// Unticking number matching forces name matching on, so the user can never leave both
        /// unticked. Suffix options only make sense with number matching, so they are disabled
        /// without it.
        /// </summary>
        private void cbMatchRoomNumber_CheckedChanged(object sender, EventArgs e)
        {
            if (!cbMatchRoomNumber.Checked)
            {
                cbMatchRoomName.Checked = true;
            }
            cbAllowSuffixes.Enabled = cbMatchRoomNumber.Checked;
            tbAllowedSuffixesTxt.Enabled = cbAllowSuffixes.Enabled && cbAllowSuffixes.Checked;
        }

        private void cbAllowSuffixes_CheckedChanged(object sender, EventArgs e)
        {
            tbAllowedSuffixesTxt.Enabled = cbAllowSuffixes.Checked;
        }

        /// <summary>
        /// Mirror of the number handler. If number matching is already ticked, setting Checked to
        /// the same value raises no CheckedChanged event, so the enable states are refreshed here
        /// directly.
        /// </summary>
        private void cbMatchRoomName_CheckedChanged(object sender, EventArgs e)
        {
            if (!cbMatchRoomName.Checked)
            {
                cbMatchRoomNumber.Checked = true;
                cbAllowSuffixes.Enabled = cbMatchRoomNumber.Checked;
                tbAllowedSuffixesTxt.Enabled = cbAllowSuffixes.Enabled && cbAllowSuffixes.Checked;
            }
        }
    }
}
