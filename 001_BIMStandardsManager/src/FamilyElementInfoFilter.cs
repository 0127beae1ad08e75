using Autodesk.Revit.DB;
using BIMStandardsManager.Helpers;
using BIMStandardsManager.Resources;
using System;
using System.Xml;

namespace BIMStandardsManager
{
    /// <summary>
    /// Filter expression that tests a family's category, in-place and parametric state or its
    /// number of types, comparing against a value kept as text.
    /// </summary>
    public class FamilyElementInfoFilter : RevitElementFilterExpression
    {
        private FilterExpression.Operator _op;
        private string _value;
        private string _parameterName;

        /// <summary>
        /// One of the FamilyElementFilter option keys.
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

        public FamilyElementInfoFilter(string name, FilterExpression.Operator op, string value)
        {
            _parameterName = name;
            _value = value;
            _op = op;
        }

        public FamilyElementInfoFilter() { }

        /// <summary>
        /// An element that is not a Family never passes.
        /// </summary>
        public override bool Evaluate(Element e)
        {
            Family family = e as Family;
            if (family == null)
            {
                return false;
            }
            switch (_parameterName)
            {
                case FamilyElementFilter.ID_FamilyCategory:
                    return compareCategory(family.FamilyCategory);
                case FamilyElementFilter.ID_IsInPlace:
                    return compareStrings(family.IsInPlace ? FilterHelper.ID_TRUE : FilterHelper.ID_FALSE, _value);
                case FamilyElementFilter.ID_IsParametric:
                    return compareStrings(family.IsParametric ? FilterHelper.ID_TRUE : FilterHelper.ID_FALSE, _value);
                case FamilyElementFilter.ID_NumberOfTypes:
                    return compareInt(family.GetFamilySymbolIds().Count, _value);
                default:
                    throw new Exception(ExceptionResources.String_OptionNotFound + _parameterName);
            }
        }

        /// <summary>
        /// The value is a BuiltInCategory name; categories are compared by id, so only equality
        /// tests make sense.
        /// </summary>
        private bool compareCategory(Category cat)
        {
            BuiltInCategory bic;
            if (!Enum.TryParse(_value, out bic))
            {
                return false;
            }
            bool same = (cat != null && cat.Id.IntegerValue == (int)bic);
            switch (_op)
            {
                case FilterExpression.Operator.EqualTo:
                case FilterExpression.Operator.RegexMatch:
                    return same;
                case FilterExpression.Operator.NotEqualTo:
                    return !same;
                case FilterExpression.Operator.GreaterThan:
                case FilterExpression.Operator.LessThan:
                    return false;
                default:
                    throw new Exception(ExceptionResources.String_OperatorNotFound);
            }
        }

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

        private string DisplayParameterName
        {
            get
            {
                switch (_parameterName)
                {
                    case FamilyElementFilter.ID_FamilyCategory:
                        return FilterResources.FamilyCategory;
                    case FamilyElementFilter.ID_IsInPlace:
                        return FilterResources.IsInPlace;
                    case FamilyElementFilter.ID_IsParametric:
                        return FilterResources.IsParametric;
                    case FamilyElementFilter.ID_NumberOfTypes:
                        return FilterResources.NumberOfTypes;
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
                    case FamilyElementFilter.ID_FamilyCategory:
                        string s = _value;
                        try
                        {
                            s = CategoryHelper.GetCategoryName((BuiltInCategory)Enum.Parse(typeof(BuiltInCategory), _value));
                        }
                        catch { }
                        return s;
                    case FamilyElementFilter.ID_IsInPlace:
                    case FamilyElementFilter.ID_IsParametric:
                        return (FilterHelper.DisplayNameFor(Boolean.Parse(_value)));
                    default:
                        return _value;
                }
            }
        }

        /// <summary>
        /// Builds text such as "Number Of Types > 2"; RegexMatch and other operators throw here.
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
