/*
 * Parses a semicolon-separated list of decimal numbers and low-high ranges into stored doubles,
 * and matches a value against them within a small tolerance. Text entered by a user is read in the
 * current culture, with each number multiplied by _convertRatio into the stored unit. Text from
 * XML, or marked culture-invariant, is read in the invariant culture and stored as is. After
 * parsing, initialize rebuilds a display text, divided back by the ratio in the current culture,
 * and a save text of the stored numbers in the invariant culture. ToXml, ToSingleString and the
 * static ConvertBetweenCultures methods all work from these texts or the stored numbers.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Xml;

using Autodesk.Revit.DB;

using BIMStandardsManager.Helpers;
using BIMStandardsManager.Resources;

namespace BIMStandardsManager
{
    /* Defaults to feet */
    public class RealRangeList : Operations
    {
        private string _realRangeListOrig;     // text input values, on which the rest of the list was created.
        private string _realRangeListToSave;   // contents translated into feet, based on entry type, and concatenated, separated by semicolons, 
                                               // for storage of unitless semicolon-delimited list in XML
        private bool _initializeFromXml; // constructor flag
        /// <summary>
        /// Each range sits at one index in _validLows and _validHighs, and initialize adds to both
        /// together.
        /// </summary>
        List<double> _validValues;       // standalone valid values
        List<double> _validLows;         // part of two-value ranges
        List<double> _validHighs;        // part of two-value ranges

        /// <summary>
        /// Separator used inside both texts; ToSingleString swaps it for caller-chosen delimiters
        /// on output.
        /// </summary>
        public const char _internalDelimiter = ';';
        /// <summary>
        /// Stored numbers equal entered numbers times this ratio, and the display text divides by
        /// it again. With ratio 2, entry "3" is stored as 6, shown as "3" and saved as "6".
        /// </summary>
        double _convertRatio = 1; // (implicitly) feet; ratio of original value to feet

        /// <summary>
        /// The list and array constructors join the lines with the internal delimiter and parse
        /// them. The cultureInvariant overloads treat the lines as invariant stored values, like
        /// XML text.
        /// </summary>
        public RealRangeList(List<string> valueList)
        {
            InitializeFromLines(valueList.ToArray(), false, 1);
        }

        public RealRangeList(List<string> valueList, bool cultureInvariant)
        {
            InitializeFromLines(valueList.ToArray(), cultureInvariant, 1);
        }

        public RealRangeList(string[] lines)
        {
            InitializeFromLines(lines, false, 1);
        }

        public RealRangeList(string[] lines, bool cultureInvariant)
        {
            InitializeFromLines(lines, cultureInvariant, 1);
        }

        /// <summary>
        /// Parses the text as a current-culture entry with ratio 1. Throws ArgumentNullException on
        /// null, and ArgumentException on any entry that is not a number or an ascending range.
        /// </summary>
        public RealRangeList(string realRangeListString)
        {
            if (realRangeListString == null)
            {
                throw new ArgumentNullException(CommonResources.String_RealRangeList, ExceptionResources.String_RequiredValuesMustNotBeEmpty);
            }

            if (_initializeFromXml)
            {
                _realRangeListOrig = string.Empty;
                _realRangeListToSave = realRangeListString;
            }
            else
            {
                _realRangeListOrig = realRangeListString;
                _realRangeListToSave = string.Empty;
            }
            initialize();
            _initializeFromXml = false;
        }

        /// <summary>
        /// With initFromXml true, the text holds stored values in invariant form, and ratio affects
        /// only the display text. Otherwise the text is a current-culture entry converted by ratio.
        /// </summary>
        public RealRangeList(string realRangeListString, bool initFromXml, double ratio)
        {
            if (realRangeListString == null)
            {
                throw new ArgumentNullException(CommonResources.String_RealRangeList, ExceptionResources.String_RequiredValuesMustNotBeEmpty);
            }

            _initializeFromXml = initFromXml;
            _convertRatio = ratio;
            if (_initializeFromXml)
            {
                _realRangeListOrig = string.Empty;
                _realRangeListToSave = realRangeListString;
            }
            else
            {
                _realRangeListOrig = realRangeListString;
                _realRangeListToSave = string.Empty;
            }
            initialize();
            _initializeFromXml = false;
        }

        /// <summary>
        /// Commas in the stored option text become separators, so decimals there must use a period,
        /// which the invariant parse expects.
        /// </summary>
        public static RealRangeList CreateFromXML(XmlNode rrl)
        {
            XmlNode optNode = rrl.SelectSingleNode("./RealRangeList/Option");
            string realList = optNode.InnerText;
            realList = realList.Replace(',', _internalDelimiter);
            RealRangeList result = new RealRangeList(realList, true, 1);
            return result;
        }

        /// <summary>
        /// Same as the overload above, except the given ratio sets how the stored values are shown
        /// in TextValue.
        /// </summary>
        public static RealRangeList CreateFromXML(XmlNode rrl, double ratio)
        {
            XmlNode optNode = rrl.SelectSingleNode("./RealRangeList/Option");
            string realList = optNode.InnerText;
            realList = realList.Replace(',', _internalDelimiter);
            RealRangeList result = new RealRangeList(realList, true, ratio);
            return result;
        }

        public string TextValue
        {
            get { return _realRangeListOrig; }
            // Setting the display text does not reparse it. The lists change only when initialize
            // next runs, as in ToXml.
            set { _realRangeListOrig = value; }
        }

        /// <summary>
        /// The 0.0001 tolerance is absolute, in stored units: with a stored value of 3, any value
        /// strictly between 2.9999 and 3.0001 matches. Range bounds are widened by the same amount
        /// on both sides.
        /// </summary>
        public bool IsMatch(double val)
        {
            // a small pretend tolerance to make up for conversion loss
            double tolForDoubles = 0.0001;
            foreach (double vs in _validValues)
            {
                if (isEqualWithinTolerance(val, vs, tolForDoubles))
                {
                    return true;
                }
            }
            for (int i = 0; i < _validLows.Count; i++)
            {
                // the approximate values are expanded to allow for float inaccuracies
                if (val >= _validLows[i] - tolForDoubles && val <= _validHighs[i] + tolForDoubles )
                {
                    return true;
                }
            }

            return false;
        }

        public override void ToXml(XmlDocument doc, XmlElement parent)
        {
            XmlElement rrlOption = doc.CreateElement("RealRangeList");
            parent.AppendChild(rrlOption);

            XmlElement option = doc.CreateElement("Option");
            // Reparses the display text, in the current culture and with the ratio, before
            // writing. A value assigned through TextValue is therefore what gets saved, and
            // invalid text throws here.
            initialize();
            option.InnerText = _realRangeListToSave;
            rrlOption.AppendChild(option);
        }

        /// <summary>
        /// True only with no ranges and exactly one standalone value, which GetSingleValue returns
        /// boxed as a double in stored units.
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
        /// Prefers the first standalone value, then the low bound of the first range, and returns 0
        /// when nothing was parsed.
        /// </summary>
        public double Get1stValidValue()
        {
            if (_validValues.Count > 0)
            {
                return _validValues[0];
            }
            if (_validLows.Count > 0)
            {
                return _validLows[0];
            }
            if (_validHighs.Count > 0)
            {
                return _validHighs[0];
            }
            return 0;
        }

        /// <summary>
        /// The invariant culture, checked by reference, gives the save text in stored units. The
        /// thread's current culture gives the display text. Any other culture formats the stored
        /// values divided by the ratio. In each case the internal semicolons are replaced by
        /// delimiters.
        /// </summary>
        public string ToSingleString(string delimiters, CultureInfo ci)
        {
            if (ci == CultureInfo.InvariantCulture)
            {
                return _realRangeListToSave.Replace(_internalDelimiter.ToString(), delimiters);
            }
            else if (CultureInfo.CurrentCulture.Equals(ci))
            {
                return _realRangeListOrig.Replace(_internalDelimiter.ToString(), delimiters);
            }
            else
            {
                return formatEntryText(ci).Replace(_internalDelimiter.ToString(), delimiters);
            }
        }

        public string[] ToStringArray(string delimiters, CultureInfo ci)
        {
            string calc = ToSingleString(delimiters, ci);
            // Each character of delimiters separates entries on its own.
            return calc.Split(delimiters.ToCharArray());
        }

        public List<string> ToStringList(string delimiters, CultureInfo ci)
        {
            string[] array = ToStringArray(delimiters, ci);
            return new List<string>(array);
        }

        /// <summary>
        /// The three lists are assigned by reference, so both objects share them until one of them
        /// runs initialize, which allocates new lists.
        /// </summary>
        public void CopyTo(RealRangeList other)
        {
            other._convertRatio = _convertRatio;
            other._initializeFromXml = _initializeFromXml;
            other._realRangeListOrig = _realRangeListOrig;
            other._realRangeListToSave = _realRangeListToSave;
            other._validHighs = _validHighs;
            other._validLows = _validLows;
            other._validValues = _validValues;
            other.TextValue = TextValue;
        }

        #region Conversion processes

        /// <summary>
        /// Empty lines are skipped and the rest are joined with semicolons. Lines holding only
        /// spaces pass this check and then fail parsing as invalid entries. If every line is empty,
        /// ArgumentNullException is thrown.
        /// </summary>
        private void InitializeFromLines(string[] lines, bool initFromXml, double ratio)
        {
            _initializeFromXml = initFromXml;
            _convertRatio = ratio;

            // collect lines back to one string
            string listString = string.Empty;
            foreach (string line in lines)
            {
                if (line != string.Empty)
                {
                    listString += line + _internalDelimiter.ToString();
                }
            }
            // should never happen, but in case lines represent one or more blank lines (no semicolons), we've got null string
            if (listString != string.Empty)
            {
                listString = listString.Remove(listString.Length - 1); // last semicolon

                if (_initializeFromXml)
                {
                    _realRangeListOrig = string.Empty;
                    _realRangeListToSave = listString;
                }
                else
                {
                    _realRangeListOrig = listString;
                    _realRangeListToSave = string.Empty;
                }
                initialize();
                _initializeFromXml = false;
            }
            else
            {
                // pretty much preempted, but no one gets in
                throw new ArgumentNullException(CommonResources.String_RealRangeList, ExceptionResources.String_RequiredValuesMustNotBeEmpty);
            }
        }

        /// <summary>
        /// Builds display text for any culture from the stored numbers, standalone values first and
        /// then ranges, each divided by the ratio.
        /// </summary>
        private string formatEntryText(CultureInfo ci)
        {
            List<string> parts = new List<string>();
            foreach (double vs in _validValues)
            {
                parts.Add((vs / _convertRatio).ToString(ci));
            }
            for (int i = 0; i < _validLows.Count; i++)
            {
                parts.Add((_validLows[i] / _convertRatio).ToString(ci) + "-" + (_validHighs[i] / _convertRatio).ToString(ci));
            }
            return string.Join(_internalDelimiter.ToString(), parts.ToArray());
        }

        private bool isEqualWithinTolerance(double a, double b, double tol)
        {
            if (Math.Abs(a - b) < tol)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Clears and refills all three lists from whichever text the flag selects, then rewrites
        /// both texts from the results.
        /// </summary>
        private void initialize()
        {
            _validValues = new List<double>();
            _validLows = new List<double>();
            _validHighs = new List<double>();
            double ratio = _convertRatio;

            char[] delim = { _internalDelimiter };
            string[] strVals;
            if (_initializeFromXml)
            {
                // Values from XML are already in stored units, so no ratio is applied to them.
                ratio = 1;
                strVals = _realRangeListToSave.Split(delim);
            }
            else
            {
                ratio = _convertRatio;
                strVals = _realRangeListOrig.Split(delim);
            }
            foreach (string aValue in strVals)
            {
                // A leading sign is accepted, so "-2.5" parses as a standalone value.
                // NumberStyles.Number also accepts group separators, so in en-US "1,500" reads as
                // 1500.
                string fromToTrim = aValue.Trim();
                bool gotOne = false;

                double foundNum;
                NumberStyles ns = NumberStyles.Number;
                if (_initializeFromXml && double.TryParse(fromToTrim, ns, CultureInfo.InvariantCulture, out foundNum))
                {
                    _validValues.Add(foundNum * ratio);
                    gotOne = true;
                }
                else if (!_initializeFromXml && double.TryParse(fromToTrim, ns, CultureInfo.CurrentCulture, out foundNum))
                {
                    _validValues.Add(foundNum * ratio);
                    gotOne = true;
                }
                else
                {
                    // A dash at position 0 is a sign, so only a later dash splits a range; "1.5-3"
                    // gives low 1.5 and high 3, each multiplied by the ratio.
                    int firstDash = fromToTrim.IndexOf('-');
                    if (firstDash > 0)
                    {
                        string fromVal = fromToTrim.Substring(0, firstDash);
                        string toVal = fromToTrim.Substring(firstDash + 1);
                        fromVal = fromVal.Trim();
                        toVal = toVal.Trim();
                        try
                        {
                            double fromDouble, toDouble;
                            if (_initializeFromXml)
                            {
                                fromDouble = double.Parse(fromVal, ns, CultureInfo.InvariantCulture);
                                toDouble = double.Parse(toVal, ns, CultureInfo.InvariantCulture);
                            }
                            else
                            {
                                fromDouble = double.Parse(fromVal, ns, CultureInfo.CurrentCulture);
                                toDouble = double.Parse(toVal, ns, CultureInfo.CurrentCulture);
                            }
                            // Equal or descending bounds throw, and the catch turns that, or any
                            // parse failure, into gotOne false. The invalid-number-or-range
                            // exception below is then what escapes.
                            if (toDouble <= fromDouble)
                            {
                                throw new ArgumentException(ExceptionResources.String_MustHaveLowerNumber);
                            }
                            _validLows.Add(fromDouble * ratio);
                            _validHighs.Add(toDouble * ratio);
                            gotOne = true;
                        }
                        catch
                        {
                            gotOne = false;
                        }
                    }
                }

                if (!gotOne)
                {
                    throw new ArgumentException(
                       string.Format("{0}: {1}", ExceptionResources.String_InvalidNumberOrRange, _realRangeListOrig));
                }
            }
            // Display text holds the stored values divided by the ratio and formatted in the
            // current culture, standalone values first, then ranges. Entry "5-8;2" with ratio 1
            // becomes "2;5-8".
            _realRangeListOrig = string.Empty;
            foreach (var vs in _validValues)
            {
                if (_realRangeListOrig == string.Empty)
                {
                    _realRangeListOrig += (vs / _convertRatio).ToString(CultureInfo.CurrentCulture);
                }
                else
                {
                    _realRangeListOrig += _internalDelimiter.ToString() + (vs / _convertRatio).ToString(CultureInfo.CurrentCulture);
                }
            }
            for (int i = 0; i < _validLows.Count; i++)
            {
                if (_realRangeListOrig == string.Empty)
                {
                    _realRangeListOrig += (_validLows[i] / _convertRatio).ToString(CultureInfo.CurrentCulture) + "-" +
                                       (_validHighs[i] / _convertRatio).ToString(CultureInfo.CurrentCulture);
                }
                else
                {
                    _realRangeListOrig += _internalDelimiter.ToString() + (_validLows[i] / _convertRatio).ToString(CultureInfo.CurrentCulture)
                    + "-" + (_validHighs[i] / _convertRatio).ToString(CultureInfo.CurrentCulture);
                }
            }
            // Save text holds the stored values without the ratio, formatted invariantly. ToXml
            // writes this text and CreateFromXML reads it back.
            _realRangeListToSave = string.Empty;
            foreach (var vs in _validValues)
            {
                if (_realRangeListToSave == string.Empty)
                {
                    _realRangeListToSave += vs.ToString(CultureInfo.InvariantCulture);
                }
                else
                {
                    _realRangeListToSave += _internalDelimiter.ToString() + vs.ToString(CultureInfo.InvariantCulture);
                }
            }
            for (int i = 0; i < _validLows.Count; i++)
            {
                if (_realRangeListToSave == string.Empty)
                {
                    _realRangeListToSave += _validLows[i].ToString(CultureInfo.InvariantCulture) +
                                            "-" + _validHighs[i].ToString(CultureInfo.InvariantCulture);
                }
                else
                {
                    _realRangeListToSave += _internalDelimiter.ToString() + _validLows[i].ToString(CultureInfo.InvariantCulture)
                    + "-" + _validHighs[i].ToString(CultureInfo.InvariantCulture);
                }
            }
        }

        #endregion

        #region Conversion methods
        /// <summary>
        /// The thread culture is switched to fromCulture only while the list is parsed, and the
        /// finally block restores it even if parsing throws. The display text built during parsing
        /// used fromCulture, so it is rebuilt in the restored culture for the current-culture
        /// branch of ToSingleString.
        /// </summary>
        public static string ConvertBetweenCultures(string rangeString, string delimiters, CultureInfo fromCulture, CultureInfo toCulture)
        {
            CultureInfo savedCulture = Thread.CurrentThread.CurrentCulture;
            RealRangeList rrl;
            try
            {
                Thread.CurrentThread.CurrentCulture = fromCulture;
                // Empty pieces between delimiters are dropped. An invariant fromCulture selects
                // the stored-value parse, with no ratio applied.
                rrl
                = new RealRangeList(rangeString.Split(new string[] { delimiters }, StringSplitOptions.RemoveEmptyEntries),
                                            fromCulture == CultureInfo.InvariantCulture);   
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = savedCulture;
            }
            rrl._realRangeListOrig = rrl.formatEntryText(savedCulture);
            return rrl.ToSingleString(delimiters, toCulture);
        }

        /// <summary>
        /// Unlike the string overload, this leaves the thread culture unchanged, so a non-invariant
        /// fromCulture is read as the thread's current culture.
        /// </summary>
        public static string[] ConvertBetweenCultures(string[] lines, CultureInfo fromCulture, CultureInfo toCulture)
        {
            RealRangeList rrl
                = new RealRangeList(lines, fromCulture == CultureInfo.InvariantCulture);
            return rrl.ToStringArray(_internalDelimiter.ToString(), toCulture);
        }

        /// <summary>
        /// Same as the array overload, but returns a list.
        /// </summary>
        public static List<string> ConvertBetweenCultures(List<string> strList, CultureInfo fromCulture, CultureInfo toCulture)
        {
            RealRangeList rrl
                = new RealRangeList(strList, fromCulture == CultureInfo.InvariantCulture);
            return rrl.ToStringList(_internalDelimiter.ToString(), toCulture);
        }

        #endregion
    }
}
