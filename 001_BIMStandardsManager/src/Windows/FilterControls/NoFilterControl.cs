/*
 * Implements IFilterDetails with nothing to edit: the control only shows a label, and InitializeUI
 * and PublishDetails leave the filter untouched.
 */
using System.Windows.Forms;

namespace BIMStandardsManager.Windows.FilterControls
{
    public partial class NoFilterControl : UserControl, IFilterDetails
    {
        public NoFilterControl()
        {
            this.InitializeComponent();
        }

        #region IFilterDetails Members implementation

        void IFilterDetails.InitializeUI(Filter filter)
        {
        }

        void IFilterDetails.PublishDetails()
        { 
        }

        #endregion
    }
}
