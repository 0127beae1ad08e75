/*
 * Holds one criterion for plan circuits: which property to read (area, level name or phase name),
 * an operator, and a value. The value lives in either a double or a string field, depending on the
 * type. Evaluate reads that property from a PlanCircuitObject and sends it to the numeric or the
 * case-insensitive text comparer. ToString renders the criterion for display. ToXml and FromXml
 * write and read it as Type, Operator and Value child elements. An instance made with the
 * parameterless constructor keeps default fields until FromXml fills them.
 */
using BIMStandardsManager.Resources;
using System;
using System.Globalization;
using System.Xml;

namespace BIMStandardsManager
{
    /// <summary>
    /// One criterion of a PlanCircuitFilter: the circuit's area, or the name of its level or
    /// phase, compared with a value. Areas are in the model's internal units (square feet).
    /// </summary>
    internal class PlanCircuitFilterExpression : FilterExpression
    {
        /// <summary>
        /// Member names are written to XML with ToString and read back with Enum.Parse, so renaming
        /// a member makes saved expressions fail to load.
        /// </summary>
        public enum PCexpressionType
        {
            Area,
            LevelName,
            PhaseName
        }

        private PCexpressionType _type;
        private FilterExpression.Operator _op;
        /// <summary>
        /// Only one of these two fields is meaningful for a given _type; the other stays at its
        /// default of 0 or null.
        /// </summary>
        private double _doubleValue;
        private string _stringValue;

        /// <summary>
        /// Used when loading from XML.
        /// </summary>
        public PlanCircuitFilterExpression()
        {
        }

        public PlanCircuitFilterExpression(PCexpressionType type, FilterExpression.Operator op, double value)
        {
            _type = type;
            _op = op;
            _doubleValue = value;
        }

        /// <summary>
        /// Nothing checks that type and value agree. A LevelName built with the double constructor
        /// leaves _stringValue null, so compareStrings returns false for every operator.
        /// </summary>
        public PlanCircuitFilterExpression(PCexpressionType type, FilterExpression.Operator op, string value)
        {
            _type = type;
            _op = op;
            _stringValue = value;
        }

        /// <summary>
        /// Returns true when the circuit meets this criterion.
        /// </summary>
        public bool Evaluate(PlanCircuitObject pco)
        {
            switch (_type)
            {
                case PCexpressionType.Area:
                    return compareDouble(pco.Area);
                case PCexpressionType.LevelName:
                    // A circuit with no level passes null, which fails every operator, NotEqualTo
                    // included.
                    return compareStrings(pco.Level != null ? pco.Level.Name : null);
                case PCexpressionType.PhaseName:
                    return compareStrings(pco.Phase != null ? pco.Phase.Name : null);
                default:
                    throw new Exception(ExceptionResources.String_OptionNotFound + _type.ToString());
            }
        }

        private bool compareDouble(double actual)
        {
            switch (_op)
            {
                case FilterExpression.Operator.EqualTo:
                    // Exact floating-point equality: a stored 10.0 against a computed 9.9999999
                    // fails EqualTo and passes NotEqualTo.
                    return actual == _doubleValue;
                case FilterExpression.Operator.NotEqualTo:
                    return actual != _doubleValue;
                case FilterExpression.Operator.GreaterThan:
                    return actual > _doubleValue;
                case FilterExpression.Operator.LessThan:
                    return actual < _doubleValue;
                default:
                    // Any operator other than these four, such as RegexMatch, throws here.
                    throw new Exception(ExceptionResources.String_OperatorNotHandled);
            }
        }

        /// <summary>
        /// Names are compared ignoring case; greater and less never match, and a missing name
        /// never matches.
        /// </summary>
        private bool compareStrings(string actual)
        {
            if (actual == null || _stringValue == null)
            {
                return false;
            }
            switch (_op)
            {
                case FilterExpression.Operator.EqualTo:
                    // ToUpper uses the current culture. For example, "level 1" and "LEVEL 1" both
                    // become "LEVEL 1" and match.
                    return actual.ToUpper() == _stringValue.ToUpper();
                case FilterExpression.Operator.NotEqualTo:
                    return actual.ToUpper() != _stringValue.ToUpper();
                case FilterExpression.Operator.GreaterThan:
                case FilterExpression.Operator.LessThan:
                    return false;
                default:
                    throw new Exception(ExceptionResources.String_OperatorNotFound);
            }
        }

        /// <summary>
        /// Builds text such as "Area > 10" for the list box.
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
                    // An expression whose operator has no symbol here cannot be displayed and
                    // throws.
                    throw new Exception(ExceptionResources.String_UnhandledLogicalOperator);
            }

            switch (_type)
            {
                case PCexpressionType.Area:
                    // Formatting uses the current culture, so 10.5 may show as "10,5", unlike the
                    // invariant text written to XML.
                    return FilterResources.Area + " " + opStr + " " + _doubleValue.ToString();
                case PCexpressionType.LevelName:
                    return FilterResources.Level + " " + opStr + " " + _stringValue;
                // The default branch covers PhaseName.
                default:
                    return FilterResources.Phase + " " + opStr + " " + _stringValue;
            }
        }

        /// <summary>
        /// Writes Type, Operator and Value under the given Expression element; an area is written
        /// in invariant culture.
        /// </summary>
        public void ToXml(XmlElement parent)
        {
            XmlElement typeNode = parent.OwnerDocument.CreateElement("Type");
            typeNode.InnerText = _type.ToString();
            parent.AppendChild(typeNode);

            XmlElement opNode = parent.OwnerDocument.CreateElement("Operator");
            opNode.InnerText = _op.ToString();
            parent.AppendChild(opNode);

            XmlElement valueNode = parent.OwnerDocument.CreateElement("Value");
            if (_type == PCexpressionType.Area)
            {
                // The "R" format round-trips, so FromXml gets back exactly the same double.
                // Invariant culture keeps a decimal point whatever the user's locale; for example,
                // 12.5 is written as "12.5".
                valueNode.InnerText = _doubleValue.ToString("R", CultureInfo.InvariantCulture);
            }
            else
            {
                valueNode.InnerText = _stringValue;
            }
            parent.AppendChild(valueNode);
        }

        public void FromXml(XmlNode parent)
        {
            XmlNode typeNode = parent.SelectSingleNode("./Type");
            // A missing Type node gives a null node and a NullReferenceException. An unknown name
            // makes Enum.Parse throw, because it is case-sensitive here.
            _type = (PCexpressionType)Enum.Parse(typeof(PCexpressionType), typeNode.InnerText);

            XmlNode opNode = parent.SelectSingleNode("./Operator");
            _op = (FilterExpression.Operator)Enum.Parse(typeof(FilterExpression.Operator), opNode.InnerText);

            XmlNode valueNode = parent.SelectSingleNode("./Value");
            // Only the field matching the type is read; the other keeps whatever value it already
            // had.
            if (_type == PCexpressionType.Area)
            {
                // Parsing with invariant culture matches how ToXml wrote the value, whatever the
                // locale of the machine loading it.
                _doubleValue = double.Parse(valueNode.InnerText, CultureInfo.InvariantCulture);
            }
            else
            {
                // An empty Value element yields an empty string, not null, so a saved empty name
                // makes NotEqualTo match every named level or phase.
                _stringValue = valueNode.InnerText;
            }
        }
    }
}
