using Autodesk.Revit.DB;

namespace BIMStandardsManager
{
	/// <summary>
	/// Filter for checking whether an element is (or is not) an element type.
	/// </summary>
	public class RevitElementElementTypeFilter : RevitElementBooleanFilter
	{
		/// <summary>
		/// Create new instance of the filter; value is "TRUE" or "FALSE".
		/// </summary>
		public RevitElementElementTypeFilter(FilterExpression.Operator op, string value)
			: base(op, value)
		{
		}

		/// <summary>
		/// Parameterless constructor for reflection
		/// </summary>
		public RevitElementElementTypeFilter()
		{

		}

		/// <summary>
		/// The element is an ElementType.
		/// </summary>
		protected override bool GetFlag(Element e)
		{
			return e is ElementType;
		}

		protected override string FlagName
		{
			get { return Resources.FilterResources.IsElementType; }
		}

		/// <summary>
		/// Collector holding the element types, or the non-type elements, that this expression
		/// keeps; it is intersected with the filter's other collectors before evaluation.
		/// </summary>
		public FilteredElementCollector GetRevitElementCollector()
		{
			Document doc = SessionManager.GetInstance().CurrentModel.GetRevitDoc();
			FilteredElementCollector collector = new FilteredElementCollector(doc);
			if (EvaluateFlag(true))
			{
				return collector.WhereElementIsElementType();
			}
			return collector.WhereElementIsNotElementType();
		}
	}
}
