/*
 * Exception thrown by BoolEvaluator for an expression it cannot evaluate; it carries only a
 * message and an optional inner exception, and its serialization members pass everything to
 * System.Exception.
 */
using System;
using System.Runtime.Serialization;

namespace BIMStandardsManager
{
    /// <summary>
    /// Raised by BoolEvaluator when an expression cannot be evaluated.
    /// </summary>
    [Serializable()]
    public class EvaluatorException : System.Exception
    {
        public EvaluatorException() : base() { }
        public EvaluatorException(string message) : base(message) { }
        public EvaluatorException(string message, System.Exception inner) : base(message, inner) { }

        /// <summary>
        /// Called when the exception is deserialized; nothing beyond the base data needs restoring.
        /// </summary>
        protected EvaluatorException(SerializationInfo info,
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
