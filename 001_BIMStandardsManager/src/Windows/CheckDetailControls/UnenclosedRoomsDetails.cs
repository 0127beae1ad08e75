/*
 * Lets the user choose how an unenclosed-rooms check corrects its findings: delete the rooms or
 * unplace them. The ICheckDetails members are implemented explicitly, so they can be called only
 * through that interface.
 */
using System;
using System.Windows.Forms;
using BIMStandardsManager.Resources;

namespace BIMStandardsManager.Windows.CheckDetailControls
{
    public partial class UnenclosedRoomsDetails : UserControl, ICheckDetails
    {
        #region Private fields

        private Checks.UnenclosedRooms _check;

        #endregion

        #region Constructors and initialization

        public UnenclosedRoomsDetails()
        {
            InitializeComponent();
        }

        #endregion

        #region ICheckDetails Members

        void ICheckDetails.InitializeUI(Check check)
        {
            _check = check as Checks.UnenclosedRooms;

            if (_check == null) 
                throw new Exception(ExceptionResources.String_WrongCheckType);

            // Maps the stored requirement onto its radio button. A value with no matching button
            // throws instead of leaving the designer default (delete) selected.
            switch (_check.CorrectionRequirement)
            {
                case Checks.UnenclosedRooms.CorrectRequirement.DeleteRooms:
                    rbDeleteRooms.Checked = true;
                    break;
                case Checks.UnenclosedRooms.CorrectRequirement.UnplaceRooms:
                    rbUnplaceRooms.Checked = true;
                    break;
                default:
                    throw new Exception(ExceptionResources.String_CorrectRequirementNotRecognized);
            }
        }

        bool ICheckDetails.ValidateDetails()
        {
            return true;
        }

        /// <summary>
        /// The two radio buttons exclude each other, so at most one assignment runs. If neither is
        /// checked, the requirement keeps its previous value.
        /// </summary>
        void ICheckDetails.PublishDetails()
        {
            if (rbDeleteRooms.Checked) _check.CorrectionRequirement = Checks.UnenclosedRooms.CorrectRequirement.DeleteRooms;
            if (rbUnplaceRooms.Checked) _check.CorrectionRequirement = Checks.UnenclosedRooms.CorrectRequirement.UnplaceRooms;
        }

        #endregion
    }
}
