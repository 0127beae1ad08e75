/*
 * Edits the setting that decides whether the room height check also tests geometry. InitializeUI
 * loads the setting into two radio buttons, and PublishDetails writes it back.
 */
using System.Windows.Forms;

namespace BIMStandardsManager.Windows.CheckDetailControls
{
    public partial class RoomHeightDetails : UserControl, ICheckDetails
    {
        #region Private fields

        private Checks.RoomHeightLevels _check;

        #endregion
 
        #region Constructors and initialization

        public RoomHeightDetails()
        {
            InitializeComponent();
        }

        #endregion

        #region ICheckDetails Members

        /// <summary>
        /// Expects a RoomHeightLevels check. The two radio buttons are set to opposite states from
        /// TestForGeometry.
        /// </summary>
        public void InitializeUI(Check check)
        {
            _check = check as Checks.RoomHeightLevels;

            rbLevelsOnly.Checked = !_check.TestForGeometry;
            rbIncludeGeometry.Checked = _check.TestForGeometry;
        }

        public bool ValidateDetails()
        {
            return true;
        }

        /// <summary>
        /// Reads only rbIncludeGeometry, because the two buttons share a group box and so exclude
        /// each other.
        /// </summary>
        public void PublishDetails()
        {
            _check.TestForGeometry = rbIncludeGeometry.Checked;
        }

        #endregion
    }
}
