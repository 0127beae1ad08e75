/*
 * Keeps a list of FEVresult entries as the outcome of one check on a RevitDocument, with the base
 * CheckResult holding the definition and document.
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
    class FamilyElementVisibilityResults : CheckResult
    {
        /// <summary>
        /// Null until BadElements is set, because the constructor does not create it.
        /// </summary>
        private List<FEVresult> _badElements;
        public FamilyElementVisibilityResults(Check defintion, RevitDocument document):base(defintion,document)
        {

        }

        public List<FEVresult> BadElements { get => _badElements; set => _badElements = value; }
    }
}
