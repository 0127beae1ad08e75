using Autodesk.Revit.DB;

namespace BIMStandardsManager
{
	/// <summary>
	/// Filter for checking whether an element is (or is not) pinned.
	/// </summary>
	public class RevitElementPinnedFilter : RevitElementBooleanFilter
	{
		/// <summary>
		/// Create new instance of the filter; value is "TRUE" or "FALSE".
		/// </summary>
		public RevitElementPinnedFilter(FilterExpression.Operator op, string value)
			: base(op, value)
		{
		}

		/// <summary>
		/// Parameterless constructor for reflection
		/// </summary>
		public RevitElementPinnedFilter()
		{

		}

		/// <summary>
		/// The element's Pinned flag.
		/// </summary>
		protected override bool GetFlag(Element e)
		{
			return e.Pinned;
		}

		protected override string FlagName
		{
			get { return Resources.FilterResources.IsPinned; }
		}
	}
}
