using System.Xml;

namespace BIMStandardsManager
{
    /* Models all used to check values are based on these methods. */
    public abstract class Operations
    {
        public abstract void ToXml(XmlDocument doc, XmlElement parent);
        public abstract bool IsASingleValue();
        /// <summary>
        /// Implementations return null whenever IsASingleValue is false.
        /// </summary>
        public abstract object GetSingleValue(); // null if not a single value
    }
}
