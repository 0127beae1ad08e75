using System.Web.UI.WebControls;
using BIMStandardsManager.Helpers;
using BIMStandardsManager.Windows.FilterControls;
using ModelReviewPlugins.Filters;

namespace BIMStandardsManager
{
}
