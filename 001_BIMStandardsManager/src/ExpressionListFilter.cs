/*
 * Implements the shared mechanics for filters that collect elements of one kind from a Revit
 * document and keep those that pass all their expressions. Fill asks the subclass for candidates
 * through collectElements, tests each candidate against every expression in list order, stores the
 * ones that pass, and sets the filled flag and the size. Invalidate marks the result as out of
 * date, so GetElements refuses it until the next Fill. ToXML writes the filter's type name and,
 * for each expression, its type name and its own data; FromXML rebuilds the expressions by
 * resolving those type names by reflection in the BIMStandardsManager namespace.
 */
using Autodesk.Revit.DB;
using BIMStandardsManager.Resources;
using System;
using System.Collections.Generic;
using System.Xml;

namespace BIMStandardsManager
{
    /// <summary>
    /// Base of the filters that collect one kind of element from a document and keep those passing
    /// every expression of their list.
    /// </summary>
    public abstract class ExpressionListFilter : Filter
    {
        /// <summary>
        /// Null until the first Fill, which makes GetObjects return null.
        /// </summary>
        private List<Element> _elements;

        /// <summary>
        /// The elements of the document that the expressions are tested on.
        /// </summary>
        protected abstract List<Element> collectElements(Document doc);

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
                    // The short class name is written here, and getExpressionByType adds the
                    // BIMStandardsManager prefix when reading, so expression classes must live
                    // directly in that namespace.
                    filterExpType.InnerText = inExpression.GetType().Name;
                    expression.Attributes.Append(filterExpType);

                    inExpression.ToXml(expression);
                }
            }
        }

        public override void FromXML(XmlDocument doc, XmlNode parent)
        {
            XmlNodeList expressionNodes = parent.SelectNodes("./Expressions/Expression");
            if (expressionNodes != null)
            {
                foreach (XmlNode node in expressionNodes)
                {
                    XmlNode nodeType = node.Attributes["Type"];
                    string typeName = nodeType.InnerText;
                    // Each expression is created empty through its parameterless constructor and
                    // then fills itself from its own element.
                    RevitElementFilterExpression expr = GetExpressionByTypeName(typeName);
                    expr.FromXml(node as XmlElement);
                    // Expressions read from the file are appended to any the list already holds.
                    if (_expressions == null)
                    {
                        _expressions = new List<FilterExpression>();
                    }
                    _expressions.Add(expr);
                }
            }
        }

        public static RevitElementFilterExpression GetExpressionByTypeName(string typeName)
        {
            Type expType = getExpressionByType(typeName);
            return (RevitElementFilterExpression)Activator.CreateInstance(expType);
        }

        public override void Fill(CADModel model)
        {
            // The invalidated flag is cleared first; the filled flag and the size are set only
            // after collection finishes.
            _invalidated = false;

            RevitDocument revitDoc = (model as RevitDocument);
            Document doc = revitDoc.GetRevitDoc();
            _elements = new List<Element>();
            List<Element> candidates = collectElements(doc);
            // With no list, every candidate is kept; an empty list also keeps every candidate,
            // because evaluateExpressions never finds a failing expression.
            if (_expressions == null)
            {
                _elements = candidates;
            }
            else
            {
                foreach (var e in candidates)
                {
                    // The expressions are combined with AND, and evaluation stops at the first one
                    // that fails.
                    if (evaluateExpressions(e))
                    {
                        _elements.Add(e);
                    }
                }
            }

            _filled = true;
            // The size counts only the elements that passed; for example, 40 families of which 12
            // pass gives 12.
            _size = _elements.Count;
        }

        public override void Invalidate()
        {
            _invalidated = true;
        }

        public List<Element> GetElements()
        {
            // Throws before the first Fill, and again after Invalidate until the filter is filled
            // once more.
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
            // Returns a new list, so changing it leaves the stored list alone, though the elements
            // in it are the same objects.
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
            // List.Remove removes only the first entry equal to the given expression.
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
            // Passing true makes Type.GetType throw when the name cannot be found; a type that is
            // found but does not derive from RevitElementFilterExpression throws the resource
            // message instead.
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
