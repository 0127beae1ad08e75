using BIMStandardsManager.Checks;
using BIMStandardsManager.Resources;

namespace BIMStandardsManager.Windows.CheckDetailControls
{
    /// <summary>
    /// Edits the Operator and NumTarget of a NumberOfRooms check.
    /// </summary>
    public partial class NumberOfRoomsDetails : CountDetails
    {
        public NumberOfRoomsDetails()
            : base(typeof(NumberOfRooms), CheckResources.String_TargetNumberofRooms)
        {
        }
    }
}
