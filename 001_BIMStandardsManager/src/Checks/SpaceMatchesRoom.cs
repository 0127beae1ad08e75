/*
 * Checks that each MEP space's name and number agree with the room associated with it, and can
 * rewrite the spaces to fit. Run turns every space whose associated room number is set and is not
 * UNOCCUPIED into a record, groups the records by room name plus number, and hands each group to
 * CheckSpacesInSameRoom. That method judges each space with CheckSpaceNameNumber and works out a
 * supposed number for each failure, giving out unused suffixes from SuffixesOnNumber when several
 * spaces share a room. The failures are kept in _failedSpaces and on the result, and the largest
 * suffix shortage is kept in _numberOfSuffixShortage; ParseReport reads both fields, so it must
 * follow Run on the same instance. Correct writes room names and supposed numbers back onto the
 * spaces, and ToXml and FromXml save and restore the options.
 */
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Mechanical;
using BIMStandardsManager.Resources;
using BIMStandardsManager.Results;
using BIMStandardsManager.Windows.CheckDetailControls;

namespace BIMStandardsManager.Checks
{
    [CheckAttribute("Space Matches Room", "MEP")]
    class SpaceMatchesRoom : Check
    {
        /// <summary>
        /// Room number that takes a space out of the check; it is compared case-insensitively, so
        /// "Unoccupied" is dropped as well.
        /// </summary>
        private const string _constStrUnoccupied = "UNOCCUPIED";

        /// <summary>
        /// When true, a space's name must equal its room's name, ignoring case, and Correct copies
        /// the room name onto spaces that fail this test.
        /// </summary>
        private bool _matchName = true;
        public bool MatchName
        {
            get { return _matchName; }
            set { _matchName = value; }
        }

        /// <summary>
        /// When true, a space's number is checked against its room's number, and Correct writes the
        /// supposed number onto spaces that fail this test.
        /// </summary>
        private bool _matchNumber = true;
        public bool MatchNumber
        {
            get { return _matchNumber; }
            set { _matchNumber = value; }
        }

        /// <summary>
        /// When true, a space number may be the room number followed by a suffix that
        /// SuffixesOnNumber accepts; when false, it must equal the room number exactly, ignoring
        /// case.
        /// </summary>
        private bool _allowSuffixes = true;
        public bool AllowSuffixes
        {
            get { return _allowSuffixes; }
            set { _allowSuffixes = value; }
        }

        /// <summary>
        /// Suffix rule for space numbers; its RequiredValues also give, in order, the suffixes
        /// handed to failing spaces that share a room.
        /// </summary>
        private StringLC _strLC;
        public StringLC SuffixesOnNumber
        {
            get { return _strLC; }
            set { _strLC = value; }
        }
        

        /// <summary>
        /// Largest number, over all room groups in the last Run, of failing spaces left without a
        /// free suffix; reset at the start of Run and reported through %SuffixShortage%.
        /// </summary>
        private int _numberOfSuffixShortage = 0;

        // During run check, record all the failed spaces. It is needed to generate correct report.
        // CheckResultData has a Result property to distinguish different mismatch conditions.
        private List<SpaceMatchesRoomResult.CheckResultData> _failedSpaces;

        /// <summary>
        /// Sets up a correctable, project-only check over spaces; the fail template carries
        /// %SpaceTable% and %SuffixShortage%, which ParseReport fills in.
        /// </summary>
        public SpaceMatchesRoom(string name, bool isCondition) : base(name, isCondition)
        {
            _filter = new SpaceElementFilter();
            _detailWindowControl = typeof(SpaceMatchesRoomDetails);

            _resultsType = typeof(SpaceMatchesRoomResult);

            _outputMessageFail = string.Format("<B>%CheckName%: %CheckResult%</B><BR/><BR/><P>{0}</P>%SpaceTable%%SuffixShortage%", CheckResources.String_SpaceMatchesRoom_FailMsg);
            _outputMessagePass = string.Format("<B>%CheckName%: %CheckResult%</B><BR/><BR/><P>{0}</P>", CheckResources.String_SpaceMatchesRoom_PassMsg);

            AllowCorrection = _correctable = true;
            this.SupportsFamilyDocuments = false;
            this.SupportsEmbeddedFamilies = false;
            this.SupportsProjects = true;

            // Default suffixes A to D, kept until FromXml replaces _strLC with a stored rule.
            List<string> tmpList = new List<string>();
            tmpList.Add("A");
            tmpList.Add("B");
            tmpList.Add("C");
            tmpList.Add("D");
            _strLC = new StringLC(tmpList, false);
        }

        /// <summary>
        /// The result stays Passed when no space qualifies, and turns Failed as soon as any room
        /// group yields a failing space; the failures from every group end up in BadElements.
        /// </summary>
        public override void Run(CheckResult result)
        {
            // Reset here because CheckSpacesInSameRoom only ever raises this value, so a shortage
            // from an earlier run would otherwise remain.
            _numberOfSuffixShortage = 0;
            SpaceElementFilter elementFilter = this._filter as SpaceElementFilter;
            List<Element> spaces = elementFilter.GetElements();
            if (spaces == null || spaces.Count == 0)
            {
                result.Status = CheckResult.StatusEnum.Passed;
                return;
            }
            else
            {
                List<SpaceMatchesRoomResult.CheckResultData> spaceRoomData = CollectAndFilterSpaceRoomData(spaces);
                // Groups are keyed by room name joined to room number, so all spaces of one room
                // are judged together and suffixes are shared only within that room.
                Dictionary<string, List<SpaceMatchesRoomResult.CheckResultData>> sortSpaceRoomData = SortSpaceRoomData(spaceRoomData);
                // Empty when every space was dropped for a missing or UNOCCUPIED room number.
                if (sortSpaceRoomData == null || sortSpaceRoomData.Count == 0)
                {
                    result.Status = CheckResult.StatusEnum.Passed;
                    return;
                }
                else
                {
                    // Starts as Passed and turns Failed on the first group with a mismatch.
                    SpaceMatchesRoomResult myResult = (SpaceMatchesRoomResult)result;
                    myResult.Status = CheckResult.StatusEnum.Passed;
                    // A new list on each run; ParseReport reads its count for %NumFailedSpaces%.
                    _failedSpaces = new List<SpaceMatchesRoomResult.CheckResultData>();
                    foreach (KeyValuePair<string, List<SpaceMatchesRoomResult.CheckResultData>> pair in sortSpaceRoomData)
                    {
                        List<SpaceMatchesRoomResult.CheckResultData> temp = CheckSpacesInSameRoom(pair.Value);
                        if (temp.Count != 0)
                        {
                            myResult.Status = CheckResult.StatusEnum.Failed;
                            _failedSpaces.AddRange(temp);
                        }
                    }
                    myResult.BadElements = _failedSpaces;
                }
            }
        }

        /// <summary>
        /// Fills the placeholders only when the result holds failures; with none, the report text
        /// comes back unchanged.
        /// </summary>
        public override void ParseReport(CheckResult res, ref string report)
        {
            SpaceMatchesRoomResult result = res as SpaceMatchesRoomResult;
            if (result != null && result.BadElements != null && result.BadElements.Count != 0)
            {
                if (report.Contains("%NumFailedSpaces%"))
                {
                    // The count comes from the field set by the last Run, not from the result
                    // passed in.
                    report = report.Replace("%NumFailedSpaces%", _failedSpaces.Count.ToString());
                }

                StringBuilder sb = new StringBuilder();
                // One row per failing space: space ID, space name, space number, room name, room
                // number.
                sb.Append(string.Format("<TABLE border=1><TR><TH>{0}</TH><TH>{1}</TH><TH>{2}</TH><TH>{3}</TH><TH>{4}</TH></TR>",
                                        CheckResources.String_SpaceID, CheckResources.String_SpaceName, CheckResources.String_SpaceNumber,
                                        CheckResources.String_RoomName, CheckResources.String_RoomNumber));
                foreach (SpaceMatchesRoomResult.CheckResultData data in result.BadElements)
                {

                    sb.AppendFormat("<TR><TD>{0}</TD><TD>{1}</TD><TD>{2}</TD><TD>{3}</TD><TD>{4}</TD></TR>",
                                           data.SpaceID, data.SpaceName, data.SpaceNumber
                                          ,data.RoomName, data.RoomNumber);
                    
                }
                sb.Append("</TABLE>");
                if (report.Contains("%SpaceTable%"))
                {
                    report = report.Replace("%SpaceTable%", sb.ToString());
                }
                if (report.Contains("%SuffixShortage%"))
                {
                    // Zero when every failing space got a free suffix or no suffixes were handed
                    // out; the placeholder is then removed.
                    if (_numberOfSuffixShortage > 0)
                    {
                        string noteStr = string.Format(CheckResources.String_NoteOfSpaceSuffixShortage, _numberOfSuffixShortage.ToString());
                        report = report.Replace("%SuffixShortage%", string.Format("<BR/><BR/><P>{0}</P>", noteStr));
                    }
                    else
                    {
                        report = report.Replace("%SuffixShortage%", string.Empty);
                    }
                }
                
            }
        }

        /// <summary>
        /// Adds one child per failing space, whose text is the record's own text plus the target
        /// name and number and whose Tag is the space ID. The target name is the room name when
        /// names are matched, else the current space name; the target number is the supposed number
        /// when numbers are matched, else the current one. For example, with MatchName on,
        /// MatchNumber off, room "Office" and space number "101X", the node ends in "Office:101X".
        /// </summary>
        public override void BuildItemTree(CheckResult res, TreeNode node)
        {
            SpaceMatchesRoomResult result = res as SpaceMatchesRoomResult;
            if (result != null && result.BadElements != null && result.BadElements.Count != 0)
            {
                foreach (SpaceMatchesRoomResult.CheckResultData data in result.BadElements)
                {
                    TreeNode childNode = new TreeNode();
                    string temp = CheckResources.String_ColonTargetColon;
                    if (_matchName)
                    {
                        temp = temp + data.RoomName + ":";
                    }
                    else
                    {
                        temp = temp + data.SpaceName + ":";
                    }
                    if (_matchNumber)
                    {
                        temp += data.SupposedSpaceNumber;
                    }
                    else
                    {
                        temp += data.SpaceNumber;
                    }
                    childNode.Text = data.ToString() + temp;
                    childNode.Tag = data.SpaceID;
                    node.Nodes.Add(childNode);
                }
            }

        }

        /// <summary>
        /// Makes all changes in one transaction named after the check; any exception rolls back
        /// everything done so far, so either all listed spaces are updated or none are.
        /// </summary>
        public override void Correct(CheckResult res)
        {
            SpaceMatchesRoomResult result = res as SpaceMatchesRoomResult;
            if (result != null && result.BadElements != null && result.BadElements.Count != 0)
            {
                Document doc = res.Document.GetRevitDoc();
                Transaction transaction = new Transaction(doc, this.Name);
                try
                {
                    transaction.Start();
                    foreach (SpaceMatchesRoomResult.CheckResultData data in result.BadElements)
                    {
                        // Each space is looked up again by its stored ID; one that no longer
                        // resolves to a Space is skipped.
                        ElementId id = new ElementId(data.SpaceID);
                        Space space = doc.GetElement(id) as Space;
                        if (space != null)
                        {
                            if (this._matchName)
                            {
                                // Only spaces flagged with a name mismatch are renamed, so a
                                // failure on the number alone keeps the name.
                                if (data.Result == SpaceMatchesRoomResult.ResultEnum.NameNotMatch || data.Result == SpaceMatchesRoomResult.ResultEnum.NeitherMatch)
                                {
                                    Parameter p = space.get_Parameter(BuiltInParameter.ROOM_NAME);
                                    if (p != null)
                                    {
                                        p.Set(data.RoomName);
                                    }
                                }
                            }
                            if (this._matchNumber)
                            {
                                // Writes the number chosen in CheckSpacesInSameRoom, e.g. "101B";
                                // spaces that failed only on their name are not renumbered, even
                                // though they were given a supposed number.
                                if (data.Result == SpaceMatchesRoomResult.ResultEnum.NumberNotMatch || data.Result == SpaceMatchesRoomResult.ResultEnum.NeitherMatch)
                                {
                                    Parameter p = space.get_Parameter(BuiltInParameter.ROOM_NUMBER);
                                    if (p != null)
                                    {
                                        p.Set(data.SupposedSpaceNumber);
                                    }
                                }
                            }
                        }
                    }
                    transaction.Commit();
                }
                catch
                {
                    transaction.RollBack();
                }
            }

        }

        /// <summary>
        /// Appends this check's three placeholders to the base list; a null list from the base is
        /// passed on as null.
        /// </summary>
        public override List<ReportVariable> GetReportVariables()
        {
            List<ReportVariable> tags = base.GetReportVariables();
            if (tags != null)
            {
                tags.Add(new ReportVariable(ReportVariable.VariableTypeEnum.Value, CheckResources.String_NumberOfFailedSpaces, "%NumFailedSpaces%"));
                tags.Add(new ReportVariable(ReportVariable.VariableTypeEnum.Table, CheckResources.String_SpaceTable, "%SpaceTable%"));
                tags.Add(new ReportVariable(ReportVariable.VariableTypeEnum.Value, CheckResources.String_SuffixShortage, "%SuffixShortage%"));
            }
            return tags;
        }

        /// <summary>
        /// Writes a Details element with one Operator child that carries the three flags and the
        /// suffix rule's class name, then lets the suffix rule write itself into that Operator;
        /// FromXml reads back the same layout.
        /// </summary>
        public override void ToXml(XmlElement parent)
        {
            base.ToXml(parent);
            XmlElement details = parent.OwnerDocument.CreateElement("Details");
            parent.AppendChild(details);
            XmlElement operatorEle = parent.OwnerDocument.CreateElement("Operator");
            details.AppendChild(operatorEle);
            XmlAttribute attrib = parent.OwnerDocument.CreateAttribute("MatchName");
            operatorEle.Attributes.Append(attrib);
            attrib.InnerText = _matchName.ToString();

            attrib = parent.OwnerDocument.CreateAttribute("MatchNumber");
            operatorEle.Attributes.Append(attrib);
            attrib.InnerText = _matchNumber.ToString();

            attrib = parent.OwnerDocument.CreateAttribute("AllowSuffixes");
            operatorEle.Attributes.Append(attrib);
            attrib.InnerText = _allowSuffixes.ToString();

            attrib = parent.OwnerDocument.CreateAttribute("Type");
            operatorEle.Attributes.Append(attrib);
            // FromXml accepts only the value StringLC in this attribute.
            attrib.InnerText = _strLC.GetType().Name;

            _strLC.ToXml(parent.OwnerDocument, operatorEle);
        }

        /// <summary>
        /// Create check from an xml node, this method should be used when creating xml data
        /// This method should also create new instance of UI control for the check which will be executed later. Since xml won't store any UI data.
        /// </summary>
        /// <param name="checkNode"></param>
        public override void FromXml(XmlNode checkNode)
        {
            // Without a Details element, the flags and the suffix rule keep their current values.
            base.FromXml(checkNode);
            XmlNode detailsNode = checkNode.SelectSingleNode("./Details");
            if (detailsNode != null)
            {
                XmlNode operatorNode = detailsNode.SelectSingleNode("Operator");
                // Each of these attributes must be present and parse as a Boolean, or this throws.
                _matchName = System.Convert.ToBoolean(operatorNode.Attributes["MatchName"].InnerText);
                _matchNumber = System.Convert.ToBoolean(operatorNode.Attributes["MatchNumber"].InnerText);
                _allowSuffixes = System.Convert.ToBoolean(operatorNode.Attributes["AllowSuffixes"].InnerText);
                string operatorClassName = operatorNode.Attributes["Type"].InnerText;

                if (operatorClassName == "StringLC")
                {
                    _strLC = StringLC.CreateFromXML(operatorNode);
                }
                else
                {
                    // Any other Type value is rejected with an exception that names it.
                    throw new System.Exception(ExceptionResources.String_OperatorClassNotRecognized + operatorNode.Attributes["Type"].InnerText);      // operator not recognized
                }
            }
        }

        /// <summary>
        /// Builds one record per Space holding its ID, its name and number, and its associated
        /// room's name and number; elements that are not spaces are skipped.
        /// </summary>
        private List<SpaceMatchesRoomResult.CheckResultData> CollectAndFilterSpaceRoomData(List<Element> elements)
        {
            List<SpaceMatchesRoomResult.CheckResultData> listOfResultData = new List<SpaceMatchesRoomResult.CheckResultData>();
            foreach (Element element in elements)
            {
                Space space = element as Space;
                if (space != null)
                {
                    SpaceMatchesRoomResult.CheckResultData data = new SpaceMatchesRoomResult.CheckResultData();
                    data.SpaceElement = space;
                    data.SpaceID = space.Id.IntegerValue;
                    // The associated room's name and number are read from the space's own
                    // parameters.
                    data.RoomName = space.get_Parameter(BuiltInParameter.SPACE_ASSOC_ROOM_NAME).AsString();
                    data.RoomNumber = space.get_Parameter(BuiltInParameter.SPACE_ASSOC_ROOM_NUMBER).AsString();
                    data.SpaceName = space.get_Parameter(BuiltInParameter.ROOM_NAME).AsString();
                    data.SpaceNumber = space.get_Parameter(BuiltInParameter.ROOM_NUMBER).AsString();
                    // Spaces with no associated room number, or with UNOCCUPIED in any letter
                    // case, are left out here and so can never fail.
                    if (data.RoomNumber != null && data.RoomNumber.ToUpper() != _constStrUnoccupied)
                    {
                        listOfResultData.Add(data);
                    }
                }

            }
            return listOfResultData;
        }
        /// <summary>
        /// Spaces that in same Room
        /// </summary>
        private Dictionary<string, List<SpaceMatchesRoomResult.CheckResultData>> SortSpaceRoomData(List<SpaceMatchesRoomResult.CheckResultData> listOfResultData)
        {
            // Key example: room "Office" numbered "101" gives the key "Office101"; a null room
            // name adds nothing to the key.
            Dictionary<string, List<SpaceMatchesRoomResult.CheckResultData>> dictionary = new Dictionary<string, List<SpaceMatchesRoomResult.CheckResultData>>();
            foreach (SpaceMatchesRoomResult.CheckResultData data in listOfResultData)
            {
                Autodesk.Revit.DB.Mechanical.Space space = data.SpaceElement;
                if (space != null)
                {
                    if (!dictionary.ContainsKey(data.RoomName + data.RoomNumber))
                    {
                        dictionary.Add(data.RoomName + data.RoomNumber, new List<SpaceMatchesRoomResult.CheckResultData>());
                    }
                    dictionary[data.RoomName + data.RoomNumber].Add(data);
                }
            }
            return dictionary;
        }

        /// <summary>
        /// returns true if names and numbers match
        /// </summary>
        private bool CheckSpaceNameNumber(SpaceMatchesRoomResult.CheckResultData resultData, List<string> usedSuffixes)
        {
            bool match = true;//if names and numbers match, return true
            // judge if names mismatch
            resultData.Result = SpaceMatchesRoomResult.ResultEnum.Match;
            // Null names count as empty, so two null names match; the comparison ignores case.
            if (_matchName && (resultData.SpaceName ?? string.Empty).ToUpper() != (resultData.RoomName ?? string.Empty).ToUpper())
            {
                resultData.Result = SpaceMatchesRoomResult.ResultEnum.NameNotMatch;
                match = false;
            }
            // judge if numbers mismatch
            if (_matchNumber)
            {
                // Exact mode: room "B12" accepts space "b12" but rejects "B12A".
                if (!_allowSuffixes)
                {
                    if (resultData.SpaceNumber.ToUpper() != resultData.RoomNumber.ToUpper())
                    {
                        // A number failure after a name failure becomes NeitherMatch, which
                        // Correct treats as needing both fixes.
                        if (resultData.Result == SpaceMatchesRoomResult.ResultEnum.NameNotMatch)
                        {
                            resultData.Result = SpaceMatchesRoomResult.ResultEnum.NeitherMatch;
                        }
                        else
                        {
                            resultData.Result = SpaceMatchesRoomResult.ResultEnum.NumberNotMatch;
                        }
                        match = false;
                    }
                }
                else
                {
                    // if space number is shorter than room number, or first part of space number is not same with room number
                    if (resultData.SpaceNumber.Length < resultData.RoomNumber.Length
                        || resultData.SpaceNumber.Substring(0, resultData.RoomNumber.Length).ToUpper() != resultData.RoomNumber.ToUpper())
                    {
                        // The length test runs first so Substring never reads past the end; e.g.
                        // room "101" fails here with space "10" or "102A".
                        if (resultData.Result == SpaceMatchesRoomResult.ResultEnum.NameNotMatch)
                        {
                            resultData.Result = SpaceMatchesRoomResult.ResultEnum.NeitherMatch;
                        }
                        else
                        {
                            resultData.Result = SpaceMatchesRoomResult.ResultEnum.NumberNotMatch;
                        }
                        match = false;
                    }
                    else
                    {
                        // Whatever follows the room number is the suffix: room "101" with space
                        // "101b" gives "b"; an exact number gives an empty suffix, which passes
                        // and uses up no suffix.
                        string suffix = resultData.SpaceNumber.Substring(resultData.RoomNumber.Length,
                                                                         resultData.SpaceNumber.Length - resultData.RoomNumber.Length);
                        if (suffix != null && suffix != string.Empty)
                        {
                            // A suffix the rule rejects fails the number just as a wrong prefix
                            // does.
                            if (!_strLC.IsMatch(suffix))
                            {
                                if (resultData.Result == SpaceMatchesRoomResult.ResultEnum.NameNotMatch)
                                {
                                    resultData.Result = SpaceMatchesRoomResult.ResultEnum.NeitherMatch;
                                }
                                else
                                {
                                    resultData.Result = SpaceMatchesRoomResult.ResultEnum.NumberNotMatch;
                                }
                                match = false;
                            }
                            else
                            {
                                // Stored in upper case so the later search for a free suffix
                                // treats "b" and "B" as the same.
                                usedSuffixes.Add(suffix.ToUpper());
                            }
                        }
                    }
                }
            }
            return match;
        }

        /// <summary>
        /// Return mismatched spaces in a list of spaces in one room
        /// </summary>
        private List<SpaceMatchesRoomResult.CheckResultData> CheckSpacesInSameRoom(List<SpaceMatchesRoomResult.CheckResultData> list)
        {
            // Number of failing spaces in this group that found no free suffix.
            List<SpaceMatchesRoomResult.CheckResultData> failedSpaces = new List<SpaceMatchesRoomResult.CheckResultData>();
            int suffixShort = 0;
            List<string> usedSuffixes = new List<string>();
            bool match = true;
            if (list.Count == 0)
            {
                return failedSpaces;
            }
            // if list has only one space
            if (list.Count == 1)
            {
                // A lone space in its room has the plain room number as its target, even when
                // suffixes are allowed.
                SpaceMatchesRoomResult.CheckResultData resultData = list[0];
                match = CheckSpaceNameNumber(resultData, usedSuffixes);
                if (!match)
                {
                    resultData.SupposedSpaceNumber = resultData.RoomNumber;//when only one space, supposed space is the same space.
                    failedSpaces.Add(resultData);
                }
            }
                // if not only one space
            else
            {
                #region collect suffixes being used
                // All spaces are checked first so every valid suffix is known; each failed space
                // then takes the first suffix not yet used.
                for (int i = 0; i < list.Count; i++)
                {
                    SpaceMatchesRoomResult.CheckResultData resultData = list[i];
                    match = CheckSpaceNameNumber(resultData, usedSuffixes); // will also add result to usedSuffixes if suffix is ok
                    if (!match)
                    {
                        failedSpaces.Add(resultData);
                    }
                }
                foreach (SpaceMatchesRoomResult.CheckResultData resultData in failedSpaces)
                {
                    // Example with suffixes A to D: in room 101, spaces "101A", "101" and "101X",
                    // where the rule accepts A but not X. The first pass records A as used and
                    // fails only "101X", which here becomes 101 plus the first unused value,
                    // "101B".
                    resultData.SupposedSpaceNumber = resultData.RoomNumber;// supposed number first equals to room's number
                    if (_allowSuffixes)//if suffix is allowed, add suffix to supposed number. Or supposed number equals to room's number 
                    {
                        for (int j = 0; j < _strLC.RequiredValues.Length; j++)
                        {
                            string c = _strLC.RequiredValues[j];
                            // The comparison is in upper case, so a used "a" blocks "A".
                            if (!usedSuffixes.Contains(c.ToUpper()))
                            {
                                resultData.SupposedSpaceNumber = resultData.SupposedSpaceNumber + c;
                                usedSuffixes.Add(c.ToUpper());
                                break;
                            }
                            else if (j == _strLC.RequiredValues.Length - 1)
                            {
                                // Reached only when the last value is also taken: with A to D all
                                // used, the failing space keeps the bare room number and the
                                // shortage goes up by one, so five failing spaces with no suffix
                                // in use give a shortage of 1.
                                suffixShort++;
                            }
                        }
                    }
                }
                #endregion
            }
            // Keeps the largest shortage of any group, not the sum: groups short by 1 and 2 report
            // 2.
            if (suffixShort > _numberOfSuffixShortage)
            {
                _numberOfSuffixShortage = suffixShort;
            }
            return failedSpaces;
        }
    }
}
