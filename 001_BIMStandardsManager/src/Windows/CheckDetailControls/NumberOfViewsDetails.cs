using BIMStandardsManager.Checks;
using BIMStandardsManager.Resources;

namespace BIMStandardsManager.Windows.CheckDetailControls
{
    /// <summary>
    /// Edits the Operator and NumTarget of a NumberOfViews check, and the view types its
    /// ViewFilter counts.
    /// </summary>
    public partial class NumberOfViewsDetails : CountDetails
    {
        public NumberOfViewsDetails()
            : base(typeof(NumberOfViews), CheckResources.String_TargetNumberofViews, CommonResources.String_ViewType)
        {
        }
    }
}
