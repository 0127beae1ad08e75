/*
 * Matches strings against a list of required values, each treated as a regular expression that
 * must match the whole string, with case sensitivity fixed at construction. IsMatch tries the
 * patterns in list order and records the index of the first hit, or -1, in MatchNumber, which
 * reflects only the latest call. ToXml and CreateFromXML round-trip the values and case flag
 * through RELC/CaseSensitive and RELC/Options/Option elements. A value counts as a single literal
 * only when it contains none of the characters testForSpecial looks for.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Xml;

using BIMStandardsManager.Resources;

namespace BIMStandardsManager
{
    /* A class for comparing strings in RequiredValuesLists with regular expression logic.
       RELC stands for 'regular expression logic container.' */
    public class StringRELC : Operations
    {
        List<string> _requiredValues;
        List<Regex> _regexes;
        bool _caseSensitive;
        int _matchNumber = -1;
        /// <summary>
        /// Character class of the regex metacharacters that mark a value as a pattern rather than
        /// literal text.
        /// </summary>
        static Regex testForSpecial = new Regex("[.^$*|{}\\[\\]()+?]");

        /// <summary>
        /// Throws on a null or empty list. The list object itself is kept, and its patterns are
        /// compiled once, here.
        /// </summary>
        public StringRELC(List<string> requiredValues, bool caseSensitive)
        {
            if (requiredValues == null)
            {
                throw new ArgumentNullException(CommonResources.String_RequiredValues, ExceptionResources.String_RequiredValuesMustNotBeEmpty);
            }
            if (requiredValues.Count == 0)
            {
                throw new ArgumentException(ExceptionResources.String_RequiredValuesMustNotBeEmpty);
            }
            _requiredValues = requiredValues;
            _caseSensitive = caseSensitive;
            initialize();
        }

        public static StringRELC CreateFromXML(XmlNode relc)
        {
            /* I'm not checking for exceptions because the discipline is so tight */
            XmlNode csVal = relc.SelectSingleNode("./RELC/CaseSensitive");
            XmlNodeList optNodes = relc.SelectNodes("./RELC/Options/Option");
            List<string> rqValues = new List<string>();
            foreach (XmlNode anOption in optNodes)
            {
                rqValues.Add(anOption.InnerText);
            }
            // Only the text "1" means case-sensitive; any other text means case-insensitive. With
            // no Option nodes, the empty list makes the constructor throw.
            StringRELC result = new StringRELC(rqValues, csVal.InnerText == "1" ? true : false);
            return result;
        }

        public string[] RequiredValues
        {
            get {
                if (_requiredValues == null)
                {
                    return null;
                }
                // Returns a new array on each call.
                return _requiredValues.ToArray(); 
            }
        }

        public int MatchNumber
        {
            get { return _matchNumber; }
        }

        /// <summary>
        /// With values "Wall" and "Basic.*", the text "Basic Wall" fails the first, because
        /// patterns are anchored, and matches the second, setting MatchNumber to 1.
        /// </summary>
        public bool IsMatch(string value)
        {
            int cnt = 0;
            foreach (var aRegex in _regexes)
            {
                if (aRegex.IsMatch(value))
                {
                    _matchNumber = cnt;
                    return true;
                }
                cnt++;
            }
            _matchNumber = -1;
            return false;
        }

        public override void ToXml(XmlDocument doc, XmlElement parent)
        {
            XmlElement Relc = doc.CreateElement("RELC");
            parent.AppendChild(Relc);

            XmlElement csOption = doc.CreateElement("CaseSensitive");
            csOption.InnerText = _caseSensitive ? "1" : "0";
            Relc.AppendChild(csOption);
            XmlElement options = doc.CreateElement("Options");
            Relc.AppendChild(options);

            foreach (string requiredVal in _requiredValues)
            {
                XmlElement option = doc.CreateElement("Option");
                option.InnerText = requiredVal;
                options.AppendChild(option);
            }
        }

        /// <summary>
        /// "Wall" qualifies and "Wall.*" does not, so GetSingleValue never hands out a pattern
        /// value as a plain value.
        /// </summary>
        public override bool IsASingleValue()
        {
            if (_requiredValues != null && _requiredValues.Count == 1 && !isValueARegex(_requiredValues[0]))
            {
                return true;
            }
            return false; // if null or empty or too many
        }

        public override object GetSingleValue()
        {
            if (!IsASingleValue())
            {
                return null;
            }
            return _requiredValues[0];
        }

        private void initialize()
        {
            _regexes = new List<Regex>();

            foreach (string val in _requiredValues)
            {
                string aRegex;
                // The value is inserted without escaping, so invalid pattern text throws here. It is
                // grouped, so a value with "|" must match the whole text too.
                aRegex = "^(?:" + val;
                aRegex += ")$";
                _regexes.Add(new Regex(aRegex, _caseSensitive ? RegexOptions.None : RegexOptions.IgnoreCase));
            }
        }

        private bool isValueARegex(string value)
        {
            return testForSpecial.IsMatch(value);
        }
    }
}
