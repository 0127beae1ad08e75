using BIMStandardsManager.Checks;
using BIMStandardsManager.Resources;

namespace BIMStandardsManager.Windows.CheckDetailControls
{
    /// <summary>
    /// Edits the Operator, NumTarget and CorrectGroups of a NumberOfGroups check. The check counts
    /// groups only, so its RevitElementFilter is always given the single subtype Group.
    /// </summary>
    public partial class NumberOfGroupsDetails : CountDetails
    {
        public NumberOfGroupsDetails()
            : base(typeof(NumberOfGroups), CheckResources.String_TargetNumberofGroups, correctGroups: true)
        {
        }
    }
}
