using BIMStandardsManager.Checks;
using BIMStandardsManager.Resources;

namespace BIMStandardsManager.Windows.CheckDetailControls
{
    /// <summary>
    /// Edits the Operator and NumTarget of a NumberOfElements check, and the element types its
    /// RevitElementFilter counts.
    /// </summary>
    public partial class NumberOfElemDetails : CountDetails
    {
        public NumberOfElemDetails()
            : base(typeof(NumberOfElements), CheckResources.String_TargetNumberofElements, CommonResources.String_ElementType)
        {
        }
    }
}
