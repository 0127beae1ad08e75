/*
 * Adds two lists of DLRresult entries to the shared CheckResult state: one for the models reported
 * as bad, and one for every model examined. Both are set and read only through plain properties.
 */
using System.Collections.Generic;
using Autodesk.Revit;
using Autodesk.Revit.DB;

namespace BIMStandardsManager.Results {
    internal class DocumentLocatonResult : CheckResult {
        #region Private fields

        /// <summary>
        /// Neither list is created here. Both stay null until a caller assigns them, so code that
        /// reads them must allow for null.
        /// </summary>
        List<DLRresult> _badModels;
        List<DLRresult> _allModelsChecked;

        #endregion
        
        #region Constructors and initialization

        /// <summary>
        /// Creates a new DocumentLocatonResult
        /// </summary>
        /// <param name="defintion">Check that produced this result</param>
        public DocumentLocatonResult(Check defintion, RevitDocument document): base(defintion, document)
        {
        }

        #endregion

        #region Public access

        public List<DLRresult> BadModels {
            set {
                _badModels = value;
            }
            get {
                return _badModels;
            }
        }

        /// <summary>
        /// Kept separately from BadModels. Nothing in this class keeps the two lists consistent,
        /// for example by making BadModels a subset of this one.
        /// </summary>
        public List<DLRresult> AllModelsChecked {
            set {
                _allModelsChecked = value;
            }
            get {
                return _allModelsChecked;
            }
        }

        #endregion
    }
}
