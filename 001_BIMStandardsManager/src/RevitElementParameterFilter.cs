/*
 * Tests one Revit element against a single parameter condition made of a parameter name, an
 * operator and a value kept as text. Evaluate looks for the parameter on the element and then on
 * its type. compare then chooses a typed comparison from the parameter's storage type and parses
 * the configured text into that type on every call. The constructor and FromXml build the same
 * state: the built-in or by-name lookup mode and, for RegexMatch, a compiled case-insensitive
 * regex. ToXml writes exactly the three values that FromXml reads back.
 */
using System;
using System.Text.RegularExpressions;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System.Xml;
using BIMStandardsManager.Helpers;


namespace BIMStandardsManager
{
    public class RevitElementParameterFilter : RevitElementFilterExpression
    {
        // parameterName -- represents the programmatic name of the parameter.  If the param
        // is a built in one, it will convert to a valid, but (as of 2018) hidden parameter.
        // This keeps the UI filter focused on the fact that we necessarily want to filter on
        // the configured parameters in the configuration, it doesn't limit us to the user-visible ones.
        public RevitElementParameterFilter(string parameterName, FilterExpression.Operator op, string value)
        {
            _parameterName = parameterName;

            _value = value;
            _isBuiltIn = false;
            BuiltInParameter pn;
            // A name that parses as a BuiltInParameter member switches lookup to
            // get_Parameter(_bip). Any other name is matched against parameter display names.
            // Enum.TryParse also accepts numeric text, so a name such as "5" takes the built-in
            // path.
            if (System.Enum.TryParse(parameterName, out pn))
            {
                _bip = pn;
                _isBuiltIn = true;
            }

            _op = op;
            if (_op == FilterExpression.Operator.RegexMatch)
            {
                // The regex is built only for RegexMatch. Other operators leave _regex null and
                // never read it. An invalid pattern makes the Regex constructor throw here.
                _regex = new Regex(value, RegexOptions.Compiled | RegexOptions.IgnoreCase);

            }
        }
        /// <summary>
        /// Leaves every field at its default. FromXml must be called before Evaluate or ToString.
        /// </summary>
        public RevitElementParameterFilter()
        {
            // used for deserialization
        }

        public override bool Evaluate(Element e)
        {
            Parameter p = null;

            if (_isBuiltIn)
            {
                // The instance parameter comes first. The type element is read only when the
                // instance lacks the parameter and the element has a valid type id.
                p = e.get_Parameter(_bip);
                // If we have found the element but the parameter does not exist return false;
                if (p == null && e.GetTypeId() != ElementId.InvalidElementId)
                {
                    // A type id that resolves to something other than an ElementType gives null
                    // here, so p stays null and Evaluate returns false.
                    var typeElem = e.Document.GetElement(e.GetTypeId()) as ElementType;

                    if (typeElem != null)
                    {
                        p = typeElem.get_Parameter(_bip);
                    }
                }
                // A missing parameter on both instance and type counts as a failed match, even for
                // NotEqualTo.
                if (p == null)
                {
                    return false;
                }
            }
            else
            {
                // This uses the same instance-then-type order as the built-in branch, but matches
                // by display name.
                p = getParameterByName(e);

                // Parameter not associated with instance, check the type
                if (p == null && e.GetTypeId() != ElementId.InvalidElementId)
                {
                    Element typeElem = e.Document.GetElement(e.GetTypeId());
                    p = typeElem != null ? getParameterByName(typeElem) : null;
                }
                if (p == null)
                {
                    return false;
                }
            }
            // _value is passed in, but the comparison helpers read the _value field directly.
            return compare(e, p, _value);

        }

        private Parameter getParameterByName(Element e)
        {
            // Walks the parameter set in iterator order and returns the first match. When two
            // parameters share a name ignoring case, the first one seen wins.
            ParameterSetIterator it = e.Parameters.ForwardIterator();

            while (it.MoveNext())
            {
                Parameter p = it.Current as Parameter;
                // Names are compared after ToUpper on both sides, so "mark" finds a parameter
                // named "Mark".
                if (p.Definition != null && p.Definition.Name.ToUpper() == _parameterName.ToUpper())
                {
                    return p;
                }
            }
            return null;
        }


        // we could do a lot of work here to make type conversions easier, but there aren't enough types to make it worth it yet.
        private bool compare(Element e, Parameter p, string value)
        {
            // The storage type decides how the configured text is read. For example, "3" is
            // compared as text for a String parameter, as 3.0 for a Double, as 3 for an Integer,
            // and as element id 3 for an ElementId.
            switch (p.StorageType)
            {
                case StorageType.String:
                    {
                        return compareStrings(p.AsString(), _value);
                    }

                case StorageType.Double:
                    {
                        return compareDouble(p.AsDouble(), _value);
                    }

                case StorageType.Integer:
                    {
                        return compareInt(p.AsInteger(), _value);
                    }

                case StorageType.ElementId:
                    {
                        return compareElement(e, p.AsElementId(), _value);
                    }
                // A parameter that holds no value never matches, whatever the operator.
                case StorageType.None:
                    {
                        return false;
                    }
                default:
                    {
                        throw new Exception(Resources.ExceptionResources.String_StorageTypeNotHandled);
                    }
            }

        }

        private bool compareStrings(string paramVal, string configVal)
        {
            // A null parameter string fails the test before any ToUpper call is made.
            if (paramVal == null && configVal != null)
            {
                return false;
            }
            // Equality ignores case: "Wall" equals "WALL".
            if (_op == FilterExpression.Operator.EqualTo)
            {
                return paramVal.ToUpper() == configVal.ToUpper();
            }
            else if (_op == FilterExpression.Operator.NotEqualTo)
            {
                return paramVal.ToUpper() != configVal.ToUpper();
            }
            else if (_op == FilterExpression.Operator.GreaterThan)
            {
                // Text has no ordering here, so GreaterThan and LessThan never match strings.
                return false;
            }
            else if (_op == FilterExpression.Operator.LessThan)
            {
                return false;
            }
            else if (_op == FilterExpression.Operator.RegexMatch)
            {
                // The regex was built with IgnoreCase, so this test ignores case as well.
                return _regex.IsMatch(paramVal);
            }
            else
            {
                throw new Exception(Resources.ExceptionResources.String_OperatorNotFound);
            }
        }


        private bool compareDouble(double paramVal, string configVal)
        {
            double val = -1.0;
            // If the configured text is not a number, every operator returns false, RegexMatch
            // included. For a number such as "12.5", a regex test against the double is still
            // reached.
            bool success = double.TryParse(configVal, out val);
            if (!success)
            {
                return false;
            }

            if (_op == FilterExpression.Operator.EqualTo)
            {
                // This is exact double equality on the raw AsDouble value. No units conversion or
                // tolerance is applied.
                return paramVal == val;
            }
            else if (_op == FilterExpression.Operator.NotEqualTo)
            {
                return !(paramVal == val);
            }
            else if (_op == FilterExpression.Operator.GreaterThan)
            {
                return paramVal > val;
            }
            else if (_op == FilterExpression.Operator.LessThan)
            {
                return paramVal < val;
            }
            else if (_op == FilterExpression.Operator.RegexMatch)
            {
                // we want to use the digits as shown to the user when doing the compare, but we don't want to
                // analyze digits because of rounding issues.
                string valString = paramVal.ToString();
                return _regex.IsMatch(valString);
            }
            else
            {
                throw new Exception(Resources.ExceptionResources.String_OperatorNotFound);
            }
        }

        private bool compareInt(int paramVal, string configVal)
        {
            int val = -1;
            // As with doubles, configured text that is not an integer makes every operator return
            // false.
            bool success = int.TryParse(configVal, out val);
            if (!success)
            {
                return false;
            }

            if (_op == FilterExpression.Operator.EqualTo)
            {
                return paramVal == val;
            }
            else if (_op == FilterExpression.Operator.NotEqualTo)
            {
                return !(paramVal == val);
            }
            else if (_op == FilterExpression.Operator.GreaterThan)
            {
                return paramVal > val;
            }
            else if (_op == FilterExpression.Operator.LessThan)
            {
                return paramVal < val;
            }
            else if (_op == FilterExpression.Operator.RegexMatch)
            {
                // we don't care that some integers (e.g. element id) can't be converted to a string value -- the regex
                // will never match anyway
                return _regex.IsMatch(paramVal.ToString());
            }
            else
            {
                throw new Exception(Resources.ExceptionResources.String_OperatorNotHandled);
            }
        }

        private bool compareElement(Element parent, ElementId eid, string configVal)
        {
            // Most element ids can be converted to an integer.  The ones that can will be places we
            // can compare the strings.
            int val = -1;
            // Numeric configured text compares the raw id. Any other text compares the name of the
            // referenced element.
            bool success = int.TryParse(configVal, out val);

            if (success == true)
            {
                int elemIdVal = -1;
                // A null id is treated as -1, so EqualTo "-1" matches it.
                if (eid != null)
                {
                    elemIdVal = eid.IntegerValue;
                }

                if (_op == FilterExpression.Operator.EqualTo)
                {
                    return elemIdVal == val;
                }
                else if (_op == FilterExpression.Operator.GreaterThan)  // mostly this will just be for id numbers
                {
                    return elemIdVal > val;
                }
                else if (_op == FilterExpression.Operator.LessThan)   // mostly this will just be for id numbers
                {
                    return elemIdVal < val;
                }
                else if (_op == FilterExpression.Operator.NotEqualTo)  // mostly this will just be for id numbers
                {
                    return !(elemIdVal == val);
                }
                else if (_op == FilterExpression.Operator.RegexMatch)
                {
                    return _regex.IsMatch(elemIdVal.ToString());
                }
            }
            else
            {
                string realValue = string.Empty;

                // Only positive ids are looked up. An invalid id, or one that no longer resolves,
                // leaves realValue empty, so EqualTo fails and NotEqualTo succeeds.
                if (eid.IntegerValue > 0)
                {
                    Element el = parent.Document.GetElement(eid);
                    if (el != null)
                    {
                        realValue = el.Name.ToUpper();
                    }
                }

                // Both sides are upper-cased, so a configured "Level 1" matches a referenced
                // element named "level 1".
                if (_op == FilterExpression.Operator.EqualTo)
                {
                    return realValue == configVal.ToUpper();
                }
                else if (_op == FilterExpression.Operator.GreaterThan)
                {
                    return false;
                }
                else if (_op == FilterExpression.Operator.LessThan)
                {
                    return false;
                }
                else if (_op == FilterExpression.Operator.NotEqualTo)
                {
                    return !(realValue == configVal.ToUpper());
                }
                else if (_op == FilterExpression.Operator.RegexMatch)
                {
                    return _regex.IsMatch(realValue);
                }
            }

            // Reached only by an operator outside the five handled above, in either branch.
            throw new Exception(Resources.ExceptionResources.String_OperatorNotHandled);
        }
        public override string ToString()
        {
            string theOp;
            switch (_op)
            {
                case FilterExpression.Operator.EqualTo:
                    theOp = "=";
                    break;
                case FilterExpression.Operator.GreaterThan:
                    theOp = ">";
                    break;
                case FilterExpression.Operator.LessThan:
                    theOp = "<";
                    break;
                case FilterExpression.Operator.NotEqualTo:
                    theOp = "!=";
                    break;
                case FilterExpression.Operator.RegexMatch:
                    theOp = "~=";
                    break;
                default:
                    throw new Exception(Resources.ExceptionResources.String_UnhandledLogicalOperator);
            }
            // This builds the displayed condition. For example, a by-name parameter "Mark" with
            // EqualTo and "A1" renders as the resource prefix followed by "Mark = A1". Built-in
            // parameters show their display name instead of the enum name.
            return Resources.FilterResources.ID_ParameterColon + (_isBuiltIn == true ? EnumDisplayHelper.Instance.FindDisplayName(_bip) : _parameterName) + " " + theOp + " " + _value;
        }

        /// <summary>
        /// Appends Parameter, Operator and Value as children of parent. The operator is stored by
        /// enum name, which is the form FromXml parses.
        /// </summary>
        public override void ToXml(XmlElement parent /*mutated by this call*/)
        {
            XmlElement parameter = parent.OwnerDocument.CreateElement("Parameter");
            parameter.InnerText = _parameterName;
            parent.AppendChild(parameter);

            XmlElement op = parent.OwnerDocument.CreateElement("Operator");
            op.InnerText = _op.ToString();
            parent.AppendChild(op);

            XmlElement value = parent.OwnerDocument.CreateElement("Value");
            value.InnerText = _value;
            parent.AppendChild(value);
        }

        public override void FromXml(XmlNode parent)
        {
            // All three child elements are required. If any one is missing, SelectSingleNode
            // returns null and the InnerText access throws.
            XmlNode parameterName = parent.SelectSingleNode("./Parameter");
            _parameterName = parameterName.InnerText;
            _isBuiltIn = false;
            BuiltInParameter pn;
            if (System.Enum.TryParse(_parameterName, out pn))
            {
                _bip = pn;
                _isBuiltIn = true;
            }


            XmlNode op = parent.SelectSingleNode("./Operator");
            // Enum.Parse throws on operator text that is not one of the enum names.
            _op = (FilterExpression.Operator)System.Enum.Parse(typeof(FilterExpression.Operator), op.InnerText);

            XmlNode value = parent.SelectSingleNode("./Value");
            _value = value.InnerText;

            if (_op == FilterExpression.Operator.RegexMatch)
            {
                // This rebuilds the regex exactly as the constructor does, so a deserialized
                // expression behaves the same as one made in code.
                _regex = new Regex(_value, RegexOptions.Compiled | RegexOptions.IgnoreCase);

            }
        }

        private FilterExpression.Operator _op;
        /// <summary>
        /// The value is kept as typed text and parsed per comparison according to the parameter's
        /// storage type.
        /// </summary>
        private string _value; // string here
        private Regex _regex = null;

        private BuiltInParameter _bip;
        private string _parameterName;
        private bool _isBuiltIn;
    }
}
