/*
 * Parses a semicolon-separated list of whole numbers and low-high ranges into standalone values
 * and paired range bounds, then answers whether a given long falls on a value or inside a range.
 * Text typed by a user is read in the current culture, and text from XML is read in the invariant
 * culture; a static flag set by CreateFromXML and cleared by the constructor chooses between them.
 * After parsing, initialize rebuilds a current-culture display text and an invariant save text
 * from the parsed numbers. Both texts list standalone values first and ranges after. ToXml writes
 * only the invariant text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

using BIMStandardsManager.Resources;
using BIMStandardsManager.Helpers;

// This class is for comparing integers inside RequiredValuesLists.

namespace BIMStandardsManager
{
    public class IntegerRangeList : Operations
    {
        private string _intRangeListOrig;       // text input values, on which the rest of the list was created.
        private string _intRangeListToSave;     // text of resulting list separated by semicolons and converted to invariant.
        /// <summary>
        /// Because the flag is static, CreateFromXML must set it just before calling the
        /// constructor, which reads it during initialize and clears it afterwards.
        /// </summary>
        private static bool _initializeFromXml; // field only because the XML loading process is deep and complex

        /// <summary>
        /// Each range sits at the same index in _validLows and _validHighs, and initialize adds to
        /// both lists together.
        /// </summary>
        List<long> _validValues;  // standalone valid values
        List<long> _validLows;    // part of two-value ranges
        List<long> _validHighs;   // part of two-value ranges

        /// <summary>
        /// Throws ArgumentNullException on null. Any entry that is neither a number nor an
        /// ascending range makes initialize throw ArgumentException. On success the input text is
        /// replaced by the rebuilt display text, so "10-20; 5" reads back as "5;10-20".
        /// </summary>
        public IntegerRangeList(string intRangeListString)
        {
            if (intRangeListString == null)
            {
                throw new ArgumentNullException(CommonResources.String_IntRangeList, ExceptionResources.String_RequiredValuesMustNotBeEmpty);
            }

            if (_initializeFromXml)
            {
                _intRangeListOrig = string.Empty;
                _intRangeListToSave = intRangeListString;
            }
            else
            {
                _intRangeListOrig = intRangeListString;
                _intRangeListToSave = string.Empty;
            }
            initialize();
            _initializeFromXml = false;
        }

        /// <summary>
        /// Reads the text of the first IntegerRangeList/Option node under rrl and turns every comma
        /// into a semicolon, so a comma in stored text always separates entries.
        /// </summary>
        public static IntegerRangeList CreateFromXML(XmlNode rrl)
        {
            XmlNode optNode = rrl.SelectSingleNode("./IntegerRangeList/Option");
            _initializeFromXml = true;
            string intList = optNode.InnerText;
            intList = intList.Replace(',', ';');
            IntegerRangeList result = new IntegerRangeList(intList);
            return result;
        }

        public string TextValue
        {
            get { return _intRangeListOrig; }
        }

        /// <summary>
        /// Standalone values are checked first, then ranges, with both bounds inclusive: for range
        /// 10-20, both 10 and 20 match and 21 does not.
        /// </summary>
        public bool IsMatch(long val)
        {
            foreach (var vs in _validValues)
            {
                if (val == vs)
                {
                    return true;
                }
            }
            for (int i = 0; i < _validLows.Count; i++)
            {
                if (val >= _validLows[i] && val <= _validHighs[i])
                {
                    return true;
                }
            }

            return false;
        }

        public override void ToXml(XmlDocument doc, XmlElement parent)
        {
            XmlElement irlOption = doc.CreateElement("IntegerRangeList");
            parent.AppendChild(irlOption);

            XmlElement option = doc.CreateElement("Option");
            option.InnerText = _intRangeListToSave;
            irlOption.AppendChild(option);
        }

        /// <summary>
        /// True only when there are no ranges and exactly one standalone value, which
        /// GetSingleValue then returns as a boxed long.
        /// </summary>
        public override bool IsASingleValue()
        {
            if (_validLows == null || _validLows.Count == 0)
            {
                if (_validValues != null && _validValues.Count == 1)
                {
                    return true;
                }
            }
            return false; // if null or empty or too many
        }

        public override object GetSingleValue()
        {
            if (!IsASingleValue())
            {
                return null;
            }
            return _validValues[0];
        }

        /// <summary>
        /// All three lists are recreated, so every call starts from scratch.
        /// </summary>
        private void initialize()
        {
            _validValues = new List<long>();
            _validLows = new List<long>();
            _validHighs = new List<long>();
            const char delim = ';';
            string[] strValues;
            if (_initializeFromXml)
            {
                strValues = _intRangeListToSave.Split(delim);
            }
            else
            {
                strValues = _intRangeListOrig.Split(delim);
            }
            foreach (string aValue in strValues)
            {
                // NumberStyles.Number accepts a leading sign, so "-5" parses as a single value
                // before the range branch is tried.
                string fromToTrim = aValue.Trim();
                bool gotOne = false;

                long foundNum;
                NumberStyles ns = NumberStyles.Number;
                if (_initializeFromXml && long.TryParse(fromToTrim, ns, CultureInfo.InvariantCulture, out foundNum))
                {
                    _validValues.Add(foundNum);
                    gotOne = true;
                }
                else if (!_initializeFromXml && long.TryParse(fromToTrim, ns, CultureInfo.CurrentCulture, out foundNum))
                {
                    _validValues.Add(foundNum);
                    gotOne = true;
                }
                else
                {
                    // A dash at position 0 is a sign, so only a later dash splits a range; "3-7"
                    // gives low 3 and high 7.
                    int firstDash = fromToTrim.IndexOf('-');
                    if (firstDash > 0)
                    {
                        string fromVal = fromToTrim.Substring(0, firstDash);
                        string toVal = fromToTrim.Substring(firstDash + 1);
                        fromVal = fromVal.Trim();
                        toVal = toVal.Trim();
                        try
                        {
                            long fromLong, toLong;
                            if (_initializeFromXml)
                            {
                                fromLong = long.Parse(fromVal, ns, CultureInfo.InvariantCulture);
                                toLong = long.Parse(toVal, ns, CultureInfo.InvariantCulture);
                            }
                            else
                            {
                                fromLong = long.Parse(fromVal, ns, CultureInfo.CurrentCulture);
                                toLong = long.Parse(toVal, ns, CultureInfo.CurrentCulture);
                            }
                            // Equal or descending bounds throw here. The empty catch swallows
                            // that, and any parse error, leaving gotOne false, so the caller
                            // receives the invalid-number-or-range exception.
                            if (toLong <= fromLong)
                            {
                                throw new ArgumentException(ExceptionResources.String_MustHaveLowerNumber);
                            }
                            _validLows.Add(fromLong);
                            _validHighs.Add(toLong);
                            gotOne = true;
                        }
                        catch { }
                    }
                }

                if (!gotOne)
                {
                    throw new ArgumentException(ExceptionResources.String_InvalidNumberOrRange);
                }
            }
            // Rebuilds the display text from the parsed numbers in the current culture: standalone
            // values first, each converted to double before formatting, then ranges as low-high.
            _intRangeListOrig = string.Empty;
            foreach (var vs in _validValues)
            {
                double asDouble = vs;
                if (_intRangeListOrig == string.Empty)
                {
                    _intRangeListOrig += asDouble.ToString(CultureInfo.CurrentCulture);
                }
                else
                {
                    _intRangeListOrig += ";" + asDouble.ToString(CultureInfo.CurrentCulture);
                }
            }
            for (int i = 0; i < _validLows.Count; i++)
            {
                if (_intRangeListOrig == string.Empty)
                {
                    _intRangeListOrig += _validLows[i].ToString(CultureInfo.CurrentCulture) + "-" + _validHighs[i].ToString(CultureInfo.CurrentCulture);
                }
                else
                {
                    _intRangeListOrig += ";" + _validLows[i].ToString(CultureInfo.CurrentCulture) + "-" + _validHighs[i].ToString(CultureInfo.CurrentCulture);
                }
            }
            // Same rebuild with invariant formatting. This is the text ToXml stores and the form
            // CreateFromXML parses back.
            _intRangeListToSave = string.Empty;
            foreach (var vs in _validValues)
            {
                double asDouble = vs;
                if (_intRangeListToSave == string.Empty)
                {
                    _intRangeListToSave += asDouble.ToString(CultureInfo.InvariantCulture);
                }
                else
                {
                    _intRangeListToSave += ";" + asDouble.ToString(CultureInfo.InvariantCulture);
                }
            }
            for (int i = 0; i < _validLows.Count; i++)
            {
                if (_intRangeListToSave == string.Empty)
                {
                    _intRangeListToSave += _validLows[i].ToString(CultureInfo.InvariantCulture) + "-" + _validHighs[i].ToString(CultureInfo.InvariantCulture);
                }
                else
                {
                    _intRangeListToSave += ";" + _validLows[i].ToString(CultureInfo.InvariantCulture) + "-" + _validHighs[i].ToString(CultureInfo.InvariantCulture);
                }
            }
        }
    }
}
