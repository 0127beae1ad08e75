using BIMStandardsManager.Checks;
using BIMStandardsManager.Resources;

namespace BIMStandardsManager.Windows.CheckDetailControls
{
    /// <summary>
    /// Edits the Operator and NumTarget of a NumberOfSpaces check.
    /// </summary>
    public partial class NumberOfSpacesDetails : CountDetails
    {
        public NumberOfSpacesDetails()
            : base(typeof(NumberOfSpaces), CheckResources.String_TargetNumberofSpaces)
        {
        }
    }
}
