/*
 * Checks one Revit unit type in the current document by comparing its display unit with an allowed
 * list and, optionally, its rounding accuracy with a RealRangeList. Run reads the document's
 * FormatOptions for that unit type into the format field and sets the pass or fail status.
 * ParseReport then reads format to fill %Rounding%, so it expects Run to have been called first.
 * The report can also include tables listing every unit type's current setting or the allowed
 * units. ToXml and FromXml store the unit type, the allowed units, the rounding flag and a
 * rounding rule under a Details element.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using Autodesk.Revit.DB;
using System.Windows.Forms;
using OurResManager;

namespace BIMStandardsManager.Checks
{
    [Check("Project Units", "Standards")] 
    class ProjectUnitsCheck : Check
    {
        /// <summary>
        /// The unit type whose project setting is inspected, for example length.
        /// </summary>
        private UnitType _unitTypeToCheck;
        /// <summary>
        /// Any one of these display units is accepted; an empty list accepts none, so the check
        /// fails.
        /// </summary>
        private List<DisplayUnitType> _validUnitEnums = new List<DisplayUnitType>();
        /// <summary>
        /// The accuracy ranges accepted when _checkRounding is set.
        /// </summary>
        private RealRangeList _validRounding = new RealRangeList("0");
        private bool _checkRounding;
        /// <summary>
        /// Filled by Run and read later by ParseReport; it stays null until Run succeeds.
        /// </summary>
        private FormatOptions format;

        /// <summary>
        /// Uses NoFilter because the check reads document unit settings rather than elements, and
        /// sets _correctable to false to mark the check as one with no automatic correction.
        /// </summary>
        public ProjectUnitsCheck(string name, bool isCondition)
            : base(name, isCondition)
        {
            _filter = new NoFilter();
            _outputMessageFail = string.Format("<B>%CheckName%: %CheckResult%</B>" +
                                               "<BR/><BR/>" +
                                               "<P>{0} %UnitType% {1} %SingleValidUnit% </P>"+
                                               "<P>{2}<BR>{3} %Rounding%<BR>{4}%DesiredRounding%</P>" +
                                               "<P>{5}</P>"+
                                               "<P>%AllUnitTable%</P>" ,
                                               Resources.CheckResources.String_TheProjectUnitsFor,
                                               Resources.CheckResources.String_DidNotMatchTheRequirement,
                                               Resources.CheckResources.String_RoundingSettings,
                                               Resources.CheckResources.String_ActualRounding,
                                               Resources.CheckResources.String_CorrectRounding,
                                               Resources.CheckResources.String_CurrentUnitSettings);
            _outputMessagePass = string.Format("<B>%CheckName%: %CheckResult%</B>" +
                                               "<BR/><BR/>" +
                                               "<P>There project units for %UnitType% match the requirement.</P>" +
                                               "<P>Rounding: %Rounding%</P>" +
                                               "<P>Current Unit Settings:</P>"+
                                               "<P>%AllUnitTable%</P>",
                                               Resources.CheckResources.String_TheProjectUnitsFor,
                                               Resources.CheckResources.String_MatchTheRequirement);
            
            _detailWindowControl = typeof(Windows.CheckDetailControls.ProjectUnitsDetails);
            _correctable = false;
            
        }

        public UnitType UnitsToCheck
        {
            get { return _unitTypeToCheck; }
            set { _unitTypeToCheck = value; }
        }

        public List<DisplayUnitType> ValidUnitValues
        {
            get { return this._validUnitEnums; }
            set { this._validUnitEnums = value; }
        }

        public bool CheckRounding
        {
            get { return _checkRounding; }
            set { _checkRounding = value; }
        }

        public RealRangeList RoundingValues
        {
            get { return _validRounding; }
            set { _validRounding = value; }
        }

        /// <summary>
        /// Fails if the display unit is not in the allowed list. When rounding is checked, it also
        /// fails if the accuracy matches no allowed range. When rounding is not checked, the
        /// accuracy is ignored.
        /// </summary>
        public override void Run(CheckResult result)
        {
            Autodesk.Revit.DB.Document doc = SessionManager.GetInstance().CurrentModel.GetRevitDoc();
            try
            {
                format = doc.GetUnits().GetFormatOptions(_unitTypeToCheck);
            }
            catch (Exception e)
            {
                // Wraps the Revit exception with the unit type name so the report shows which unit
                // type could not be read, and keeps the original as the inner exception.
                throw new Exception(Resources.ExceptionResources.String_UnableToRetrieveThe + " " + _unitTypeToCheck.ToString() + " " + Resources.ExceptionResources.String_UnitTypeInThisVersionofRevit + System.Environment.NewLine + e.Message, e);
            }
            bool matchesUnit = false;
            if (_validUnitEnums != null)
            {
                foreach (DisplayUnitType u in _validUnitEnums)
                {
                    // The loop does not break, but one match anywhere in the list is enough.
                    if (format.DisplayUnits == u) { matchesUnit = true; }
                }
            }

            bool matchesRounding = false;
            if (_checkRounding)
            {
                // IsMatch is only consulted when rounding is checked; otherwise matchesRounding
                // stays false and is not used.
                matchesRounding = _validRounding.IsMatch(format.Accuracy);
            }
            if ((matchesUnit))
            {
                if ((!_checkRounding) || (_checkRounding & matchesRounding))
                {
                    result.Status = CheckResult.StatusEnum.Passed;
                }
                else
                {
                    result.Status = CheckResult.StatusEnum.Failed;
                }
            }
            else
            {
                result.Status = CheckResult.StatusEnum.Failed;
            }
        }

        /// <summary>
        /// Adds six placeholders; the two table variables expand to multi-row HTML tables.
        /// </summary>
        public override List<ReportVariable> GetReportVariables()
        {
            List<ReportVariable> l = base.GetReportVariables();
            l.Add(new ReportVariable(ReportVariable.VariableTypeEnum.Value, Resources.CheckResources.String_UnitType, "%UnitType%"));
            l.Add(new ReportVariable(ReportVariable.VariableTypeEnum.Value, Resources.CheckResources.String_SingleValidUnit, "%SingleValidUnit%"));
            l.Add(new ReportVariable(ReportVariable.VariableTypeEnum.Value, Resources.CheckResources.String_ActualRounding, "%Rounding%"));
            l.Add(new ReportVariable(ReportVariable.VariableTypeEnum.Value, Resources.CheckResources.String_DesiredRounding, "%DesiredRounding%"));
            l.Add(new ReportVariable(ReportVariable.VariableTypeEnum.Table, Resources.CheckResources.String_AllValidUnits, "%ValidUnitChoices%"));
            l.Add(new ReportVariable(ReportVariable.VariableTypeEnum.Table, Resources.CheckResources.String_AllUnitTable, "%AllUnitTable%"));
            return l;
        }

        /// <summary>
        /// Each placeholder is replaced only when present. %Rounding% reads format, which Run must
        /// have set first.
        /// </summary>
        public override void ParseReport(CheckResult result, ref string report)
        {
            if (report.Contains("%UnitType%"))
            {
                report = report.Replace("%UnitType%", getPrettyUnitName(_unitTypeToCheck));
            }
            if (report.Contains("%SingleValidUnit%"))
            {
                string s = Resources.CheckResources.String_None;
                if (_validUnitEnums != null)
                {
                    // Only the first allowed unit is shown, so with [Millimeters, Centimeters] the
                    // report names only Millimeters.
                    if (_validUnitEnums.Count > 0) { s = getPrettyDisplayUnitName(_validUnitEnums[0]); }
                }
                report = report.Replace("%SingleValidUnit%", s);
            }
            if (report.Contains("%Rounding%"))
            {
                report = report.Replace("%Rounding%", format.Accuracy.ToString());
            }
            if (report.Contains("%DesiredRounding%"))
            {
                // When _validRounding is null the %DesiredRounding% placeholder is left in the
                // text.
                if (_validRounding != null) { report = report.Replace("%DesiredRounding%", _validRounding.TextValue); }
            }
            if (report.Contains("%AllUnitTable%"))
            {
                string s = buildAllUnitTable();
                report = report.Replace("%AllUnitTable%", s);
            }
            if (report.Contains("%ValidUnitChoices%"))
            {
                report = report.Replace("%ValidUnitChoices%", buildTable(_validUnitEnums, Resources.CheckResources.String_ValidOptions));
            }
        }

        /// <summary>
        /// No per-element results exist for a unit setting, so no tree nodes are added.
        /// </summary>
        public override void BuildItemTree(CheckResult result, TreeNode node)
        {
        }

        public override void Correct(CheckResult res)
        {
        }

        /// <summary>
        /// Parses a UnitType member name and returns the current document's display unit for it;
        /// Enum.Parse throws on a name that is not a member.
        /// </summary>
        public DisplayUnitType GetCurrentModelUnit(string unitType)
        {
            UnitType uType = (UnitType)Enum.Parse(typeof(UnitType), unitType);

            Autodesk.Revit.DB.Document doc = SessionManager.GetInstance().CurrentModel.GetRevitDoc();

            FormatOptions formatOpt = doc.GetUnits().GetFormatOptions(uType);

            return formatOpt.DisplayUnits;

        }

        /// <summary>
        /// Same lookup as GetCurrentModelUnit but returns the accuracy value.
        /// </summary>
        public double GetCurrentRounding(string unitType)
        {
            UnitType uType = (UnitType)Enum.Parse(typeof(UnitType), unitType);
            Autodesk.Revit.DB.Document doc = SessionManager.GetInstance().CurrentModel.GetRevitDoc();
            FormatOptions formatOpt = doc.GetUnits().GetFormatOptions(uType);

            return formatOpt.Accuracy;

        }

        /// <summary>
        /// Writes one ValidUnits element per allowed unit in list order. The Operator element with
        /// its Type attribute and range details is written only when rounding is checked.
        /// </summary>
        public override void ToXml(XmlElement parent)
        {

            base.ToXml(parent);
            XmlElement Details = parent.OwnerDocument.CreateElement("Details");
            parent.AppendChild(Details);

            XmlElement UnitsToCheckNode = parent.OwnerDocument.CreateElement("UnitsToCheck");
            Details.AppendChild(UnitsToCheckNode);
            UnitsToCheckNode.InnerText = _unitTypeToCheck.ToString();
            if (_validUnitEnums != null)
            {
                foreach (DisplayUnitType is_valid in _validUnitEnums)
                {
                    XmlElement ValidUnitsNode = parent.OwnerDocument.CreateElement("ValidUnits");
                    Details.AppendChild(ValidUnitsNode);
                    ValidUnitsNode.InnerText = is_valid.ToString();
                }
            }
            XmlElement CheckRoundingNode = parent.OwnerDocument.CreateElement("CheckRounding");
            Details.AppendChild(CheckRoundingNode);
            CheckRoundingNode.InnerText = (_checkRounding ? "1" : "0");
            if (_checkRounding)
            {
                // Rounding Rule
                XmlElement operatorNode = parent.OwnerDocument.CreateElement("Operator");
                Details.AppendChild(operatorNode);
                // save the type of the operator
                XmlAttribute typeAttrib = parent.OwnerDocument.CreateAttribute("Type");
                operatorNode.Attributes.Append(typeAttrib);
                // The runtime class name is stored because FromXml chooses how to read the rule by
                // matching this name.
                typeAttrib.InnerText = this._validRounding.GetType().Name;
                // save the operator details
                _validRounding.ToXml(parent.OwnerDocument, operatorNode);
            }
        }
        /// <summary>
        /// Units and flags are read only if a Details node exists. If Details has no ValidUnits
        /// elements, the allowed list becomes empty.
        /// </summary>
        public override void FromXml(XmlNode checkNode)
        {
            base.FromXml(checkNode);
            XmlNode DetailsNode = checkNode.SelectSingleNode("./Details");
            if (DetailsNode != null)
            {
                XmlNode UnitsToCheckNode = DetailsNode.SelectSingleNode("./UnitsToCheck");
                if (UnitsToCheckNode != null)
                {
                    _unitTypeToCheck = (UnitType)Enum.Parse(typeof(UnitType), UnitsToCheckNode.InnerText);
                }

                // get the list of valid units
                XmlNodeList ValidUnitsNodes = DetailsNode.SelectNodes("./ValidUnits");
                if (ValidUnitsNodes != null)
                {
                    List<DisplayUnitType> l = new List<DisplayUnitType>();
                    foreach (XmlNode valid in ValidUnitsNodes)
                    {
                        l.Add((DisplayUnitType)Enum.Parse(typeof(DisplayUnitType), valid.InnerText));
                    }
                    ValidUnitValues = l;
                }
                XmlNode checkRoundingNode = DetailsNode.SelectSingleNode("./CheckRounding");
                if (checkRoundingNode != null)
                {
                    // Any text other than "1" turns rounding off.
                    _checkRounding = (checkRoundingNode.InnerText == "1");
                   
                }
                XmlNode opNode = DetailsNode.SelectSingleNode("Operator");
                if (opNode != null)
                {
                    string t = opNode.Attributes["Type"].InnerText;
                    switch (t)
                    {
                        case "RealRangeList":
                            // Loads into the existing _validRounding object instead of assigning a
                            // new one to the field.
                            RealRangeList.CreateFromXML(opNode).CopyTo(this._validRounding);
                            break;
                        default:
                            // A Type other than "RealRangeList", including a subclass name, is
                            // rejected with an exception.
                            throw new Exception(Resources.ExceptionResources.String_OperatorClassNotRecognized + " " + opNode.Attributes["Type"].InnerText);
                    }                     
                }
                else
                {
                    
                    // Without a saved rounding rule, rounding checks are turned off even if
                    // CheckRounding was "1".
                    _checkRounding = false;
                }
            }
        }

        /// <summary>
        /// Looks up the display name for a unit type in EnumDisplayHelper. If the lookup finds
        /// nothing or throws, a fallback "not supported" message is returned.
        /// </summary>
        private static string getPrettyUnitName(UnitType uType)
        {
            try
            {
                return BIMStandardsManager.Helpers.EnumDisplayHelper.Instance.ListOfUnitType.Find(e => e.Name == uType.ToString()).Display;
            }
            catch
            {
                return Resources.ExceptionResources.String_TheAPIEnumDisplayIsNotSupported;
            }
        }

        private static string getPrettyDisplayUnitName(DisplayUnitType uType)
        {
            try
            {
                return BIMStandardsManager.Helpers.EnumDisplayHelper.Instance.ListOfDisplayUnitType.Find(e => e.Name == uType.ToString()).Display;
            }
            catch
            {
                return Resources.ExceptionResources.String_TheAPIEnumDisplayIsNotSupported;
            }

        }

        /// <summary>
        /// Returns the localized string for the group's enum member name from OurResManager.
        /// </summary>
        private static string getPrettyUnitGroupName(UnitGroup uGroup)
        {
            return OurResManager.OurResManager.ReadEnumLocalizableString<UnitGroup>(uGroup.ToString());
        }

        /// <summary>
        /// Lists every UnitType member with its group, display name, current display unit and
        /// accuracy. Any unit type whose format options or group cannot be read throws inside the
        /// try block, and that row is skipped.
        /// </summary>
        private static string buildAllUnitTable()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine(string.Format("<TABLE border=\"1\"><TR><TH>{0}</TH><TH>{1}</TH><TH>{2}</TH><TH>{3}</TH></TR>", 
                                        Resources.CommonResources.String_Group, 
                                        Resources.CheckResources.String_UnitType, 
                                        Resources.CommonResources.String_Setting, 
                                        Resources.CommonResources.String_Rounding));
            Autodesk.Revit.DB.Document doc = SessionManager.GetInstance().CurrentModel.GetRevitDoc();
            string invalidUnit = Resources.CheckResources.String_Unknown;
            foreach (UnitType ut in Enum.GetValues(typeof(UnitType)))
            {
                try
                {
                    FormatOptions fOp = doc.GetUnits().GetFormatOptions(ut);
                    invalidUnit = getPrettyUnitGroupName(UnitUtils.GetUnitGroup(ut));
                    sb.AppendFormat("<TR><TD>{0}</TD><TD>{1}</TD><TD>{2}</TD><TD>{3}</TD></TR>", invalidUnit, getPrettyUnitName(ut), getPrettyDisplayUnitName(fOp.DisplayUnits), fOp.Accuracy);
                }
                catch
                {
                }
            }

            sb.Append("</TABLE>");
            return sb.ToString();
        }

        /// <summary>
        /// One-column table headed by header, with one row per unit's display name.
        /// </summary>
        private static string buildTable(List<DisplayUnitType> units, string header)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("<TABLE border=\"1\"><TR><TH>{0}</TH></TR>", header);
            // A null list yields a table with only the header row.
            if (units != null)
            {
                foreach (DisplayUnitType u in units)
                {
                    sb.AppendFormat("<TR><TD>{0}</TD></TR>", getPrettyDisplayUnitName(u));
                }
            }
            sb.Append("</TABLE>");
            return sb.ToString();
        }
    }
}
