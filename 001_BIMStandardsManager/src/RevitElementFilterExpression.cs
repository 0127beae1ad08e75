using System.Xml;

namespace BIMStandardsManager
{
	/// <summary>
	/// Base for all Revit element filter expressions; each subclass must override Evaluate, ToXml
	/// and FromXml, and must have a parameterless constructor for loading from XML.
	/// </summary>
	public class RevitElementFilterExpression : FilterExpression
	{
		/// <summary>
		/// Determines whether certain element violates given filter condition
		/// </summary>
		/// <param name="e">Element to test</param>
		/// <returns>true if element satisfies certain condition</returns>
		public virtual bool Evaluate(Autodesk.Revit.DB.Element e)
		{
			// Calling the base implementation always throws.
			throw new System.Exception("Please override Filter.Evaluate!");
		}

		/// <summary>
		/// Serialize this Filter Expression into XML
		/// </summary>
		/// <param name="parent">Parent XML Element</param>
		public virtual void ToXml(XmlElement parent)
		{
			throw new System.Exception("Please override Filter.ToXML()");
		}

		/// <summary>
		/// Initialize this Filter Expression from XML node
		/// </summary>
		/// <param name="parent">Parent XML node</param>
		public virtual void FromXml(XmlNode parent)
		{
			throw new System.Exception("Please override Filter.FromXML()");
		}
	}
}
