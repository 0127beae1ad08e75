/*
 * Decides whether a Revit Space passes one test picked by _parameterName: its number, whether it
 * is unplaced, whether it is unenclosed, or whether it has an associated room. Each yes/no test
 * turns the space's state into FilterHelper.ID_TRUE or ID_FALSE text. It then passes that text and
 * the stored _value to the base class's compareStrings, so every option is matched as text.
 * DisplayParameterName and DisplayValue give the resource label for the option and, for the yes/no
 * options, a display name read from _value.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using BIMStandardsManager.Helpers;
using BIMStandardsManager.Resources;
using System;

namespace BIMStandardsManager
{
    /// <summary>
    /// Filter expression that tests a space's number, its placement and enclosure state, or whether
    /// it lies in a room, comparing against a value kept as text.
    /// </summary>
    public class SpaceElementInfoFilter : ElementInfoFilterExpression
    {
        /// <summary>
        /// Room number Revit gives a space that is in no room.
        /// </summary>
        private const string _constStrUnoccupied = "UNOCCUPIED";

        /// <summary>
        /// One of the SpaceElementFilter option keys.
        /// </summary>
        public string ParameterName
        {
            get
            {
                return _parameterName;
            }
            set
            {
                _parameterName = value;
            }
        }

        public SpaceElementInfoFilter(string name, FilterExpression.Operator op, string value)
            : base(name, op, value)
        {
        }

        public SpaceElementInfoFilter() { }

        /// <summary>
        /// An element that is not a Space never passes. The yes/no options give "TRUE" when the
        /// space is unplaced, unenclosed or in a room.
        /// </summary>
        public override bool Evaluate(Element e)
        {
            Space space = e as Space;
            if (space == null)
            {
                return false;
            }
            // If a try block below throws, note keeps this empty value, and the comparison runs
            // against an empty string instead of TRUE or FALSE.
            String note = String.Empty;
            // An option key that no case matches reaches the default and throws, with the key
            // added to the message.
            switch (_parameterName)
            {
                case SpaceElementFilter.ID_Number:
                    return compareStrings(space.Number, _value);
                case SpaceElementFilter.ID_IsUnPlaced:
                    // Any exception from reading Location is swallowed, leaving note empty.
                    try
                    {
                        note = (space.Location == null) ? FilterHelper.ID_TRUE : FilterHelper.ID_FALSE;
                    }
                    catch
                    {
                    }
                    return compareStrings(note, _value);
                case SpaceElementFilter.ID_IsUnEnclosed:
                    try
                    {
                        // Unenclosed means placed but with zero boundary segments under the shared
                        // boundary options. An unplaced space gives FALSE here, so this test and
                        // IsUnPlaced never both give TRUE for one space.
                        note = (space.Location != null && space.GetBoundarySegments(OptionHelper.GetRoomSapceBoundaryOptions()).Count == 0) ? FilterHelper.ID_TRUE : FilterHelper.ID_FALSE;
                    }
                    catch
                    {
                    }
                    return compareStrings(note, _value);
                case SpaceElementFilter.ID_HasRoomAssociated:
                    // A missing parameter, an empty value, or UNOCCUPIED in any letter case gives
                    // FALSE. For example, "unoccupied" upper-cases to the constant and gives
                    // FALSE, while "101" gives TRUE.
                    Parameter roomNumber = space.get_Parameter(BuiltInParameter.SPACE_ASSOC_ROOM_NUMBER);
                    string number = (roomNumber == null) ? null : roomNumber.AsString();
                    note = (!string.IsNullOrEmpty(number) && number.ToUpper() != _constStrUnoccupied) ? FilterHelper.ID_TRUE : FilterHelper.ID_FALSE;
                    return compareStrings(note, _value);
                default:
                    throw new Exception(ExceptionResources.String_OptionNotFound + _parameterName);
            }
        }

        protected override string DisplayParameterName
        {
            get
            {
                switch (_parameterName)
                {
                    case SpaceElementFilter.ID_Number:
                        return FilterResources.Number;
                    case SpaceElementFilter.ID_IsUnPlaced:
                        return FilterResources.IsUnPlaced;
                    case SpaceElementFilter.ID_IsUnEnclosed:
                        return FilterResources.IsUnEnclosed;
                    case SpaceElementFilter.ID_HasRoomAssociated:
                        return FilterResources.HasRoomAssociated;
                    default:
                        // An unknown key is shown as its raw text.
                        return _parameterName;
                }
            }
        }

        protected override string DisplayValue
        {
            get
            {
                switch (_parameterName)
                {
                    case SpaceElementFilter.ID_IsUnPlaced:
                    case SpaceElementFilter.ID_IsUnEnclosed:
                    case SpaceElementFilter.ID_HasRoomAssociated:
                        // For these options _value must read as True or False, ignoring case, or
                        // Boolean.Parse throws.
                        return (FilterHelper.DisplayNameFor(Boolean.Parse(_value)));
                    default:
                        return _value;
                }
            }
        }
    }
}
