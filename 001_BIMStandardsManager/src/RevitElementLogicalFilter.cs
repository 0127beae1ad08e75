using BIMStandardsManager.Resources;
using System;
using System.Xml;
using OurResManager;

namespace BIMStandardsManager
{
	/// <summary>
	/// This filter encapsulates logical expressions between two other expressions
	/// </summary>
	public class RevitElementLogicalFilter : RevitElementFilterExpression
	{
		/// <summary>
		/// Operators
		/// </summary>
		public enum LogicalOp
		{
			AND,
			OR
		};

		LogicalOp _operator;
		RevitElementFilterExpression _right;
		RevitElementFilterExpression _left;

		/// <summary>
		/// Basic constructor, requires two operand expressions
		/// and a logical operator.
		/// </summary>
		/// <param name="left"></param>
		/// <param name="op"></param>
		/// <param name="right"></param>
		public RevitElementLogicalFilter(RevitElementFilterExpression left, LogicalOp op, RevitElementFilterExpression right)
		{
			_left = left;
			_right = right;
			_operator = op;
		}

		/// <summary>
		/// Evaluates the element according to internal settings
		/// </summary>
		/// <param name="e"></param>
		/// <returns></returns>
		public override bool Evaluate(Autodesk.Revit.DB.Element e)
		{
			switch (_operator)
			{
				case LogicalOp.AND:
					// Uses the short-circuit &&, so the right operand is never evaluated when the
					// left one already rejects the element.
					return _left.Evaluate(e) && _right.Evaluate(e);
				case LogicalOp.OR:
					// Uses the short-circuit ||, so the right operand is skipped once the left one
					// accepts the element.
					return _left.Evaluate(e) || _right.Evaluate(e);
			}
			// Reached only when the operator holds a value outside AND and OR, for example a
			// number cast into the enum.
			throw new Exception(ExceptionResources.String_OperatorTypeNOTSUPPORTED);
		}

		/// <summary>
		/// Builds an Xml description of the logical operatore
		/// and its operand subexpressions.
		/// </summary>
		/// <param name="parent"></param>
		public override void ToXml(XmlElement parent)
		{
			// save operator
			XmlElement e2 = parent.OwnerDocument.CreateElement("LogicalOp");
			parent.AppendChild(e2);
			// The operator is stored by its enum name, and FromXml parses that same name back with
			// Enum.Parse.
			e2.InnerText = _operator.ToString();
			// save left expression
			if (_left != null)
			{
				XmlElement e3 = parent.OwnerDocument.CreateElement("LeftExpression");
				parent.AppendChild(e3);
				// The child writes itself inside its own wrapper element, which names the child's class
				// in its Type attribute, so FromXml can find and rebuild each operand.
				e3.SetAttribute("Type", _left.GetType().Name);
				_left.ToXml(e3);
			}
			// save right expression
			if (_right != null)
			{
				XmlElement e4 = parent.OwnerDocument.CreateElement("RightExpression");
				parent.AppendChild(e4);
				e4.SetAttribute("Type", _right.GetType().Name);
				_right.ToXml(e4);
			}
		}

		/// <summary>
		/// Restores filter expressions from Xml node
		/// </summary>
		/// <param name="parent"></param>
		public override void FromXml(XmlNode parent)
		{
			XmlNode logNode = parent.SelectSingleNode("./LogicalOp");
			// Throws if the LogicalOp element is missing or holds a name that is not a LogicalOp
			// value.
			_operator = (LogicalOp)Enum.Parse(typeof(LogicalOp), logNode.InnerText);

			// load left expression
			XmlNode node = parent.SelectSingleNode("./LeftExpression");
			if (node != null)
			{
				// The wrapper element must carry a "Type" attribute naming the concrete expression
				// class, or reading it throws.
				RevitElementFilterExpression exp = RevitElementFilter.GetExpressionByTypeName(node.Attributes["Type"].InnerText);
				exp.FromXml(node);
				_left = exp;
			}

			// load right expression
			node = parent.SelectSingleNode("./RightExpression");
			if (node != null)
			{
				RevitElementFilterExpression exp = RevitElementFilter.GetExpressionByTypeName(node.Attributes["Type"].InnerText);
				exp.FromXml(node);
				_right = exp;
			}
		}

		/// <summary>
		/// Describes the filter.
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			// Gives a fully parenthesised, nested form such as "(A and (B or C))", with the
			// operator word taken from localized resources.
			return "(" + _left.ToString() + " " + OurResManager.OurResManager.ReadEnumLocalizableString<LogicalOp>(_operator.ToString()) + " " + _right.ToString() + ")";
		}
	}
}
