using Autodesk.Revit.DB;
using BIMStandardsManager.Helpers;
using BIMStandardsManager.Resources;
using System;
using System.Xml;

namespace BIMStandardsManager
{
    /// <summary>
    /// Filter expression that tests whether a view can be printed, whether it has an associated
    /// level, the name of that level, or the view scale, comparing against a value kept as text.
    /// </summary>
    public class ViewInfoFilter : RevitElementFilterExpression
    {
        private FilterExpression.Operator _op;
        private string _value;
        private string _expressionType;

        /// <summary>
        /// The expression type must be one of the ViewFilter option keys, or Evaluate throws.
        /// </summary>
        public ViewInfoFilter(string expressionType, FilterExpression.Operator op, string value)
        {
            _expressionType = expressionType;
            _op = op;
            _value = value;
        }

        public ViewInfoFilter() { }

        /// <summary>
        /// An element that is not a View never passes.
        /// </summary>
        public override bool Evaluate(Element e)
        {
            View view = e as View;
            if (view == null)
            {
                return false;
            }
            switch (_expressionType)
            {
                case ViewFilter.ID_CanBePrinted:
                    return compareStrings(view.CanBePrinted ? FilterHelper.ID_TRUE : FilterHelper.ID_FALSE, _value);
                case ViewFilter.ID_HasAssociatedLevel:
                    return compareStrings(view.GenLevel != null ? FilterHelper.ID_TRUE : FilterHelper.ID_FALSE, _value);
                case ViewFilter.ID_AssociatedLevel:
                    return compareStrings(view.GenLevel != null ? view.GenLevel.Name : null, _value);
                case ViewFilter.ID_Scale:
                    return compareInt(view.Scale, _value);
                default:
                    throw new Exception(ExceptionResources.String_OptionNotFound + _expressionType);
            }
        }

        /// <summary>
        /// Equality ignores case; greater and less never match. A view without a level never
        /// matches a level name.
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

        /// <summary>
        /// A value that does not parse as an integer makes every comparison false.
        /// </summary>
        private bool compareInt(int paramVal, string configVal)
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

        private string DisplayExpressionType
        {
            get
            {
                switch (_expressionType)
                {
                    case ViewFilter.ID_CanBePrinted:
                        return FilterResources.CanBePrinted;
                    case ViewFilter.ID_HasAssociatedLevel:
                        return FilterResources.HasAssociatedLevel;
                    case ViewFilter.ID_AssociatedLevel:
                        return FilterResources.AssociatedLevel;
                    case ViewFilter.ID_Scale:
                        return FilterResources.Scale;
                    default:
                        return _expressionType;
                }
            }
        }

        private string DisplayValue
        {
            get
            {
                switch (_expressionType)
                {
                    case ViewFilter.ID_CanBePrinted:
                    case ViewFilter.ID_HasAssociatedLevel:
                        return (FilterHelper.DisplayNameFor(Boolean.Parse(_value)));
                    default:
                        return _value;
                }
            }
        }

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

            return DisplayExpressionType + " " + opStr + " " + DisplayValue;
        }

        /// <summary>
        /// Writes Option, Operator and Value as siblings under the given expression element.
        /// </summary>
        public override void ToXml(XmlElement parent)
        {
            XmlElement option = parent.OwnerDocument.CreateElement("Option");
            option.InnerText = _expressionType;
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
            _expressionType = option.InnerText;

            XmlNode op = parent.SelectSingleNode("./Operator");
            _op = (FilterExpression.Operator)Enum.Parse(typeof(FilterExpression.Operator), op.InnerText);

            XmlNode val = parent.SelectSingleNode("./Value");
            _value = val.InnerText;
        }
    }
}
