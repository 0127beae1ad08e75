using BIMStandardsManager.Resources;
using System;
using System.Xml;

namespace BIMStandardsManager
{
    /// <summary>
    /// Base of the filter expressions that test one option of an element against a value kept as
    /// text; saved as Option, Operator and Value.
    /// </summary>
    public abstract class ElementInfoFilterExpression : RevitElementFilterExpression
    {
        protected FilterExpression.Operator _op;
        protected string _value;
        /// <summary>
        /// One of the owning filter's option keys.
        /// </summary>
        protected string _parameterName;

        protected ElementInfoFilterExpression(string name, FilterExpression.Operator op, string value)
        {
            _parameterName = name;
            _value = value;
            _op = op;
        }

        protected ElementInfoFilterExpression() { }

        /// <summary>
        /// Equality ignores case; greater and less never match.
        /// </summary>
        protected bool compareStrings(string paramVal, string configVal)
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

        /// <summary>
        /// A value that does not parse as an integer makes every comparison false.
        /// </summary>
        protected bool compareInt(int paramVal, string configVal)
        {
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
        /// The option's label, or the key itself for an unknown option.
        /// </summary>
        protected abstract string DisplayParameterName { get; }

        protected abstract string DisplayValue { get; }

        /// <summary>
        /// Builds text such as "Scale = 100"; RegexMatch and other operators throw here.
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
