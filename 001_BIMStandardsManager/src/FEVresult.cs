using BIMStandardsManager.Checks;

namespace BIMStandardsManager
{
    /// <summary>
    /// One family element whose visibility settings differ from the required ones; each setting
    /// holds the element's state, or Ignore when the check does not test it.
    /// </summary>
    internal struct FEVresult
    {
        public string TypeName;
        public string Name;
        public int Id;
        public string VisibilityTypeName;
        public FamilyElementVisibilityCheck.VisibilitySelectionEnum Fine;
        public FamilyElementVisibilityCheck.VisibilitySelectionEnum Medium;
        public FamilyElementVisibilityCheck.VisibilitySelectionEnum Coarse;
        public FamilyElementVisibilityCheck.VisibilitySelectionEnum PlanRCP;
        public FamilyElementVisibilityCheck.VisibilitySelectionEnum FrontBack;
        public FamilyElementVisibilityCheck.VisibilitySelectionEnum LeftRight;
        public FamilyElementVisibilityCheck.VisibilitySelectionEnum OnlyWhenCut;
    }
}
