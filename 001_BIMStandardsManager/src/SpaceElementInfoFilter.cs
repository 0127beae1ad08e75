using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using BIMStandardsManager.Helpers;
using BIMStandardsManager.Resources;
using System;
using System.Xml;

namespace BIMStandardsManager
{
    /// <summary>
    /// Filter expression that tests a space's number, its placement and enclosure state, or whether
    /// it lies in a room, comparing against a value kept as text.
    /// </summary>
    public class SpaceElementInfoFilter : RevitElementFilterExpression
    {
        private FilterExpression.Operator _op;
        private string _value;
        private string _parameterName;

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
        {
            _parameterName = name;
            _value = value;
            _op = op;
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
            String note = String.Empty;
            switch (_parameterName)
            {
                case SpaceElementFilter.ID_Number:
                    return compareStrings(space.Number, _value);
                case SpaceElementFilter.ID_IsUnPlaced:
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
                        note = (space.Location != null && space.GetBoundarySegments(OptionHelper.GetRoomSapceBoundaryOptions()).Count == 0) ? FilterHelper.ID_TRUE : FilterHelper.ID_FALSE;
                    }
                    catch
                    {
                    }
                    return compareStrings(note, _value);
                case SpaceElementFilter.ID_HasRoomAssociated:
                    Parameter roomNumber = space.get_Parameter(BuiltInParameter.SPACE_ASSOC_ROOM_NUMBER);
                    string number = (roomNumber == null) ? null : roomNumber.AsString();
                    note = (!string.IsNullOrEmpty(number) && number.ToUpper() != _constStrUnoccupied) ? FilterHelper.ID_TRUE : FilterHelper.ID_FALSE;
                    return compareStrings(note, _value);
                default:
                    throw new Exception(ExceptionResources.String_OptionNotFound + _parameterName);
            }
        }

        /// <summary>
        /// Equality ignores case; greater and less never match.
        /// </summary>
        private bool compareStrings(string paramVal, string configVal)
        {
            if ((paramVal == null) || (configVal == null))
            {
                return false;
            }
            if (_op == FilterExpression.Operator.EqualTo)
            {
                return (paramVal.ToUpper() == configVal.ToUpper());
            }
            else if (_op == FilterExpression.Operator.NotEqualTo)
            {
                return (paramVal.ToUpper() != configVal.ToUpper());
            }
            else if (_op == FilterExpression.Operator.GreaterThan)
            {
                return false;
            }
            else if (_op == FilterExpression.Operator.LessThan)
            {
                return false;
            }
            else
            {
                throw new Exception(ExceptionResources.String_OperatorNotFound);
            }
        }

        private string DisplayParameterName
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
                        return _parameterName;
                }
            }
        }

        private string DisplayValue
        {
            get
            {
                switch (_parameterName)
                {
                    case SpaceElementFilter.ID_IsUnPlaced:
                    case SpaceElementFilter.ID_IsUnEnclosed:
                    case SpaceElementFilter.ID_HasRoomAssociated:
                        return (FilterHelper.DisplayNameFor(Boolean.Parse(_value)));
                    default:
                        return _value;
                }
            }
        }

        /// <summary>
        /// Builds text such as "Number = 101"; RegexMatch and other operators throw here.
        /// </summary>
        public override string ToString()
        {
            string opStr = null;

            switch (_op)
            {
                case FilterExpression.Operator.EqualTo:
                    opStr = "=";
                    break;
                case FilterExpression.Operator.GreaterThan:
                    opStr = ">";
                    break;
                case FilterExpression.Operator.LessThan:
                    opStr = "<";
                    break;
                case FilterExpression.Operator.NotEqualTo:
                    opStr = "!=";
                    break;
                default:
                    throw new Exception(ExceptionResources.String_UnhandledLogicalOperator);
            }

            return DisplayParameterName + " " + opStr + " " + DisplayValue;
        }

        /// <summary>
        /// Writes Option, Operator and Value as siblings under the given expression element.
        /// </summary>
        public override void ToXml(XmlElement parent)
        {
            XmlElement option = parent.OwnerDocument.CreateElement("Option");
            option.InnerText = _parameterName;
            parent.AppendChild(option);

            XmlElement operat = parent.OwnerDocument.CreateElement("Operator");
            operat.InnerText = _op.ToString();
            parent.AppendChild(operat);

            XmlElement val = parent.OwnerDocument.CreateElement("Value");
            val.InnerText = _value;
            parent.AppendChild(val);
        }

        public override void FromXml(XmlNode parent)
        {
            XmlNode option = parent.SelectSingleNode("./Option");
            _parameterName = option.InnerText;

            XmlNode op = parent.SelectSingleNode("./Operator");
            _op = (FilterExpression.Operator)Enum.Parse(typeof(FilterExpression.Operator), op.InnerText);

            XmlNode val = parent.SelectSingleNode("./Value");
            _value = val.InnerText;
        }
    }
}
