/*
 * Stores the outcome of a duplicate-element check as groups of ResultData rows held in a
 * dictionary. The dictionary is empty of meaning until filled: the caller that builds the result
 * chooses the int keys and the rows listed under each key. Each row starts with placeholder values
 * from the shared resource strings, and the filler overwrites only what it knows.
 */
using Autodesk.Revit;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System.Collections.Generic;

namespace BIMStandardsManager.Results
{
    public class DuplicateElementsResult : CheckResult
    {
        #region Public access methods

        /// <summary>
        /// Null until assigned. A key may map to several ResultData rows, so one key can stand for
        /// a whole group of elements.
        /// </summary>
        public Dictionary<int, List<ResultData>> BadElements
        {
            get { return _badElements; }
            set { _badElements = value; }
        }

        #endregion

        #region Private fields

        private Dictionary<int, List<ResultData>> _badElements;

        #endregion

        #region Constructors

        /// <summary>
        /// Creates new DuplicateElementsResult.
        /// </summary>
        /// <param name="defintion">Check that produced this result</param>
        /// <param name="document">Document where this check belongs to</param>
        public DuplicateElementsResult(Check defintion, RevitDocument document)
            : base(defintion, document)
        {
        }
        #endregion

        #region Nested data class

        public class ResultData
        {
            public int id;
            public string categoryName;
            public string familyName;
            public string familyTypeName;
            public string typeName;
            public int typeId;
            public string distanceStr;
            public string angleStr;
            public string phaseStr;
            /// <summary>
            /// The defaults act as "not filled" markers: id is -1 and typeId is 0, and most text
            /// fields hold the shared N/A string. The exceptions are distanceStr and angleStr,
            /// which start as the distance and rotation label strings instead.
            /// </summary>
            public ResultData()
            {
                id = -1;
                categoryName = Resources.CommonResources.String_NA;
                familyName = Resources.CommonResources.String_NA;
                familyTypeName = Resources.CommonResources.String_NA;
                typeName = Resources.CommonResources.String_NA;
                typeId = 0;
                phaseStr = Resources.CommonResources.String_NA;
                distanceStr = Resources.CommonResources.String_Distance;
                angleStr = Resources.CommonResources.String_Rotation;
            }
           
        }

        #endregion
    }
}
