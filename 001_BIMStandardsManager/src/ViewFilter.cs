/*
 * Collects the non-template views of a Revit document whose view type is among the selected
 * subtypes and which pass every attached expression. Subtypes are held as ViewType names, with a
 * separate flag for the ALL choice, and are parsed into ViewType values lazily on the next Fill.
 * The filter is saved as a Filter element with SubType children and an Expressions list whose
 * children name their expression class in a Type attribute; loading recreates each expression by
 * reflection and lets it read its own children. The GUI lists subtypes and expression types, sets
 * the selection through SetSubTypes, and builds expressions with CreateFromGUI. GetElements is
 * valid only after Fill and until Invalidate.
 */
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
    /// A view filter will return all view elements in doc which match the criteria defined in Expressions
    /// </summary>
    class ViewFilter : Filter
    {
        /// <summary>
        /// Holds the result of the last Fill and is null before the first one.
        /// </summary>
        private List<View> _views;
        /// <summary>
        /// Names of the ViewType members the user chose, without the ALL label; null until
        /// SetSubTypes runs.
        /// </summary>
        private List<string> _subTypeNames;
        /// <summary>
        /// Parsed form of _subTypeNames, rebuilt on the next Fill whenever it has been reset to
        /// null.
        /// </summary>
        private List<ViewType> _subTypes;
        /// <summary>
        /// When true, every view type passes and _subTypes is not consulted.
        /// </summary>
        private bool _allSubTypes = false;

        public const string ID_CanBePrinted = "CanBePrinted";
        public const string ID_HasAssociatedLevel = "HasAssociatedLevel";
        public const string ID_AssociatedLevel = "AssociatedLevel";
        public const string ID_Scale = "Scale";

        public override void ToXML(XmlDocument doc, XmlElement parent)
        {
            XmlElement filter = doc.CreateElement("Filter");
            parent.AppendChild(filter);
            XmlAttribute filterType = doc.CreateAttribute("Type");
            filterType.InnerText = this.GetType().Name;
            filter.Attributes.Append(filterType);

            // ALL is written as a literal rather than the resource label, and FromXML maps that
            // literal back to the label; any specific names stored alongside ALL are not written.
            if (_allSubTypes)
            {
                XmlElement subtype = doc.CreateElement("SubType");
                subtype.InnerText = "ALL";
                filter.AppendChild(subtype);
            }
            else
            {
                // Writes no subtype entries if subtypes were never set and ALL is not selected.
                foreach (string sub in _subTypeNames ?? new List<string>())
                {
                    XmlElement subtype = doc.CreateElement("SubType");
                    subtype.InnerText = sub;
                    filter.AppendChild(subtype);
                }
            }

            XmlElement expList = doc.CreateElement("Expressions");
            filter.AppendChild(expList);

            if (_expressions != null)
            {
                /// for each logical expression, we need to save:
                /// Logical operator of the expression(AND/OR)
                /// FilterExpression
                ///  Type
                foreach (RevitElementFilterExpression expression in _expressions)
                {
                    XmlElement expn = doc.CreateElement("Expression");
                    expList.AppendChild(expn);
                    XmlAttribute filterExpType = doc.CreateAttribute("Type");
                    // Only the short class name is stored, and getExpressionByType prefixes the
                    // namespace when loading.
                    filterExpType.InnerText = expression.GetType().Name;
                    expn.Attributes.Append(filterExpType);

                    expression.ToXml(expn);
                }
            }
        }

        public override void FromXML(XmlDocument doc, XmlNode parent)
        {
            if (_subTypeNames == null)
            {
                GetAvailableSubTypes();
            }
            // SelectNodes yields an empty list when there is no SubType, so SetSubTypes then
            // receives no names and, with ALL off, Fill keeps no views.
            XmlNodeList subtypeNodes = parent.SelectNodes("./SubType");
            if (subtypeNodes != null)
            {
                List<string> subs = new List<string>();
                foreach (XmlNode node in subtypeNodes)
                {
                    if (node.InnerText == "ALL")
                    {
                        _allSubTypes = true;
                        // The literal is replaced by the resource label because SetSubTypes
                        // recognises ALL only by that label and clears _allSubTypes before
                        // scanning.
                        subs.Add(FilterResources.ALL);
                    }
                    else
                    {
                        subs.Add(node.InnerText);
                    }
                }
                SetSubTypes(subs.ToArray());
            }

            // Loaded expressions are appended to any already held, so loading twice doubles them.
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
                    _expressions.Add(expr);
                }
            }
        }

        /// <summary>
        /// The named class needs a public parameterless constructor for Activator.CreateInstance.
        /// </summary>
        public static RevitElementFilterExpression GetExpressionByTypeName(string typeName)
        {
            Type expType = getExpressionByType(typeName);
            return (RevitElementFilterExpression)Activator.CreateInstance(expType);
        }

        /// <summary>
        /// _subTypes is built when missing; changing subtypes clears it, so the next Fill rebuilds it
        /// from the current selection.
        /// </summary>
        public override void Fill(CADModel model)
        {
            _invalidated = false;

            RevitDocument revitDoc = (model as RevitDocument);
            Document doc = revitDoc.GetRevitDoc();
            _views = new List<View>();
            // Parsing happens here, so a stored name that is not a ViewType member makes
            // Enum.Parse throw during Fill rather than when the selection is set.
            if (_subTypes == null)
            {
                buildSubTypeList();
            }
            List<Element> views = FilterHelper.FilterOut(doc, typeof(View));
            foreach (var v in views)
            {
                // Templates are skipped before any test, so neither the subtype check nor any
                // expression ever sees them.
                if (v != null && !(v as View).IsTemplate)
                {
                    if (test(v as View))
                    {
                        _views.Add(v as View);
                    }
                }
            }

            _filled = true;
            _size = _views.Count;
        }


        /// <summary>
        /// Rebuilt on every call, unlike the room filter's cached list; the Union and ToDictionary
        /// step throws if a parameter name repeats one of the five keys with different text.
        /// </summary>
        public override Dictionary<string, string> GetExpressionTypes()
        {
            Dictionary<string, string> commonOption = new Dictionary<string, string>();
            commonOption.Add("Name", FilterHelper.GetStringFromFilterResources("Name"));
            commonOption.Add(ID_CanBePrinted, FilterHelper.GetStringFromFilterResources(ID_CanBePrinted));
            commonOption.Add(ID_HasAssociatedLevel, FilterHelper.GetStringFromFilterResources(ID_HasAssociatedLevel));
            commonOption.Add(ID_AssociatedLevel, FilterHelper.GetStringFromFilterResources(ID_AssociatedLevel));
            commonOption.Add(ID_Scale, FilterHelper.GetStringFromFilterResources(ID_Scale));
            Dictionary<string, string> expressionTypes = commonOption.Union(FilterHelper.ParameterNameDisplayDict).ToDictionary(pair => pair.Key, pair => pair.Value);

            return expressionTypes;
        }

        public override Dictionary<string, string> GetExpressionValues(string expressionType)
        {
            // Only the two yes/no options offer fixed values; null means the value is typed
            // freely.
            if (expressionType == ID_CanBePrinted || expressionType == ID_HasAssociatedLevel)
            {
                return FilterHelper.BuildupTrueFalseDict();
            }
            return null;
        }

        public override FilterExpression CreateFromGUI(string expression, FilterExpression.Operator op, string value)
        {
            // Name goes to the name expression, the four view info identifiers go to
            // ViewInfoFilter, and anything else is treated as a parameter name; a failure while
            // building the parameter expression is reported as an unhandled expression type.
            if (expression == "Name")
            {
                RevitElementNameFilter rof = new RevitElementNameFilter(op, value);
                return rof;
            }
            else if (expression == ID_CanBePrinted || expression == ID_HasAssociatedLevel || expression == ID_AssociatedLevel || expression == ID_Scale)
            {
                ViewInfoFilter viewInfoFilter = new ViewInfoFilter(expression, op, value);
                return viewInfoFilter;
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
            return typeof(ViewFilterControl);
        }

        public override void Invalidate()
        {
            _invalidated = true;
        }

        /// <summary>
        /// Throws unless Fill has run and Invalidate has not been called since.
        /// </summary>
        public List<View> GetElements()
        {
            if ((!_filled) || _invalidated)
            {
                throw new Exception(ExceptionResources.String_UnableToGetElementsFromABadFilter);
            }
            return _views;
        }

        /// <summary>
        /// With ALL selected, only the ALL label is returned even if names are also stored; null
        /// means no selection was ever set.
        /// </summary>
        public string[] GetSelectedSubTypes()
        {
            if (_allSubTypes)
            {
                string[] result = new string[1] { FilterResources.ALL };
                return result;
            }
            else if (_subTypeNames == null)
            {
                return null;
            }
            else
            {
                return _subTypeNames.ToArray();
            }
        }

        /// <summary>
        /// Example: the ALL label comes first, then the ViewType member names in sorted order, such
        /// as AreaPlan before CeilingPlan.
        /// </summary>
        public string[] GetAvailableSubTypes()
        {
            List<string> subTypes = new List<string>();
            subTypes.AddRange(Enum.GetNames(typeof(ViewType)));
            subTypes.Sort();
            subTypes.Insert(0, FilterResources.ALL);
            return subTypes.ToArray();
        }

        /// <summary>
        /// Resets all selection state, then treats the ALL label as the flag and every other entry
        /// as a ViewType name; for example [ALL, "FloorPlan"] sets the flag and keeps "FloorPlan",
        /// but ToXML then writes only ALL.
        /// </summary>
        public void SetSubTypes(string[] subTypes)
        {
            _subTypeNames = new List<string>();
            _allSubTypes = false;
            // Clearing the parsed list makes the next Fill rebuild it from the new names.
            _subTypes = null;
            foreach (string subType in subTypes)
            {
                if (subType == FilterResources.ALL)
                {
                    _allSubTypes = true;
                }
                else
                {
                    _subTypeNames.Add(subType);
                }
            }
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

        /// <summary>
        /// Returns a copy of the last result without checking the filled or invalidated flags.
        /// </summary>
        public override List<object> GetObjects()
        {
            if (_views == null)
            {
                return null;
            }

            return new List<object>(_views.ToArray());
        }

        private bool test(View v)
        {
            // The subtype check runs first, so expressions are evaluated only for views of a
            // selected type.
            return (subTypeCheck(v) && evaluateExpressions(v));
        }

        /// <summary>
        /// _subTypes is non-null here because Fill builds it before testing any view.
        /// </summary>
        private bool subTypeCheck(View v)
        {
            if (_allSubTypes)
            {
                return true;
            }
            ViewType vType = v.ViewType;
            bool res = _subTypes.Contains(vType);
            return res;
        }

        private void buildSubTypeList()
        {
            _subTypes = new List<ViewType>();
            // A null name list yields an empty ViewType list, so only the ALL flag can let views
            // through.
            foreach (string vt in _subTypeNames ?? new List<string>())
            {
                ViewType viewType = (ViewType)(Enum.Parse(typeof(ViewType), vt));
                _subTypes.Add(viewType);
            }
        }

        /// <summary>
        /// All expressions must pass; entries that are not RevitElementFilterExpression are skipped
        /// and so count as passing.
        /// </summary>
        private bool evaluateExpressions(View v)
        {
            if (_expressions == null)
            {
                return true;
            }
            foreach (FilterExpression expr in _expressions)
            {
                RevitElementFilterExpression existExpr = expr as RevitElementFilterExpression;
                if (existExpr != null)
                {
                    bool evalRes = existExpr.Evaluate(v);
                    if (!evalRes)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Type.GetType with throwOnError true throws for an unknown name, and the type must
        /// strictly derive from FilterExpression.
        /// </summary>
        private static Type getExpressionByType(string typeName)
        {
            string fullTypeName = "BIMStandardsManager." + typeName;
            Type elementtype = Type.GetType(fullTypeName, true);
            if (elementtype.IsSubclassOf(typeof(FilterExpression)))
            {
                return elementtype;
            }
            else
            {
                throw new Exception(ExceptionResources.String_FilterTypeIsNotRecognized);
            }
        }
    }
}
