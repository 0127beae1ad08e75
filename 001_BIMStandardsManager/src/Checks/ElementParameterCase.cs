/*
 * Checks that the text of one chosen parameter on each filtered Revit element, or on that
 * element's type, is in the required letter case: all lower, all upper or title case. Run takes
 * the elements from the RevitElementFilter and finds the parameter either as a built-in parameter
 * or by its name. It turns the value into a string and compares it with a case-converted copy,
 * recording each mismatch together with the converted text. ParseReport and BuildItemTree show
 * those records as an HTML table and as tree nodes, and Correct writes the converted text back
 * inside a Revit transaction. ToXml and FromXml store the settings, and FromXml must read Option
 * before Parameter because Option decides how the Parameter node is read.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms; // for TreeView interaction
using System.Xml;
using Autodesk.Revit.DB; // The whole Revit API
using Autodesk.Revit.DB.Analysis;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;

using BIMStandardsManager.Helpers;
using BIMStandardsManager.Resources;
using BIMStandardsManager.Windows.CheckDetailControls;


namespace BIMStandardsManager.Checks
{
    [CheckAttribute("Element Parameter Case", "Standards")]
    class ElementParameterCase : Check
    {
        /// <summary>
        /// Selects how getParameter finds the parameter: BuiltIn uses _chosenBIP and Shared looks
        /// up _sharedParamName by name. ToXml writes only the one that matches this option.
        /// </summary>
        private ElementParameterOption _option;
        private string _sharedParamName;
        /// <summary>
        /// Only read when _option is BuiltIn. It keeps this starting value until ChosenParam or
        /// FromXml sets it.
        /// </summary>
        private BuiltInParameter _chosenBIP = (BuiltInParameter)(-1010103);
        /// <summary>
        /// In Run and Correct, only the operator's IsASingleValue result is used. CheckString never
        /// compares values against the operator's contents.
        /// </summary>
        private Operations _operator;
        private ElementTypeOption _typeOption;
        private bool _caseSensitive;
        /// <summary>
        /// When true, getStringValue uses Revit's AsValueString display text, if it is non-empty,
        /// in place of the raw Double, Integer or String value.
        /// </summary>
        private bool _asValue;
        /// <summary>
        /// TypeParameter makes Run test the element's type instead of the element itself.
        /// </summary>
        private ElementParamType _elemParamType;
        /// <summary>
        /// Defaults to LowerCase. CheckString has a separate branch for each of the three options.
        /// </summary>
        private ParamCaseOption _caseOption = ParamCaseOption.LowerCase;
        private Requirement _requirement;
        /// <summary>
        /// FromXml sets this to true when the stored operator is a StringRELC. Loading any other
        /// operator type leaves it unchanged.
        /// </summary>
        private bool _useRegex;
        private bool _checkElementName;

        public enum ElementParameterOption
        {
            BuiltIn,
            Shared
        }
        public enum ElementTypeOption
        {
            String, Integer, Double, Element
        }
        public enum ElementParamType
        {
            InstanceParameter,
            TypeParameter
        };
        public enum ParamCaseOption
        {
            UpperCase,
            LowerCase,
            TitleCase
        }
        public enum Requirement
        {
            MustBe, MustNotBe
        }

        /// <summary>
        /// Backing cache for the property below. It stays null until the first read.
        /// </summary>
        static private BindingList<EnumDisplayHelper.EnumDisplay> mListOfValidTextTypeBuiltInParameter;
        static public BindingList<EnumDisplayHelper.EnumDisplay> ListOfValidTextTypeBuiltInParameter
        {
            get
            {
                // The list is built once, from the full built-in parameter list, keeping only
                // entries whose storage type is String. After that the cached list is returned
                // even if the session's model changes.
                if (mListOfValidTextTypeBuiltInParameter == null)
                {
                    List<EnumDisplayHelper.EnumDisplay> listOfBuiltIn = EnumDisplayHelper.Instance.ListOfBuiltInParameter;
                    mListOfValidTextTypeBuiltInParameter = new BindingList<EnumDisplayHelper.EnumDisplay>();
                    foreach (EnumDisplayHelper.EnumDisplay cur in listOfBuiltIn)
                    {
                        // The storage type is read from the current model's Revit document, so a
                        // model must be open in the session at the first read.
                        StorageType storageType = SessionManager.GetInstance().CurrentModel.GetRevitDoc().get_TypeOfStorage((BuiltInParameter)cur.Object);

                        if (storageType == StorageType.String)
                        {
                            mListOfValidTextTypeBuiltInParameter.Add(cur);
                        }
                    }
                }
                return mListOfValidTextTypeBuiltInParameter;
            }
        }

        public ElementParameterCase(string name, bool isCondition)
            : base(name, isCondition)
        {
            _filter = new RevitElementFilter();
            // These are HTML templates. ParseReport fills %NumBadElements% and %ElementTable%, and
            // other placeholders such as %CheckName% are not replaced here.
            _outputMessageFail = string.Format("<B>%CheckName%: %CheckResult%</B><BR/><BR/><P>{0} %NumBadElements% {1} %FilterSize% {2}</P><BR/>%ElementTable%",
                CheckResources.String_ThereWere, CheckResources.String_OutOf, CheckResources.String_ElementsWhichDidNotMatchTheRequirements);
            _outputMessagePass = string.Format("<B>%CheckName%: %CheckResult%</B><BR/><BR/><P>{0} %FilterSize% {1}</P><BR/>",
                CheckResources.String_ThereWereNoElements, CheckResources.String_CheckedWhichDidNotMatchTheRequirements);
            _detailWindowControl = typeof(ElementParamCaseDetails);
            _resultsType = typeof(ElementParameterCaseResult);
            List<string> startingValues = new List<string>();
            startingValues.Add(CheckResources.String_PutValuesHere);
            // The default operator is a StringLC holding one placeholder text. It gets the
            // CaseSensitive value at construction time, which is still false because
            // _caseSensitive has not been set yet.
            _operator = new StringLC(startingValues, CaseSensitive);
            // Marks the check as correctable and lists ElementParameterRequirements as a check
            // type whose results a correction made here can affect.
            _correctable = true;
            _correctionImpactedTypes = new List<Type>();
            _correctionImpactedTypes.Add(typeof(ElementParameterRequirements));
        }

        public ElementParameterOption Option
        {
            get { return _option; }
            set { _option = value; }
        }
        public string SharedParamName
        {
            get { return _sharedParamName; }
            set { _sharedParamName = value; }
        }
        public BuiltInParameter ChosenParam
        {
            get { return _chosenBIP; }
            set { _chosenBIP = value; }
        }
        public ElementTypeOption TypeOption
        {
            get { return _typeOption; }
            set { _typeOption = value; }
        }
        public Operations Operator
        {
            get { return _operator; }
            set { _operator = value; }
        }
        public bool CaseSensitive
        {
            get { return _caseSensitive; }
            set { _caseSensitive = value; }
        }
        public bool AsValue
        {
            get { return _asValue; }
            set { _asValue = value; }
        }
        public ElementParamType ElementParameterType
        {
            get { return _elemParamType; }
            set { _elemParamType = value; }
        }
        public ParamCaseOption CaseOption
        {
            get { return _caseOption; }
            set { _caseOption = value; }
        }
        public Requirement ValueRequirement
        {
            get { return _requirement; }
            set { _requirement = value; }
        }
        public bool UseRegex
        {
            get { return _useRegex; }
            set { _useRegex = value; }
        }
        public bool CheckElementName
        {
            get { return _checkElementName; }
            set { _checkElementName = value; }
        }

        /// <summary>
        /// BadElements is replaced on every run, so records from an earlier run are discarded. Each
        /// filtered element leads to exactly one call to test.
        /// </summary>
        public override void Run(CheckResult result)
        {
            UIApplication uiapp = SessionManager.GetInstance().Application;
            ElementParameterCaseResult curResult = result as ElementParameterCaseResult;
            curResult.BadElements = new List<EPCresult>();

            RevitElementFilter REFilter = _filter as RevitElementFilter;
            List<Element> elements = REFilter.GetElements();

            foreach (Element e in elements)
            {
                Element elementToUse = e;
                if (_elemParamType == ElementParamType.TypeParameter)
                {
                    // An element without a type is recorded with empty values. elementToUse then
                    // stays as the element itself for the test below.
                    if (e.GetTypeId() == ElementId.InvalidElementId)
                    {
                        AddBadElement(curResult.BadElements, e, string.Empty, string.Empty, CheckResources.String_ThisElementDoesNotHaveAType);
                    }
                    else
                    {
                        // The as cast gives null if the type element is not an ElementType, and
                        // test skips null elements.
                        elementToUse = e.Document.GetElement(e.GetTypeId()) as ElementType; // If we aren't supposed to check the element, but its type
                    }
                }
                test(curResult.BadElements, elementToUse);
            }

            // Correctability is re-evaluated only for upper case with a single-valued operator. In
            // every other case _correctable keeps the value it already had.
            if (_caseOption == ParamCaseOption.UpperCase && Operator.IsASingleValue())
            {
                _correctable = true;
                if (_requirement == Requirement.MustNotBe)
                {
                    _correctable = false; // Won't know what to change it to.
                }
            }

            // The check passes when nothing was recorded, which includes the case where the filter
            // returned no elements.
            if (curResult.BadElements.Count == 0)
            {
                result.Status = CheckResult.StatusEnum.Passed;
            }
            else
            {
                result.Status = CheckResult.StatusEnum.Failed;
            }
        }

        public override List<ReportVariable> GetReportVariables()
        {
            // Adds the two placeholders that ParseReport fills to the base list: a single count
            // value and a table.
            List<ReportVariable> output = base.GetReportVariables();
            output.Add(new ReportVariable(ReportVariable.VariableTypeEnum.Value, CheckResources.String_NumberOfBadElements, "%NumBadElements%"));
            output.Add(new ReportVariable(ReportVariable.VariableTypeEnum.Table, CheckResources.String_ElementTable, "%ElementTable%"));
            return output;
        }

        public override void ParseReport(CheckResult result, ref string report)
        {
            // Each placeholder is replaced only if the report contains it, so the table HTML is
            // never built for a report that doesn't use it. Example: with three records,
            // %NumBadElements% becomes "3".
            ElementParameterCaseResult curResult = result as ElementParameterCaseResult;

            if (report.Contains("%NumBadElements%"))
            {
                report = report.Replace("%NumBadElements%", curResult.BadElements.Count.ToString());
            }
            if (report.Contains("%ElementTable%"))
            {
                report = report.Replace("%ElementTable%", buildElementTable(curResult.BadElements));
            }
        }

        public override void BuildItemTree(CheckResult result, TreeNode node)
        {
            // Adds one child node per record, labelled with its name and current value. The Tag
            // holds the integer id, which is the type's id when type parameters were checked.
            ElementParameterCaseResult curResult = result as ElementParameterCaseResult;
            if (curResult.BadElements != null)
            {
                foreach (EPCresult epc in curResult.BadElements)
                {
                    TreeNode newNode = new TreeNode(); // If bad element, make a new node in the detailed output tree
                    newNode.Text = string.Format("{0}: {1}={2}", epc.Name, CommonResources.String_Value, epc.Value);
                    newNode.Tag = epc.Id; // put the element's ID there for future reference
                    node.Nodes.Add(newNode); // add this node to the tree
                }
            }
        }

        /// <summary>
        /// Only runs when the operator holds a single value. All writes share one transaction, so
        /// any failure rolls back every change made and is passed on to the caller.
        /// </summary>
        public override void Correct(CheckResult res)
        {
            // Each record's ValueNice is the case-converted text computed by CheckString, and that
            // is the text written back. Example: under LowerCase, "Door" is stored as "door".
            ElementParameterCaseResult result = res as ElementParameterCaseResult;
            if (Operator.IsASingleValue()) // We should only correct the values if this option is true to avoid having to figure out what format to correct the values to.
            {
                // Start a transaction
                Document curDoc = res.Document.GetRevitDoc();
                Transaction tran = new Transaction(curDoc, Name);
                try
                {
                    tran.Start();
                    foreach (EPCresult epcresult in result.BadElements)
                    {
                        // AddBadElement stored ids as integers, so each element is looked up again
                        // in the result's document. For type-parameter checks this finds the type
                        // element.
                        ElementId id = new ElementId(epcresult.Id);
                        Element epcelement = curDoc.GetElement(id);
                        Parameter epcparam = getParameter(epcelement);
                        // A parameter that is missing, or that is not stored as String (such as a
                        // number or an element reference), is left unchanged.
                        if (epcparam != null && epcparam.StorageType == StorageType.String)
                        {
                            epcparam.Set(epcresult.ValueNice.ToString());
                        }
                    }
                    tran.Commit();
                }
                catch
                {
                    tran.RollBack();
                    throw;
                }
            }
        }

        public override void ToXml(XmlElement parent)
        {
            base.ToXml(parent);
            // Writes a Details child under parent with one node per setting, and FromXml reads
            // back the same node names. Booleans are stored as "1" or "0".
            XmlElement detailsNode = parent.OwnerDocument.CreateElement("Details");
            parent.AppendChild(detailsNode);

            XmlElement optionNode = parent.OwnerDocument.CreateElement("Option");
            detailsNode.AppendChild(optionNode);
            optionNode.InnerText = _option.ToString();

            XmlElement parameterNode = parent.OwnerDocument.CreateElement("Parameter");
            detailsNode.AppendChild(parameterNode);
            // Parameter holds either the built-in parameter's enum name or the shared parameter
            // name, depending on _option.
            if (_option == ElementParameterOption.BuiltIn)
            {
                parameterNode.InnerText = _chosenBIP.ToString();
            }
            else
            {
                parameterNode.InnerText = _sharedParamName;
            }

            XmlElement typeNode = parent.OwnerDocument.CreateElement("DataType");
            detailsNode.AppendChild(typeNode);
            typeNode.InnerText = _typeOption.ToString();

            XmlElement paramNode = parent.OwnerDocument.CreateElement("ParameterType");
            detailsNode.AppendChild(paramNode);
            paramNode.InnerText = _elemParamType.ToString();

            XmlElement caseNode = parent.OwnerDocument.CreateElement("CaseOption");
            detailsNode.AppendChild(caseNode);
            caseNode.InnerText = _caseOption.ToString();

            XmlElement opNode = parent.OwnerDocument.CreateElement("Operator");
            detailsNode.AppendChild(opNode);
            // The operator's class name is saved as the Type attribute so that FromXml can choose
            // the matching factory. The operator then writes its own contents into opNode.
            XmlAttribute opType = parent.OwnerDocument.CreateAttribute("Type");
            opNode.Attributes.Append(opType);
            opType.InnerText = _operator.GetType().Name;
            _operator.ToXml(parent.OwnerDocument, opNode);

            XmlElement reqNode = parent.OwnerDocument.CreateElement("Requirement");
            detailsNode.AppendChild(reqNode);
            reqNode.InnerText = _requirement.ToString();

            XmlElement checkElemNode = parent.OwnerDocument.CreateElement("CheckElemName");
            detailsNode.AppendChild(checkElemNode);
            checkElemNode.InnerText = _checkElementName ? "1" : "0";

            XmlElement asValueNode = parent.OwnerDocument.CreateElement("AsValue");
            detailsNode.AppendChild(asValueNode);
            asValueNode.InnerText = _asValue ? "1" : "0";
        }

        public override void FromXml(XmlNode checkNode)
        {
            // Reads the nodes that ToXml writes. Enum.Parse throws on any text that is not a
            // member name of the target enum.
            base.FromXml(checkNode);
            XmlNode detailsNode = checkNode.SelectSingleNode("./Details");

            XmlNode optionNode = detailsNode.SelectSingleNode("./Option");
            _option = (ElementParameterOption)Enum.Parse(typeof(ElementParameterOption), optionNode.InnerText);

            XmlNode parameterNode = detailsNode.SelectSingleNode("./Parameter");
            // Only the field for the stored option is set; the field for the other option keeps
            // its current value.
            if (_option == ElementParameterOption.BuiltIn)
            {
                _chosenBIP = (BuiltInParameter)Enum.Parse(typeof(BuiltInParameter), parameterNode.InnerText);
            }
            else
            {
                _sharedParamName = parameterNode.InnerText;
            }

            XmlNode typeNode = detailsNode.SelectSingleNode("./DataType");
            _typeOption = (ElementTypeOption)Enum.Parse(typeof(ElementTypeOption), typeNode.InnerText);

            XmlNode paramNode = detailsNode.SelectSingleNode("./ParameterType");
            _elemParamType = (ElementParamType)Enum.Parse(typeof(ElementParamType), paramNode.InnerText);

            XmlNode caseNode = detailsNode.SelectSingleNode("./CaseOption");
            _caseOption = (ParamCaseOption)Enum.Parse(typeof(ParamCaseOption), caseNode.InnerText);

            XmlNode opNode = detailsNode.SelectSingleNode("Operator");
            // Only the four operator class names listed here are accepted. Any other Type
            // attribute throws, with that name added to the message.
            switch (opNode.Attributes["Type"].InnerText)
            {
                case "StringRELC":
                    _operator = StringRELC.CreateFromXML(opNode);
                    _useRegex = true;
                    break;
                case "StringLC":
                    _operator = StringLC.CreateFromXML(opNode);
                    break;
                case "IntegerRangeList":
                    _operator = IntegerRangeList.CreateFromXML(opNode);
                    break;
                case "RealRangeList":
                    _operator = RealRangeList.CreateFromXML(opNode);
                    break;
                default: throw new Exception(ExceptionResources.String_OperatorClassNotRecognized + opNode.Attributes["Type"].InnerText);
            }

            XmlNode reqNode = detailsNode.SelectSingleNode("./Requirement");
            _requirement = (Requirement)Enum.Parse(typeof(Requirement), reqNode.InnerText);

            // CheckElemName is optional: when it is absent, _checkElementName keeps its current
            // value. Any text other than "1" reads as false.
            XmlNode elemNameNode = detailsNode.SelectSingleNode("./CheckElemName");
            if (elemNameNode != null)
            {
                _checkElementName = elemNameNode.InnerText == "1";
            }

            XmlNode asValueNode = detailsNode.SelectSingleNode("./AsValue");
            // AsValue may be absent too, and _asValue then keeps its current value.
            if (asValueNode != null)
            {
                _asValue = asValueNode.InnerText == "1";
            }
        }

        public string[] GetAvailableSubTypes()
        {
            // Passes straight through to the RevitElementFilter created in the constructor, as
            // SetSubTypes below also does.
            RevitElementFilter f = _filter as RevitElementFilter;
            return f.GetAvailableSubTypes();
        }

        public void SetSubTypes(string[] types)
        {
            RevitElementFilter f = _filter as RevitElementFilter;
            f.SetSubTypes(types);
        }

        /// <summary>
        /// Returns null when the element has no matching parameter, and test then skips that
        /// element.
        /// </summary>
        private Parameter getParameter(Element e)
        {
            Parameter output = null;
            if (_option == ElementParameterOption.BuiltIn)
            {
                output = e.get_Parameter(_chosenBIP);
            }
            else
            {
                output = getParamByName(e, _sharedParamName);
            }
            return output;
        }

        private void test(List<EPCresult> results, Element e)
        {
            // Null elements and elements without the parameter are skipped without a record, so
            // they count as passing.
            if (e != null)
            {
                Parameter param = getParameter(e);
                if (param != null)
                {
                    CheckString(results, e, param);
                }
            }
        }

        #region Checkers

        private void CheckString(List<EPCresult> results, Element e, Parameter p)
        {
            // Compares the value with its case-converted copy and records only a difference,
            // keeping the current text as Value and the converted text as ValueNice.
            string value = getStringValue(e, p);
            // An empty value, or two adjacent spaces, yields an empty word in the title-case
            // branch. Its Substring call then throws, the empty catch below swallows the
            // exception, and the element is not recorded.
            try
            {
                if (_caseOption == ParamCaseOption.LowerCase)
                {
                    // The no-argument ToLower and ToUpper follow the current culture's casing
                    // rules.
                    if (value != value.ToLower())
                    {
                        AddBadElement(results, e, value, value.ToLower(), CheckResources.String_ValueNotSetCorretly);
                    }
                }
                else if (_caseOption == ParamCaseOption.UpperCase)
                {
                    if (value != value.ToUpper())
                    {
                        AddBadElement(results, e, value, value.ToUpper(), CheckResources.String_ValueNotSetCorretly);
                    }
                }
                else if (_caseOption == ParamCaseOption.TitleCase)
                {
                    // Title case is judged word by word, splitting on single spaces: each word's
                    // first character must be upper case and the rest lower case. Example: "front
                    // DOOR" becomes "Front Door" and is recorded, while "Front Door" passes.
                    string[] hunks = value.Split(' ');
                    string output = string.Empty;
                    bool problem = false;
                    for (int i = 0; i < hunks.Length; i++)
                    {
                        string letter = hunks[i].Substring(0, 1);
                        string rest = hunks[i].Substring(1, hunks[i].Length - 1);
                        string end = string.Empty;
                        // A space is added after every word except the last, so the output keeps
                        // the original spacing between words.
                        if (i < hunks.Length - 1)
                        {
                            end = " ";
                        }
                        if (letter != letter.ToUpper() || rest != rest.ToLower())
                        {
                            problem = true; // Problem: like "DOOR", or "dOOR"
                        }
                        output += letter.ToUpper() + rest.ToLower() + end;
                    }
                    if (problem)
                    {
                        AddBadElement(results, e, value, output, CheckResources.String_ValueNotSetCorretly);
                    }
                }
            }
            catch { }
        }

        #endregion

        #region Static Methods

        private string getStringValue(Element e, Parameter p)
        {
            // Returns a non-null string for the four storage types and throws for any other. An
            // ElementId value becomes the referenced element's description from getElementName,
            // for example "Level: Level 1 (311)".
            string output;
            switch (p.StorageType)
            {
                case StorageType.ElementId:
                    ElementId id = p.AsElementId();
                    // Ids of zero or below, including InvalidElementId, return a bracketed
                    // no-element text at once and never reach the AsValue step.
                    if (id.IntegerValue <= 0)
                    {
                        return string.Format("({0})", CheckResources.String_NoElement); // the param is linked to a nonexistant element
                    }
                    Element e2 = e.Document.GetElement(id);
                    output = getElementName(e2);
                    break;
                case StorageType.Double:
                    output = p.AsDouble().ToString();
                    break;
                case StorageType.Integer:
                    output = p.AsInteger().ToString();
                    break;
                case StorageType.String:
                    output = p.AsString();
                    break;
                default: throw new Exception(ExceptionResources.String_NotSureHowToHandleAParameterWithStorageOption + " " + p.StorageType.ToString());
            }
            // Text from getElementName is never empty, so an ElementId parameter returns its
            // element description here and never uses AsValueString.
            if ((p.StorageType == StorageType.ElementId) && output != null && output !=  string.Empty)
            {
                return output;
            }

            // With AsValue on, Revit's display string is used when it is non-empty; otherwise the
            // raw value from the switch is kept.
            if (_asValue)
            {
                string val = p.AsValueString();
                if (val != null && val != string.Empty)
                {
                    return val;
                }
            }

            // AsString can return null for a string parameter with no value. It is turned into an
            // empty string so that the case comparisons can run.
            if (output == null)
            {
                output = string.Empty;
            }
            return output;
        }

        private static string getElementName(Element e)
        {
            // Any exception from reading Name leaves the question-mark placeholder. The type name
            // and id are always included.
            string name = CheckResources.String_QuestionMarks;
            try
            {
                name = e.Name;
            }
            catch { }
            return string.Format("{0}: {1} ({2})", e.GetType().Name, name, e.Id.IntegerValue);
        }

        private static Parameter getParamByName(Element e, string name)
        {
            // Matches definition names without regard to case, by applying ToUpper to both sides.
            // It returns the first match in the element's parameter order, or null if there is
            // none.
            string nameToFind = name.ToUpper();
            ParameterSetIterator pi = e.Parameters.ForwardIterator();
            while (pi.MoveNext())
            {
                Parameter p = pi.Current as Parameter;
                if (p != null && p.Definition != null && p.Definition.Name.ToUpper() == nameToFind)
                {
                    return p;
                }
            }
            return null;
        }

        private static void AddBadElement(List<EPCresult> badElements, Element bad, string val, string valNice, string Problem)
        {
            // A Name that throws, or a missing category, is shown as the question-mark text. Id is
            // stored as an integer so that Correct and the tree can find the element again later.
            EPCresult epcr = new EPCresult();
            epcr.TypeName = bad.GetType().Name;
            try
            {
                epcr.Name = bad.Name;
            }
            catch
            {
                epcr.Name = CheckResources.String_QuestionMarks;
            }
            if (bad.Category != null)
            {
                epcr.Category = bad.Category.Name;
            }
            else
            {
                epcr.Category = CheckResources.String_QuestionMarks;
            }

            epcr.Id = bad.Id.IntegerValue;
            epcr.Value = val;
            epcr.ValueNice = valNice;
            epcr.Problem = Problem;
            badElements.Add(epcr);
        }

        static string buildElementTable(List<EPCresult> results)
        {
            // Builds the HTML that replaces %ElementTable%: a five-column header row, then one row
            // per record, with the current Value next to the converted ValueNice.
            StringBuilder output = new StringBuilder();
            output.Append(string.Format("<TABLE border=1><TR><TH>{0}</TH><TH>{1}</TH><TH>{2}</TH><TH>{3}</TH><TH>{4}</TH></TR>",
                CommonResources.String_Category,
                CommonResources.String_ID,
                CommonResources.String_Element,
                CommonResources.String_Value,
                CommonResources.String_ShouldBe));

            foreach (EPCresult result in results)
            {
                output.AppendFormat("<TR><TD>{0}</TD><TD>{1}</TD><TD>{2}</TD><TD>{3}</TD><TD>{4}</TD></TR>",
                    result.Category, result.Id, result.Name, result.Value, result.ValueNice);
            }
            output.Append("</TABLE>");
            return output.ToString();
        }

        #endregion
    }
}
