using Autodesk.Revit.DB;
using BIMStandardsManager.Helpers;
using BIMStandardsManager.Resources;
using System;
using System.Text.RegularExpressions;
using System.Xml;

namespace BIMStandardsManager
{
    /// <summary>
    /// This class is for saving the name related part of the expression 
    /// </summary>
    public class RevitElementNameFilter : RevitElementFilterExpression
    {
        #region protected or private variables
        /// <summary>
        ///  operator, such as Equal, Greater Than, Less Than, RegEx match 
        /// </summary>
        private FilterExpression.Operator _op;
        /// <summary>
        /// Original naming schema without applying regExp
        /// </summary>
        private string _originalValue;
        /// <summary>
        /// Naming schema applyed with regExp
        /// </summary>
        private Regex _regexValue;


        #endregion private variables

        #region constructors
        /// <summary>
        /// When we apply filter, we call evaluation function directly
        /// </summary>
        /// <param name="op"></param>
        /// <param name="nameRegexp"></param>
        public RevitElementNameFilter(FilterExpression.Operator op, string nameRegexp)
        {
            _originalValue = nameRegexp;
            _op = op;
        }

        public RevitElementNameFilter() { }
        #endregion constructors

        #region public methods
        /// <summary>
        /// The regex is built on first use and then reused, so later changes to the pattern are not
        /// picked up.
        /// </summary>
        public override bool Evaluate(Element e)
        {
            // only create _regexValue on demand
            if ((_op == FilterExpression.Operator.RegexMatch) &&
                (_regexValue == null))
            {
                getRegex();
            }
            // Compares the element's Name; a null name throws on ToUpper or IsMatch.
            string name = e.Name;
            return evaluateElement(name);
        }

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
                case FilterExpression.Operator.RegexMatch:
                    opStr = "~=";
                    break;
                default:
                    throw new Exception(ExceptionResources.String_OperatorTypeNOTSUPPORTED);
            }
            // Shows the pattern as entered, without the anchors added for matching.
            string str = FilterResources.Name + " " + opStr + " " + _originalValue;
            return str;
        }

        /// <summary>
        /// This function save this expression part to the parent element in xml 
        /// </summary>
        /// <param name="parent"></param>
        public override void ToXml(XmlElement parent)
        {
            System.Xml.XmlElement option = parent.OwnerDocument.CreateElement("Name");
            option.InnerText = _originalValue;
            parent.AppendChild(option);

            XmlElement operat = parent.OwnerDocument.CreateElement("Operator");
            operat.InnerText = _op.ToString();
            parent.AppendChild(operat);
        }

        /// <summary>
        /// This function retrieve the expression from the xmlnode  
        /// </summary>
        /// <param name="parent"></param>
        public override void FromXml(XmlNode parent)
        {
            XmlNode option = parent.SelectSingleNode("./Name");
            _originalValue = option.InnerText;

            XmlNode op = parent.SelectSingleNode("./Operator");

            _op = (FilterExpression.Operator)Enum.Parse(typeof(FilterExpression.Operator), op.InnerText);
        }
        #endregion public methods

        #region private methods
        /// <summary>
        /// This function is to compare the given string value with the value in the filter based on the filter operator
        /// </summary>
        /// <param name="name">The test value</param>
        /// <returns>whether the given test value hit the value in the filter</returns>
        private bool evaluateElement(string name)
        {
            bool res = false;
            // For RegexMatch res is the match result; otherwise it is a case-insensitive equality
            // such as "Level 1" with "LEVEL 1".
            if (_op == FilterExpression.Operator.RegexMatch)
            {
                res = _regexValue.IsMatch(name);
            }
            else
            {
                res = (name.ToUpper() == _originalValue.ToUpper());
            }

            switch (_op)
            {
                case FilterExpression.Operator.EqualTo:
                    return res;
                case FilterExpression.Operator.NotEqualTo:
                    return !res;
                // Ordering is not defined for names, so greater and less never match.
                case FilterExpression.Operator.GreaterThan:
                    return false;
                case FilterExpression.Operator.LessThan:
                    return false;
                case FilterExpression.Operator.RegexMatch:
                    return res;
                default:
                    throw new Exception(string.Format(ExceptionResources.String_OperatorTypeNOTSUPPORTED, _op.ToString()));
            }
        }


        /// <summary>
        /// This function is to convert the free text to regexp value 
        /// </summary>
        private void getRegex()
        {
            // Anchors make the whole name match: "A.*" matches "Area 1" but not "Big Area". The
            // text is used as a raw pattern, so an invalid one throws here.
            string val = "^(?:" + _originalValue + ")$";
            _regexValue = new Regex(val, RegexOptions.IgnoreCase);
        }

        #endregion private methods
    }
}
