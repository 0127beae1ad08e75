/*
 * Exception raised by the expression parser and evaluator for unbalanced brackets, unknown names
 * or IDs and malformed bracket text. It has the usual constructors plus a serialization
 * constructor.
 */
using System;
using System.Runtime.Serialization;

namespace BIMStandardsManager
{
    [Serializable()]
    public class ConditionerException : System.Exception
    {
        public ConditionerException() : base() { }
        public ConditionerException(string message) : base(message) { }
        public ConditionerException(string message, System.Exception inner) : base(message, inner) { }

        protected ConditionerException(SerializationInfo info,
                                StreamingContext context)
            : base(info, context)
        { }
        public override void GetObjectData(SerializationInfo info,
                                 StreamingContext context)
        {
            base.GetObjectData(info, context);
        }
    }
}
