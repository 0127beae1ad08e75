using System;
using System.Xml;
using Autodesk.Revit.DB;
using BIMStandardsManager.Helpers;

namespace BIMStandardsManager
{
	/// <summary>
	/// Base of the filters that compare a yes/no property of an element with the value "TRUE" or
	/// "FALSE"; a subclass gives the property and its display name.
	/// </summary>
	public abstract class RevitElementBooleanFilter : RevitElementFilterExpression
	{
		FilterExpression.Operator _op;
		string _value;

		/// <summary>
		/// Create new instance of the filter; value is "TRUE" or "FALSE".
		/// </summary>
		protected RevitElementBooleanFilter(FilterExpression.Operator op, string value)
		{
			_op = op;
			_value = value;
		}

		/// <summary>
		/// Parameterless constructor for reflection
		/// </summary>
		protected RevitElementBooleanFilter()
		{

		}

		/// <summary>
		/// The element's yes/no property.
		/// </summary>
		protected abstract bool GetFlag(Element e);

		/// <summary>
		/// Display name of the property, which starts the description.
		/// </summary>
		protected abstract string FlagName { get; }

		/// <summary>
		/// Checks the element's property against the value.
		/// </summary>
		public override bool Evaluate(Element e)
		{
			return EvaluateFlag(GetFlag(e));
		}

		/// <summary>
		/// Description of the Filter (for use in GUI and error display)
		/// </summary>
		public override string ToString()
		{
			string operation;
			switch (_op)
			{
				case FilterExpression.Operator.EqualTo:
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

			string display = _value;
			try
			{
				display = FilterHelper.DisplayNameFor(Boolean.Parse(_value));
			}
			catch { }
			return String.Format(FlagName + " {0} {1}", operation, display);
		}

		/// <summary>
		/// Serialize this Filter Expression into XML
		/// </summary>
		/// <param name="parent">Parent XML Element</param>
		public override void ToXml(XmlElement parent)
		{
			XmlElement valueNode = parent.OwnerDocument.CreateElement("Value");
			valueNode.InnerText = _value;
			parent.AppendChild(valueNode);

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
			XmlNode valueNode = parent.SelectSingleNode("./Value");
			_value = valueNode.InnerText;

			XmlNode operatorNode = parent.SelectSingleNode("./Operator");
			_op = (FilterExpression.Operator)Enum.Parse(typeof(FilterExpression.Operator), operatorNode.InnerText);
		}

		/// <summary>
		/// True when the element's flag equals (EqualTo) or differs from (NotEqualTo) the value;
		/// an ordering never matches.
		/// </summary>
		protected bool EvaluateFlag(bool flag)
		{
			bool same = (flag ? FilterHelper.ID_TRUE : FilterHelper.ID_FALSE) == (_value == null ? null : _value.ToUpper());
			switch (_op)
			{
				case FilterExpression.Operator.EqualTo:
				case FilterExpression.Operator.RegexMatch:
					return same;
				case FilterExpression.Operator.NotEqualTo:
					return !same;
				case FilterExpression.Operator.GreaterThan:
				case FilterExpression.Operator.LessThan:
					return false;
				default:
					throw new Exception(string.Format(Resources.ExceptionResources.String_OperatorTypeNOTSUPPORTED, _op.ToString()));
			}
		}
	}
}
