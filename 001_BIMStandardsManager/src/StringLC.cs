/*
 * Checks a single string against a fixed list of allowed values, either as an exact member or as
 * starting with one of them. When matching ignores case, the values are upper-cased once in
 * initialize, and each tested string is upper-cased per call. The same case-folded list is what
 * ToXml writes under STRINGLC and what CreateFromXML reads back through the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using BIMStandardsManager.Resources;

namespace BIMStandardsManager
{
    public class StringLC : Operations
    {
        public StringLC(List<string> requiredValues, bool caseSensitive)
        {
            if (requiredValues == null)
            {
                // A null or empty list is rejected, so IsMatch and StartsWith always have at least
                // one value to test.
                throw new ArgumentNullException(CommonResources.String_RequiredValues, ExceptionResources.String_RequiredValuesMustNotBeEmpty);
            }
            if (requiredValues.Count == 0)
            {
                throw new ArgumentException(ExceptionResources.String_RequiredValuesMustNotBeEmpty);
            }
            // The list is stored as passed, so initialize upper-cases the caller's list in place.
            _requiredValues = requiredValues;
            _caseSensitive = caseSensitive;

            initialize();
        }

        public static StringLC CreateFromXML(XmlNode relc)
        {
            XmlNode caseSens = relc.SelectSingleNode("./STRINGLC/CaseSensitive");
            XmlNodeList options = relc.SelectNodes("./STRINGLC/Options/Option");
            List<string> requiredValues = new List<string>();

            foreach (XmlNode node in options)
            {
                requiredValues.Add(node.InnerText);
            }

            // Only the text "1" turns case sensitivity on. With no Option nodes, the constructor
            // throws ArgumentException.
            StringLC retVal = new StringLC(requiredValues, caseSens.InnerText == "1");

            return retVal;
        }

        private List<string> _requiredValues = null;
        private bool _caseSensitive;

        public string[] RequiredValues
        {
            get
            {
                if (_requiredValues == null)
                {
                    return null;
                }

                return _requiredValues.ToArray();
            }
        }
        public bool IsMatch(string value)
        {
            string testVal = value;
            if (_caseSensitive == false)
            {
                // With case-insensitive matching, "Wall" becomes "WALL" and matches a stored
                // "WALL", which is the upper-cased form of a configured "wall".
                testVal = value.ToUpper();
            }

            return _requiredValues.Contains(testVal);
        }
        public bool StartsWith(string value)
        {
            string testVal = value;
            if (_caseSensitive == false)
            {
                testVal = value.ToUpper();
            }

            foreach (string val in _requiredValues)
            {
                // Succeeds on the first stored value that is a prefix. For example, "WALL-EXT"
                // starts with "WALL".
                if (testVal.StartsWith(val))
                {
                    return true;
                }
            }
            return false;
        }

        public override void ToXml(XmlDocument doc, XmlElement parent)
        {
            XmlElement me = doc.CreateElement("STRINGLC");
            parent.AppendChild(me);
            XmlElement caseSensitive = doc.CreateElement("CaseSensitive");
            // Values are written in their stored form, which is upper-cased when matching ignores
            // case.
            caseSensitive.InnerText = _caseSensitive ? "1" : "0";
            me.AppendChild(caseSensitive);
            XmlElement options = doc.CreateElement("Options");
            me.AppendChild(options);
            foreach (string val in _requiredValues)
            {
                XmlElement option = doc.CreateElement("Option");
                option.InnerText = val;
                options.AppendChild(option);
            }
        }
        
        // Manage the issue of being a single value or not.
        public override bool IsASingleValue()
        {
            if (_requiredValues != null && _requiredValues.Count == 1)
            {
                return true;
            }
            return false;
        }
        public override object GetSingleValue()
        {
            if (IsASingleValue() == false)
            {
                return null;
            }
            // When matching ignores case, the single value comes back upper-cased.
            return _requiredValues[0];
        }

        private void initialize()
        {
            // pre-shrink for performance
            if (_caseSensitive == false)
            {
                for (int idx = 0; idx < _requiredValues.Count; idx++)
                {
                    _requiredValues[idx] = _requiredValues[idx].ToUpper();
                }
            }

        }

    }
}
