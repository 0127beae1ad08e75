/*
 * Describes the outcome of comparing spaces with their associated rooms. Each problem space
 * becomes a CheckResultData row tagged with a ResultEnum value. ProblemMsgs supplies the display
 * text for each value by position.
 */
using System.Collections.Generic;
using Autodesk.Revit;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

using RevitAutoMech = Autodesk.Revit.DB.Mechanical;
using ResultString = BIMStandardsManager.Resources.MiscResources;
using Common = BIMStandardsManager.Resources.CommonResources;

namespace BIMStandardsManager.Results {
    class SpaceMatchesRoomResult : CheckResult {

        #region Constructors

        public SpaceMatchesRoomResult(Check defintion, RevitDocument document) : base(defintion, document) {
        }
        #endregion

        #region Public access

        /// <summary>
        /// Auto-property with no initializer, so it is null until the check assigns a list.
        /// </summary>
        public List<CheckResultData> BadElements { set; get; }

        #endregion

        #region Public members

        /// <summary>
        /// The member order must match ProblemMsgs, because the message for a result is looked up
        /// by its numeric value.
        /// </summary>
        public enum ResultEnum {
            Match,
            NameNotMatch,
            NumberNotMatch,
            NeitherMatch,
            NoRoomAssociated,
            Unknown
        }

        /// <summary>
        /// Indexed by (int)ResultEnum. For example, NoRoomAssociated is 4, which selects
        /// String_SRNoRoomAssociatedWithTheSpace. A new enum member needs a string inserted at the
        /// same position, or the lookup picks the wrong text or goes out of range.
        /// </summary>
        public static string[] ProblemMsgs = new string[] { ResultString.String_SRMatch, 
                                                               ResultString.String_SRSpaceNameDoesNotMatch, 
                                                               ResultString.String_SRSpaceNumberDoesNotMatch,
                                                               ResultString.String_SRNeitherSpaceNameNorNumberMatches,
                                                               ResultString.String_SRNoRoomAssociatedWithTheSpace,
                                                               ResultString.String_SRUnknownProblem};
        #endregion

        #region Data classes

        public class CheckResultData {
            public RevitAutoMech.Space SpaceElement;
            public int SpaceID;
            public string SpaceName;
            public string SpaceNumber;
            public string RoomName;
            public string RoomNumber;
            public string SupposedSpaceNumber;
            
            public ResultEnum Result;

            /// <summary>
            /// Shows the localized "Space" label followed by the space name and number. The room
            /// fields and Result do not appear.
            /// </summary>
            public override string ToString() {
                return string.Format("{0} {1}: {2}", Common.String_Space, SpaceName, SpaceNumber);
            }
        }

        #endregion
    }
}
