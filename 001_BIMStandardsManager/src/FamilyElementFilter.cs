using Autodesk.Revit.DB;
using BIMStandardsManager.Helpers;
using BIMStandardsManager.Resources;
using BIMStandardsManager.Windows.FilterControls;
using System;
using System.Collections.Generic;
using System.Xml;

namespace BIMStandardsManager
{
    /// <summary>
    /// Filter that collects the families loaded in a document and keeps those passing every
    /// expression.
    /// </summary>
    public class FamilyElementFilter : Filter
    {
        private List<Element> _elements;

        public const string ID_Name = "Name";
        public const string ID_FamilyCategory = "FamilyCategory";
        public const string ID_IsInPlace = "IsInPlace";
        public const string ID_IsParametric = "IsParametric";
        public const string ID_NumberOfTypes = "NumberOfTypes";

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
            List<Element> families = FilterHelper.FilterOut(doc, typeof(Family));
            if (_expressions == null)
            {
                _elements = families;
            }
            else
            {
                foreach (var f in families)
                {
                    if (evaluateExpressions(f))
                    {
                        _elements.Add(f);
                    }
                }
            }

            _filled = true;
            _size = _elements.Count;
        }

        public override Dictionary<string, string> GetExpressionTypes()
        {
            Dictionary<string, string> expressionTypes = new Dictionary<string, string>();
            expressionTypes.Add(ID_Name, FilterHelper.GetStringFromFilterResources(ID_Name));
            expressionTypes.Add(ID_FamilyCategory, FilterHelper.GetStringFromFilterResources(ID_FamilyCategory));
            expressionTypes.Add(ID_IsInPlace, FilterHelper.GetStringFromFilterResources(ID_IsInPlace));
            expressionTypes.Add(ID_IsParametric, FilterHelper.GetStringFromFilterResources(ID_IsParametric));
            expressionTypes.Add(ID_NumberOfTypes, FilterHelper.GetStringFromFilterResources(ID_NumberOfTypes));
            return expressionTypes;
        }

        /// <summary>
        /// The category and the two yes/no options offer fixed choices; null means free text.
        /// </summary>
        public override Dictionary<string, string> GetExpressionValues(string expressionType)
        {
            if (expressionType == ID_FamilyCategory)
            {
                return CategoryHelper.GetCategoryDictionary(false, true);
            }
            else if (expressionType == ID_IsInPlace || expressionType == ID_IsParametric)
            {
                return FilterHelper.BuildupTrueFalseDict();
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Name gets a name filter, the other family options a family info filter.
        /// </summary>
        public override FilterExpression CreateFromGUI(string expression, FilterExpression.Operator op, string value)
        {
            if (expression == ID_Name)
            {
                return new RevitElementNameFilter(op, value);
            }
            else if (expression == ID_FamilyCategory || expression == ID_IsInPlace || expression == ID_IsParametric || expression == ID_NumberOfTypes)
            {
                return new FamilyElementInfoFilter(expression, op, value);
            }
            else
            {
                throw new Exception(string.Format(ExceptionResources.String_ExpressionTypeNOTHANDLED, expression));
            }
        }

        public override Type GetUIControl()
        {
            return typeof(FamilyElementFilterControl);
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
