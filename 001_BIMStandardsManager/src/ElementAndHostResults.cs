/*
 * Holds one check's outcome for a RevitDocument: ElemHostResult records that each pair an element
 * with its host, plus counts of the elements and hosts tested, all set through plain properties.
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
    class ElementAndHostResults : CheckResult
    {
        /// <summary>
        /// The constructor leaves this unassigned, so BadElements reads null until a caller sets
        /// it.
        /// </summary>
        private List<ElemHostResult> _badElements;
        private int _numElemsTested;
        private int _numHostsTested;

        /// <summary>
        /// Only passes the check definition and document on to CheckResult, so both counts start at
        /// zero.
        /// </summary>
        public ElementAndHostResults(Check defintion, RevitDocument document):base(defintion,document)
        {

        }
        public List<ElemHostResult> BadElements { get => _badElements; set => _badElements = value; }

        public int NumElemsTested { get => _numElemsTested; set => _numElemsTested = value; }
        public int NumHostsTested { get => _numHostsTested; set => _numHostsTested = value; }

        /// <summary>
        /// A plain record with public fields and no logic, so every string starts null and both ids
        /// start at zero.
        /// </summary>
        public class ElemHostResult {
            //element
            public string TypeName;
            public string Category;
            public int Id;
            public string Name;
            public string Level;
            public string Value;
            // host
            public string HostType;
            public string HostName;
            public int HostId;
            public string HostValue;
            public string Problem;
            public string CorrectionValue;

            public ElemHostResult()
            {
            }
        }
    }
}
