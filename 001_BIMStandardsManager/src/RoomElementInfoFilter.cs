/*
 * Tests a room against one of three fixed options: its number, whether it is unplaced, or whether
 * it is unenclosed. Each option is turned into text and compared with the stored value without
 * regard to case. Only equality and inequality can succeed; GreaterThan and LessThan on text give
 * false. The option name, operator and value round-trip through Option, Operator and Value child
 * elements, and ToString builds the readable form from resource strings. RoomElementFilter creates
 * these objects from the GUI and checks loaded option names against its own list.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using BIMStandardsManager.Helpers;
using BIMStandardsManager.Resources;
using System;
using System.Xml;

namespace BIMStandardsManager
{
    public class RoomElementInfoFilter : RevitElementFilterExpression
    {
        /// <summary>
        /// Set by the constructor or by FromXml; ToString throws for any operator other than the
        /// four comparison ones.
        /// </summary>
        private FilterExpression.Operator _op;
        /// <summary>
        /// Compared as text for all three options; for IsUnPlaced and IsUnEnclosed, DisplayValue
        /// parses it with Boolean.Parse, so it must read true or false in some letter case.
        /// </summary>
        private string _value;
        /// <summary>
        /// Must be Number, IsUnPlaced or IsUnEnclosed for Evaluate, which throws on any other name,
        /// while DisplayParameterName just shows such a name as it is.
        /// </summary>
        private string _parameterName;

        /// <summary>
        /// Parameter name 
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

        /// <summary>
        /// Used on the GUI path; the empty constructor below serves reflection-based loading, which
        /// then fills the fields through FromXml.
        /// </summary>
        public RoomElementInfoFilter(string name, FilterExpression.Operator op, string value)
        {
            _parameterName = name;
            _value = value;
            _op = op;
        }

        public RoomElementInfoFilter() { }

        public override bool Evaluate(Element e)
        {
            // The element is cast with as, so a non-room element gives null here: the Number case
            // then throws, while the two yes/no cases catch the failure and compare an empty
            // string.
            Room room = e as Room;
            String note = String.Empty;
            switch (_parameterName)
            {
                case "Number":
                    // Example: a room numbered "a101" with value "A101" gives true under EqualTo
                    // and false under NotEqualTo.
                    return compareStrings(room.Number, _value);
                case "IsUnPlaced":
                    try
                    {
                        // A null Location yields "TRUE" and a present one "FALSE", and the stored
                        // value is compared to that text without regard to case.
                        note = (room.Location == null) ? "TRUE" : "FALSE";
                    }
                    catch
                    {
                    }
                    // If reading the location threw, note is still empty, so EqualTo against TRUE
                    // or FALSE fails and NotEqualTo succeeds.
                    return compareStrings(note, _value);
                case "IsUnEnclosed":
                    note = String.Empty;
                    try
                    {
                        // Only a placed room with zero boundary segments gives "TRUE"; an
                        // unplaced room or any room with segments gives "FALSE".
                        note = (room.Location != null && room.GetBoundarySegments(OptionHelper.GetRoomSapceBoundaryOptions()).Count == 0) ? "TRUE" : "FALSE";
                    }
                    catch
                    {
                    }
                    // GetBoundarySegments uses the shared boundary options from OptionHelper; if
                    // it throws, note stays empty, with the same outcome as in the unplaced case.
                    return compareStrings(note, _value);
                default:
                    // The option name is appended directly to the resource message.
                    throw new Exception(ExceptionResources.String_OptionNotFound + _parameterName);
            }
        }

        /// <summary>
        /// Compare based on the parameter type
        /// </summary>
        private bool compare(Parameter p, string value)
        {
            // Picks the comparison by the parameter's storage type; ElementId and None values
            // never match.
            switch (p.StorageType)
            {
                case StorageType.String:
                    return compareStrings(p.AsString(), _value);
                case StorageType.Double:
                    return compareDouble(p.AsDouble(), _value);
                case StorageType.Integer:
                    return compareInt(p.AsInteger(), _value);
                case StorageType.ElementId:
                    return false;
                case StorageType.None:
                    return false;
                default:
                    throw new Exception(ExceptionResources.String_StorageTypeNotHandled);
            }
        }

        /// <summary>
        /// Perform the comparison of given parameter value and config value of the given input config value is string
        /// </summary>
        /// <param name="paramVal">Parameter value</param>
        /// <param name="configVal">Config value</param>
        /// <returns></returns>
        private bool compareStrings(string paramVal, string configVal)
        {
            // A missing parameter text never matches a given value, whatever the operator.
            if ((paramVal == null) && (configVal != null))
            {
                return false;
            }
            // Both sides are upper-cased, so "Room" equals "ROOM".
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

        /// <summary>
        /// Perform the comparison of given parameter value and config value of the given input config value is Double
        /// </summary>
        /// <param name="paramVal">Parameter value</param>
        /// <param name="configVal">Config value</param>
        /// <returns></returns>
        private bool compareDouble(double paramVal, string configVal)
        {
            // A value that does not parse as a double makes every comparison false, including
            // NotEqualTo.
            Double inputValue = -1;
            bool res = Double.TryParse(configVal, out inputValue);
            if (!res)
            {
                return false;
            }
            if (_op == FilterExpression.Operator.EqualTo)
            {
                // Exact equality with no tolerance: 10.0 against "10" is equal, while 10.0000001
                // is not.
                return (paramVal == inputValue);
            }
            else if (_op == FilterExpression.Operator.NotEqualTo)
            {
                return (paramVal != inputValue);
            }
            else if (_op == FilterExpression.Operator.GreaterThan)
            {
                return paramVal > inputValue;
            }
            else if (_op == FilterExpression.Operator.LessThan)
            {
                return paramVal < inputValue;
            }
            else
            {
                throw new Exception(ExceptionResources.String_OperatorNotFound);
            }
        }
        /// <summary>
        /// Perform the comparison of given parameter value and config value of the given input config value is Integer
        /// </summary>
        /// <param name="paramVal">Parameter value</param>
        /// <param name="configVal">Config value</param>
        /// <returns></returns>
        private bool compareInt(int paramVal, string configVal)
        {
            // Works like the double case but parses with Int32.TryParse, so "3.5" fails and gives
            // false; for example 5 against "3" under GreaterThan gives true.
            Int32 inputValue = -1;
            bool res = Int32.TryParse(configVal, out inputValue);
            if (!res)
            {
                return false;
            }
            if (_op == FilterExpression.Operator.EqualTo)
            {
                return (paramVal == inputValue);
            }
            else if (_op == FilterExpression.Operator.NotEqualTo)
            {
                return (paramVal != inputValue);
            }
            else if (_op == FilterExpression.Operator.GreaterThan)
            {
                return paramVal > inputValue;
            }
            else if (_op == FilterExpression.Operator.LessThan)
            {
                return paramVal < inputValue;
            }
            else
            {
                throw new Exception(ExceptionResources.String_OperatorNotHandled);
            }
        }

        /// <summary>
        /// Maps the option name to its resource text for ToString; unknown names are shown
        /// unchanged.
        /// </summary>
        private string DisplayParameterName
        {
            get
            {
                switch (_parameterName)
                {
                    case "Number":
                        return FilterResources.Number;
                    case "IsUnPlaced":
                        return FilterResources.IsUnPlaced;
                    case "IsUnEnclosed":
                        return FilterResources.IsUnEnclosed;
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
                    case "Number":
                        return _value;
                    case "IsUnPlaced":
                    case "IsUnEnclosed":
                        // Boolean.Parse accepts true or false in any letter case and throws on
                        // anything else, so ToString fails for a yes/no option holding another
                        // value.
                        return (FilterHelper.DisplayNameFor(Boolean.Parse(_value)));
                    default:
                        return _value;
                }
            }
        }

        public override string ToString()
        {
            string opStr = null;

            // RegexMatch is not listed, so it falls to the default and throws.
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

            // Example: Number, EqualTo and "101" give the resource text for Number followed by " =
            // 101".
            string str = DisplayParameterName + " " + opStr + " " + DisplayValue;
            return str;
        }

        /// <summary>
        /// Writes the children in the order Option, Operator, Value; FromXml finds them by name, so
        /// their order does not matter when reading.
        /// </summary>
        public override void ToXml(XmlElement parent)
        {
            System.Xml.XmlElement option = parent.OwnerDocument.CreateElement("Option");
            option.InnerText = _parameterName;
            parent.AppendChild(option);

            string op = string.Empty;
            // Stores the enum member name, for example "NotEqualTo", which the case-sensitive
            // Enum.Parse in FromXml reads back.
            op = _op.ToString();

            XmlElement operat = parent.OwnerDocument.CreateElement("Operator");
            operat.InnerText = op;
            parent.AppendChild(operat);

            XmlElement val = parent.OwnerDocument.CreateElement("Value");
            val.InnerText = _value;
            parent.AppendChild(val);
        }

        public override void FromXml(XmlNode parent)
        {
            System.Xml.XmlNode option = parent.SelectSingleNode("./Option");
            // SelectSingleNode returns null for a missing child, so all three children must be
            // present for loading to succeed.
            _parameterName = option.InnerText;

            XmlNode op = parent.SelectSingleNode("./Operator");

            _op = (FilterExpression.Operator)Enum.Parse(typeof(FilterExpression.Operator), op.InnerText);

            XmlNode val = parent.SelectSingleNode("./Value");
            _value = val.InnerText;
        }
    }
}
