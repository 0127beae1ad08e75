using BIMStandardsManager.Checks;
using BIMStandardsManager.Resources;

namespace BIMStandardsManager.Windows.CheckDetailControls
{
    /// <summary>
    /// Edits the Operator and NumTarget of a NumberOfFamilies check.
    /// </summary>
    public partial class NumberOfFamiliesDetails : CountDetails
    {
        public NumberOfFamiliesDetails()
            : base(typeof(NumberOfFamilies), CheckResources.String_TargetNumberofFamilies)
        {
        }
    }
}
