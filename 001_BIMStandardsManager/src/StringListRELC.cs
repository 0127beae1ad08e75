/*
 * Tests a collection of strings against configured patterns under one of four match styles and
 * records the strings or patterns that failed in BadValues. Every configured value becomes a fully
 * anchored regex, which ignores case unless case sensitivity is set, so plain text matches whole
 * strings only. IsMatch replaces BadValues on each call, so read BadValues only after IsMatch has
 * run. ToXml and CreateFromXML round-trip the values, the case flag and the style name under a
 * RELC element.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Text.RegularExpressions;
using BIMStandardsManager.Resources;

namespace BIMStandardsManager
{
    public class StringListRELC : Operations
    {
        public enum MatchStyleEnum
        { 
            Required,
            Excluded,
            Identical,
            OnlyFrom
        }

        public StringListRELC(List<string> requiredValues, bool caseSensitive, MatchStyleEnum style)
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
            _matchStyle = style;

            // Compiles one regex per required value, in the same order. The test methods rely on
            // that order to map a regex back to its configured text through IndexOf.
            initialize();
        }

        public static StringListRELC CreateFromXML(XmlNode relc)
        {
            XmlNode caseSens = relc.SelectSingleNode("./RELC/CaseSensitive");
            XmlNodeList options = relc.SelectNodes("./RELC/Options/Option");
            List<string> requiredValues = new List<string>();

            foreach (XmlNode node in options)
            {
                requiredValues.Add(node.InnerText);
            }

            XmlNode matchStyle = relc.SelectSingleNode("./RELC/MatchStyle");
            // The style is read by enum name. Text that is not a member name makes Enum.Parse
            // throw.
            MatchStyleEnum style = (MatchStyleEnum)Enum.Parse(typeof(MatchStyleEnum), matchStyle.InnerText);

            StringListRELC retVal = new StringListRELC(requiredValues, caseSens.InnerText == "1", style);

            return retVal;
        }

        private List<string> _requiredValues = null;
        private List<Regex> _regexes = null;
        private bool _caseSensitive;
        private MatchStyleEnum _matchStyle = MatchStyleEnum.Required;
        // Strings with these characters are assumed to be regular expressions.
        private static Regex testForSpecial = new Regex(@"[.^$*|{}\[\]()+?]");
        /// <summary>
        /// This stays null until the first IsMatch call.
        /// </summary>
        private List<string> _badValues = null;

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
        public List<string> BadValues
        {
            get
            {
                return _badValues;
            }
        }
        public MatchStyleEnum MatchStyle
        {
            get
            {
                return _matchStyle;
            }
        }
        public bool IsMatch(IEnumerable<string> value)
        {
            // A fresh list is created before the null check, so a null input returns false with an
            // empty BadValues.
            _badValues = new List<string>();

            if (value == null)
            {
                return false;  // exceptions are a better choice for early error detection, however
            }

            IEnumerator<string> ie = value.GetEnumerator();

            switch (_matchStyle)
            {
                case MatchStyleEnum.Required:
                    return testRequired(ie);
                case MatchStyleEnum.Identical:
                    return testMatchExactly(ie);
                case MatchStyleEnum.Excluded:
                    return testExcluded(ie);
                case MatchStyleEnum.OnlyFrom:
                    return testIsFrom(ie);
            }

            throw new Exception(ExceptionResources.String_UnexpectedMatchStyle + ": " + _matchStyle.ToString());
        }
        public override void ToXml(XmlDocument doc, XmlElement parent)
        {
            XmlElement me = doc.CreateElement("RELC");
            parent.AppendChild(me);
            XmlElement caseSensitive = doc.CreateElement("CaseSensitive");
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
            XmlElement matchStyle = doc.CreateElement("MatchStyle");
            me.AppendChild(matchStyle);
            matchStyle.InnerText = _matchStyle.ToString();
        }

        // Manage the issue of being a single value or not.
        public override bool IsASingleValue()
        {
            // A lone value counts as single only if it holds no regex characters. "Level 1"
            // qualifies; "Level.*" does not.
            if (_requiredValues != null && _requiredValues.Count == 1 && isValueARegex(_requiredValues[0]) == false)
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
            return _requiredValues[0];
        }

        private void initialize()
        {
            _regexes = new List<Regex>();
            foreach (string req in _requiredValues)
            {
                // we always want to do a full string match, but some around with matching specific strings 
                // (e.g. Line will match Line, Lines) so we add anchors around every string regardless.
                string matchString = "^(?:" + req + ")$";
                _regexes.Add(new Regex(matchString, _caseSensitive ? RegexOptions.None : RegexOptions.IgnoreCase));
            }
        }
        private bool isValueARegex(string value)
        {
            return testForSpecial.IsMatch(value);
        }

        /// <summary>
        /// OnlyFrom: every input string must match at least one pattern. With patterns "Wall" and
        /// "Door", the input "Wall, Roof" fails and reports "Roof".
        /// </summary>
        private bool testIsFrom(IEnumerator<string> ie)
        {
            while (ie.MoveNext())
            {
                string s = ie.Current;
                bool found = false;
                foreach (Regex r in _regexes)
                {
                    if (r.IsMatch(s))
                    {
                        found = true;
                        break;
                    }
                }
                if (found == false)
                {
                    _badValues.Add(ie.Current);
                }
            }
            if (_badValues.Count > 0)
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// Identical: each input consumes the first remaining pattern it matches, and each pattern
        /// can be used once. With "Wall" and "Door", the input "wall, door, door" reports the
        /// second "door" as extra. The input "wall" alone reports "Door" as unmatched.
        /// </summary>
        private bool testMatchExactly(IEnumerator<string> ie)
        {
            // The copy holds the same Regex objects, so IndexOf on _regexes still finds a
            // pattern's position by reference.
            List<Regex> tempList = new List<Regex>(_regexes.ToArray());  // make a copy we can modify

            Regex rgx = null;
            while (ie.MoveNext())
            {
                bool found = false;

                if (tempList.Count == 0)
                {
                    // we received more strings than we expected.
                    _badValues.Add(ie.Current);
                    continue;
                }

                foreach (Regex r in tempList)
                {
                    if (r.IsMatch(ie.Current))
                    {
                        found = true;
                        rgx = r;
                        break;
                    }
                }
                if (found == false)
                {
                    _badValues.Add(ie.Current);
                }
                else
                {
                    tempList.Remove(rgx);
                }
            }

            if (tempList.Count > 0)
            {
                foreach (Regex rg in tempList)
                {
                    // Unused patterns are reported by their configured text, with any "^" and "$"
                    // characters removed.
                    _badValues.Add(_requiredValues[_regexes.IndexOf(rg)].Replace("^", "").Replace("$", ""));
                }
                return false;
            }

            if (_badValues.Count > 0)
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// Required: every pattern must match at least one input string. The enumerator is reset
        /// before each pattern so the whole input is scanned again. The configured text of each
        /// pattern that matched nothing is recorded.
        /// </summary>
        private bool testRequired(IEnumerator<string> ie)
        {
            foreach(Regex r in _regexes)
            {
                bool found = false;
                ie.Reset();
                while (ie.MoveNext())
                {
                    if (r.IsMatch(ie.Current))
                    {
                        found = true;
                        break;
                    }
                }
                if (found == false)
                {
                    _badValues.Add(_requiredValues[_regexes.IndexOf(r)].Replace("^", "").Replace("$", ""));
                }
            }
            if (_badValues.Count > 0)
            {
                return false;
            }

            return true;
        }
        /// <summary>
        /// Excluded: any input string that matches any pattern is reported once, and the result is
        /// true only when none match.
        /// </summary>
        private bool testExcluded(IEnumerator<string> ie)
        {
            while (ie.MoveNext())
            {
                foreach (Regex r in _regexes)
                {
                    if (r.IsMatch(ie.Current))
                    {
                        _badValues.Add(ie.Current);
                        break;
                    }
                }
            }

            if (_badValues.Count > 0)
            {
                return false;
            }

            return true;
        }
    }
}
