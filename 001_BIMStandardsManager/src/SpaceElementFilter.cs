using Autodesk.Revit.DB;
using BIMStandardsManager.Helpers;
using BIMStandardsManager.Resources;
using BIMStandardsManager.Windows.FilterControls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace BIMStandardsManager
{
    /// <summary>
    /// Filter that collects MEP spaces and keeps those passing every expression.
    /// </summary>
    public class SpaceElementFilter : Filter
    {
        private List<Element> _elements;

        /// <summary>
        /// Shared across all instances and built once, like the room filter's list.
        /// </summary>
        private static Dictionary<string, string> mExpressionTypes;

        public const string ID_Name = "Name";
        public const string ID_Number = "Number";
        public const string ID_IsUnPlaced = "IsUnPlaced";
        public const string ID_IsUnEnclosed = "IsUnEnclosed";
        public const string ID_HasRoomAssociated = "HasRoomAssociated";

        /// <summary>
        /// Writes a Filter element tagged with this class name, holding one Expression per
        /// criterion, each tagged with its own class name for reloading.
        /// </summary>
        public override void ToXML(XmlDocument doc, XmlElement parent)
        {
            XmlElement filter = doc.CreateElement("Filter");
            parent.AppendChild(filter);
            XmlAttribute filterType = doc.CreateAttribute("Type");
            filterType.InnerText = this.GetType().Name;
            filter.Attributes.Append(filterType);

            XmlElement expList = doc.CreateElement("Expressions");
            filter.AppendChild(expList);

            if (_expressions != null)
            {
                foreach (RevitElementFilterExpression inExpression in _expressions)
                {
                    XmlElement expression = doc.CreateElement("Expression");
                    expList.AppendChild(expression);

                    XmlAttribute filterExpType = doc.CreateAttribute("Type");
                    filterExpType.InnerText = inExpression.GetType().Name;
                    expression.Attributes.Append(filterExpType);

                    inExpression.ToXml(expression);
                }
            }
        }

        /// <summary>
        /// Expressions are appended to any already held, so loading twice into one filter doubles
        /// them.
        /// </summary>
        public override void FromXML(XmlDocument doc, XmlNode parent)
        {
            XmlNodeList expressionNodes = parent.SelectNodes("./Expressions/Expression");
            if (expressionNodes != null)
            {
                foreach (XmlNode node in expressionNodes)
                {
                    XmlNode nodeType = node.Attributes["Type"];
                    string typeName = nodeType.InnerText;
                    RevitElementFilterExpression expr = GetExpressionByTypeName(typeName);
                    expr.FromXml(node as XmlElement);
                    if (_expressions == null)
                    {
                        _expressions = new List<FilterExpression>();
                    }
                    _expressions.Add((FilterExpression)expr);
                }
            }
        }

        public static RevitElementFilterExpression GetExpressionByTypeName(string typeName)
        {
            Type expType = getExpressionByType(typeName);
            object expObj = Activator.CreateInstance(expType);
            RevitElementFilterExpression expression = (RevitElementFilterExpression)expObj;
            return expression;
        }

        /// <summary>
        /// Rebuilds the element list from the document and clears the invalidated flag so
        /// GetElements works again.
        /// </summary>
        public override void Fill(CADModel model)
        {
            _invalidated = false;

            RevitDocument revitDoc = (model as RevitDocument);
            Document doc = revitDoc.GetRevitDoc();
            _elements = new List<Element>();
            List<Element> spaces = FilterHelper.FilterOut(doc, BuiltInCategory.OST_MEPSpaces);
            if (_expressions == null)
            {
                _elements = spaces;
            }
            else
            {
                foreach (var s in spaces)
                {
                    if (evaluateExpressions(s))
                    {
                        _elements.Add(s);
                    }
                }
            }

            _filled = true;
            _size = _elements.Count;
        }

        /// <summary>
        /// Built fresh on every read; the keys are the IDs used by CreateFromGUI and the values are
        /// localized labels.
        /// </summary>
        private Dictionary<string, string> CommonExpressionOptions
        {
            get
            {
                Dictionary<string, string> commonOption = new Dictionary<string, string>();
                commonOption.Add(ID_Name, FilterHelper.GetStringFromFilterResources(ID_Name));
                commonOption.Add(ID_Number, FilterHelper.GetStringFromFilterResources(ID_Number));
                commonOption.Add(ID_IsUnPlaced, FilterHelper.GetStringFromFilterResources(ID_IsUnPlaced));
                commonOption.Add(ID_IsUnEnclosed, FilterHelper.GetStringFromFilterResources(ID_IsUnEnclosed));
                commonOption.Add(ID_HasRoomAssociated, FilterHelper.GetStringFromFilterResources(ID_HasRoomAssociated));
                return commonOption;
            }
        }

        public override Dictionary<string, string> GetExpressionTypes()
        {
            if (mExpressionTypes == null)
            {
                mExpressionTypes = CommonExpressionOptions.Union(FilterHelper.ParameterNameDisplayDict).ToDictionary(pair => pair.Key, pair => pair.Value);
            }
            return mExpressionTypes;
        }

        /// <summary>
        /// Only the yes/no options offer fixed choices; null means free text.
        /// </summary>
        public override Dictionary<string, string> GetExpressionValues(string expressionType)
        {
            if (expressionType == ID_IsUnPlaced || expressionType == ID_IsUnEnclosed || expressionType == ID_HasRoomAssociated)
            {
                return FilterHelper.BuildupTrueFalseDict();
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Name gets a name filter, the space options a space info filter, and any other key is
        /// taken as a parameter name.
        /// </summary>
        public override FilterExpression CreateFromGUI(string expression, FilterExpression.Operator op, string value)
        {
            if (expression == ID_Name)
            {
                RevitElementNameFilter rof = new RevitElementNameFilter(op, value);
                return rof;
            }
            else if (expression == ID_Number || expression == ID_IsUnPlaced || expression == ID_IsUnEnclosed || expression == ID_HasRoomAssociated)
            {
                SpaceElementInfoFilter elementInfoFilter = new SpaceElementInfoFilter(expression, op, value);
                return elementInfoFilter;
            }
            else
            {
                try
                {
                    string paramName = expression;
                    RevitElementParameterFilter paraFilter = new RevitElementParameterFilter(paramName, op, value);
                    return paraFilter;
                }
                catch
                {
                    throw new Exception(string.Format(ExceptionResources.String_ExpressionTypeNOTHANDLED, expression));
                }
            }
        }

        public override Type GetUIControl()
        {
            return typeof(SpaceElementFilterControl);
        }

        public override void Invalidate()
        {
            _invalidated = true;
        }

        /// <summary>
        /// Throws until Fill has run, and again after Invalidate until the next Fill.
        /// </summary>
        public List<Element> GetElements()
        {
            if ((!_filled) || _invalidated)
            {
                throw new Exception(ExceptionResources.String_UnableToGetElementsFromABadFilter);
            }
            return _elements;
        }

        public override List<object> GetObjects()
        {
            if (_elements == null)
            {
                return null;
            }
            return new List<object>(_elements.ToArray());
        }

        public override void AddExpression(FilterExpression expression)
        {
            if (_expressions == null)
            {
                _expressions = new List<FilterExpression>();
            }
            _expressions.Add(expression);
        }

        public override void RemoveExpression(FilterExpression expression)
        {
            if (_expressions == null)
            {
                return;
            }
            _expressions.Remove(expression);
        }

        private bool evaluateExpressions(Element e)
        {
            if (_expressions == null)
            {
                return true;
            }
            foreach (RevitElementFilterExpression expr in _expressions)
            {
                if (!expr.Evaluate(e))
                {
                    return false;
                }
            }
            return true;
        }

        private static Type getExpressionByType(string typeName)
        {
            string fullTypeName = "BIMStandardsManager." + typeName;
            Type expType = Type.GetType(fullTypeName, true);
            if (expType.IsSubclassOf(typeof(RevitElementFilterExpression)))
            {
                return expType;
            }
            else
            {
                throw new Exception(ExceptionResources.String_FilterTypeIsNotRecognized);
            }
        }
    }
}
