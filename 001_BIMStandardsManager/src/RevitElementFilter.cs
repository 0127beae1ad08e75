/*
 * Collects the Revit elements that satisfy a list of expressions and, optionally, a set of Revit
 * API classes named as sub types. Fill builds one FilteredElementCollector as a pre-filter. It
 * intersects the category collectors, the union of per-class collectors and the element-type
 * collectors, and falls back to all elements when none applies. Each collected element must then
 * pass every expression. State is shared between _subTypeNames, the resolved _subTypes and the
 * _allSubTypes flag. GetElements works only after Fill and before the next Invalidate. ToXML and
 * FromXML round-trip sub types and expressions, and FromXML recreates each expression by
 * reflection from its short class name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Mechanical;

using BIMStandardsManager.Helpers;
using BIMStandardsManager.Resources;

namespace BIMStandardsManager
{
	class RevitElementFilter : Filter
	{
		/// <summary>
		/// Null until the first Fill, then rebuilt from scratch on each Fill.
		/// </summary>
		private List<Element> _elements;

		/// <summary>
		/// Class names as chosen, without the ALL marker; buildSubTypeList turns them into
		/// _subTypes.
		/// </summary>
		private List<string> _subTypeNames;
		private List<Type> _subTypes;

		/// <summary>
		/// When true, no class narrowing is applied.
		/// </summary>
		private bool _allSubTypes;

		public const string ID_Category = "Category";
		public const string ID_IsElementType = "IsElementType";
		public const string ID_IsDemolished = "IsDemolished";
		public const string ID_IsPinned = "IsPinned";

		public override void ToXML(XmlDocument doc, XmlElement parent)
		{
			XmlElement filterNode = doc.CreateElement("Filter");
			parent.AppendChild(filterNode);
			XmlAttribute type = doc.CreateAttribute("Type");
			type.InnerText = GetType().Name;
			filterNode.Attributes.Append(type);

			// Names are written only when they have been resolved to types. ALL is written as a
			// literal "ALL" entry, since SetSubTypes keeps it out of _subTypeNames.
			if (_subTypes != null)
			{
				foreach (string s in _subTypeNames)
				{
					XmlElement subType = doc.CreateElement("SubType");
					subType.InnerText = s;
					filterNode.AppendChild(subType);
				}

				if (_allSubTypes)
				{
					XmlElement allSubTypes = doc.CreateElement("SubType");
					allSubTypes.InnerText = "ALL";
					filterNode.AppendChild(allSubTypes);
				}
			}

			XmlElement expressionList = doc.CreateElement("Expressions");
			filterNode.AppendChild(expressionList);
			if (_expressions != null)
			{
				foreach (RevitElementFilterExpression expression in _expressions)
				{
					XmlElement node = doc.CreateElement("Expression");
					expressionList.AppendChild(node);

					XmlAttribute expressionType = doc.CreateAttribute("Type");
					expressionType.InnerText = expression.GetType().Name;
					node.Attributes.Append(expressionType);

					expression.ToXml(node);
				}
			}
		}

		public override void FromXML(XmlDocument doc, XmlNode parent)
		{
			if (_subTypeNames == null)
			{
				GetAvailableSubTypes();
			}

			XmlNodeList subTypes = parent.SelectNodes("./SubType");
			if (subTypes != null)
			{
				var subTypeNames = new List<string>();
				foreach (XmlNode subType in subTypes)
				{
					// The literal "ALL" becomes FilterResources.ALL so that SetSubTypes recognises
					// it and sets the flag again after resetting it.
					if (subType.InnerText == "ALL")
					{
						_allSubTypes = true;
						subTypeNames.Add(FilterResources.ALL);
					}
					else
					{
						subTypeNames.Add(subType.InnerText);
					}
				}

				// An empty node list still calls SetSubTypes and leaves an empty, non-null sub
				// type list.
				SetSubTypes(subTypeNames.ToArray());
			}

			XmlNodeList expressions = parent.SelectNodes("./Expressions/Expression");
			if (expressions != null)
			{
				foreach (XmlNode node in expressions)
				{
					// Holds the short class name written by ToXML, which is resolved in the
					// BIMStandardsManager namespace.
					string typeName = node.Attributes["Type"].InnerText;

					RevitElementFilterExpression filterExpression = GetExpressionByTypeName(typeName);
					filterExpression.FromXml(node as XmlElement);

					if (_expressions == null)
					{
						_expressions = new List<FilterExpression>();
					}

					_expressions.Add(filterExpression);
				}
			}
		}

		/// <summary>
		/// Activator.CreateInstance needs a public parameterless constructor on the expression
		/// type. The returned instance stays uninitialised until FromXml is called on it.
		/// </summary>
		public static RevitElementFilterExpression GetExpressionByTypeName(string typeName)
		{
			Type t = getExpressionByType(typeName);

			object o = Activator.CreateInstance(t);

			var expression = (RevitElementFilterExpression)o;

			return expression;
		}

		/// <summary>
		/// Clears the invalidated flag, resolves sub types if only names are known, and refills
		/// _elements. _size then holds the number of matches.
		/// </summary>
		public override void Fill(CADModel model)
		{
			_invalidated = false;

			var revitModel = model as RevitDocument;
			Document doc = revitModel.GetRevitDoc();
			_elements = new List<Element>();

			if (_subTypes == null && _subTypeNames != null)
			{
				buildSubTypeList();
			}

			FilterOutElementsMeetingCriteria(doc);

			_filled = true;
			_size = _elements.Count;
		}

		public override Dictionary<string, string> GetExpressionTypes()
		{
			var dictionary = new Dictionary<string, string>();

			dictionary.Add("Name", FilterHelper.GetStringFromFilterResources("Name"));
			dictionary.Add(ID_Category, FilterHelper.GetStringFromFilterResources(ID_Category));
			dictionary.Add(ID_IsElementType, FilterHelper.GetStringFromFilterResources(ID_IsElementType));
			dictionary.Add(ID_IsDemolished, FilterHelper.GetStringFromFilterResources(ID_IsDemolished));
			dictionary.Add(ID_IsPinned, FilterHelper.GetStringFromFilterResources(ID_IsPinned));

			// Union removes only pairs that match in both key and value. A parameter key equal to
			// a fixed key with different display text makes ToDictionary throw.
			dictionary =
				dictionary
					.Union(FilterHelper.ParameterNameDisplayDict)
					.ToDictionary(pair => pair.Key, pair => pair.Value);

			return dictionary;
		}

		/// <summary>
		/// Offers a fixed value list for Category and the three boolean types. Any other expression
		/// type returns null.
		/// </summary>
		public override Dictionary<string, string> GetExpressionValues(string expressionType)
		{
			if (expressionType == ID_Category)
			{
				return CategoryHelper.GetCategoryDictionary(false, true);
			}

			if (expressionType == ID_IsElementType || expressionType == ID_IsDemolished || expressionType == ID_IsPinned)
			{
				return FilterHelper.BuildupTrueFalseDict();
			}

			return null;
		}

		public override List<object> GetObjects()
		{
			if (_elements == null)
			{
				return null;
			}

			// Returns a copy so callers cannot change _elements, and returns null before the first
			// Fill.
			return new List<object>(_elements.ToArray());
		}

		public override FilterExpression CreateFromGUI(string expression, FilterExpression.Operator op, string value)
		{
			if (expression == ID_Category)
			{
				// The value must be a BuiltInCategory member name, or Enum.Parse throws.
				var category = (BuiltInCategory)Enum.Parse(typeof(BuiltInCategory), value);
				var filter = new RevitElementCategoryFilter(op, category);

				return filter;
			}
			else if (expression == "Name")
			{
				var filter = new RevitElementNameFilter(op, value);
				return filter;
			}
			else if (expression == ID_IsElementType)
			{
				var filter = new RevitElementElementTypeFilter(op, value);
				return filter;
			}
			else if (expression == ID_IsDemolished)
			{
				var filter = new RevitElementDemolishedFilter(op, value);
				return filter;
			}
			else if (expression == ID_IsPinned)
			{
				var filter = new RevitElementPinnedFilter(op, value);
				return filter;
			}
			else
			{
				// Any other expression name is taken as a parameter name. Any exception from
				// constructing that filter is replaced with an "expression type not handled"
				// error.
				try
				{
					var filter = new RevitElementParameterFilter(expression, op, value);
					return filter;
				}
				catch
				{
					throw new Exception(string.Format(ExceptionResources.String_ExpressionTypeNOTHANDLED, expression));
				}
			}
		}

		public override Type GetUIControl()
		{
			return typeof(Windows.FilterControls.RevitElementFilterControl);
		}

		public override void Invalidate()
		{
			_invalidated = true;
		}

		public List<Element> GetElements()
		{
			// Throws before the first Fill and after Invalidate until Fill runs again.
			if (_filled == false || _invalidated)
			{
				throw new Exception(ExceptionResources.String_UnableToGetElementsFromABadFilter);
			}

			return _elements;
		}

		public string[] GetSelectedSubTypes()
		{
			// When ALL is set it is returned alone, even if names are also stored.
			if (_allSubTypes)
			{
				return new[] { FilterResources.ALL };
			}

			if (_subTypeNames == null)
			{
				return null;
			}

			return _subTypeNames.ToArray();
		}

		/// <summary>
		/// Lists every class in the Revit API assembly that derives from Element, across all its
		/// namespaces, sorted by short name with ALL first. The result does not change filter
		/// state.
		/// </summary>
		public string[] GetAvailableSubTypes()
		{
			Assembly revitApi = Assembly.GetAssembly(typeof(Element));

			Type[] types = revitApi.GetTypes();
			var typeNames = new List<string>();

			foreach (Type t in types)
			{
				if (t.IsClass && t.IsSubclassOf(typeof(Element)))
				{
					typeNames.Add(t.Name);
				}
			}

			typeNames.Sort();
			typeNames.Insert(0, FilterResources.ALL);

			return typeNames.ToArray();
		}

		/// <summary>
		/// The ALL entry sets the flag and is not stored; the rest is resolved to types
		/// immediately.
		/// </summary>
		public void SetSubTypes(string[] subTypes)
		{
			_subTypeNames = new List<string>();
			_allSubTypes = false;

			foreach (string s in subTypes)
			{
				if (s == FilterResources.ALL)
				{
					_allSubTypes = true;
					continue;
				}

				_subTypeNames.Add(s);
			}

			buildSubTypeList();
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

		private bool test(Element e)
		{
			return evaluateExpressions(e);
		}

		private bool subTypeCheck(Element e)
		{
			if (_allSubTypes)
			{
				return true;
			}

			Type type = e.GetType();
			if (_subTypes.Contains(type))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Each name is tried first in Autodesk.Revit.DB and then in the five discipline namespaces
		/// below, and the first match wins. For example, a name that exists only in the
		/// Architecture namespace resolves on the second pass. Names that match nowhere are dropped
		/// without error.
		/// </summary>
		private void buildSubTypeList()
		{
			string[] possibleNamespaces = 
			{
				"Autodesk.Revit.DB.Architecture",
				"Autodesk.Revit.DB.Electrical",
				"Autodesk.Revit.DB.Mechanical",
				"Autodesk.Revit.DB.Plumbing",
				"Autodesk.Revit.DB.Structure"
			};

			_subTypes = new List<Type>();
			foreach (string s in _subTypeNames)
			{
				string fullTypeName = "Autodesk.Revit.DB." + s;
				// The partial assembly name "RevitAPI" restricts lookup to that assembly. With
				// throwOnError false, a miss gives null.
				Type t = Type.GetType(fullTypeName + ",RevitAPI", false);
				if (t != null)
				{
					_subTypes.Add(t);
				}

				if (t == null)
				{
					foreach (string curNamespace in possibleNamespaces)
					{
						fullTypeName = curNamespace + "." + s;
						Type t2 = Type.GetType(fullTypeName + ",RevitAPI", false);
						if (t2 != null)
						{
							_subTypes.Add(t2);
							break;
						}
					}
				}
			}
		}

		/// <summary>
		/// Intersects the collectors of all category expressions and returns null when there are
		/// none. Each call builds new collectors from the active UI document.
		/// </summary>
		private FilteredElementCollector GetCategoryCollector(Document doc)
		{
			FilteredElementCollector collector = null;

			if (_expressions != null)
			{
				foreach (RevitElementFilterExpression exp in _expressions)
				{
					var catFilter = exp as RevitElementCategoryFilter;
					if (catFilter != null)
					{
						collector = collector == null
						            	? catFilter.GetRevitElementCollector()
						            	: collector.IntersectWith(catFilter.GetRevitElementCollector());
					}
				}
			}

			return collector;
		}

		/// <summary>
		/// Same pattern as the category collector, for element-type expressions.
		/// </summary>
		private FilteredElementCollector GetElementTypeCollector(Document doc)
		{
			FilteredElementCollector collector = null;

			if (_expressions != null)
			{
				foreach (RevitElementFilterExpression exp in _expressions)
				{
					var catFilter = exp as RevitElementElementTypeFilter;
					if (catFilter != null)
					{
						collector = collector == null
						            	? catFilter.GetRevitElementCollector()
						            	: collector.IntersectWith(catFilter.GetRevitElementCollector());
					}
				}
			}

			return collector;
		}

		private FilteredElementCollector GetTypeCollector(Document doc)
		{
			FilteredElementCollector collector = null;

			// Removing duplicates keeps the same class from being unioned twice.
			_subTypes = _subTypes?.Distinct().ToList();

			if ((_allSubTypes == false) && (_subTypes != null))
			{
				foreach (Type t in _subTypes)
				{
					FilteredElementCollector subTypeCol = new FilteredElementCollector(doc);
					// Room, Space, Area and their tags use their dedicated Revit filters instead
					// of a class filter.
					if (t == typeof(Room))
					{
						// WherePasses narrows the collector in place and returns it, so the return
						// value can be discarded.
						_ = subTypeCol.WherePasses(new RoomFilter());
					}
					else if (t == typeof(Space))
					{
						_ = subTypeCol.WherePasses(new SpaceFilter());
					}
					else if (t == typeof(Area))
					{
						_ = subTypeCol.WherePasses(new AreaFilter());
					}
					else if (t == typeof(RoomTag))
					{
						_ = subTypeCol.WherePasses(new RoomTagFilter());
					}
					else if (t == typeof(SpaceTag))
					{
						_ = subTypeCol.WherePasses(new SpaceTagFilter());
					}
					else if (t == typeof(AreaTag))
					{
						_ = subTypeCol.WherePasses(new AreaTagFilter());
					}
					else if (t == typeof(CurveElement) || t.IsSubclassOf(typeof(CurveElement)))
					{
						subTypeCol = FilterHelper.FilterOutCurves(doc, t);
					}
					else if (t == typeof(Element))
					{
						// Selecting Element itself means every element, so this class adds no
						// narrowing.
						subTypeCol = FilterHelper.CollectorContainingAllElements(doc);
					}
					else
					{
						subTypeCol = FilterHelper.FilterOutClass(doc, t);
					}

					// The first class seeds the result, a null collector is skipped, and later
					// classes are unioned in. For example, Wall and Floor together give walls or
					// floors.
					collector = collector == null
					            	? subTypeCol
					            	: subTypeCol == null
					            	  	? collector
					            	  	: collector.UnionWith(subTypeCol);
				}
			}

			return collector;
		}

		private FilteredElementCollector GetWholeCollector(Document doc)
		{
			FilteredElementCollector catCollector = GetCategoryCollector(doc);
			FilteredElementCollector typeCollector = GetTypeCollector(doc);

			// Categories and classes must both match, so their collectors are intersected. When
			// only one of them exists, that one is used.
			FilteredElementCollector wholeCollector = catCollector != null
			                                          	? typeCollector != null
			                                          	  	? catCollector.IntersectWith(typeCollector)
			                                          	  	: catCollector
			                                          	: typeCollector;

			FilteredElementCollector eTypeCollector = GetElementTypeCollector(doc);

			// Element-type expressions narrow the result further. The whole result is null only
			// when none of the three kinds applied.
			wholeCollector = wholeCollector == null
			                 	? eTypeCollector == null
			                 	  	? null
			                 	  	: eTypeCollector
			                 	: eTypeCollector == null
			                 	  	? wholeCollector
			                 	  	: wholeCollector.IntersectWith(eTypeCollector);

			return wholeCollector;
		}

		private void FilterOutElementsMeetingCriteria(Document doc)
		{
			FilteredElementCollector collector = GetWholeCollector(doc);
			if (collector == null)
			{
				// With no pre-filter, every element of the document is tested.
				collector = FilterHelper.CollectorContainingAllElements(doc);
			}

			if (collector != null)
			{
				// Elements that passed the pre-filter are still tested against every expression,
				// including the category ones.
				foreach (Element e in collector.ToList())
				{
					if (test(e))
					{
						_elements.Add(e);
					}
				}
			}
		}

		/// <summary>
		/// All expressions must hold, and evaluation stops at the first one that fails. No
		/// expressions means every element passes.
		/// </summary>
		private bool evaluateExpressions(Element e)
		{
			if (_expressions == null)
			{
				return true;
			}

			foreach (RevitElementFilterExpression expression in _expressions)
			{
				if (expression.Evaluate(e) == false)
				{
					return false;
				}
			}

			return true;
		}

		private static Type getExpressionByType(string typeName)
		{
			string fullName = "BIMStandardsManager." + typeName;
			// With throwOnError true, an unknown name throws here. A type that exists but does not
			// derive from RevitElementFilterExpression is rejected below.
			Type t = Type.GetType(fullName, true);

			if (t.IsSubclassOf(typeof(RevitElementFilterExpression)))
			{
				return t;
			}

			throw new Exception(ExceptionResources.String_FilterTypeIsNotRecognized);
		}
	}
}
