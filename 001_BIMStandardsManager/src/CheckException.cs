/*
 * Exception for checks whose configuration does not let them run; it adds no fields of its own, so
 * the serialization constructor and GetObjectData only hand the message and inner exception to
 * System.Exception.
 */
using System;
using System.Runtime.Serialization;

namespace BIMStandardsManager
{
    /// <summary>
    /// Raised by a check whose configuration does not let it run.
    /// </summary>
    [Serializable()]
    public class CheckException : System.Exception
    {
        public CheckException() : base() { }
        public CheckException(string message) : base(message) { }
        public CheckException(string message, System.Exception inner) : base(message, inner) { }

        /// <summary>
        /// Called when the exception is deserialized; the base restores the message and the inner
        /// exception.
        /// </summary>
        protected CheckException(SerializationInfo info,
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
