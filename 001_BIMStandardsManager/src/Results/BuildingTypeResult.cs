/*
 * Holds the result of a building-type check on a Revit document, adding to the base check result a
 * suggested gbXML building type and a flag for whether that suggestion can be applied.
 */
using Autodesk.Revit.DB.Analysis;
using Autodesk.Revit.DB;
using System.Windows.Forms;


namespace BIMStandardsManager.Results
{
    internal class BuildingTypeResult:CheckResult
    {
        private bool mCorrectable;
        private gbXMLBuildingType mCorrectType;
        /// <summary>
        /// Starts as not correctable, with Office as the suggested type until a caller sets the
        /// properties.
        /// </summary>
        public BuildingTypeResult(Check defintion, RevitDocument document):base(defintion, document)
        {
            mCorrectable = false;
            mCorrectType = gbXMLBuildingType.Office;
        }
        public gbXMLBuildingType CorrectType
        {
            get { return mCorrectType; }
            set { mCorrectType = value; }

        }
        public bool Correctable
        {
            get { return mCorrectable; }
            set { mCorrectable = value; }
        }
    }
}
