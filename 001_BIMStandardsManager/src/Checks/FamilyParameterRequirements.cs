using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Xml;
using System.Globalization;

using Autodesk.Revit.DB;
using Autodesk.Revit.UI.Selection;

using MessageBox = System.Windows.Forms.MessageBox;

using BIMStandardsManager.Helpers;
using BIMStandardsManager.Resources;
using BIMStandardsManager.Results;
using BIMStandardsManager.Windows.CheckDetailControls;

namespace BIMStandardsManager.Checks
{
    [Check("Family Parameter Requirements", "Content")]
    public class FamilyParameterRequirements : Check
    {
        #region CheckName

        public static string CheckName = CheckResources.ID_CheckAttribute_CheckName_FamilyParameterRequirements;      // Resource String:- "Family Parameter Requirements"

        #endregion

        #region Constructor
        // Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="name">The name of the check</param>
        /// <param name="isCondition">true if must be true to pass</param>
        public FamilyParameterRequirements(String name, bool isCondition) : base(name, isCondition)
        {
            _filter = new NoFilter();
            _detailWindowControl = typeof(FamilyParamReqDetails);
            _resultsType = typeof(BIMStandardsManager.Results.FamilyParamReqResult);
            _outputMessageFail = String.Format(
                "<B>%CheckName%: %CheckResult%</B>" +
                "<BR/>" +
                "<P>{0}<P>" +
                "{1}%NumTypes%<BR/>" +
                "<BR/>" +
                "{2}%NumParamProblems%<BR/>" +
                "%ParameterProblems%<BR/>" +
                "<BR/>" +
                "{3}%NumTypeValueProblems%<BR/>" +
                "%TypeValueProblems%",
                CheckResources.String_FamilyParamReq_FailMsg,       // Resource String:- "The family type(s) do not meet the parameter requirements." 
                CheckResources.String_NumberOfTypes + ": ",	        // Resource String:- "Number of Types"
                CheckResources.String_FamilyParamReq_FailMsg2,      // Resource String:- "Number of parameter problems:"
                CheckResources.String_FamilyParamReq_FailMsg3       // Resource String:- "Number of parameter value problems:"
                );
            _outputMessagePass = String.Format("<B>%CheckName%: %CheckResult%</B><BR/><P>{0}</P>", CheckResources.String_FamilyParamReq_PassMsg);        // Resource String - "All parameter requirements have been meet by the family type(s)."

            // Correction is enabled by default. Correct changes only custom parameters and values
            // that are not read-only.
            AllowCorrection = _correctable = true;
            SupportsFamilyDocuments = true;
            SupportsEmbeddedFamilies = true;
            SupportsProjects = false;

            // Initialize the cached dictionary if it is not yet done so.
            BuildNicerDisplayNameCache();
        }
        #endregion

        #region Properties

        BindingList<FamilyParamRequirementData> _paramDataList = new BindingList<FamilyParamRequirementData>();
        public BindingList<FamilyParamRequirementData> ParamReqDataList
        {
            get { return _paramDataList; }
            set { _paramDataList = value; }
        }

        #endregion

        #region Overrides
        /// <summary>
        /// Run the check on the given document
        /// </summary>
        public override void Run(CheckResult res)
        {
            FamilyParamReqResult result = res as FamilyParamReqResult;
            if (result == null) { return; }
            if (!res.Document.IsFamily)
            {
                res.SkipCheck(CheckResources.String_ThisCheckWorksOnlyOnFamilyDocuments); // Resource string: "This check works only on Family documents"
                return;
            }

            // The counters are reset for each run. ParseReport increments _numOfParamProblems and
            // _numOfTypeValueProblems while it builds its tables, so calling ParseReport twice on
            // the same result doubles those counts.
            _numOfTypes = 0;
            _numOfParamProblems = 0;
            _numOfTypeValueProblems = 0;
            foreach (FamilyParamRequirementData ds in _paramDataList)
            {
                ds.ListResultAndCorrectData.Clear();
            }

            result.BadElements = SeekBadParameters(res);

            if (result.BadElements != null && result.BadElements.Count > 0)
            {
                result.Status = CheckResult.StatusEnum.Failed;
            }
            else
            {
                result.Status = CheckResult.StatusEnum.Passed;
            }
        }
        /// <summary>
        /// Parse out the report
        /// </summary>
        public override void ParseReport(CheckResult res, ref String report)
        {
            FamilyParamReqResult result = res as FamilyParamReqResult;
            if (result != null && result.BadElements != null )
            {                
                if (result.BadElements.Count> 0)
                {
                    if (report.Contains("%NumTypes%"))
                    {
                        report = report.Replace("%NumTypes%", _numOfTypes.ToString());
                    }
                    if (report.Contains("%ParameterProblems%"))
                    {
                        // The tables are built before %NumParamProblems% and
                        // %NumTypeValueProblems% are replaced, because the counts are only
                        // computed while the tables are built. If this order is swapped, the
                        // counts print as zero.
                        report = report.Replace("%ParameterProblems%", BuildTableOfParameterProblems(res));
                    }
                    if (report.Contains("%TypeValueProblems%"))
                    {
                        report = report.Replace("%TypeValueProblems%", BuildTableOfTypeValueProblems(res));
                    }
                    if (report.Contains("%NumParamProblems%"))
                    {
                        report = report.Replace("%NumParamProblems%", _numOfParamProblems.ToString());
                    }
                    if (report.Contains("%NumTypeValueProblems%"))
                    {
                        report = report.Replace("%NumTypeValueProblems%", _numOfTypeValueProblems.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Build tree detailing the bad elements
        /// </summary>
        public override void BuildItemTree(CheckResult result, System.Windows.Forms.TreeNode node)
        {
        }
        /// <summary>
        /// Correct the problem
        /// </summary>
        public override void Correct(CheckResult res)
        {
            FamilyParamReqResult result = res as FamilyParamReqResult;
            if (result != null && result.BadElements != null && result.BadElements.Count > 0)
            {
                Document doc = res.Document.GetRevitDoc();
                if (doc == null) { return; }
                if (!doc.IsFamilyDocument) { return; }

                Transaction t = new Transaction(doc, this.Name);
                try
                {
                    t.Start();

                    // The current type is saved first because the loop below switches CurrentType
                    // to each failing type before editing values. Restoring it after the loop
                    // leaves the document on the type it was on when correction began.
                    FamilyType currentFamilyIndex = doc.FamilyManager.CurrentType;

                    foreach (FamilyParamRequirementData pp in result.BadElements)
                    {
                        foreach (KeyValuePair<FamilyType, FamilyParamReqResult.ResultData> ds in pp.ListResultAndCorrectData)
                        {
                            FamilyType curFamilyType = ds.Key;
                            // FamilyManager.Set and SetValueString write to the current type only,
                            // so the type must be switched before each correction. The type is
                            // switched even for results that are skipped.
                            doc.FamilyManager.CurrentType = curFamilyType;

                            BIMStandardsManager.Results.FamilyParamReqResult.ResultData resultData = ds.Value;
                            if (!resultData.NotCorrectable && resultData.IsFailed)
                            {
                                BIMStandardsManager.Results.FamilyParamReqResult.FailureReason error = resultData.Reason;
                                switch (error)
                                {
                                    case BIMStandardsManager.Results.FamilyParamReqResult.FailureReason.NotExist:
                                        AddCustomFamilyParameter(pp.ParamData, doc);
                                        break;
                                    case BIMStandardsManager.Results.FamilyParamReqResult.FailureReason.NotAbsence:
                                        if (pp.ParamData.ParamDefType == FamilyParameterRequirements.ParamDefinitionEnum.Custom)
                                        {       // Should not touch built-in parameter. Therefore, need to separately manage build-in and user defined parameters.
                                            // Only the Custom definition type is removed. Built-in
                                            // and shared parameters reported as present are left
                                            // as they are.
                                            RemoveCustomFamilyParameter(FindFamilyParameter(pp.ParamData, doc), doc);
                                        }
                                        break;
                                    case BIMStandardsManager.Results.FamilyParamReqResult.FailureReason.ParamWrong:
                                        FamilyParameter fp = this.FindFamilyParameter(pp.ParamData, doc);
                                        if (fp != null)
                                        {
                                            CorrectFamilyParameterProblem(doc, fp, pp, resultData);
                                        }
                                        break;
                                }
                            }
                        }
                    }

                    doc.FamilyManager.CurrentType = currentFamilyIndex;

                    t.Commit();
                }
                catch
                {
                    // A single exception anywhere in the loop undoes every correction made in this
                    // run, not just the one that failed, because all of them share one
                    // transaction.
                    t.RollBack();     // If a part of correction for the specified ParamData (pp) is not succeded, just give up and move on.
                }
            }
        }
        /// <summary>
        /// Get the variables that can be used in the report
        /// </summary>
        public override List<ReportVariable> GetReportVariables()
        {
            List<ReportVariable> variables = base.GetReportVariables();
            if (variables != null)
            {
                variables.Add(new ReportVariable(ReportVariable.VariableTypeEnum.Value, CheckResources.String_NumberOfTypes, "%NumTypes%"));
                variables.Add(new ReportVariable(ReportVariable.VariableTypeEnum.Value, CheckResources.String_NumberOfParameterProblems, "%NumParamProblems%"));
                variables.Add(new ReportVariable(ReportVariable.VariableTypeEnum.Value, CheckResources.String_NumberOfTypeProblems, "%NumTypeValueProblems%"));
                variables.Add(new ReportVariable(ReportVariable.VariableTypeEnum.Table, CheckResources.String_ParameterProblems, "%ParameterProblems%"));
                variables.Add(new ReportVariable(ReportVariable.VariableTypeEnum.Table, CheckResources.String_TypeValueProblems, "%TypeValueProblems%"));
            }
            return variables;
        }

        #endregion

        #region ParamRequirementData Class
        private FamilyInstance _famIns = null;
        private int _numOfTypes = 0;                        // number of types in the family
        private int _numOfParamProblems = 0;                // number of parameters that are wrong
        private int _numOfTypeValueProblems = 0;            // number of type values that are wrong

        public class ParamData
        {
            #region Member variables
            private ParamDefinitionEnum paramDefType;
            private BuiltInParameterGroup paramGroup;
            private string displayNameForBuiltinParamGroup = string.Empty;
            private BuiltInParameter selectedBuiltInParam;
            private string displayNameForBuiltinParam = string.Empty;
            private string customParam = string.Empty;
            private ParameterType paramType;
            private StorageType storageType;
            private ApplyToEnum applyTo;
            private bool retrieved;
            #endregion

            #region Properties
            public ParamDefinitionEnum ParamDefType
            {
                get { return paramDefType; }
                set { paramDefType = value; }
            }

            public BuiltInParameterGroup ParamGroup
            {
                get { return paramGroup; }
                set { paramGroup = value; }
            }

            [XmlIgnore]
            public string DisplayNameForBuiltinParamGroup
            {
                get 
                {
                    return FamilyParameterRequirements.DisplayNameForBuiltinParameterGroup(paramGroup);
                }
            }

            public BuiltInParameter SelectedBuiltInParam
            {
                get { return selectedBuiltInParam; }
                set { selectedBuiltInParam = value; }
            }

            [XmlIgnore]
            public string DisplayNameForBuiltinParam
            {
                get 
                {
                    try
                    {
                        // If no entry matches, Find returns null, and the resulting exception
                        // falls back to the unsupported-display string.
                        return EnumDisplayHelper.Instance.ListOfBuiltInParameter.Find(e => e.Name == selectedBuiltInParam.ToString()).Display;
                    }
                    catch
                    {
                        return ExceptionResources.String_TheAPIEnumDisplayIsNotSupported;
                    }
                }
            }

            public string CustomParam
            {
                get { return customParam; }
                set { customParam = value; }
            }

            public ParameterType ParamType
            {
                get { return paramType; }
                set { paramType = value; }
            }

            public StorageType StorageType
            {
                get { return storageType; }
                set { storageType = value; }
            }

            public ApplyToEnum ApplyTo
            {
                get { return applyTo; }
                set { applyTo = value; }
            }

            public bool Retrieved
            {
                get { return retrieved; }
                set { retrieved = value; }
            }
            #endregion

            #region Constructors
            public ParamData()
            {
                paramDefType = ParamDefinitionEnum.Builtin;
                // The default group and built-in parameter are given as raw enum values. The cache
                // lookup below throws if that parameter is not in the cache.
                paramGroup = (BuiltInParameterGroup)(-5000100);
                selectedBuiltInParam = (BuiltInParameter)(-1010108);
                paramType = ParameterType.Text;
                storageType = FamilyParameterRequirements.ParameterType2StorageType(paramType);
                applyTo = ApplyToEnum.Type;
                retrieved = false;

                customParam = CheckResources.String_FPR_CustomParameter;
                displayNameForBuiltinParam = _nicerBuiltinParamDisplayNameDict[selectedBuiltInParam];
                displayNameForBuiltinParamGroup = FamilyParameterRequirements.DisplayNameForBuiltinParameterGroup(paramGroup);
            }
            #endregion
        }

        public class ValueRequirementData
        {
            #region Variables
            private bool matchValue;
            private bool caseSensitive = true;
            private ValueRequirementEnum valueMatchType;
            private bool checkElementName;
            private List<string> valueList = new List<string>();
            private bool regularExpression;
            private string numberString;
            private BIMStandardsManager.Helpers.UnitInfo unitInfo;
            #endregion

            #region Properties
            public bool MatchValue
            {
                get { return matchValue; }
                set { matchValue = value; }
            }

            public ValueRequirementEnum ValueMatchType
            {
                get { return valueMatchType; }
                set { valueMatchType = value; }
            }

            public bool CheckElementName
            {
                get { return checkElementName; }
                set { checkElementName = value; }
            }

            public bool CaseSensitive
            {
                get { return caseSensitive; }
                set { caseSensitive = value; }
            }

            public List<string> ValueList
            {
                get { return valueList; }
                set { valueList = value; }
            }

            public bool UseRegularExpression
            {
                get { return regularExpression; }
                set { regularExpression = value; }
            }

            public string NumberString
            {
                get { return numberString; }
                set { numberString = value; }
            }

            public BIMStandardsManager.Helpers.UnitInfo UnitInfo
            {
                get { return unitInfo; } 
                set { unitInfo = value; }
            }

            private StringRELC regularExpressionList = null;
            [XmlIgnore]
            public StringRELC RegularExpressionList
            {
                get { return regularExpressionList; }
                set { regularExpressionList = value; }
            }

            private RealRangeList rangeList = null;
            [XmlIgnore]
            public RealRangeList RangeList
            {
                get { return rangeList; }
                set { rangeList = value; }
            }
            #endregion

            #region Overrides
            public override string ToString()
            {
                if (ValueList != null && ValueList.Count > 0)
                {
                    return ValueList[0];
                }
                else
                {
                    return string.Empty;
                }
            }
            #endregion
        }

        public class FamilyParamRequirementData
        {
            #region Variables
            private ParamData paramData = new ParamData();
            private RequirementEnum reqMatchType;
            private ValueRequirementData valueRequirementData = new ValueRequirementData();
            #endregion

            #region Properties
            public ParamData ParamData
            {
                get { return paramData; }
                set { paramData = value; }
            }

            public RequirementEnum Requirement
            {
                get { return reqMatchType; }
                set { reqMatchType = value; }
            }

            public ValueRequirementData ValueRequirementData
            {
                get { return valueRequirementData; }
                set { valueRequirementData = value; }
            }

            [XmlIgnore]
            public ParamDefinitionEnum DefinitionType
            {
                get { return this.ParamData.ParamDefType; }
                set { this.ParamData.ParamDefType = value; }
            }

            [XmlIgnore]
            public BuiltInParameterGroup ParameterGroup
            {
                get { return this.ParamData.ParamGroup; }
                set { this.ParamData.ParamGroup = value; }
            }

            [XmlIgnore]
            public string Parameter
            {
                get
                {
                    string str = FamilyParameterRequirements.DisplayNameForBuiltinParameterGroup(paramData.ParamGroup) + " | ";

                    if (this.ParamData.ParamDefType == ParamDefinitionEnum.Builtin)
                    {
                        // The dictionary indexer throws KeyNotFoundException for built-in
                        // parameters that are not in the cache.
                        str += _nicerBuiltinParamDisplayNameDict[this.ParamData.SelectedBuiltInParam];
                        return string.Format(CheckResources.String_FPR_Format_BuiltIn, str);        // Resource String: - "Built-In ({0})"
                    }
                    else
                    {
                        str += paramData.CustomParam;
                        return string.Format(CheckResources.String_FPR_Format_Custom, str);         // Resource String: - "Custom ({0})"
                    }
                }
            }

            [XmlIgnore]
            public ParameterType ParameterType
            {
                get { return this.ParamData.ParamType; }
                set { this.ParamData.ParamType = value; }
            }

            [XmlIgnore]
            public ApplyToEnum ApplyTo
            {
                get { return this.ParamData.ApplyTo; }
                set { this.ParamData.ApplyTo = value; }
            }

            [XmlIgnore]
            public bool ValueRequirement
            {
                get { return this.ValueRequirementData.MatchValue; }
                set { this.ValueRequirementData.MatchValue = value; }
            }
            #endregion

            #region Variables 
            [XmlIgnore]
            public Dictionary<FamilyType, FamilyParamReqResult.ResultData> ListResultAndCorrectData = new Dictionary<FamilyType, FamilyParamReqResult.ResultData>();
            #endregion
        }

        public enum ParamDefinitionEnum
        {
            Builtin,
            Custom,
            Shared
        }

        public enum RequirementEnum
        {
            MustExist,
            MayExist,
            MustNotExist
        }

        public enum ApplyToEnum
        {
            Instance,
            Type
        }

        public enum ValueRequirementEnum
        {
            MustMatch,
            MustNotMatch
        }
        #endregion

        #region XML Methods

        /// <summary>
        /// Serialize as xml
        /// </summary>
        /// <param name="parent"></param>
        public override void ToXml(XmlElement parent)
        {
            base.ToXml(parent);

            // <Details>
            XmlElement dets = parent.OwnerDocument.CreateElement("Details");
            parent.AppendChild(dets);

            // Serialize the list of FamilyParameterData
            StringBuilder strBuilder = new StringBuilder();
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.OmitXmlDeclaration = true;
            settings.Indent = true;
            XmlWriter sWriter = XmlWriter.Create(strBuilder, settings);
            XmlSerializer uX = new XmlSerializer(typeof(BindingList<FamilyParamRequirementData>));

            // The BindingList constructor wraps _paramDataList instead of copying it, and the
            // requirement objects are shared either way. The culture conversion below therefore
            // rewrites the ValueList of the live requirements, not of a copy. The original lists
            // are put back after serializing.
            BindingList<FamilyParamRequirementData> tempBinding = new BindingList<FamilyParamRequirementData>(_paramDataList);
            List<List<string>> savedValueLists = new List<List<string>>();

            foreach (FamilyParamRequirementData t in tempBinding)
            {
                savedValueLists.Add(t.ValueRequirementData.ValueList);
                if (BIMStandardsManager.Windows.ValueReqWindow.ExamplesAvailableForNumbers(t.ParamData.ParamType))
                {
                    if (t.ValueRequirementData.ValueList != null && t.ValueRequirementData.ValueList.Count > 0 && t.ValueRequirementData.ValueList[0].Trim() != string.Empty)
                    {
                        // Numeric values are written in invariant culture so the saved XML reads
                        // back the same under any locale. FromXml parses them with RealRangeList
                        // and then formats them back into current-culture text.
                        t.ValueRequirementData.ValueList = RealRangeList.ConvertBetweenCultures(t.ValueRequirementData.ValueList, CultureInfo.CurrentCulture, CultureInfo.InvariantCulture);
                    }
                }
            }

            uX.Serialize(sWriter, tempBinding);

            for (int i = 0; i < tempBinding.Count; i++)
            {
                tempBinding[i].ValueRequirementData.ValueList = savedValueLists[i];
            }

            // Write back out to the document
            dets.InnerXml = strBuilder.ToString();
            sWriter.Close();
        }
        /// <summary>
        /// Restorte the check from an XML node
        /// </summary>
        public override void FromXml(XmlNode checkNode)
        {
            base.FromXml(checkNode);

            XmlNode detailsNode = checkNode.SelectSingleNode("./Details");
            if (detailsNode != null)
            {
                XmlNode pRequirementNode = detailsNode.SelectSingleNode("ArrayOfFamilyParamRequirementData");
                XmlSerializer uX = new XmlSerializer(typeof(BindingList<FamilyParamRequirementData>));
                // The serializer writes the list under the root element
                // ArrayOfFamilyParamRequirementData, which is the name looked up here. If that
                // node is missing, pRequirementNode is null and XmlNodeReader throws.
                _paramDataList = (BindingList<FamilyParamRequirementData>)uX.Deserialize(new XmlNodeReader(pRequirementNode));
            }

            if (_paramDataList != null)
            {
                foreach (FamilyParamRequirementData t in _paramDataList)
                {
                    // A regular-expression rule keeps its ValueList as the raw patterns and never
                    // goes through the numeric range parsing.
                    if (t.ValueRequirement && t.ValueRequirementData.UseRegularExpression)
                    {
                        t.ValueRequirementData.RegularExpressionList = new StringRELC(t.ValueRequirementData.ValueList, t.ValueRequirementData.CaseSensitive);
                    }
                    else if (BIMStandardsManager.Windows.ValueReqWindow.ExamplesAvailableForNumbers(t.ParamData.ParamType))
                    {
                        if (t.ValueRequirementData.ValueList != null && t.ValueRequirementData.ValueList.Count > 0 && t.ValueRequirementData.ValueList[0].Trim() != string.Empty)
                        {
                            t.ValueRequirementData.RangeList = new RealRangeList(t.ValueRequirementData.ValueList, true);
                            // After loading, ValueList holds the current-culture text of the
                            // parsed ranges, joined with ';'. ToXml converts this same text back
                            // to invariant culture when saving.
                            t.ValueRequirementData.ValueList = t.ValueRequirementData.RangeList.ToStringList(char.ToString(';'), CultureInfo.CurrentCulture);
                        }
                        else
                        {
                            t.ValueRequirementData.RangeList = null;
                        }
                    }
                }
            }
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Write-out a table of parameter problems in html for the report page. The most significant info would be the parameter name.
        /// </summary>
        /// <param name="res">The check result containing the result information of family parameter problems</param>
        /// <returns>A string of table written in html that shows problematic parameter information</returns>
        private string /* html */ BuildTableOfParameterProblems(CheckResult res)
        {
            List<FamilyParamRequirementData> bds = ((FamilyParamReqResult)res).BadElements;
            StringBuilder builder = new StringBuilder();
            builder.Append("<TABLE border=1><TR><TH>Parameter Name</TH><TH>Requirement</TH><TH>Parameter Type</TH><TH>Apply To</TH></TR>");
            foreach (FamilyParamRequirementData ds in bds)
            {
                foreach (KeyValuePair<FamilyType, FamilyParamReqResult.ResultData> pair in ds.ListResultAndCorrectData)
                {
                    if (pair.Value.IsFailed)
                    {
                        if (pair.Value.Reason != FamilyParamReqResult.FailureReason.ParamWrong || pair.Value.ErrorBits[(int)FamilyParamReqResult.ErrorBit.ParamType] || pair.Value.ErrorBits[(int)FamilyParamReqResult.ErrorBit.ApplyTo])    // Excluding value problems for this table.
                        {
                            builder.AppendFormat("<TR><TD>{0}</TD><TD>{1}</TD><TD>{2}</TD><TD>{3}</TD></TR>",
                                ds.Parameter,
                                ds.Requirement,
                                ds.ParameterType,
                                ds.ApplyTo
                                );
                            _numOfParamProblems++;
                            // Only one row is written per requirement, even when several family
                            // types fail it, and the count goes up once per requirement. For
                            // example, three types failing the same requirement produce one row
                            // and a count of 1.
                            break;         // Only parameter name data from paramdata classes.
                        }
                    }
                }
            }

            builder.Append("</TABLE>");
            if (_numOfParamProblems == 0)
            {
                return string.Empty;
            }
            else
            {
                return builder.ToString();
            }
        }

        /// <summary>
        /// Write-out a table of type value problems in html for the report page. The most signifinant infos would be parameter name, type name, value requirement, and current value.
        /// </summary>
        /// <param name="res">The check result containing the result information of family parameter type value problems</param>
        /// <returns>A string of table written in html that shows problematic type value information</returns>
        private string /* html */ BuildTableOfTypeValueProblems(CheckResult res)
        {
            List<FamilyParamRequirementData> bds = ((FamilyParamReqResult)res).BadElements;
            StringBuilder builder = new StringBuilder();
            builder.Append("<TABLE border=1><TR><TH>Parameter Name</TH><TH>Type Name</TH><TH>Value Requirement</TH><TH>Value</TH></TR>");
            foreach (FamilyParamRequirementData ds in bds)
            {
                if (ds.ValueRequirement)
                {
                    string test = CheckResources.String_NA;
                    test = ds.ValueRequirementData.ValueMatchType.ToString();
                    string correctValueStr = CheckResources.String_NA;
                    foreach (KeyValuePair<FamilyType, FamilyParamReqResult.ResultData> pair in ds.ListResultAndCorrectData)
                    {
                        if (pair.Value.IsFailed && pair.Value.Reason == FamilyParamReqResult.FailureReason.ParamWrong && !pair.Value.ErrorBits[(int)FamilyParamReqResult.ErrorBit.ParamType] && !pair.Value.ErrorBits[(int)FamilyParamReqResult.ErrorBit.ApplyTo])   // only value problem - not include parameter type or apply to.
                        {
                            correctValueStr = pair.Value.OriginalValueAsString;
                            if (correctValueStr == null || correctValueStr == string.Empty)
                            {
                                correctValueStr = "&nbsp;";
                            }
               
                            // This table gets one row per failing family type, unlike the
                            // parameter table. Two types with wrong values for one requirement
                            // produce two rows and a count of 2.
                            _numOfTypeValueProblems++;
                            builder.AppendFormat("<TR><TD>{0}</TD><TD>{1}</TD><TD>{2}</TD><TD>{3}</TD></TR>",
                                ds.Parameter,
                                (pair.Key.Name == string.Empty || pair.Key.Name == " ") ? CheckResources.String_Default : pair.Key.Name,  //Resource String: - "Default"
                                test,
                                correctValueStr
                                );
                        }
                    }
                }
            }

            builder.Append("</TABLE>");
            if (_numOfTypeValueProblems == 0)
            {
                return string.Empty;
            }
            else
            {
                return builder.ToString();
            }
        }

        /// <summary>
        /// Seek out the family parameters that do not comply with the requirements and return a list of those.
        /// </summary>
        /// <param name="res">The final result of the check that should include the list of family parameters that do not comply with the requirements</param>
        /// <returns>A list of family parameters that do not comply with the requirements</returns>
        private List<FamilyParamRequirementData> SeekBadParameters(CheckResult res)
        {
            List<FamilyParamRequirementData> badParamData = new List<FamilyParamRequirementData>();

            Document doc = res.Document.GetRevitDoc();

            if (doc.IsFamilyDocument)
            {       // Use FamilyManager to retrieve information for FamilyParameter.
                FamilyManager fm = doc.FamilyManager;
                FamilyParameterSet fps = fm.Parameters;
                List<FamilyParameter> fpList = ConvertToList(fps);
                Dictionary<string, FamilyParameter> strParamMap = BuildStrParamToFamParamDict(doc, fps);

                // Retrieve the information of the family types
                FamilyTypeSet fs = fm.Types;
                FamilyTypeSetIterator fsi = fs.ForwardIterator();
                fsi.Reset();
                while (fsi.MoveNext())
                {       // Main loop for iterating through all family types
                    FamilyType ft = (FamilyType)fsi.Current;
                    _numOfTypes++;
                    foreach (FamilyParamRequirementData data in _paramDataList)
                    {
                        // The entry for a type is created once per run and reused, because Run
                        // clears every ListResultAndCorrectData before SeekBadParameters is
                        // called. Without that clear, IsFailed and ErrorBits from an earlier run
                        // would carry over into this one.
                        if (!data.ListResultAndCorrectData.ContainsKey(ft)) { data.ListResultAndCorrectData.Add(ft, new FamilyParamReqResult.ResultData()); }
                        FamilyParameter fp = null;
                        if (data.ParamData.ParamDefType == ParamDefinitionEnum.Builtin)
                        {
                            if (strParamMap.ContainsKey(data.ParamData.SelectedBuiltInParam.ToString()))
                            {
                                fp = strParamMap[data.ParamData.SelectedBuiltInParam.ToString()];
                            }
                        }
                        else
                        {         // Parameter Group was not an issue for ParamDefinitionEnum.Builtin or ParamDefinitionEnum.Shared, but it is for ParamDefinitionEnum.Custom due to user input variability.
                            if (strParamMap.ContainsKey(data.ParamData.CustomParam))
                            {
                                fp = strParamMap[data.ParamData.CustomParam];
                            }
                        }

                        bool fpAvailable = false;                                                                     // This is used to check whether or not fp is instantiated after the if condition below.
                        if (fp != null)
                        {
                            switch (fp.StorageType)
                            {
                                case StorageType.Double:
                                    data.ListResultAndCorrectData[ft].OriginalValueAsString = ft.AsValueString(fp);
                                    break;
                                case StorageType.Integer:
                                    data.ListResultAndCorrectData[ft].OriginalValueAsString = ft.AsValueString(fp);
                                    break;
                                case StorageType.String:
                                    data.ListResultAndCorrectData[ft].OriginalValueAsString = ft.AsString(fp);
                                    break;
                                case StorageType.ElementId:
                                    ElementId eleId = ft.AsElementId(fp);
                                    Element currentElement = doc.GetElement(eleId);
                                    if (currentElement != null)
                                    {
                                        if (currentElement.Category != null && !string.IsNullOrEmpty(currentElement.Category.Name)) { data.ListResultAndCorrectData[ft].OriginalValueAsString = currentElement.Category.Name + ": " + currentElement.Name; }
                                        else { data.ListResultAndCorrectData[ft].OriginalValueAsString = currentElement.Name; }
                                    }
                                    else { data.ListResultAndCorrectData[ft].OriginalValueAsString = CheckResources.String_None; }
                                    break;
                                case StorageType.None:
                                    break;
                            }
                            fpAvailable = true;
                        }
                        else { fpAvailable = false; }

                        // Filter out the params that are not contained in the list of type parameters for the family.
                        if (!fpList.Contains(fp)) { fpAvailable = false; }
                        else { fpAvailable = true; }

                        switch (data.Requirement)
                        {           // The Requirement is evaluated for all four criteria (Parameter type, ApplyTo, Value, Range of value)
                            case RequirementEnum.MustExist:         // fp must exist and any fp that are not correct in parameter type, apply to or value (with supplied value list), or Range of value should be flagged as bad.
                                if (fpAvailable)
                                {       // for this case it should be treated as bad parameter if Domain requirement is not met by fp.
                                    CheckFamilyParameterAgainstConfiguredData(doc, ft, fp, data);    // Adding error bits
                                }
                                else
                                {
                                    data.ListResultAndCorrectData[ft].IsFailed = true;
                                    data.ListResultAndCorrectData[ft].Reason = FamilyParamReqResult.FailureReason.NotExist;
                                }
                                break;
                            case RequirementEnum.MayExist:          // fp does not have to exist. Meaning that if fp is not found, it should not be flagged as bad.
                                if (fpAvailable)
                                {
                                    CheckFamilyParameterAgainstConfiguredData(doc, ft, fp, data);
                                }
                                break;
                            case RequirementEnum.MustNotExist:      // fp must not exist. If fp is found regardless of its validity, the param should be flagged as bad.
                                if (fpAvailable)
                                {
                                    data.ListResultAndCorrectData[ft].IsFailed = true;
                                    data.ListResultAndCorrectData[ft].Reason = FamilyParamReqResult.FailureReason.NotAbsence;
                                }
                                break;
                        }

                        if (data.ListResultAndCorrectData[ft].IsFailed && !badParamData.Contains(data))
                        {
                            badParamData.Add(data);
                        }
                    }
                }
            }
            else
            {
                // The check shows a dialog for non-family documents. Run already skips those, so
                // this is reached only when the Revit document and the wrapper disagree.
                MessageBox.Show(CheckResources.String_ThisCheckWorksOnlyOnFamilyDocuments, FamilyParameterRequirements.CheckName, MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1);
            }

            return badParamData;
        }

        /// <summary>
        /// Check whether or not the given fp complies with the ParamData, ValueRequirementData, and RealRangeList(If applicable).
        /// </summary>
        /// <param name="doc">The family document</param>
        /// <param name="famType">Family Type</param>
        /// <param name="fp">Family Parameter to investigate</param>
        /// <param name="data">The FamilyParameter Requirement Data</param>
        /// <remarks>This generates ErrorBit from the result and appends them to the given Dictionary. This is used in order to avoid duplication.</remarks>
        private void CheckFamilyParameterAgainstConfiguredData(Document doc, FamilyType famType, FamilyParameter fp, FamilyParamRequirementData data)
        {
            // Only the first mismatch is recorded, in the order type, then binding, then value.
            // Once the type is corrected, a later run can report a binding or value problem that
            // was hidden.
            if (fp.Definition.ParameterType != data.ParamData.ParamType)
            {       // if type is wrong
                SetReasonCorrection(data.ListResultAndCorrectData[famType], true, FamilyParamReqResult.FailureReason.ParamWrong, (int)FamilyParamReqResult.ErrorBit.ParamType, data.ParamData);
            }
            else if (fp.IsInstance != (data.ParamData.ApplyTo == ApplyToEnum.Instance))
            {     // if Instance binding is wrong
                SetReasonCorrection(data.ListResultAndCorrectData[famType], true, FamilyParamReqResult.FailureReason.ParamWrong, (int)FamilyParamReqResult.ErrorBit.ApplyTo, data.ParamData);
            }
            else
            {
                if (data.ValueRequirement)
                {
                    // StorageType here is the configured one, not the parameter's actual one, so a
                    // rule whose storage type differs from the parameter's uses the wrong
                    // comparison path.
                    if (data.ParamData.StorageType == StorageType.None)
                    {           // Should not occur generally
                        return;         // This case will be treated as requirement otherwise
                    }
                    else if (data.ParamData.StorageType == StorageType.ElementId)
                    {
                        CheckElementIdParameter(doc, famType, fp, data);
                    }
                    else if (data.ParamData.StorageType == StorageType.String)
                    {
                        CheckTextParameter(doc, famType, fp, data);
                    }
                    else
                    {
                        CheckNumberParameter(doc, famType, fp, data);
                    }
                }
            }
        }
        /// <summary>
        /// Check if the given Element Id Family Parameter value complies with the data.
        /// If it does not comply with the data, it stores error into the data. 
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="famType"></param>
        /// <param name="fp"></param>
        /// <param name="data"></param>
        private void CheckElementIdParameter(Document doc, FamilyType famType, FamilyParameter fp, FamilyParamRequirementData data)
        {
            ElementId paramId = famType.AsElementId(fp);
            Element paramEle = doc.GetElement(paramId);
            switch (data.ValueRequirementData.ValueMatchType)
            {
                case ValueRequirementEnum.MustMatch:
                    if (paramEle != null)
                    {
                        if (data.ValueRequirementData.CheckElementName)
                        {
                            if (data.ValueRequirementData.ValueList == null || data.ValueRequirementData.ValueList.Count == 0)
                            {
                                // A MustMatch rule that checks the element name but has an empty
                                // value list always fails and is flagged with the Max bit.
                                // CorrectFamilyParameterProblem has no branch for Max, so
                                // correcting it changes nothing.
                                SetReasonCorrection(data.ListResultAndCorrectData[famType], true, FamilyParamReqResult.FailureReason.ParamWrong, (int)FamilyParamReqResult.ErrorBit.Max, data.ParamData);
                            }
                            else if ((data.ValueRequirementData.CaseSensitive && data.ValueRequirementData.ValueList.Contains(paramEle.Name))
                                    || (!data.ValueRequirementData.CaseSensitive && ConvertToUpperCase(data.ValueRequirementData.ValueList).Contains(paramEle.Name.ToUpper())))
                            {
                            }
                            else
                            {
                                // The UnitType bit is used for an element-name mismatch. Its
                                // branch in CorrectFamilyParameterProblem is empty, so this case
                                // is reported but never changed.
                                SetReasonCorrection(data.ListResultAndCorrectData[famType], true, FamilyParamReqResult.FailureReason.ParamWrong, (int)FamilyParamReqResult.ErrorBit.UnitType, data.ValueRequirementData.ValueList[0]);
                            }
                        }
                    }
                    else
                    {
                        // A MustMatch ElementId rule fails when the parameter refers to no
                        // element. No correct value is supplied in this case, so it cannot be
                        // corrected from the stored value.
                        SetReasonCorrection(data.ListResultAndCorrectData[famType], true, FamilyParamReqResult.FailureReason.ParamWrong, (int)FamilyParamReqResult.ErrorBit.Value, data.ParamData);
                    }
                    break;
                case ValueRequirementEnum.MustNotMatch:
                    if (paramEle != null)
                    {
                        // The marker "REMOVE" is compared literally in
                        // CorrectFamilyParameterProblem, which then sets the parameter to
                        // ElementId -1 to clear it. Both places must use the same string.
                        SetReasonCorrection(data.ListResultAndCorrectData[famType], true, FamilyParamReqResult.FailureReason.ParamWrong, (int)FamilyParamReqResult.ErrorBit.Value, "REMOVE");  // Since have to not match, value has to be nothing to comply with the requirement.
                    }
                    break;
            }
        }
        /// <summary>
        /// Check if the given Text Family Parameter value complies with the data.
        /// If it does not comply with the data, it stores error into the data.
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="famType"></param>
        /// <param name="fp"></param>
        /// <param name="data"></param>
        private void CheckTextParameter(Document doc, FamilyType famType, FamilyParameter fp, FamilyParamRequirementData data)
        {
            string paramValue = famType.AsString(fp);

            switch (data.ValueRequirementData.ValueMatchType)
            {
                case ValueRequirementEnum.MustMatch:
                    if (string.IsNullOrEmpty(paramValue))
                    {
                        if (!(data.ValueRequirementData.ValueList == null || data.ValueRequirementData.ValueList.Count == 0))
                        {
                            if (data.ValueRequirementData.UseRegularExpression)
                            {
                                // A regular expression cannot supply a replacement value, so this
                                // overload marks the result as not correctable.
                                SetReasonCorrection(data.ListResultAndCorrectData[famType], true, FamilyParamReqResult.FailureReason.ParamWrong, (int)FamilyParamReqResult.ErrorBit.Min);
                            }
                            else
                            {
                                SetReasonCorrection(data.ListResultAndCorrectData[famType], true, FamilyParamReqResult.FailureReason.ParamWrong, (int)FamilyParamReqResult.ErrorBit.Min, data.ValueRequirementData.ValueList[0]);
                            }
                        }
                    }
                    else
                    {
                        if (data.ValueRequirementData.ValueList == null || data.ValueRequirementData.ValueList.Count == 0)
                        {         // If empty value is supplied. Supplying Empty value for Must-Match means Input a valid string value.
                            SetReasonCorrection(data.ListResultAndCorrectData[famType], true, FamilyParamReqResult.FailureReason.ParamWrong, (int)FamilyParamReqResult.ErrorBit.Min, string.Empty);
                        }
                        else if (data.ValueRequirementData.UseRegularExpression && data.ValueRequirementData.RegularExpressionList != null)
                        {         // If Regular Expression is used and does not satisfy the value comparison
                            if (!data.ValueRequirementData.RegularExpressionList.IsMatch(paramValue))
                            {
                                SetReasonCorrection(data.ListResultAndCorrectData[famType], true, FamilyParamReqResult.FailureReason.ParamWrong, (int)FamilyParamReqResult.ErrorBit.Min);
                            }
                        }
                        else if ((data.ValueRequirementData.CaseSensitive && data.ValueRequirementData.ValueList.Contains(paramValue))
                                 || (!data.ValueRequirementData.CaseSensitive && ConvertToUpperCase(data.ValueRequirementData.ValueList).Contains(paramValue.ToUpper())))
                        {         // match - Just pass - do nothing                      
                        }
                        else
                        {       // If simple string comparison is used and does not satisfy the value comparison
                            SetReasonCorrection(data.ListResultAndCorrectData[famType], true, FamilyParamReqResult.FailureReason.ParamWrong, (int)FamilyParamReqResult.ErrorBit.Min, data.ValueRequirementData.ValueList[0]);
                        }
                    }
                    break;
                case ValueRequirementEnum.MustNotMatch:
                    if (string.IsNullOrEmpty(paramValue))
                    {                                   // An empty parameter is bad only if the supplied value list is empty as well.
                        if (data.ValueRequirementData.ValueList == null || data.ValueRequirementData.ValueList.Count == 0)
                        {
                            SetReasonCorrection(data.ListResultAndCorrectData[famType], true, FamilyParamReqResult.FailureReason.ParamWrong, (int)FamilyParamReqResult.ErrorBit.Min);
                        }
                    }
                    else
                    {                                   // If not empty, then compare the contents.
                        if (!(data.ValueRequirementData.ValueList == null || data.ValueRequirementData.ValueList.Count == 0))
                        {
                            if (data.ValueRequirementData.UseRegularExpression && data.ValueRequirementData.RegularExpressionList != null)
                            {       // If regular expression is used in comparison
                                if (data.ValueRequirementData.RegularExpressionList.IsMatch(paramValue))
                                {       // Since must not match, this is a bad case
                                    SetReasonCorrection(data.ListResultAndCorrectData[famType], true, FamilyParamReqResult.FailureReason.ParamWrong, (int)FamilyParamReqResult.ErrorBit.Min);
                                }
                            }
                            else if ((data.ValueRequirementData.CaseSensitive && data.ValueRequirementData.ValueList.Contains(paramValue))
                                    || (!data.ValueRequirementData.CaseSensitive && ConvertToUpperCase(data.ValueRequirementData.ValueList).Contains(paramValue.ToUpper())))
                            {       // If Must Not Match - then found values in the list - this is a Bad case
                                SetReasonCorrection(data.ListResultAndCorrectData[famType], true, FamilyParamReqResult.FailureReason.ParamWrong, (int)FamilyParamReqResult.ErrorBit.Min);
                            }
                        }
                    }
                    break;
            }
        }
        /// <summary>
        /// The type's value of a numeric family parameter. AsDouble returns null for
        /// integer-stored parameters, so those are read with AsInteger.
        /// </summary>
        private static double numericValue(FamilyType famType, FamilyParameter fp)
        {
            return (fp.StorageType == StorageType.Integer) ? famType.AsInteger(fp).Value : famType.AsDouble(fp).Value;
        }
        /// <summary>
        /// Check if the given Number Family Parameter value complies with the data.
        /// If it does not comply with the data, it stores error into the data.
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="famType"></param>
        /// <param name="fp"></param>
        /// <param name="data"></param>
        private void CheckNumberParameter(Document doc, FamilyType famType, FamilyParameter fp, FamilyParamRequirementData data)
        {
            string paramValueStr = famType.AsValueString(fp);
            double paramValueNum = 0;
            if (paramValueStr != null)
            {
                try
                {
                    paramValueNum = numericValue(famType, fp);
                    if (data.ValueRequirementData.UnitInfo != null)
                    {
                        // The value is compared in the display units of the rule. For example, an
                        // internal value of 1.0 could become 304.8 when the rule's UnitInfo is in
                        // millimetres.
                        paramValueNum = data.ValueRequirementData.UnitInfo.ConvertFromRevitInternalUnit(paramValueNum);
                    }
                }
                catch
                {
                }
            }

            switch (data.ValueRequirementData.ValueMatchType)
            {
                case ValueRequirementEnum.MustMatch:
                    if (string.IsNullOrEmpty(paramValueStr))
                    {
                        if (!(data.ValueRequirementData.ValueList == null || data.ValueRequirementData.ValueList.Count == 0))
                        {
                            if (data.ValueRequirementData.RangeList != null && data.ValueRequirementData.RangeList.IsASingleValue())
                            {
                                SetReasonCorrection(data.ListResultAndCorrectData[famType], true, FamilyParamReqResult.FailureReason.ParamWrong, (int)FamilyParamReqResult.ErrorBit.Min, data.ValueRequirementData.RangeList.TextValue);
                            }
                            else
                            {
                                SetReasonCorrection(data.ListResultAndCorrectData[famType], true, FamilyParamReqResult.FailureReason.ParamWrong, (int)FamilyParamReqResult.ErrorBit.Min);
                            }
                        }
                    }
                    else
                    {
                        if (data.ValueRequirementData.ValueList == null || data.ValueRequirementData.ValueList.Count == 0)
                        {                // Empty supplied value - comparing against blank value is impossible, so it is assigned as an error
                            SetReasonCorrection(data.ListResultAndCorrectData[famType], true, FamilyParamReqResult.FailureReason.ParamWrong, (int)FamilyParamReqResult.ErrorBit.Min, string.Empty);
                        }
                        else if (data.ValueRequirementData.RangeList != null)
                        {           // If filled with at least one value and not empty.
                            if (data.ValueRequirementData.RangeList.IsMatch(paramValueNum))
                            {       // match - Just pass - do nothing

                            }
                            else
                            {       // If to be compared against at least one value and is not empty.
                                if (data.ValueRequirementData.RangeList.IsASingleValue())
                                {
                                    SetReasonCorrection(data.ListResultAndCorrectData[famType], true, FamilyParamReqResult.FailureReason.ParamWrong, (int)FamilyParamReqResult.ErrorBit.Min, data.ValueRequirementData.RangeList.TextValue);
                                }
                                else
                                {
                                    SetReasonCorrection(data.ListResultAndCorrectData[famType], true, FamilyParamReqResult.FailureReason.ParamWrong, (int)FamilyParamReqResult.ErrorBit.Min);
                                }
                            }
                        }
                        else if (ConvertToUpperCase(data.ValueRequirementData.ValueList).Contains(paramValueStr.ToUpper()))
                        {               // Simple text comparison but found match - pass - nothing needs to be done
                        }
                        else
                        {               // Simple text comparison but not a match.
                            SetReasonCorrection(data.ListResultAndCorrectData[famType], true, FamilyParamReqResult.FailureReason.ParamWrong, (int)FamilyParamReqResult.ErrorBit.Min, data.ValueRequirementData.ValueList[0]);
                        }
                    }
                    break;
                case ValueRequirementEnum.MustNotMatch:
                    if (string.IsNullOrEmpty(paramValueStr))
                    {
                        if (data.ValueRequirementData.ValueList == null || data.ValueRequirementData.ValueList.Count == 0)
                        {   // An empty parameter is bad only if the supplied value list is empty as well.
                            SetReasonCorrection(data.ListResultAndCorrectData[famType], true, FamilyParamReqResult.FailureReason.ParamWrong, (int)FamilyParamReqResult.ErrorBit.Min);
                        }
                    }
                    else
                    {   // Empty particular value - checking existing. Not handling empty range because it is highly context dependent. If requirement was set to be not empty, then make sure contents are filled.
                        if (!(data.ValueRequirementData.ValueList == null || data.ValueRequirementData.ValueList.Count == 0))
                        {
                            if (data.ValueRequirementData.RangeList != null)
                            {
                                if (data.ValueRequirementData.RangeList.IsMatch(paramValueNum))
                                {
                                    SetReasonCorrection(data.ListResultAndCorrectData[famType], true, FamilyParamReqResult.FailureReason.ParamWrong, (int)FamilyParamReqResult.ErrorBit.Min);
                                }
                            }
                            else if ((ConvertToUpperCase(data.ValueRequirementData.ValueList)).Contains(paramValueNum.ToString().ToUpper()))
                            {
                                SetReasonCorrection(data.ListResultAndCorrectData[famType], true, FamilyParamReqResult.FailureReason.ParamWrong, (int)FamilyParamReqResult.ErrorBit.Min);
                            }
                        }
                    }
                    break;
            }
        }
        /// <summary>
        /// Quick initialization for ResultData with the given parameters. It is a shorthand method to be used when there are so many calls of these objects without losing any context and becomes too verbose.
        /// </summary>
        /// <param name="resultData">FamilyParamReqResult.ResultData to initialize from</param>
        /// <param name="failed">Whether or not the data is failed - indicates validity of the result</param>
        /// <param name="reason">The failure reason of a for family parameter. Not applicable if the failed parameter to this method is false.</param>
        /// <param name="bitCode">The ErrorBit code for the data.</param>
        /// <param name="paramData">The ParamData to correct if applicable. The Result data could take this as the Correct value.</param>
        /// <param name="correctValue">A correct value for correction to show if applicable.</param>
        private void SetReasonCorrection(FamilyParamReqResult.ResultData resultData, bool failed, FamilyParamReqResult.FailureReason reason, int bitCode, ParamData paramData, string correctValue)
        {
            resultData.IsFailed = failed;
            resultData.Reason = reason;
            resultData.ErrorBits[bitCode] = true;

            // The result counts as not correctable only when there is neither a ParamData nor a
            // correct value. An empty string still counts as a correct value.
            if (paramData == null /* bad */ && correctValue == null)
            {
                resultData.NotCorrectable = true;
            }
            else
            {
                resultData.NotCorrectable = false;

                if (correctValue != null)
                {       // if correctValue is supplied, use it. 
                    resultData.CorrectValueAsString = correctValue;
                }
                if (paramData != null)
                {       // if paramData is supplied, use it.
                    switch (bitCode)
                    {
                        case (int)FamilyParamReqResult.ErrorBit.ParamType:
                            resultData.CorrectParamType = paramData.ParamType;
                            break;
                        case (int)FamilyParamReqResult.ErrorBit.ApplyTo:
                            resultData.CorrectApplyTo = paramData.ApplyTo;
                            break;
                        case (int)FamilyParamReqResult.ErrorBit.Value:
                        case (int)FamilyParamReqResult.ErrorBit.UnitType:
                        case (int)FamilyParamReqResult.ErrorBit.Min:
                        case (int)FamilyParamReqResult.ErrorBit.Max:
                        default:
                            break;
                    }
                }
            }
        }
        /// <summary>
        /// Another quick initialization for ResultData. But it assumes the correctValue is the only data needed for the correction.
        /// </summary>
        /// <param name="resultData">Result Data to set</param>
        /// <param name="failed">indicate whether the result was failed</param>
        /// <param name="reason">Reason for failure</param>
        /// <param name="bitCode">Error Bit Code for the checking</param>
        /// <param name="correctValue">A correct value for correction to show</param>
        private void SetReasonCorrection(FamilyParamReqResult.ResultData resultData, bool failed, FamilyParamReqResult.FailureReason reason, int bitCode, string correctValue)
        {
            SetReasonCorrection(resultData, failed, reason, bitCode, null, correctValue);
        }
        /// <summary>
        /// Another quick initialization of resultData, but it assumes the ParamData is what matters for the correction.
        /// </summary>
        /// <param name="resultData">Result Data to set</param>
        /// <param name="failed">indicate whether the result was failed</param>
        /// <param name="reason">Reason for failure</param>
        /// <param name="bitCode">Error Bit Code for the checking</param>
        /// <param name="paramData">ParamData for the correction</param>
        private void SetReasonCorrection(FamilyParamReqResult.ResultData resultData, bool failed, FamilyParamReqResult.FailureReason reason, int bitCode, ParamData paramData)
        {
            SetReasonCorrection(resultData, failed, reason, bitCode, paramData, null);
        }
        /// <summary>
        /// Another quick initialization of resultData, but it just indicates whether this is a correctable result or not. Therefore the 'correction' would simply only mean 'null'.
        /// </summary>
        /// <param name="resultData">Result Data to set</param>
        /// <param name="failed">indicate whether the result was failed</param>
        /// <param name="reason">Reason for failure</param>
        /// <param name="bitCode">Error Bit Code for the checking</param>
        /// <param name="notCorrectable"><value>true</value> indicates correction is null</param>
        private void SetReasonCorrection(FamilyParamReqResult.ResultData resultData, bool failed, FamilyParamReqResult.FailureReason reason, int bitCode, bool notCorrectable)
        {
            // The notCorrectable argument is ignored. Passing null for both ParamData and the
            // correct value is what marks the result as not correctable.
            SetReasonCorrection(resultData, failed, reason, bitCode, null, null);
        }
        /// <summary>
        /// Another quick initialization of resultData that marks the result as not correctable.
        /// </summary>
        /// <param name="resultData">Result Data to set</param>
        /// <param name="failed">indicate whether the result was failed</param>
        /// <param name="reason">Reason for failure</param>
        /// <param name="bitCode">Error Bit Code for the checking</param>
        private void SetReasonCorrection(FamilyParamReqResult.ResultData resultData, bool failed, FamilyParamReqResult.FailureReason reason, int bitCode)
        {
            SetReasonCorrection(resultData, failed, reason, bitCode, true);
        }
        /// <summary>
        /// Correct the given family parameter problem according to the given specifications.
        /// </summary>
        /// <param name="doc">The family document</param>
        /// <param name="famParam">The family parameter to correct</param>
        /// <param name="data">The specification of the requirement to correct the given family parameter.</param>
        /// <param name="resultData">The result data holding the error bits (<see cref="BIMStandardsManager.Results.FamilyParamReqResult.ResultData.ErrorBits"/>) and the correction data.</param>
        private void CorrectFamilyParameterProblem(Document doc, FamilyParameter famParam, FamilyParamRequirementData data, FamilyParamReqResult.ResultData resultData)
        {
            if (doc == null) { return; }
            if (!doc.IsFamilyDocument) { return; }
            if (famParam == null) { return; }
            if (data == null) { return; }
            if (resultData == null) { return; }

            FamilyManager fm = doc.FamilyManager;
            if (resultData.ErrorBits[(int)FamilyParamReqResult.ErrorBit.ParamType])
            {   // Issue due to param def types: Not possible to change type binding for shared params and built-in params so only for custom params
                if (data.ParamData.ParamDefType == FamilyParameterRequirements.ParamDefinitionEnum.Custom)
                {
                    ChangeCustomFamilyParameterType(doc, famParam, resultData.CorrectParamType);
                }
            }
            else if (resultData.ErrorBits[(int)FamilyParamReqResult.ErrorBit.ApplyTo])
            {
                switch (resultData.CorrectApplyTo)
                {
                    case ApplyToEnum.Instance:
                        fm.MakeInstance(famParam);
                        break;
                    case ApplyToEnum.Type:
                        fm.MakeType(famParam);
                        break;
                }
            }
            else if (resultData.ErrorBits[(int)FamilyParamReqResult.ErrorBit.Value])
            {
                if (resultData.CorrectValueAsString == "REMOVE")
                {
                    ElementId astract = new ElementId(-1);
                    if (!famParam.IsReadOnly)
                    {
                        try
                        {
                            fm.Set(famParam, astract);
                        }
                        catch { }
                    }
                }
            }
            else if (resultData.ErrorBits[(int)FamilyParamReqResult.ErrorBit.UnitType])
            {
            }
            else if (resultData.ErrorBits[(int)FamilyParamReqResult.ErrorBit.Min])
            {
                switch (data.ParamData.StorageType)
                {
                    case StorageType.None:
                        break;
                    case StorageType.ElementId:
                        break;
                    case StorageType.Double:
                        if (BIMStandardsManager.Windows.ValueReqWindow.ExamplesAvailableForNumbers(data.ParamData.ParamType))
                        {
                            if (!famParam.IsReadOnly)
                            {
                                // The UnitInfo conversion applies only when
                                // ExamplesAvailableForNumbers holds for the parameter type.
                                // CorrectValueAsString must parse with the current culture here,
                                // because FromXml rewrote ValueList into current-culture text.
                                double correctNumber = System.Convert.ToDouble(resultData.CorrectValueAsString);
                                fm.Set(famParam, (data.ValueRequirementData.UnitInfo != null) ? data.ValueRequirementData.UnitInfo.ConvertToRevitInternalUnit(correctNumber) : correctNumber);
                            }
                        }
                        else
                        {
                            double convertedDouble;
                            if (double.TryParse(resultData.CorrectValueAsString, out convertedDouble))
                            {
                                if (!famParam.IsReadOnly)
                                {
                                    fm.Set(famParam, System.Convert.ToDouble(resultData.CorrectValueAsString));
                                }
                            }
                            else
                            {
                                try
                                {
                                    if (!famParam.IsReadOnly)
                                    {
                                        fm.SetValueString(famParam, resultData.CorrectValueAsString);
                                    }
                                }
                                catch { }
                            }
                        }
                        break;
                    case StorageType.Integer:
                        if (BIMStandardsManager.Windows.ValueReqWindow.ExamplesAvailableForNumbers(data.ParamData.ParamType))
                        {
                            if (!famParam.IsReadOnly)
                            {
                                // The converted value goes through Convert.ToInt32 before the unit
                                // conversion, so a correct value with a fractional part throws
                                // here. The catch in Correct then rolls back the whole
                                // transaction, including corrections already made for other
                                // parameters.
                                int correctInt = System.Convert.ToInt32(resultData.CorrectValueAsString);
                                if (data.ValueRequirementData.UnitInfo == null)
                                    fm.Set(famParam, correctInt);
                                else
                                    fm.Set(famParam, data.ValueRequirementData.UnitInfo.ConvertToRevitInternalUnit(correctInt));
                            }
                        }
                        else
                        {
                            int convertedInt32;
                            if (int.TryParse(resultData.CorrectValueAsString, out convertedInt32))
                            {
                                if (!famParam.IsReadOnly)
                                {
                                    fm.Set(famParam, System.Convert.ToInt32(resultData.CorrectValueAsString));
                                }
                            }
                            else
                            {
                                try
                                {
                                    if (!famParam.IsReadOnly)
                                    {
                                        fm.SetValueString(famParam, resultData.CorrectValueAsString);
                                    }
                                }
                                catch { }
                            }
                            break;
                        }

                        break;
                    case StorageType.String:
                        if (!famParam.IsReadOnly)
                        {
                            fm.Set(famParam, resultData.CorrectValueAsString);
                        }
                        break;
                }
            }
        }
        /// <summary>
        /// Change the parameter type of the Custom Type (Non-Builtin) family parameter by removing it and adding it again with the same name, group and binding.
        /// </summary>
        /// <param name="doc">The family document</param>
        /// <param name="fp">The family parameter to change</param>
        /// <param name="pt">The parameter type to be assigned to the parameter</param>
        private void ChangeCustomFamilyParameterType(Document doc, FamilyParameter fp, ParameterType pt)
        {
            if (!doc.IsFamilyDocument) { return; }
            if (fp == null) { return; }

            FamilyManager fm = doc.FamilyManager;
            string name = fp.Definition.Name;
            BuiltInParameterGroup group = fp.Definition.ParameterGroup;
            bool instance = fp.IsInstance;
            SubTransaction subTransaction = new SubTransaction(doc);

            try
            {                   // To handle cases such as when unable to change type for some reason.
                // If AddParameter throws after RemoveParameter has succeeded, the sub-transaction
                // is rolled back so the parameter is kept, and the exception is swallowed.
                subTransaction.Start();
                fm.RemoveParameter(fp);
                fm.AddParameter(name, group, pt, instance);
                subTransaction.Commit();
            }
            catch
            {
                if (subTransaction.HasStarted())
                {
                    subTransaction.RollBack();
                }
            }
        }
        /// <summary>
        /// Add a new custom family parameter to the given document. Please see the Remarks section.
        /// </summary>
        /// <param name="paramData">Data for the parameter to add.</param>
        /// <param name="doc">Document to add this family parameter to.</param>
        /// <remarks>If Custom Parameter, ParamData needs the following member variables for the successful addition:<br/>
        /// - ParamDefType<br/>
        /// - ParamType<br/>
        /// - ParamGroup
        /// <br/><br/>
        /// If Shared Parameter, ParamData needs the following member variables for the successful addition:<br/>
        /// - ParamDefType<br/>
        /// - ParamType<br/>
        /// - ParamGroup<br/>
        /// - CustomParam<br/>
        /// </remarks>
        private void AddCustomFamilyParameter(ParamData paramData, Document doc)
        {
            if (!doc.IsFamilyDocument) { return; }
            if (paramData == null) { return; }
            // Every ParamData is created with a non-empty CustomParam from resources, so this
            // guard applies only when that value has been cleared.
            if (string.IsNullOrEmpty(paramData.CustomParam)) { return; }

            try
            {
                FamilyManager fm = doc.FamilyManager;
                if (paramData.ParamDefType == ParamDefinitionEnum.Custom)
                {
                    if (fm.get_Parameter(paramData.CustomParam) == null)
                    {
                        fm.AddParameter(paramData.CustomParam,
                            paramData.ParamGroup,
                            paramData.ParamType,
                            (paramData.ApplyTo == ApplyToEnum.Instance) ? true : false
                            );
                    }
                }
                else if (paramData.ParamDefType == ParamDefinitionEnum.Shared)
                {
                    // Get shared parameter definitions for the current project
                    List<Definition> currentDefinitions = GetSharedParameterDefinitions(doc);
                    ExternalDefinition externalDef = null;
                    foreach (Definition d in currentDefinitions)
                    {
                        // Every shared definition whose name matches is tried. The get_Parameter
                        // check means only the first match is actually added.
                        if (d.Name == paramData.CustomParam)
                        {
                            externalDef = d as ExternalDefinition;
                            if (externalDef != null)
                            {
                                if (fm.get_Parameter(paramData.CustomParam) == null)
                                {
                                    fm.AddParameter(
                                        externalDef,
                                        paramData.ParamGroup,
                                        (paramData.ApplyTo == ApplyToEnum.Instance) ? true : false);
                                }
                            }
                        }
                    }
                }
            }
            catch { }
        }
        /// <summary>
        /// Remove the given custom family parameter from the given document. Please see the Remarks section.
        /// </summary>
        /// <param name="fp">The family parameter to remove</param>
        /// <param name="doc">The family document that the given family parameter belongs to</param>
        /// <remarks>
        /// In case of non-Custom parameter is queried to be removed by this method (e,g, built-in parameter etc.), the method will just ignore it.
        /// </remarks>
        private void RemoveCustomFamilyParameter(FamilyParameter fp, Document doc)
        {
            if (!doc.IsFamilyDocument) { return; }
            if (fp == null) { return; }

            try
            {
                FamilyManager fm = doc.FamilyManager;
                fm.RemoveParameter(fp);
            }
            catch { }
        }
        /// <summary>
        /// Based to the specified ParamData, search for and identify the exisiting family parameter in the given document that corresponds to it. Please see the Remarks section carefully.
        /// </summary>
        /// <param name="paramData">The data of the family parameter to search for.</param>
        /// <param name="doc">The document that the user is searching for.</param>
        /// <returns>Family paramterer if exists in the given document. Otherwishe null</returns>
        /// <remarks>
        /// If ParamDefType is Builtin, the method will look for the parameter using the variable SelectedBuiltInParam inside the paramData argument. Only the BuiltInParam is used for this method.
        /// If ParamDefType is CustomParam, the method will look for the parameter using the string variable CustomParam inside the paramData argument.
        /// Other member variables inside the paramData argument other than SelectedBuiltInParam and CustomParam var are ignored.
        /// </remarks>
        private FamilyParameter FindFamilyParameter(ParamData paramData, Document doc)
        {
            if (!doc.IsFamilyDocument) { return null; }
            if (paramData == null) { return null; }
            // This guard returns null even for built-in lookups, which never use CustomParam,
            // whenever CustomParam is empty. Shared definitions always return null here, so
            // ParamWrong results for them are never corrected.
            if (string.IsNullOrEmpty(paramData.CustomParam)) { return null; }

            FamilyManager fm = doc.FamilyManager;
            if (paramData.ParamDefType == ParamDefinitionEnum.Builtin)
            {
                FamilyParameter fp = fm.get_Parameter(paramData.SelectedBuiltInParam);
                if (fp != null)
                {
                    return fp;
                }
            }
            else if (paramData.ParamDefType == ParamDefinitionEnum.Custom)
            {
                FamilyParameter fp = fm.get_Parameter(paramData.CustomParam);
                if (fp != null)
                {
                    return fp;
                }
            }
            return null;
        }
        /// <summary>
        /// Convert a list of strings to entirely uppercase strings.
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        private List<string> ConvertToUpperCase(List<string> list)
        {
            List<string> output = new List<string>();
            foreach (string item in list)
            {
                output.Add(item.ToUpper());
            }
            return output;
        }
        /// <summary>
        /// Convert the FamilyParameterSet to a String-to-FamilyParameter Dictionary. The Key of the Dictionary will be the string, while the value of the dictionary is the FamilyParameter.
        /// The string in this function will be built based on the family parameter since it can retrieve both builtin and non-builtin parameters unlike ParameterSet iterator.
        /// </summary>
        /// <param name="doc">The family document</param>
        /// <param name="fpSet">Revit FamilyParameterSet to convert</param>
        /// <returns>Dictionary of string - Revit Family Parameter pair</returns>
        /// <remarks>
        /// Built-in parameters are keyed by the name of the built-in parameter enum value, other parameters by their definition name.
        /// </remarks>
        private Dictionary<string, FamilyParameter> BuildStrParamToFamParamDict(Document doc, FamilyParameterSet fpSet)
        {
            Dictionary<string, FamilyParameter> output = new Dictionary<string, FamilyParameter>();
            FamilyParameterSetIterator fpsIti = fpSet.ForwardIterator();
            fpsIti.Reset();

            while (fpsIti.MoveNext())
            {
                FamilyParameter famPar = fpsIti.Current as FamilyParameter;
                if (famPar != null)
                {
                    InternalDefinition defInt = famPar.Definition as InternalDefinition;
                    if (defInt != null)
                    {
                        // Built-in parameters are keyed by their enum name, and other parameters
                        // by display name. SeekBadParameters looks them up the same way. When
                        // names collide, the first parameter found wins.
                        if (defInt.BuiltInParameter == BuiltInParameter.INVALID)
                        {         // Custom
                            if (!output.ContainsKey(defInt.Name))
                            {
                                output.Add(defInt.Name, famPar);
                            }
                        }
                        else
                        {
                            if (!output.ContainsKey(defInt.BuiltInParameter.ToString()))
                            {
                                output.Add(defInt.BuiltInParameter.ToString(), famPar);
                            }
                        }
                    }
                }
            }

            return output;
        }
        /// <summary>
        /// Convert the FamilyParameterSet from the Revit API to the List of FamilyParameter
        /// </summary>
        /// <param name="fpSet">FamilyParameterSet to convert</param>
        /// <returns>List of Family Parameters</returns>
        private List<FamilyParameter> ConvertToList(FamilyParameterSet fpSet)
        {
            List<FamilyParameter> output = new List<FamilyParameter>();
            FamilyParameterSetIterator fpsIti = fpSet.ForwardIterator();
            fpsIti.Reset();

            while (fpsIti.MoveNext())
            {
                FamilyParameter famPar = fpsIti.Current as FamilyParameter;
                if (famPar != null)
                {
                    output.Add(famPar);
                }
            }

            return output;
        }
        /// <summary>
        /// Convert the ParameterSet from the Revit API to the List of Parameter.
        /// </summary>
        /// <param name="pSet">ParameterSet to convert</param>
        /// <returns>List of Parameters</returns>
        private List<Parameter> ConvertToList(ParameterSet pSet)
        {
            List<Parameter> output = new List<Parameter>();
            ParameterSetIterator iti = pSet.ForwardIterator();
            iti.Reset();
            while (iti.MoveNext())
            {
                Parameter par = iti.Current as Parameter;
                if (par != null)
                {
                    output.Add(par);
                }
            }

            return output;
        }
        
        /// <summary>
        /// Used just for GUI purpose. Also, build to avoid using the slow EnumDisplayHelper frequently.
        /// </summary>
        public static Dictionary<BuiltInParameter, string> _nicerBuiltinParamDisplayNameDict = new Dictionary<BuiltInParameter, string>();
        private void BuildNicerDisplayNameCache()
        {
            // The cache is static and filled once, by the first constructor call. ParamData's
            // constructor indexes it directly, so it must be filled before any ParamData is
            // created, including during deserialization.
            if (_nicerBuiltinParamDisplayNameDict.Count > 0) { return; }

            // Build from the beginning.
            foreach (BIMStandardsManager.Helpers.EnumDisplayHelper.EnumDisplay enumDisplay in EnumDisplayHelper.Instance.ListOfBuiltInParameter)
            {
                if (!_nicerBuiltinParamDisplayNameDict.ContainsKey((BuiltInParameter)enumDisplay.Object))
                {
                    _nicerBuiltinParamDisplayNameDict.Add((BuiltInParameter)enumDisplay.Object, enumDisplay.Display);
                }
            }
        }

        /// <summary>
        /// Get a list of FamilyParamRequirementData from the current model (Either Opened Document or Family Instance)
        /// The function opens the associated family document in the background without making any changes. It might not even has to change the view at all.
        /// The function will list down all of the parameters in the family and list down all of the types, then create FamilyParameteRequirementData structure out of them and return.
        /// </summary>
        /// <returns>List of FamilyParameterRequirementData built from information from the current model.</returns>
        public List<FamilyParamRequirementData> GetParamDataListFromCurrentModel()
        {
            List<FamilyParamRequirementData> output = new List<FamilyParamRequirementData>();
            Document doc = SessionManager.GetInstance().CurrentModel.GetRevitDoc();
            FamilyManager currentFamilyManager = null;
            Document openedFamilyDocument = null;

            if (doc.IsFamilyDocument)
            {
                currentFamilyManager = doc.FamilyManager;
            }
            else
            {
                try
                {
                    // _famIns is set only by SelectFamilyInstance. In a project document with no
                    // instance picked, this line throws, and the error is wrapped as an
                    // ApplicationException.
                    openedFamilyDocument = doc.EditFamily(_famIns.Symbol.Family);
                    currentFamilyManager = openedFamilyDocument.FamilyManager;
                }
                catch (Exception ex)
                {
                    throw new ApplicationException(ExceptionResources.String_UnableToEditTheAssociatedFamily, ex);
                }
            }
            
            FamilyParameterSet paramSet = currentFamilyManager.Parameters;
            List<FamilyParameter> paramList = ConvertToList(paramSet);
            // The shared definitions come from the host document's application. A family
            // parameter counts as shared when its GUID matches an entry in the shared-parameter
            // file.
            List<Definition> sharedParameterDefinitions = GetSharedParameterDefinitions(doc);
            foreach (FamilyParameter fp in paramList)
            {
                Definition pDef = fp.Definition;
                InternalDefinition pDefInternal = pDef as InternalDefinition;
                ExternalDefinition pDefExternal = pDef as ExternalDefinition;
                if (pDefInternal != null || pDefExternal != null)
                {
                    FamilyParamRequirementData data = new FamilyParamRequirementData();
                    if (pDefInternal != null)
                    {     // Internal
                        if (pDefInternal.BuiltInParameter == BuiltInParameter.INVALID)
                        {     // Custom or shared
                            if (sharedParameterDefinitions.Count > 0 && fp.IsShared && sharedParameterDefinitions.Exists(d => d is ExternalDefinition && ((ExternalDefinition)d).GUID == fp.GUID))
                            {
                                // For Shared Parameter
                                data.ParamData.ParamDefType = ParamDefinitionEnum.Shared;
                                data.ParamData.CustomParam = pDefInternal.Name;
                            }
                            else
                            {
                                // For Custom Parameter
                                data.ParamData.ParamDefType = ParamDefinitionEnum.Custom;
                                data.ParamData.CustomParam = pDefInternal.Name;
                            }
                        }
                        else
                        {     // Built-in
                            data.ParamData.ParamDefType = ParamDefinitionEnum.Builtin;
                            data.ParamData.SelectedBuiltInParam = pDefInternal.BuiltInParameter;
                        }
                        data.ParamData.StorageType = fp.StorageType;
                        data.ParamData.ParamGroup = pDefInternal.ParameterGroup;
                        data.ParamData.ParamType = pDefInternal.ParameterType;
                        data.ParamData.ApplyTo = (fp.IsInstance) ? FamilyParameterRequirements.ApplyToEnum.Instance : FamilyParameterRequirements.ApplyToEnum.Type;
                        data.ParamData.Retrieved = true;

                        if (fp.StorageType == StorageType.Double || fp.StorageType == StorageType.Integer)
                        {
                            if (currentFamilyManager.CurrentType != null && !string.IsNullOrEmpty(currentFamilyManager.CurrentType.AsValueString(fp)))
                            {
                                data.ValueRequirementData.ValueList.Add(currentFamilyManager.CurrentType.AsValueString(fp));
                                // NumberString holds the internal value in invariant culture,
                                // while ValueList holds the display string of the current type.
                                data.ValueRequirementData.NumberString = numericValue(currentFamilyManager.CurrentType, fp).ToString(CultureInfo.InvariantCulture);
                            }
                        }
                        else if (fp.StorageType == StorageType.ElementId)
                        {
                            if (currentFamilyManager.CurrentType != null)
                            {
                                ElementId eId = currentFamilyManager.CurrentType.AsElementId(fp);
                                Element e = doc.GetElement(eId);
                                if (e != null)
                                {
                                    data.ValueRequirementData.ValueList.Add(e.Name);
                                }
                            }
                        }
                        else if (fp.StorageType == StorageType.String)
                        {
                            if (currentFamilyManager.CurrentType != null && !string.IsNullOrEmpty(currentFamilyManager.CurrentType.AsString(fp)))
                            {
                                data.ValueRequirementData.ValueList.Add(currentFamilyManager.CurrentType.AsString(fp));
                            }
                        }
                        output.Add(data);
                    }
                }
            }

            if (openedFamilyDocument != null)
            {
                try
                {
                    // The family document was opened only to read values, so it is closed without
                    // saving.
                    openedFamilyDocument.Close(false);
                }
                catch
                {
                }
            }

            return output;
        }
        /// <summary>
        /// Is the current document the Revit Model?
        /// That is, is the document not a Family Document.
        /// </summary>
        public bool IsDocRVT
        {
            get { return (!SessionManager.GetInstance().CurrentModel.IsFamily); }
        }
        /// <summary>
        /// Pick a family instance in the host context. This will require user interactive workflow (Selection Filter for Family Instances Only).
        /// This is used when the user wants to sample the family instance in context so that the family parameter check could fetch out the information for the particular context.
        /// </summary>
        public void SelectFamilyInstance()
        {
            _famIns = null;
            Document doc = SessionManager.GetInstance().CurrentModel.GetRevitDoc();
            Autodesk.Revit.UI.UIDocument uidoc = new Autodesk.Revit.UI.UIDocument(doc);
            // The selection is cleared before picking, so the count test below reflects only the
            // element the user picks.
            uidoc.Selection.SetElementIds(new List<ElementId>());

            string description = string.Empty;
            bool userSelected = false;
            bool cancelRetrying = false;
            FamilyInstance selectedInstance = null;
            while ((!userSelected || selectedInstance == null) && !cancelRetrying)
            {
                string message = CheckResources.String_PickAFamilyInstanceToRetrieveParameters;                 //Resource String:- "Pick a Family Instance to retrieve Parmeter Information:"
                userSelected = SelectionHelper.PickElement(uidoc, message);
                if (uidoc.Selection.GetElementIds().Count == 0)
                {   // Did not select anything
                    userSelected = false;
                }
                else
                {
                    userSelected = true;
                }
                if (!userSelected)
                {
                    description = CheckResources.String_NoElementsHaveBeenSelected;    // Resource String: - No element has been selected.
                    DialogResult answer = MessageBox.Show(description + CheckResources.String_WouldYouLikeAnotherTry, CheckName, MessageBoxButtons.YesNo, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                    if (answer == DialogResult.No)
                    {
                        cancelRetrying = true;
                    }
                    else
                    {
                        cancelRetrying = false;
                    }
                }
                else
                {
                    var selectedElementId = uidoc.Selection.GetElementIds().GetEnumerator();
                    // Only the first selected element is considered, even if the pick returns
                    // several.
                    selectedElementId.MoveNext();
                    selectedInstance = doc.GetElement(selectedElementId.Current) as FamilyInstance;

                    if (selectedInstance != null)
                    {
                        break;
                    }
                    else
                    {
                        description = CheckResources.String_SelectedElementIsNotAFamilyInstance;   // Resource string: - The selected element is not a family instance.
                        DialogResult answer = MessageBox.Show(description + CheckResources.String_WouldYouLikeAnotherTry, CheckName, MessageBoxButtons.YesNo, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                        if (answer == DialogResult.No)
                        {
                            cancelRetrying = true;
                        }
                        else
                        {
                            cancelRetrying = false;
                        }
                    }
                }
            }

            if (userSelected && selectedInstance != null)
            {
                _famIns = selectedInstance;
            }
        }
        /// <summary>
        /// Retrieve the first value in the enum as returned by Enum.GetValues.
        /// This is being used as a method to determine default values for the forms.
        /// </summary>
        /// <typeparam name="T">The type of an enum</typeparam>
        /// <returns>The first enum value.</returns>
        public static T GetFirstEnumValue<T>()
        {
            Array v = Enum.GetValues(typeof(T));
            IEnumerator i = v.GetEnumerator();
            i.Reset();
            i.MoveNext();
            // This relies on the enum having at least one value. For an empty enum, Current
            // throws.
            return (T)i.Current;
        }
        /// <summary>
        /// Retrieve the list of Shared Parameter definitions from the given document.
        /// </summary>
        /// <param name="doc"></param>
        /// <returns></returns>
        public static List<Definition> GetSharedParameterDefinitions(Document doc)
        {
            List<Definition> definitions = new List<Definition>();
            string fileName = doc.Application.SharedParametersFilename;
            if (!string.IsNullOrEmpty(fileName))
            {
                // The shared-parameter file is opened only when a file name is configured. Without
                // one, this returns an empty list and the shared branches find nothing.
                DefinitionFile df = doc.Application.OpenSharedParameterFile();
                if (df != null)
                {
                    DefinitionGroups dgs = df.Groups;
                    if (dgs != null)
                    {
                        foreach (DefinitionGroup dg in dgs)
                        {
                            foreach (Definition d in dg.Definitions)
                            {
                                if (d != null)
                                {
                                    definitions.Add(d);
                                }
                            }
                        }
                    }
                }
            }
            return definitions;
        }
        /// <summary>
        /// Retrieve the list of Family Types from the given context.
        /// </summary>
        /// <param name="famDoc">The host family document</param>
        /// <returns>null - if the context family document is not a context family document. Otherwise list of a unique family types in the given family.</returns>
        public static List<FamilyType> GetFamilyTypes(Document famDoc)
        {
            if (famDoc.IsFamilyDocument)
            {
                List<FamilyType> output = new List<FamilyType>();
                FamilyManager fm = famDoc.FamilyManager;
                FamilyTypeSet fs = fm.Types;

                FamilyTypeSetIterator fsi = fs.ForwardIterator();
                fsi.Reset();
                while (fsi.MoveNext())
                {       // Main loop for iterating through all family types
                    FamilyType ft = (FamilyType)fsi.Current;
                    output.Add(ft);
                }

                return output;
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// Convert Revit Project/Shared/Agnostic parameter types (a.k.a ParameterType) to the Value Compliance supported types (a.k.a Storagetype) that satisfy the purpose.
        /// </summary>
        /// <param name="parameterType">Project/Shared/Agnostic parameter type</param>
        /// <returns>Value storage type that fits the original purpose</returns>
        public static StorageType ParameterType2StorageType(ParameterType parameterType)
        {
            StorageType output = StorageType.String;

            switch (parameterType)
            {
                case ParameterType.Integer:
                case ParameterType.Number:
                case ParameterType.YesNo:
                case ParameterType.NumberOfPoles:
                case ParameterType.FixtureUnit:
                    output = StorageType.Integer;
                    break;
                case ParameterType.Text:
                case ParameterType.URL:
                    output = StorageType.String;
                    break;
                case ParameterType.Length:
                case ParameterType.Area:
                case ParameterType.Volume:
                case ParameterType.Angle:
                case ParameterType.Force:
                case ParameterType.LinearForce:
                case ParameterType.AreaForce:
                case ParameterType.Moment:
                case (ParameterType)107:
                case (ParameterType)108:
                case (ParameterType)109:
                case (ParameterType)110:
                case (ParameterType)111:
                case (ParameterType)112:
                case (ParameterType)113:
                case (ParameterType)114:
                case (ParameterType)115:
                case (ParameterType)116:
                case (ParameterType)117:
                case (ParameterType)118:
                case (ParameterType)119:
                case (ParameterType)120:
                case (ParameterType)121:
                case (ParameterType)122:
                case (ParameterType)123:
                case (ParameterType)124:
                case (ParameterType)125:
                case (ParameterType)134:
                case (ParameterType)135:
                case (ParameterType)136:
                case (ParameterType)137:
                case (ParameterType)138:
                case (ParameterType)139:
                case (ParameterType)140:
                case (ParameterType)141:
                case (ParameterType)142:
                case (ParameterType)143:
                case (ParameterType)144:
                case (ParameterType)145:
                case (ParameterType)146:
                case (ParameterType)147:
                case (ParameterType)148:
                case (ParameterType)150:
                case (ParameterType)151:
                case (ParameterType)152:
                case (ParameterType)153:
                case (ParameterType)154:
                case (ParameterType)155:
                case (ParameterType)156:
                case (ParameterType)157:
                case (ParameterType)158:
                case (ParameterType)159:
                case (ParameterType)160:
                case (ParameterType)161:
                case (ParameterType)162:
                case (ParameterType)163:
                case (ParameterType)164:
                case (ParameterType)165:
                case (ParameterType)166:
                case (ParameterType)167:
                case (ParameterType)168:
                case (ParameterType)169:
                case (ParameterType)170:
                case (ParameterType)171:
                case (ParameterType)172:
                case (ParameterType)173:
                case (ParameterType)174:
                case (ParameterType)175:
                case (ParameterType)177:
                case (ParameterType)178:
                case (ParameterType)179:
                case (ParameterType)180:
                    output = StorageType.Double;
                    break;
                case ParameterType.Material:
                case ParameterType.FamilyType:
                    // Material and FamilyType parameters are mapped to ElementId so that the
                    // ElementId comparison path runs on them.
                    output = StorageType.ElementId;         // Not StorageType.None
                    break;
                case ParameterType.Invalid:
                    output = StorageType.None;
                    break;
                default:
                    // Unlisted parameter types map to None, which
                    // CheckFamilyParameterAgainstConfiguredData skips during value checks.
                    output = StorageType.None;
                    break;
            }
            return output;
        }
        /// <summary>
        /// Parse enum out of the built-in parameter group.
        /// </summary>
        /// <param name="paramGroup">Built-in Parameter group to parse</param>
        /// <returns>Display information to show</returns>
        public static string DisplayNameForBuiltinParameterGroup(BuiltInParameterGroup paramGroup)
        {
            try
            {
                // Find returns null when no entry matches, and the .Display access then throws.
                // The catch turns that into the fallback string.
                return EnumDisplayHelper.Instance.ListOfBuiltInParameterGroup.Find(e => e.Name == paramGroup.ToString()).Display;
            }
            catch
            {
                return ExceptionResources.String_TheAPIEnumDisplayIsNotSupported;
            }
        }
        /// <summary>
        /// Parse enum out of the built-in parameter.
        /// </summary>
        /// <param name="param">Built-in Parameter to parse</param>
        /// <returns>Display information to show</returns>
        public static string ParseDisplayNameFromBuiltinParameterEnum(BuiltInParameter param)
        {
            // Unlike DisplayNameForBuiltinParameterGroup, this has no catch, so an unknown
            // parameter throws a NullReferenceException.
            return EnumDisplayHelper.Instance.ListOfBuiltInParameter.Find(e => e.Name == param.ToString()).Display;
        }
        /// <summary>
        /// Gets all of the members of an enum sorted by their names.
        /// Names are generated from ToString().
        /// </summary>
        public static Array GetEnumValuesSortedByName<T>()
        {
            // Initialize an ArrayList to store the sorted enums.
            ArrayList sortedEnums = new ArrayList();

            // Initialize an ArrayList to store the sort keys
            ArrayList sortKeys = new ArrayList();

            // Iterate through all of the enum entries.
            foreach (T item in Enum.GetValues(typeof(T)))
            {
                // Use a binary search to determine where to insert the current enum in the sorted list.
                int j = sortKeys.BinarySearch(item.ToString());

                // If j is a negative value, there is no entry that exactly matches 
                // the string key, so take the complement to get the insertion index
                if (j < 0)
                {
                    // Enum values whose ToString is already in the key list are skipped, so
                    // aliases sharing one name appear once. j is never larger than Count, so the
                    // append branch below never runs.
                    j = ~j;

                    // If j is less than or equal to the size of the list, we
                    // can insert the object at j.
                    if (j <= sortKeys.Count)
                    {
                        sortedEnums.Insert(j, item);
                        sortKeys.Insert(j, item.ToString());
                    }
                    else  // Otherwise, append it to the end.
                    {
                        sortedEnums.Add(item);
                        sortKeys.Add(item.ToString());
                    }
                }
            }
            return sortedEnums.ToArray();
        }
        #endregion
    }
}
