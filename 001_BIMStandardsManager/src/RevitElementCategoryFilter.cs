/*
 * Filters Revit elements by category with one comparison operator, both element by element and as
 * a Revit FilteredElementCollector. The category is kept as a BuiltInCategory and as the Category
 * resolved from the session's current model. Evaluate compares category ids when that Category
 * resolves, and otherwise compares BuiltInCategory values. RevitElementFilter uses
 * GetRevitElementCollector to narrow the candidate set, then still runs Evaluate on each
 * candidate. ToXml and FromXml store the category and the operator as enum names. An instance made
 * with the parameterless constructor needs FromXml before any other use.
 */
using System;
using System.Xml;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;

namespace BIMStandardsManager
{
	/// <summary>
	/// Filter for checking if element's Category matches/doesn't match a specific category.
	/// </summary>
	public class RevitElementCategoryFilter : RevitElementFilterExpression
	{
		FilterExpression.Operator _op;
		BuiltInCategory _biCat;
		/// <summary>
		/// Null until resolved; whether it is null decides which comparison Evaluate uses.
		/// </summary>
		Category _category;

		/// <summary>
		/// Cache key for getCachedCategory: the document last seen and its title. A different title
		/// makes _category be looked up again.
		/// </summary>
		Document _doc;
		string _oldTitle;

		/// <summary>
		/// Create new instance of the filter
		/// </summary>
		public RevitElementCategoryFilter(FilterExpression.Operator op, BuiltInCategory category)
		{
			_biCat = category;
			// Needs an open current model in SessionManager when the filter is constructed.
			_category = SessionManager.GetInstance().CurrentModel.GetRevitDoc().Settings.Categories.get_Item(_biCat);
			_op = op;
		}

		/// <summary>
		/// Parameterless constructor for reflection
		/// </summary>
		public RevitElementCategoryFilter()
		{

		}

		/// <summary>
		/// Category value
		/// </summary>
		public Category Category
		{
			get { return _category; }
		}

		/// <summary>
		/// Checks that the element's Category matches/doesn't match a given category
		/// </summary>
		/// <param name="e">Element to check</param>
		/// <returns>True if element's Category matches/doesn't match a given category</returns>
		public override bool Evaluate(Element e)
		{
			// The Category path runs only if a Category was resolved at construction or load.
			// getCachedCategory re-resolves it when the current model's title has changed, and the
			// second check covers a lookup that now gives null.
			if (_category != null)
			{
				getCachedCategory();
				if (_category != null)
					return evaluateCategory(e.Category);
			}

			// Fallback through BuiltInCategory. An element with no category passes here under
			// every operator.
			if (e.Category != null)
			{
				// Any integer casts to the enum, so an id that matches no named member still casts
				// and simply compares unequal to _biCat.
				BuiltInCategory bic = (BuiltInCategory)e.Category.Id.IntegerValue;
				return evaluateCategory(bic);
			}

			return true;
		}

		/// <summary>
		/// Uses the active UI document rather than SessionManager's current model. A resolved
		/// Category filters by its id, otherwise by the BuiltInCategory.
		/// </summary>
		public FilteredElementCollector GetRevitElementCollector()
		{
			UIApplication app = SessionManager.GetInstance().Application;
			FilteredElementCollector filtered = null;

			FilteredElementCollector collector1 = new FilteredElementCollector(app.ActiveUIDocument.Document);
			if (_category != null)
			{
				filtered = collector1.WherePasses(new ElementCategoryFilter(_category.Id));
			}
			else
			{
				filtered = collector1.WherePasses(new ElementCategoryFilter(_biCat));
			}

			// Other operators return the plain category match, and Evaluate then applies the
			// operator to each element.
			if (_op == FilterExpression.Operator.NotEqualTo)
			{
				// ExclusionFilter does not accept an empty id set. So when the category has no
				// elements, "not equal" is answered with a collector over all elements.
				if (filtered.ToElementIds().Count == 0)
				{
					filtered = BIMStandardsManager.Helpers.FilterHelper.CollectorContainingAllElements(app.ActiveUIDocument.Document);
				}
				else
				{
					ExclusionFilter exclusion = new ExclusionFilter(filtered.ToElementIds());
					FilteredElementCollector collector2 = new FilteredElementCollector(app.ActiveUIDocument.Document);
					filtered = collector2.WherePasses(exclusion);
				}
			}

			return filtered;
		}

		/// <summary>
		/// Description of the Filter (for use in GUI and error display)
		/// </summary>
		/// <returns>Description of the Filter (for use in GUI and error display)</returns>
		public override string ToString()
		{
			string operation;
			// Any operator outside these four throws, so an unsupported operator shows up when the
			// filter is displayed.
			switch (_op)
			{
				case FilterExpression.Operator.EqualTo:
				case FilterExpression.Operator.RegexMatch:
					operation = "=";
					break;
				case FilterExpression.Operator.GreaterThan:
					operation = ">";
					break;
				case FilterExpression.Operator.LessThan:
					operation = "<";
					break;
				case FilterExpression.Operator.NotEqualTo:
					operation = "!=";
					break;
				default:
					throw new Exception(Resources.ExceptionResources.String_OperatorNotFound);
			}

			// RegexMatch is shown as "=", since evaluation treats it as equality.
			return String.Format(Resources.CheckResources.String_Category + " {0} {1}", operation, DisplayCategoryName);
		}

		/// <summary>
		/// Starts from the enum name and replaces it with the localized name, written as
		/// "Parent.Child" for a subcategory. If a lookup throws, the last value assigned is kept.
		/// </summary>
		string DisplayCategoryName
		{
			get
			{
				string s = _biCat.ToString();
				try
				{
					if (_category != null)
					{
						s = _category.Name;
						if (_category.Parent != null)
						{
							s = _category.Parent.Name + "." + _category.Name;
						}
					}
					else
					{
						s = Helpers.CategoryHelper.GetCategoryName(_biCat);
					}
				}
				catch { }
				return s;
			}
		}

		/// <summary>
		/// Serialize this Filter Expression into XML
		/// </summary>
		/// <param name="parent">Parent XML Element</param>
		public override void ToXml(XmlElement parent)
		{
			XmlElement categoryNode = parent.OwnerDocument.CreateElement("Category");
			// The enum name is written rather than the id, so FromXml can rebuild the filter in
			// any model that has the category.
			categoryNode.InnerText = _biCat.ToString();
			parent.AppendChild(categoryNode);

			XmlElement operatorNode = parent.OwnerDocument.CreateElement("Operator");
			operatorNode.InnerText = _op.ToString();
			parent.AppendChild(operatorNode);
		}

		/// <summary>
		/// Initialize this Filter Expression from XML node
		/// </summary>
		/// <param name="parent">Parent XML node</param>
		public override void FromXml(XmlNode parent)
		{
			XmlNode categoryNode = parent.SelectSingleNode("./Category");
			string categoryString = categoryNode.InnerText;
			// Enum.Parse throws on a name that is not a BuiltInCategory member. Text written by
			// ToXml always parses.
			_biCat = (BuiltInCategory)Enum.Parse(typeof(BuiltInCategory), categoryString);
			// Like the constructor, this needs a current model in SessionManager.
			_category = SessionManager.GetInstance().CurrentModel.GetRevitDoc().Settings.Categories.get_Item(_biCat);

			XmlNode operatorNode = parent.SelectSingleNode("./Operator");
			_op = (FilterExpression.Operator)Enum.Parse(typeof(FilterExpression.Operator), operatorNode.InnerText);
		}

		#region Private Methods

		/// <summary>
		/// Used when no Category resolved. LessThan and GreaterThan compare the underlying enum
		/// integers.
		/// </summary>
		private bool evaluateCategory(BuiltInCategory bicElement)
		{
			switch (_op)
			{
				case FilterExpression.Operator.EqualTo:
				case FilterExpression.Operator.RegexMatch:
					return bicElement == _biCat;
				case FilterExpression.Operator.NotEqualTo:
					return (bicElement != _biCat);
				case FilterExpression.Operator.LessThan:
					return ((int)bicElement) < ((int)_biCat);
				case FilterExpression.Operator.GreaterThan:
					return ((int)bicElement) > ((int)_biCat);
				default:
					throw new Exception(Resources.ExceptionResources.String_UnknownOperator + _op.ToString());
			}
		}

		/// <summary>
		/// Compares ElementId integers with the resolved category. A null element category fails
		/// every operator here, unlike the BuiltInCategory path.
		/// </summary>
		private bool evaluateCategory(Category cat)
		{
			if (cat == null)
				return false;

			switch (_op)
			{
				case FilterExpression.Operator.EqualTo:
				case FilterExpression.Operator.RegexMatch:
					if (cat.Id.IntegerValue == _category.Id.IntegerValue)
						return true;
					else
						return false;
				case FilterExpression.Operator.NotEqualTo:
					if (cat.Id.IntegerValue != _category.Id.IntegerValue)
						return true;
					else
						return false;
				case FilterExpression.Operator.GreaterThan:
					if (cat.Id.IntegerValue > _category.Id.IntegerValue)
						return true;
					else
						return false;
				case FilterExpression.Operator.LessThan:
					if (cat.Id.IntegerValue < _category.Id.IntegerValue)
						return true;
					else
						return false;
				default:
					throw new Exception(string.Format(Resources.ExceptionResources.String_OperatorTypeNOTSUPPORTED, _op.ToString()));
			}
		}

		private Category getCachedCategory()
		{
			var revitDocument = SessionManager.GetInstance().CurrentModel.GetRevitDoc();

			// Recognises a model switch by its title alone. On the first call, or after the title
			// changes, it caches the new document and resolves _category in it.
			if ((_doc == null) || (_oldTitle != revitDocument.Title))
			{
				_doc = revitDocument;
				_oldTitle = revitDocument.Title;
				_category = revitDocument.Settings.Categories.get_Item(_biCat);
			}

			return _category;
		}

		#endregion
	}
}
