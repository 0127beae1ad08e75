/*
 * Stores a check's result for one RevitDocument as a list of FCSresult entries; the definition and
 * document go to CheckResult.
 */
using System.Collections.Generic;
using System.Windows.Forms;


using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Autodesk.Revit.Attributes;

namespace BIMStandardsManager
{
    class FamilyContentSizeResult : CheckResult
    {
        /// <summary>
        /// Nothing here assigns this, so BadElements stays null until set.
        /// </summary>
        private List<FCSresult> _badElements;
        public FamilyContentSizeResult(Check defintion, RevitDocument document):base(defintion,document)
        {

        }

        public List<FCSresult> BadElements { get => _badElements; set => _badElements = value; }
    }
}
