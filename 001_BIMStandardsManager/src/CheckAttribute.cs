using System;

namespace BIMStandardsManager
{
    /// <summary>
    /// The CheckAttribute needs to be attached to every check, which ensures the check has a
    /// default name/category for XML serialization/deserialization.  This provides the linkage
    /// between XML and the BIMStandardsManager.dll.  Without this, the XML would need to be
    /// manually provided, which places the XML file tightly integrated with the BIMStandardsManager.dll
    /// assembly.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public class CheckAttribute : Attribute
    {
        /// <summary>
        /// Creates a CheckAttribute object.
        /// </summary>
        /// <param name="ttip">The programmatic name of the check.</param>
        /// <param name="checkGroup">The programmatic category of the check.</param>
        public CheckAttribute(string ttip, string checkGroup)
        {
            _defaultName = ttip;
            _defaultCategory = checkGroup;
        }

        /// <summary>
        /// The programmatic name that has to match the configuration file for one of the checks.
        /// </summary>
        private string _defaultName;
        /// <summary>
        /// The programmatic name that has to match the configuration file for one of the checks.
        /// </summary>
        public string DefaultName
        {
            get { return _defaultName; }
        }

        /// <summary>
        /// The programmatic category that is found in our source code.
        /// </summary>
        private string _defaultCategory;
        /// <summary>
        /// The programmatic category that is found in our source code.
        /// </summary>
        public string DefaultCategory
        {
            get { return _defaultCategory; }
        }
    }
}
