using Autodesk.Revit.DB;

namespace BIMStandardsManager
{
	/// <summary>
	/// Filter for checking whether an element is (or is not) demolished in some phase.
	/// </summary>
	public class RevitElementDemolishedFilter : RevitElementBooleanFilter
	{
		/// <summary>
		/// Create new instance of the filter; value is "TRUE" or "FALSE".
		/// </summary>
		public RevitElementDemolishedFilter(FilterExpression.Operator op, string value)
			: base(op, value)
		{
		}

		/// <summary>
		/// Parameterless constructor for reflection
		/// </summary>
		public RevitElementDemolishedFilter()
		{

		}

		/// <summary>
		/// The element's demolished phase is set; an element without one is not demolished.
		/// </summary>
		protected override bool GetFlag(Element e)
		{
			Parameter p = e.get_Parameter(BuiltInParameter.PHASE_DEMOLISHED);
			return (p != null && p.AsElementId() != ElementId.InvalidElementId);
		}

		protected override string FlagName
		{
			get { return Resources.FilterResources.IsDemolished; }
		}
	}
}
