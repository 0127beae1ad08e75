/*
 * Collects FSPresult entries as one check's result for a RevitDocument, handing the definition and
 * document to CheckResult.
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
    class FamilySharedParamResult : CheckResult
    {
        /// <summary>
        /// The constructor never creates this list, so BadElements is null until assigned.
        /// </summary>
        private List<FSPresult> _badElements;
        public FamilySharedParamResult(Check defintion, RevitDocument document):base(defintion,document)
        {

        }
        public List<FSPresult> BadElements { get => _badElements; set => _badElements = value; }
    }
}
