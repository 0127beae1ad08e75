using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace BIMStandardsManager
{
    /// <summary>
    /// This is an abstract class that defines what a Filter class must support.  All filters should
    /// inherit from this class.
    /// </summary>
    public abstract class Filter
    {
        /// <summary>
        /// The first part of the Type attribute.
        /// </summary>
        protected string _typeName;
        /// <summary>
        /// The (optional) second part of the Type attribute.
        /// Subsequent attributes are NOT supported.
        /// </summary>
        protected string _subTypeName;

        /// <summary>
        /// Set to true if the filter has been filled by the Fill function.
        /// </summary>
        protected bool _filled = false;
        /// <summary>
        /// Set to true if the filter runtime configuration is known to be out of date.
        /// </summary>
        protected bool _invalidated = false;

        /// <summary>
        /// Returns true if the filter has been filled by the Fill function since the last time
        /// the filter was invalidated (false by default).
        /// </summary>
        public bool IsReady
        {
            get
            {
                // Ready only after Fill and before any later Invalidate.
                return (_filled == true && _invalidated == false);
            }
        }
        /// <summary>
        /// Returns the number of elements that will match this filter, returns one until Fill is called 
        /// once, then returns the number of matching elements.
        /// </summary>
        public int Size
        {
            get
            {
                // Stays one until a filter's Fill sets it, so callers cannot tell unfilled from a
                // single match.
                return _size;
            }
        }

        /// <summary>
        /// The filter expressions.
        /// </summary>
        protected List<FilterExpression> _expressions = null;
        /// <summary>
        /// Gets the expressions property.
        /// </summary>
        public List<FilterExpression> Expressions
        {
            // Hands out the live list; changes made through it bypass Invalidate.
            get
            {
                return _expressions;
            }
            set
            {
                _expressions = value;
            }
        }
        /// <summary>
        /// This is a calculated field that uniquely reflects a state for a filter that is a property of
        /// the Filter base class.
        /// </summary>
        private string _runtimeHash;
        /// <summary>
        /// Gets or sets the hash that represents the runtime state of a filter.
        /// </summary>
        public string RuntimeHash
        {
            get
            {
                return _runtimeHash;
            }
            set
            {
                _runtimeHash = value;
            }
        }

        /// <summary>
        /// The default size of filtered content.
        /// </summary>
        protected int _size = 1;


        /// <summary>
        /// Serializes the content as a IPersistable.ToXml function.
        /// </summary>
        /// <param name="doc">The owning XmlDocument.</param>
        /// <param name="parent">The XmlElement to receive the data.</param>
        public abstract void ToXML(XmlDocument doc, XmlElement parent);

        /// <summary>
        /// Deserializes the content dumped by ToXml by overwriting the members.
        /// </summary>
        /// <param name="doc">The XmlDocument containing the node</param>
        /// <param name="parent">The XmlNode to be deserialized.</param>
        public abstract void FromXML(XmlDocument doc, XmlNode parent);

        /// <summary>
        /// Casts a record in the actual filter that allows it to run the Filter test.
        /// </summary>
        /// <param name="model">The model that exhibits the CADModel interface.</param>
        public abstract void Fill(CADModel model);  // only interface part for the filter

        /// <summary>
        /// Returns the valid types of expressions that this filter can support, displayed in a Dictionary<string, string>.
        /// The key of the dictionary is the string that is actually used, as part of the execution of this filter, to determine
        /// what kind of expression it is.  The value of the dictionary is a localized string that should be displayed to the user.
        /// </summary>
        /// <returns></returns>
        public abstract Dictionary<string, string> GetExpressionTypes();
        /// <summary>
        /// Returns the valid values for the specified type.  If the UI should not limit the choices of values, it is appropriate
        /// to return null.
        /// </summary>
        /// <param name="expressionType"></param>
        /// <returns></returns>
        public abstract Dictionary<string, string> GetExpressionValues(string expressionType);

        /// <summary>
        /// Constructs a FilterExpression based on the GUI settings provide.
        /// </summary>
        /// <param name="expression"></param>
        /// <param name="op"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public abstract FilterExpression CreateFromGUI(string expression, FilterExpression.Operator op, string value);
        /// <summary>
        /// Adds the expression to the list specified at the Filter level.
        /// </summary>
        /// <param name="expression"></param>
        public abstract void AddExpression(FilterExpression expression);
        /// <summary>
        /// Removes the expression from the expression list specified at the Filter level.
        /// </summary>
        /// <param name="expression"></param>
        public abstract void RemoveExpression(FilterExpression expression);

        /// <summary>
        /// Returns the user control type that can be used to change the listed parameters of this type.
        /// </summary>
        /// <returns></returns>
        public abstract Type GetUIControl();

        /// <summary>
        /// Marks that the configuration of this filter has been changed.  This is used to help prevent the UI from being slowed down.
        /// </summary>
        public abstract void Invalidate();

        /// <summary>
        /// Returns the objects to be reported on after the filter has run.  This may be null if the filter has not yet run.
        /// </summary>
        /// <returns></returns>
        public abstract List<object> GetObjects();
    }
}
