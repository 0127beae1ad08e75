using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace BIMStandardsManager
{
    /// <summary>
    /// The NoFilter class is a plug-in filter.  It allows no elements through, which should
    /// be the case with all of the plug-in filters.
    /// </summary>
    internal class NoFilter : Filter
    {

        /// <summary>
        /// Writes only the Type attribute; FromXML reads nothing back, so a NoFilter round-trips as
        /// an empty Filter element whose Type is the runtime class name.
        /// </summary>
        public override void ToXML(XmlDocument doc, XmlElement parent)
        {
            XmlElement me = doc.CreateElement("Filter");
            parent.AppendChild(me);
            XmlAttribute type = doc.CreateAttribute("Type");
            type.InnerText = this.GetType().Name;
            me.Attributes.Append(type);
        }

        public override void FromXML(XmlDocument doc, XmlNode parent)
        {
        }

        /// <summary>
        /// Clears the invalidated flag but never sets _filled, so IsReady stays false and Size
        /// keeps its default of one.
        /// </summary>
        public override void Fill(CADModel model)
        {
            // The NoFilter class needs no initialization, it always results in no elements.
            _invalidated = false;
        }

        public override Dictionary<string, string> GetExpressionTypes()
        {
            return null;
        }
        public override Dictionary<string, string> GetExpressionValues(string expressionType)
        {
            return null;
        }
        public override FilterExpression CreateFromGUI(string expression, FilterExpression.Operator op, string value)
        {
            // The NoFilter class has no expressions that it can create.
            return null;
        }
        public override void AddExpression(FilterExpression expression)
        {
            // The NoFilter class has no expressions that it can accept.  Fail silently.
        }
        public override void RemoveExpression(FilterExpression expression)
        {
            // The NoFilter class has no expressions so it cannot possibly have this one.
            // Fail silently
        }
        public override Type GetUIControl()
        {
            // The UI control is chosen by this returned type, so each filter pairs with its own
            // control class.
            return typeof(Windows.FilterControls.NoFilterControl);
        }

        public override void Invalidate()
        {
            _invalidated = true;
        }
        /// <summary>
        /// Always null, which callers must treat the same as a filter that has not run.
        /// </summary>
        public override List<object> GetObjects()
        {
            return null;
        }
    }
}
