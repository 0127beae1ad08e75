using BIMStandardsManager.Helpers;
using BIMStandardsManager.Windows.FilterControls;

namespace BIMStandardsManager
{
}
