/*
 * Selects room and area elements from a Revit document and keeps those that pass every attached
 * expression, so the expressions combine as a logical AND. Expressions are saved as an Expressions
 * element whose children carry the expression's class name in a Type attribute. Loading turns that
 * name back into a class by reflection, creates it with its parameterless constructor, and lets
 * the instance read its own child elements. The GUI asks for the offered expression types and
 * value choices, then calls CreateFromGUI to build a name, room info or parameter expression. Fill
 * must run before GetElements, and after Invalidate another Fill is needed before the elements can
 * be read again.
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
    class RoomElementFilter : Filter
    {
        /// <summary>
        /// Holds the result of the last Fill and is null until Fill runs, which GetObjects reports
        /// as null.
        /// </summary>
        private List<Element> _elements;
        /// <summary>
        /// Chooses which categories FindRoomElements collects; an unassigned field holds the enum's
        /// zero value, ROOMS.
        /// </summary>
        private RoomTypeEnum _roomType;

        public enum RoomTypeEnum
        {
            ROOMS,
            AREAS,
            BOTH
        }

        /// <summary>
        /// Static, so it is shared by every instance once built, and the first call to
        /// GetExpressionTypes fixes the list for the rest of the process.
        /// </summary>
        private static Dictionary<string, string> mExpressionTypes;

        /// <summary>
        /// These keys are the expression type identifiers shown in the GUI and also the option
        /// names RoomElementInfoFilter switches on, so they must keep matching its case labels.
        /// </summary>
        public const string ID_Name = "Name";
        public const string ID_Number = "Number";
        public const string ID_IsUnPlaced = "IsUnPlaced";
        public const string ID_IsUnEnclosed = "IsUnEnclosed";
        
        /// <summary>
        /// Writes a Filter element tagged with this class's name, then one Expression child per
        /// expression, under the Expressions/Expression path that FromXML reads back.
        /// </summary>
        public override void ToXML(XmlDocument doc, XmlElement parent)
        {
            // top element of an expression
            System.Xml.XmlElement filter = doc.CreateElement("Filter");
            parent.AppendChild(filter);
            System.Xml.XmlAttribute filterType = doc.CreateAttribute("Type");
            filterType.InnerText = this.GetType().Name;
            filter.Attributes.Append(filterType);

            System.Xml.XmlElement expList = doc.CreateElement("Expressions");
            filter.AppendChild(expList);

            // With no expressions an empty Expressions element is still written, so loading gives
            // back a filter without expressions.
            if (_expressions != null)
            {
                /// for each logical expression, we need to save: Logical operator of the expression(AND/OR), FilterExpression Type

                foreach (RevitElementFilterExpression inExpression in _expressions)
                {
                    System.Xml.XmlElement expression = doc.CreateElement("Expression");
                    expList.AppendChild(expression);

                    System.Xml.XmlAttribute filterExpType = doc.CreateAttribute("Type");
                    // Only the short class name is stored; getExpressionByType prefixes the
                    // namespace when reading it back, so expression classes must sit directly in
                    // BIMStandardsManager.
                    filterExpType.InnerText = inExpression.GetType().Name;
                    expression.Attributes.Append(filterExpType);

                    inExpression.ToXml(expression);
                }
            }
        }

        public override void FromXML(XmlDocument doc, XmlNode parent)
        {
            // Loaded expressions are appended to any already held, so reading the same XML twice
            // doubles them.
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

                // Runs only after all expressions have been added, so an unknown room info option
                // throws at this point rather than during the loop.
                TryParsingExpressions();
            }
        }

        /// <summary>
        /// Checks each RoomElementInfoFilter against the four keys of CommonExpressionOptions; for
        /// example an Option of "Number" passes, while "Area" throws with that name inserted into
        /// the message. Other expression kinds are not checked.
        /// </summary>
        private void TryParsingExpressions()
        {
            if ((_expressions != null) && (_expressions.Count > 0))
            {
                foreach (FilterExpression fx in _expressions)
                {
                    RoomElementInfoFilter ri = fx as RoomElementInfoFilter;
                    if (ri != null && !(CommonExpressionOptions.Keys.Contains(ri.ParameterName)))
                    {
                        throw new ApplicationException(string.Format(ExceptionResources.String_TheRoomElementInfoFilterDoesNotExist, ri.ParameterName));
                    }
                }
            }
        }

        /// <summary>
        /// Activator.CreateInstance needs a public parameterless constructor, which is why the
        /// expression classes declare an empty one.
        /// </summary>
        public static RevitElementFilterExpression GetExpressionByTypeName(string typeName)
        {
            Type expType = getExpressionByType(typeName);
            return (RevitElementFilterExpression)Activator.CreateInstance(expType);
        }

        /// <summary>
        /// Clears the invalidated flag first, then collects candidates and keeps those for which
        /// evaluateExpressions is true; _size mirrors the number kept.
        /// </summary>
        public override void Fill(CADModel model)
        {
            _invalidated = false;

            // The model must be a RevitDocument; any other model makes the cast yield null, and
            // the GetRevitDoc call on the next line then throws.
            RevitDocument revitDoc = (model as RevitDocument);
            Document doc = revitDoc.GetRevitDoc();
            _elements = new List<Element>();
            List<Element> rooms = FindRoomElements(doc);
            if (_expressions == null)
            {
                // Without expressions every collected element is kept; an empty but non-null list
                // also keeps all of them, because evaluateExpressions then finds nothing to
                // reject.
                _elements = rooms;
            }
            else
            {
                foreach (var r in rooms)
                {
                    if (evaluateExpressions(r))
                    {
                        _elements.Add(r);
                    }
                }
                rooms = null;
            }

            _filled = true;
            _size = _elements.Count;
        }

        /// <summary>
        /// Builds a fresh dictionary on each access, mapping each identifier to its text from the
        /// filter resources.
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
                return commonOption;
            }
        }

        public override Dictionary<string, string> GetExpressionTypes()
        {
            if (mExpressionTypes == null)
            {
                // Union drops only pairs that are equal in both key and value, so a parameter name
                // that matches one of the four identifiers but has different display text makes
                // ToDictionary throw on the duplicate key.
                mExpressionTypes = CommonExpressionOptions.Union(FilterHelper.ParameterNameDisplayDict).ToDictionary(pair => pair.Key, pair => pair.Value);
            }
            return mExpressionTypes;
        }


        public override Dictionary<string, string> GetExpressionValues(string expressionType)
        {
            // Only the two yes/no options offer a fixed value list; null tells the caller that the
            // value is typed freely.
            if (expressionType == ID_IsUnPlaced || expressionType == ID_IsUnEnclosed)
            {
                return FilterHelper.BuildupTrueFalseDict();
            }
            else
            {
                return null;
            }
        }

        public override FilterExpression CreateFromGUI(string expression, FilterExpression.Operator op, string value)
        {
            // Name goes to the name expression, the three room info identifiers go to
            // RoomElementInfoFilter, and anything else is taken as a parameter name.
            if (expression == ID_Name)
            {
                RevitElementNameFilter rof = new RevitElementNameFilter(op, value);
                return rof;
            }
            else if (expression == ID_Number || expression == ID_IsUnPlaced || expression == ID_IsUnEnclosed)
            {
                RoomElementInfoFilter elementInfoFilter = new RoomElementInfoFilter(expression, op, value);
                return elementInfoFilter;
            }
            else
            {
                // Any failure while building the parameter expression is reported as an unhandled
                // expression type naming the expression.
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
            return typeof(RoomElementFilterControl);
        }

        public override void Invalidate()
        {
            _invalidated = true;
        }

        /// <summary>
        /// Throws unless Fill has run and Invalidate has not been called since.
        /// </summary>
        public List<Element> GetElements()
        {
            if ((!_filled) || _invalidated)
            {
                throw new Exception(ExceptionResources.String_UnableToGetElementsFromABadFilter);
            }
            return _elements;
        }

        /// <summary>
        /// Returns a copy of the last result without checking the filled or invalidated flags.
        /// </summary>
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

        /// <summary>
        /// For BOTH, rooms come first and areas are appended to the same list, so FilterOut must
        /// return a list that can grow.
        /// </summary>
        private List<Element> FindRoomElements(Document doc)
        {
            List<Element> rooms = new List<Element>();
            switch (_roomType)
            {
                case RoomTypeEnum.ROOMS:
                    return FilterHelper.FilterOut(doc, BuiltInCategory.OST_Rooms);
                case RoomTypeEnum.AREAS:
                    return FilterHelper.FilterOut(doc, BuiltInCategory.OST_Areas);
                case RoomTypeEnum.BOTH:
                    rooms = FilterHelper.FilterOut(doc, BuiltInCategory.OST_Rooms);
                    rooms.AddRange(FilterHelper.FilterOut(doc, BuiltInCategory.OST_Areas));
                    return rooms;
                default:
                    throw new ApplicationException(ExceptionResources.String_UnidentifierRoomTypeOption);
            }
        }

        private bool subTypeCheck(Element e)
        {
            if (e is Autodesk.Revit.DB.Architecture.Room)
            {
                if (_roomType == RoomTypeEnum.BOTH)
                {
                    return true;
                }

                Parameter para = e.get_Parameter(BuiltInParameter.ROOM_AREA_SCHEME_ID);
                if (para != null)
                {
                    int paraVal = para.AsElementId().IntegerValue;
                    if (paraVal > 0 && _roomType == RoomTypeEnum.AREAS)
                    {
                        return true;
                    }
                }
                else if (_roomType == RoomTypeEnum.ROOMS)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Stops at the first expression that returns false; each entry must be a
        /// RevitElementFilterExpression, or the cast in the loop throws.
        /// </summary>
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

        /// <summary>
        /// Type.GetType with throwOnError true throws when the name is not found, and a found type
        /// must strictly derive from RevitElementFilterExpression, so the base class itself is
        /// rejected.
        /// </summary>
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
