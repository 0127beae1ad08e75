/*
 * Carries the outcome of a family parameter requirements check. BadElements holds the check's own
 * FamilyParamRequirementData entries, not this file's ResultData. The nested ResultData,
 * FailureReason and ErrorBit types describe one requirement's failure. ErrorBit names the
 * positions inside ResultData.ErrorBits.
 */
using System.Collections;
using System.Collections.Generic;
using Autodesk.Revit;
using Autodesk.Revit.DB;

namespace BIMStandardsManager.Results {
    public class FamilyParamReqResult : CheckResult {

        #region Private fields
        
        private List<Checks.FamilyParameterRequirements.FamilyParamRequirementData> _badElements;

        #endregion

        #region Constructors
        
        public FamilyParamReqResult(Check defintion, RevitDocument document) : base(defintion, document) {
        }

        #endregion

        #region Public access methods

        /// <summary>
        /// Null until assigned. Its element type belongs to the check class, so changing that type
        /// affects this result as well.
        /// </summary>
        public List<Checks.FamilyParameterRequirements.FamilyParamRequirementData> BadElements{
            set {
                _badElements = value;
            }
            get {
                return _badElements;
            }
        }
        #endregion

        #region Nested classes

        public class ResultData {
            public ResultData() {
            }

            public bool IsFailed;

            /// <summary>
            /// Only meaningful when IsFailed is true. The fields marked Correct hold the required
            /// settings, and OriginalValueAsString holds the value found.
            /// </summary>
            public FailureReason Reason;

            public bool NotCorrectable;

            public ParameterType CorrectParamType;
            public Checks.FamilyParameterRequirements.ApplyToEnum CorrectApplyTo;
            public string CorrectValueAsString;

            public string OriginalValueAsString;

            /// <summary>
            /// Sized to the six ErrorBit members, so ErrorBits[(int)ErrorBit.Min] is index 4.
            /// Adding an ErrorBit member means enlarging this array, or indexing past its end
            /// throws.
            /// </summary>
            public BitArray ErrorBits = new BitArray(6);
        }
        
        public enum FailureReason {
            NotExist,
            ParamWrong,
            NotAbsence
        }

        /// <summary>
        /// Index of each bit in ResultData.ErrorBits.
        /// </summary>
        public enum ErrorBit {
            ParamType,
            ApplyTo,
            Value,
            UnitType,
            Min,
            Max
        }

        #endregion

    }
}
