using Autodesk.Revit.DB;

namespace BIMStandardsManager
{
    /// <summary>
    /// One family parameter that does not match the shared parameter file; ExternalDef stays null
    /// when the file has no definition to compare with.
    /// </summary>
    internal struct FSPresult
    {
        public FamilyParameter FamilyParam;
        public ExternalDefinition ExternalDef;
        public string Problem;
    }
}
