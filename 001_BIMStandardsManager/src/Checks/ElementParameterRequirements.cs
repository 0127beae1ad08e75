/*
 * Checks each element chosen by the element filter for one configured parameter, either a built-in
 * one or one found by name, and records the elements whose parameter existence, storage kind or
 * value breaks the rule. Run walks the elements, or their types, and hands each to test. test
 * picks a value check by kind, and every failure goes through AddBadElement into the result's
 * BadElements list, which ParseReport, BuildItemTree and Correct later read. All settings live in
 * private fields that these methods share and that ToXml and FromXml save and restore. Run also
 * decides on each call whether the check is correctable.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Xml;

using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.Exceptions;

using BIMStandardsManager.Windows.CheckDetailControls;
using BIMStandardsManager.Helpers;

namespace BIMStandardsManager.Checks
{
    /// <summary>
    /// Produces a series of messages related to each of the elements in the model.
    /// </summary>
    [Check("Parameter Requirements", "Standards")]
    class ElementParameterRequirements : Check
    {
        #region Element Enums ***********************************************************************************
        /// <summary>
        /// Chooses how getParameter finds the parameter: BuiltIn reads _chosenBIP, Shared searches
        /// the element's parameters for the name held in _sharedParamName.
        /// </summary>
        public enum ElementParameterOption
        {
            BuiltIn, Shared
        }

        /// <summary>
        /// Expected kind of value. test compares it with the kind derived from the parameter's
        /// storage type and then routes to CheckString, CheckInt, CheckNumber or CheckElement.
        /// </summary>
        public enum ElementTypeOption
        {
            String, Integer, Double, Element
        }

        /// <summary>
        /// MustExist flags elements without the parameter. MustNotExist flags elements that have it
        /// and checks nothing more. MayExist passes missing parameters and checks the values of
        /// present ones.
        /// </summary>
        public enum ParamExistenceOption
        {
            MustExist, MayExist, MustNotExist
        }

        /// <summary>
        /// Flips the sense of every value check: with MustBe a value that does not match fails, and
        /// with MustNotBe a value that matches fails.
        /// </summary>
        public enum Requirement
        {
            MustBe, MustNotBe
        }

        /// <summary>
        /// Selects whether Run checks each element itself or the element type it refers to.
        /// </summary>
        public enum ElementParamType : int
        {
            InstanceParameter = 0,
            TypeParameter = 1
        }

        ElementParameterOption _option = ElementParameterOption.BuiltIn;
        private string _sharedParamName = null;
        /// <summary>
        /// Default built-in parameter kept until a setting or FromXml replaces it; it is only read
        /// when _option is BuiltIn.
        /// </summary>
        private BuiltInParameter _chosenBIP = (BuiltInParameter)(-1010103);
        ElementTypeOption _typeOption = ElementTypeOption.String;
        /// <summary>
        /// Value rule shared by all check methods. Each method casts it to the operator class it
        /// expects (StringLC, StringRELC, IntegerRangeList or RealRangeList), so its class must fit
        /// _typeOption.
        /// </summary>
        Operations _operator;
        bool _caseSensitive = false;
        /// <summary>
        /// When set, string comparison uses the parameter's formatted display text where Revit
        /// supplies one. A String rule is then also applied to parameters of any storage type.
        /// </summary>
        bool _asValue = false;
        ElementParamType _elemParamType = ElementParamType.InstanceParameter;
        ParamExistenceOption _existenceOption = ParamExistenceOption.MustExist;
        Requirement _requirement = Requirement.MustBe;
        /// <summary>
        /// Only read for Element rules with _checkElementName set. String rules instead pick the
        /// comparison by the runtime class of _operator. FromXml sets it when it loads a StringRELC
        /// operator.
        /// </summary>
        bool _useRegex = false;
        /// <summary>
        /// For Element rules: when false, only the presence of a reference is checked; when true,
        /// the referenced element's name is compared with the operator.
        /// </summary>
        bool _checkElementName = false;

        #endregion Element Enums ***********************************************************************************

        #region Public Element Properties ***********************************************************************************

        public ElementParameterOption Option { get { return _option; } set { _option = value; } }
        public string SharedParamName { get { return _sharedParamName; } set { _sharedParamName = value; } }
        public BuiltInParameter ChosenParam { get { return _chosenBIP; } set { _chosenBIP = value; } }
        public ElementTypeOption TypeOption { get { return _typeOption; } set { _typeOption = value; } }
        public Operations Operator { get { return _operator; } set { _operator = value; } }
        public bool CaseSensitive { get { return _caseSensitive; } set { _caseSensitive = value; } }
        public bool AsValue { get { return _asValue; } set { _asValue = value; } }
        public ElementParamType ElementParameterType { get { return _elemParamType; } set { _elemParamType = value; } }
        public ParamExistenceOption ExistenceOption { get { return _existenceOption; } set { _existenceOption = value; } }
        public Requirement ValueRequirement { get { return _requirement; } set { _requirement = value; } }
        public bool UseRegex { get { return _useRegex; } set { _useRegex = value; } }
        public bool CheckElementName { get { return _checkElementName; } set { _checkElementName = value; } }
        /// <summary>
        /// Revit unit category of the parameter. FromXml uses it to pick a metric conversion factor
        /// for number ranges; Invalid means it is not yet known.
        /// </summary>
        ParameterType _paramType = ParameterType.Invalid;
        public ParameterType ParamType { get { return _paramType; } set { _paramType = value; } }

        /// <summary>
        /// Whether the saved number ranges are in metric units; it is written as an attribute on
        /// the Operator node.
        /// </summary>
        bool _isMetricUnit = false;
        public bool IsMetric { get { return _isMetricUnit; } set { _isMetricUnit = value; } }

        public ElementParameterRequirements(string name, bool isCondition)
            : base(name, isCondition)
        {
            // Element scope comes from a RevitElementFilter. Run, GetAvailableSubTypes and
            // SetSubTypes all cast _filter back to that class.
            _filter = new RevitElementFilter();

            this.SupportsEmbeddedFamilies = true;
            this.SupportsFamilyDocuments = true;
            this.SupportsProjects = true;

            // The fail message embeds %ElementTable%, which ParseReport replaces with the HTML
            // table of flagged elements; the pass message has no table.
            _outputMessageFail = String.Format("<B>%CheckName%: %CheckResult%</B><BR/><BR/><P>{0}</P><BR/>%ElementTable%",
                BIMStandardsManager.Resources.CheckResources.String_FailMsg_ElementParameterRequirements);
            _outputMessagePass = String.Format("<B>%CheckName%: %CheckResult%</B><BR/><BR/><P>{0}</P><BR/>",
                BIMStandardsManager.Resources.CheckResources.String_PassMsg_ElementParameterRequirements);

            _detailWindowControl = typeof(ElementParamReqDetails); //this special window will contain our settings & retrieve them too.
            // Run, ParseReport, BuildItemTree and Correct all cast their CheckResult to
            // ElementParameterResult, so results for this check must be of that class.
            _resultsType = typeof(ElementParameterResult);

            List<String> names = new List<string>();
            names.Add(BIMStandardsManager.Resources.CheckResources.String_PutValuesHere);
            // The default rule is a list match holding one placeholder entry. CaseSensitive is
            // read at this point, so the rule is built case-insensitive.
            _operator = new StringLC(names, CaseSensitive);

            // Run recomputes this flag from the current settings on every call, so this value only
            // holds until the first run.
            _correctable = true;
            _correctionImpactedTypes = new List<System.Type>();
            _correctionImpactedTypes.Add(typeof(ElementParameterCase));

            this.SupportsFamilyDocuments = true;
        }

        #endregion Public Element Properties ***********************************************************************************

        #region Run ***********************************************************************************

        /// <summary>
        /// Replaces BadElements with a new list on each call, so entries from an earlier run are
        /// dropped. For type parameters each element is swapped for its type before test. Many
        /// instances sharing one type therefore yield a single entry for the type, because
        /// AddBadElement skips ids already listed.
        /// </summary>
        public override void Run(CheckResult result)
        {
            UIApplication uiApp = SessionManager.GetInstance().Application;
            ElementParameterResult epr = result as ElementParameterResult;
            epr.BadElements = new List<EPRresult>();
            RevitElementFilter ref_filter = _filter as RevitElementFilter;
            //get the elements in check scope
            List<Element> elems = ref_filter.GetElements();

            foreach (Element e in elems)
            {
                Element target = e;
                if(ElementParameterType == ElementParamType.TypeParameter)
                {
                    // An element without a type is flagged here, but target stays the element
                    // itself and is still passed to test. Its id is then already listed, so any
                    // later entry for it is dropped by AddBadElement.
                    if (e.GetTypeId() == ElementId.InvalidElementId)
                    {
                        AddBadElement(epr.BadElements, e, string.Empty, string.Empty, BIMStandardsManager.Resources.CheckResources.String_ThisElementDoesNotHaveAType);
                    }
                    else
                    {
                        //continue to check type
                        target = e.Document.GetElement(e.GetTypeId()) as ElementType;
                    }  
                }
                
                test(epr.BadElements, target);
            }

            //enable auto fix for this check. For correction of instance parameters using single value rules only, no MustNotBe rules, and won't support type parameters
            if ((ExistenceOption == ParamExistenceOption.MustExist) &&
                (Operator.IsASingleValue() == true))
            {
                // Correction is enabled only for MustExist rules with a single-value operator, a
                // MustBe requirement and instance parameters; every other combination leaves
                // _correctable false. Example: MustExist with a one-entry StringLC and MustNotBe
                // gives false.
                _correctable = true;
                if (ValueRequirement == Requirement.MustNotBe)
                {
                    _correctable = false;
                }
                if (ElementParameterType == ElementParamType.TypeParameter)
                {
                    _correctable = false;
                }
            }
            else
            {
                _correctable = false;
            }


            // The check passes only when no branch flagged any element.
            if (epr.BadElements.Count == 0)
            {
                result.Status = CheckResult.StatusEnum.Passed;
                return;
            }
            result.Status = CheckResult.StatusEnum.Failed;
        }

        /// <summary>
        /// Adds two placeholders to those of the base class: the count of flagged elements and the
        /// HTML table built by buildElementTable.
        /// </summary>
        public override List<ReportVariable> GetReportVariables()
        {
            List<ReportVariable> vars = base.GetReportVariables();
            vars.Add(new ReportVariable(ReportVariable.VariableTypeEnum.Value,
                BIMStandardsManager.Resources.CheckResources.String_NumberOfBadElements, "%NumBadElements%"));
            vars.Add(new ReportVariable(ReportVariable.VariableTypeEnum.Table,
                BIMStandardsManager.Resources.CheckResources.String_ElementTable, "%ElementTable%"));
            return vars;
        }

        /// <summary>
        /// Each placeholder is replaced only if present, and the caller's string is changed through
        /// ref. It needs result to be an ElementParameterResult whose BadElements list has been
        /// filled, as Run does.
        /// </summary>
        public override void ParseReport(CheckResult result, ref String report)
        {
            ElementParameterResult epr = result as ElementParameterResult;
            if (report.Contains("%NumBadElements%"))
            {
                report = report.Replace("%NumBadElements%", epr.BadElements.Count.ToString());
            }

            if (report.Contains("%ElementTable%"))
            {
                report = report.Replace("%ElementTable%", buildElementTable(epr.BadElements));
            }
        }

        /// <summary>
        /// Adds one child node per flagged element, labelled with its name and value. The Tag holds
        /// the integer element id. Nothing is added when BadElements is null.
        /// </summary>
        public override void BuildItemTree(CheckResult result, System.Windows.Forms.TreeNode node)
        {
            ElementParameterResult accResult = result as ElementParameterResult;
            if (accResult.BadElements != null)
            {
                //for each result.
                foreach (EPRresult elem in accResult.BadElements)
                {
                    System.Windows.Forms.TreeNode i = new System.Windows.Forms.TreeNode();
                    i.Text = elem.Name + BIMStandardsManager.Resources.CheckResources.String_ColonValueEQ + elem.Value;
                    i.Tag = elem.Id;
                    node.Nodes.Add(i);
                }
            }
        }


        #endregion Run ***********************************************************************************

        #region Private Methods ***********************************************************************************

        /// <summary>
        /// Finds, among the types Revit reports as similar to e's type, the one whose name equals
        /// name ignoring case. It returns null when e is null, when e has no type, when no name
        /// matches, when two or more names match, or when any call throws. Example: similar types
        /// "Door A", "DOOR A" and "Door B" with name "door a" give two matches, so the result is
        /// null.
        /// </summary>
        private static Element getMatchingElementByName(Element e, string name)
        {
            if (e == null)
                return null;

            try
            {
                // A null name makes ToUpper throw; the empty catch below turns that into a null
                // result.
                string toFind = name.ToUpper();
                int threshold = 0;
                Element gotcha = null;

                ElementType et = e.Document.GetElement(e.GetTypeId()) as ElementType;
                if (et == null)
                    return null;

                ICollection<ElementId> similarTypes = et.GetSimilarTypes();

                foreach (ElementId id in similarTypes)
                {
                    Element el = e.Document.GetElement(id);
                    if (el.Name.ToUpper() == toFind)
                    {
                        ++threshold;
                        gotcha = el;
                    }
                }

                //if we didn't find it, no good.
                if (threshold == 0)
                {
                    return null;
                }

                //if the name matched more than one element, it's no good
                if (threshold > 1)
                {
                    return null;
                }

                //if we found one and only one good element, return it.
                if (threshold == 1)
                {
                    return gotcha;
                }
            }
            catch
            {
            }
            return null;
        }

        /// <summary>
        /// Reads _option and the parameter settings on every call, so Correct looks up parameters
        /// with the current settings. Returns null when the element lacks the parameter.
        /// </summary>
        Parameter getParameter(Element e)
        {
            Parameter p = null;

            if (_option == ElementParameterOption.BuiltIn)
            {
                p = e.get_Parameter(_chosenBIP);
            }
            else
            {
                p = getParamByName(e, _sharedParamName);
            }
            return p;
        }

        /// <summary>
        /// Checks in order: existence, then storage kind, then value. Only MustExist and MayExist
        /// rules reach the value checks. Example: an Integer rule on a Double-stored parameter
        /// makes getParameterType return Double, which differs from Integer, so the element is
        /// flagged with both kinds named.
        /// </summary>
        void test(List<EPRresult> results, Element e)
        {
            if (e == null)
                return;

            Parameter p = getParameter(e);

            // A missing parameter under MustExist is flagged; with p null, the remaining blocks do
            // nothing.
            if ((p == null) && (ExistenceOption == ParamExistenceOption.MustExist))
            {
                AddBadElement(results, e, string.Empty, string.Empty, BIMStandardsManager.Resources.CheckResources.String_PropertyDoesNotExist);
            }

            //if type must not exist yet exists
            if (p != null && ExistenceOption == ParamExistenceOption.MustNotExist)
            {
                // The raw and display values are both the string form, so the table shows what the
                // unwanted parameter holds.
                AddBadElement(results, e, getStringValue(e, p), getStringValue(e, p),
                    String.Format(BIMStandardsManager.Resources.CheckResources.String_PropertyMustNotExist, p.Definition.Name));
            }

            if (p != null)
            {
                if (_existenceOption == ParamExistenceOption.MustExist || _existenceOption == ParamExistenceOption.MayExist)
                {
                    ElementTypeOption type = getParameterType(p);
                    // The kinds must agree, except that a String rule with _asValue set accepts
                    // any storage kind and compares the text form.
                    if ((type == TypeOption) || ((_typeOption == ElementTypeOption.String) && (_asValue == true)))
                    {
                        if (_typeOption == ElementTypeOption.String)
                        {
                            CheckString(results, e, p);
                        }
                        else if (_typeOption == ElementTypeOption.Double)
                        {
                            CheckNumber(results, e, p);
                        }
                        else if (_typeOption == ElementTypeOption.Integer)
                        {
                            CheckInt(results, e, p);
                        }
                        else if (_typeOption == ElementTypeOption.Element)
                        {
                            CheckElement(results, e, p);
                        }
                    }
                    else
                    {
                        AddBadElement(results, e, getStringValue(e, p),
                            getStringValue(e, p), String.Format(BIMStandardsManager.Resources.CheckResources.String_BadTypeExpectedButActually,
                            _typeOption.ToString(), type.ToString()));
                    }
                }
            }
        }

        /// <summary>
        /// failingMatch is true only for MustNotBe, so one comparison serves both requirements.
        /// Example: MustBe, value "L2", list holding only "L1": IsMatch is false, which equals
        /// failingMatch, so the element is flagged. Any other operator class throws
        /// ApplicationException, which leaves Run.
        /// </summary>
        private void CheckString(List<EPRresult> results, Element e, Parameter p)
        {
            string val = getStringValue(e, p);
            bool failingMatch = false;
            // failingMatch is the match result that counts as a failure. For MustBe an element fails
            // when the value does not match; for MustNotBe it fails when the value does match.
            if (_requirement == Requirement.MustNotBe)
                failingMatch = true;

            if (_operator is StringRELC)
            {
                //is this RELC?
                StringRELC op = _operator as StringRELC;
                if (op.IsMatch(val) == failingMatch)
                {
                    AddBadElement(results, e, val, val,
                        BIMStandardsManager.Resources.CheckResources.String_ValueNotSetCorretly);
                }
            }
            else if (_operator is StringLC)
            {
                StringLC op = _operator as StringLC;
                if (op.IsMatch(val) == failingMatch)
                {
                    AddBadElement(results, e, val, val,
                        BIMStandardsManager.Resources.CheckResources.String_ValueNotSetCorretly);
                }
            }
            else
            {
                throw new System.ApplicationException(BIMStandardsManager.Resources.ExceptionResources.String_TypeNotSupportedYet
                    + _operator.ToString());
            }
        }

        /// <summary>
        /// An invalid id means the parameter holds no reference. With MustBe an empty reference is
        /// flagged; with MustNotBe it passes.
        /// </summary>
        private void CheckElement(List<EPRresult> results, Element e, Parameter p)
        {
            bool hasValue = true;

            Document doc = e.Document;

            ElementId id = p.AsElementId();
            if (id.IntegerValue == ElementId.InvalidElementId.IntegerValue)
            {
                hasValue = false;
            }

            //if it must have a value, flag
            if (!hasValue)
            {
                if (_requirement == Requirement.MustBe)
                {
                    AddBadElement(results, e, string.Empty, BIMStandardsManager.Resources.CheckResources.String_NotSet,
                        BIMStandardsManager.Resources.CheckResources.String_TheValueMustBeSet);
                }
            }
            //if it has a value, check the value
            else
            {
                // A built-in reference (a negative id) resolves to no element; it is named as
                // getStringValue names it.
                Element val = doc.GetElement(id);
                // Without name checking, a set reference passes under MustBe and is always flagged
                // under MustNotBe.
                if (!_checkElementName)
                {
                    //flag it if we found something and it shouldn't be there, that's all
                    if (_requirement == Requirement.MustNotBe)
                    {
                        String valName = val == null ? BIMStandardsManager.Resources.CheckResources.String_ParenthesisNOELEMENT : getElementName(val);
                        AddBadElement(results, e, valName, valName,
                            BIMStandardsManager.Resources.CheckResources.String_TheValueMustBeSet);
                    }
                }
                else //check the name of the element we found against regex/string.
                {
                    // Compares the plain Name, not the class-name-and-id text that getElementName
                    // builds for reports. A reference that resolves to no element is compared as
                    // the no-element marker.
                    string valName = val == null ? BIMStandardsManager.Resources.CheckResources.String_ParenthesisNOELEMENT : val.Name;
                    if (_useRegex)
                    {
                        // Requires _operator to be a StringRELC when _useRegex is set and a
                        // StringLC otherwise; a mismatched cast yields null.
                        StringRELC op = _operator as StringRELC;
                        bool failingMatch = false;
                        if (_requirement == Requirement.MustNotBe)
                            failingMatch = true;

                        if (op.IsMatch(valName) == failingMatch)
                        {
                            AddBadElement(results, e, valName, valName,
                                BIMStandardsManager.Resources.CheckResources.String_ValueNotSetCorretly);
                        }
                    }
                    else
                    {
                        StringLC op = _operator as StringLC;
                        bool failingMatch = false;
                        if (_requirement == Requirement.MustNotBe)
                            failingMatch = true;

                        if (op.IsMatch(valName) == failingMatch)
                        {
                            AddBadElement(results, e, valName, valName,
                                BIMStandardsManager.Resources.CheckResources.String_ValueNotSetCorretly);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Requires _operator to be a RealRangeList. The raw double goes into Value and the
        /// formatted text into ValueNice, so the table shows the display form. test only routes
        /// here for Double storage, though getDoubleValue also accepts Integer and ElementId.
        /// </summary>
        private void CheckNumber(List<EPRresult> results, Element e, Parameter p)
        {
            RealRangeList op = _operator as RealRangeList;
            double val = getDoubleValue(p);
            bool failingMatch = false;
            if (_requirement == Requirement.MustNotBe)
                failingMatch = true;

            if (op.IsMatch(val) == failingMatch)
            {
                AddBadElement(results, e, val.ToString(), getNiceNumberValue(p),
                    BIMStandardsManager.Resources.CheckResources.String_ValueNotSetCorretly);
            }
        }

        /// <summary>
        /// Requires _operator to be an IntegerRangeList. The same integer text fills both the raw
        /// and the display value.
        /// </summary>
        private void CheckInt(List<EPRresult> results, Element e, Parameter p)
        {
            IntegerRangeList op = _operator as IntegerRangeList;
            int val = getIntValue(p);
            bool failingMatch = false;
            if (_requirement == Requirement.MustNotBe)
                failingMatch = true;

            if (op.IsMatch(val) == failingMatch)
            {
                AddBadElement(results, e, val.ToString(), val.ToString(),
                    BIMStandardsManager.Resources.CheckResources.String_ValueNotSetCorretly);
            }
        }

        /// <summary>
        /// Prefers Revit's formatted text and falls back to the raw double's ToString when that
        /// text is null or empty.
        /// </summary>
        private static string getNiceNumberValue(Parameter p)
        {
            double val = p.AsDouble();
            string niceVal = p.AsValueString();

            if (!String.IsNullOrEmpty(niceVal))
            {
                return niceVal;
            }

            return val.ToString();
        }

        /// <summary>
        /// Builds the text that rules compare and that the report shows. Ids of zero or below,
        /// which covers the invalid id and negative built-in ids, give the no-element marker.
        /// ElementId values return early and ignore _asValue. Example: a String parameter holding
        /// null with _asValue off gives "". Any other storage kind throws.
        /// </summary>
        private string getStringValue(Element e, Parameter p)
        {
            string val;

            switch (p.StorageType)
            {
                case StorageType.ElementId:
                    ElementId id = p.AsElementId();
                    if (id.IntegerValue <= 0)
                    {
                        return BIMStandardsManager.Resources.CheckResources.String_ParenthesisNOELEMENT;
                    }
                    Element el = e.Document.GetElement(id);
                    val = getElementName(el);
                    break;
                case StorageType.Double:
                    val = p.AsDouble().ToString();
                    break;
                case StorageType.Integer:
                    val = p.AsInteger().ToString();
                    break;
                case StorageType.String:
                    val = p.AsString();
                    break;
                default:
                    throw new System.Exception(BIMStandardsManager.Resources.ExceptionResources.String_NotSureHowToHandleAParameterWithStorageOption
                        + p.StorageType.ToString());
            }

            // The element description is final; the display-text step below applies only to
            // numbers and strings.
            if (p.StorageType == StorageType.ElementId)
            {
                return val;
            }

            if (_asValue)
            {
                string valFmt = p.AsValueString();
                if (!String.IsNullOrEmpty(valFmt))
                {
                    return valFmt;
                }
            }

            if (val == null)
            {
                val = String.Empty;
            }
            return val;
        }

        /// <summary>
        /// Converts the value for range comparison. An ElementId is compared by its integer id, and
        /// any other storage kind throws.
        /// </summary>
        private static double getDoubleValue(Parameter p)
        {
            switch (p.StorageType)
            {
                case StorageType.Double:
                    return p.AsDouble();

                case StorageType.ElementId:
                    return Convert.ToDouble(p.AsElementId().IntegerValue);

                case StorageType.Integer:
                    return Convert.ToDouble(p.AsInteger());
                default:
                    throw new System.Exception(BIMStandardsManager.Resources.ExceptionResources.String_ParameterTypeProblem);
            }
        }

        /// <summary>
        /// An ElementId is read as its integer id; Double and String storage throw.
        /// </summary>
        private static int getIntValue(Parameter p)
        {
            switch (p.StorageType)
            {
                case StorageType.Integer:
                    return p.AsInteger();

                case StorageType.ElementId:
                    return p.AsElementId().IntegerValue;

                default:
                    throw new System.Exception(BIMStandardsManager.Resources.ExceptionResources.String_ParameterTypeProblem);
            }
        }

        /// <summary>
        /// Builds "ClassName: Name (Id)", with "???" as the name when reading Name throws. Example:
        /// a Level named "L1" with id 311 gives "Level: L1 (311)".
        /// </summary>
        private static string getElementName(Element e)
        {
            string elemName = "???";
            try
            {
                elemName = e.Name;
            }
            catch
            {
            }

            return string.Format("{0}: {1} ({2})", e.GetType().Name, elemName, e.Id.IntegerValue);
        }

        /// <summary>
        /// String storage and any other storage kind, such as None, both map to String.
        /// </summary>
        private static ElementTypeOption getParameterType(Parameter p)
        {
            if (p.StorageType == StorageType.Double)
            {
                return ElementTypeOption.Double;
            }

            if (p.StorageType == StorageType.Integer)
            {
                return ElementTypeOption.Integer;
            }

            if (p.StorageType == StorageType.ElementId)
            {
                return ElementTypeOption.Element;
            }

            return ElementTypeOption.String;
        }

        /// <summary>
        /// Returns the first parameter whose definition name equals name ignoring case, or null if
        /// none does. When several share a name, iteration order decides which one is returned.
        /// name must not be null.
        /// </summary>
        private static Parameter getParamByName(Element e, string name)
        {
            string nameUp = name.ToUpper();
            ParameterSetIterator it = e.Parameters.ForwardIterator();
            while (it.MoveNext())
            {
                Parameter p = it.Current as Parameter;
                if (p != null && p.Definition != null && p.Definition.Name.ToUpper() == nameUp)
                {
                    return p;
                }
            }
            return null;
        }

        /// <summary>
        /// Builds one report row. Name and Category fall back to "???", and Level falls back to N/A
        /// when the element has no level. Only the first entry per element id is kept, so a later
        /// problem for the same element is dropped.
        /// </summary>
        private static void AddBadElement(List<EPRresult> badElements, Element bad, string val, string valNice, string Problem)
        {
            EPRresult res = new EPRresult();
            res.TypeName = bad.GetType().Name;
            try
            {
                res.Name = bad.Name;
            }
            catch
            {
                res.Name = "???";
            }

            if (bad.Category != null)
                res.Category = bad.Category.Name;
            else
                res.Category = "???";

            if (bad.LevelId != ElementId.InvalidElementId)
                res.Level = bad.Document.GetElement(bad.LevelId).Name;
            else
                res.Level = BIMStandardsManager.Resources.CheckResources.String_NA;

            res.Id = bad.Id.IntegerValue;
            res.Value = val;
            res.ValueNice = valNice;
            res.Problem = Problem;

            //is it already there?
            if (!badElements.Exists(arg => { return arg.Id == res.Id; }))
            {
                badElements.Add(res);
            }
        }

        /// <summary>
        /// Writes a header row, then one row per entry in list order. An empty ValueNice becomes a
        /// non-breaking space so the cell still draws.
        /// </summary>
        private static String buildElementTable(List<EPRresult> results)
        {
            StringBuilder sb = new StringBuilder();

            sb.Append(String.Format("<TABLE border=1><TR><TH>{0}</TH><TH>{1}</TH><TH>{2}</TH><TH>{3}</TH><TH>{4}</TH><TH>{5}</TH></TR>",
              BIMStandardsManager.Resources.CheckResources.String_Category,
              BIMStandardsManager.Resources.CommonResources.String_ID,
              BIMStandardsManager.Resources.CheckResources.String_Element,
              BIMStandardsManager.Resources.CheckResources.String_Level,
              BIMStandardsManager.Resources.CheckResources.String_Value,
              BIMStandardsManager.Resources.CheckResources.String_Problem));

            foreach (EPRresult res in results)
            {
                string vn = res.ValueNice;
                if (vn == String.Empty)
                {
                    vn = "&nbsp;";
                }
                sb.AppendFormat("<TR><TD>{0}</TD><TD>{1}</TD><TD>{2}</TD><TD>{3}</TD><TD>{4}</TD><TD>{5}</TD></TR>",
                    res.Category, res.Id, res.Name, res.Level, vn, res.Problem);
            }
            sb.Append("</TABLE>");
            return sb.ToString();
        }

        //public autofix method
        public override void Correct(CheckResult res)
        {
            // Writes the operator's single value into the parameter of each flagged element,
            // fetching the element again by its stored id and the parameter through the current
            // settings. It does nothing when the operator holds more than one value. Elements
            // whose parameter is missing, or whose storage kind does not fit the value's runtime
            // type, are left unchanged.
            ElementParameterResult epr = res as ElementParameterResult;

            if (Operator.IsASingleValue())
            {
                object val = Operator.GetSingleValue();

                Document doc = res.Document.GetRevitDoc();

                bool elementTypeParameter = false;
                // When _chosenBIP equals the constant compared here, the name search in the
                // ElementId branch starts from the flagged element instead of from the element its
                // parameter refers to.
                if (_chosenBIP == (BuiltInParameter)(-1006210))
                {
                    elementTypeParameter = true;
                }

                // All corrections share one transaction. An exception on any element rolls back
                // every fix made so far and is passed on to the caller.
                Transaction tx = new Transaction(doc, this.Name);
                try
                {
                    tx.Start();
                    foreach (EPRresult badResult in epr.BadElements)
                    {
                        ElementId badId = new ElementId(badResult.Id);
                        Element badElement = doc.GetElement(badId);
                        Parameter toFix = getParameter(badElement);

                        //do we care?  if this param is null, we're SOL
                        if (toFix != null)
                        {
                            // This branch has no continue, but the later branches need other
                            // storage kinds, so nothing else runs for a string parameter.
                            if (toFix.StorageType == StorageType.String && val is string)
                            {
                                //this is the good case
                                toFix.Set((string)val);
                            }

                            // Long values are narrowed with Convert.ToInt32, which throws
                            // OverflowException outside the int range and so rolls back every fix.
                            // Example: 3000000000L throws.
                            if (toFix.StorageType == StorageType.Integer && (val is int || val is long))
                            {
                                toFix.Set(Convert.ToInt32(val));
                                continue;
                            }

                            // Only a boxed double passes this test; an int single value is not
                            // written to a Double parameter.
                            if (toFix.StorageType == StorageType.Double && val is double)
                            {
                                toFix.Set((double)val);
                                continue;
                            }

                            //element that takes one of several strings
                            if (toFix.StorageType == StorageType.ElementId &&
                                val is string)
                            {
                                // Ids of zero or below are skipped, so an empty reference is never
                                // filled in by name.
                                ElementId typeId = toFix.AsElementId();
                                if (typeId.IntegerValue <= 0)
                                {
                                    continue;
                                }
                                Element type = doc.GetElement(typeId);
                                if (type == null)
                                {
                                    continue;
                                }
                                if (elementTypeParameter)
                                {
                                    type = badElement;
                                }
                                // Takes the one similar type whose name matches the value ignoring
                                // case. Zero or several matches leave the parameter unchanged.
                                Element goodType = getMatchingElementByName(type, val as string);
                                if (goodType == null)
                                {
                                    continue;
                                }
                                ElementId newId = goodType.Id;
                                toFix.Set(newId);
                            }
                        }

                    }
                    // Commits only after every flagged element has been handled, so the fixes land
                    // together.
                    tx.Commit();
                }
                catch
                {
                    tx.RollBack();
                    throw;
                }
            }
        }

        #endregion Private Methods ***********************************************************************************

        /// <summary>
        /// Writes the Details children Option, Parameter, ParamType, DataType, ParameterType,
        /// ExistenceOption, Operator, Requirement, CaseSensitive, CheckElemName and AsValue, which
        /// FromXml reads back by name. Flags are stored as "1" or "0", except IsMetric, which is
        /// stored as "True" or "False".
        /// </summary>
        override public void ToXml(XmlElement parent)
        {
            base.ToXml(parent);

            XmlElement details = parent.OwnerDocument.CreateElement("Details");
            parent.AppendChild(details);

            //type
            XmlElement dataOption = parent.OwnerDocument.CreateElement("Option");
            details.AppendChild(dataOption);
            dataOption.InnerText = _option.ToString();

            XmlElement param = parent.OwnerDocument.CreateElement("Parameter");
            details.AppendChild(param);
            if (_option == ElementParameterOption.BuiltIn)
            {
                // The built-in parameter is saved by enum name, and FromXml parses it back by
                // name.
                param.InnerText = _chosenBIP.ToString();
            }
            else
            {
                param.InnerText = _sharedParamName;
            }
            //store the paramtype in case of any change in the built-in param
            XmlElement paramType = parent.OwnerDocument.CreateElement("ParamType");
            details.AppendChild(paramType);
            // Fills _paramType from the helper when it is unknown, so saving can also change this
            // field. The lookup uses _chosenBIP even when _option is Shared.
            if(_paramType == ParameterType.Invalid)
            {
                _paramType = ParameterHelper.FindParameterTypeFromBuiltinParameter(_chosenBIP);
            }
            paramType.InnerText = _paramType.ToString();
            

            XmlElement datatype = parent.OwnerDocument.CreateElement("DataType");
            details.AppendChild(datatype);
            datatype.InnerText = _typeOption.ToString();

            XmlElement paramtype = parent.OwnerDocument.CreateElement("ParameterType");
            details.AppendChild(paramtype);
            paramtype.InnerText = _elemParamType.ToString();

            XmlElement existence = parent.OwnerDocument.CreateElement("ExistenceOption");
            details.AppendChild(existence);
            existence.InnerText = _existenceOption.ToString();

            XmlElement oper = parent.OwnerDocument.CreateElement("Operator");
            details.AppendChild(oper);

            XmlAttribute operType = parent.OwnerDocument.CreateAttribute("Type");
            oper.Attributes.Append(operType);
            // The Type attribute is the operator's class name. FromXml recognizes only StringRELC,
            // StringLC, IntegerRangeList and RealRangeList and throws for any other name.
            operType.InnerText = _operator.GetType().Name;
            _operator.ToXml(parent.OwnerDocument, oper);

            XmlAttribute isMetric = parent.OwnerDocument.CreateAttribute("IsMetric");
            oper.Attributes.Append(isMetric);
            // Invariant culture keeps the text "True" or "False" whatever the machine locale.
            isMetric.InnerText = _isMetricUnit.ToString(CultureInfo.InvariantCulture);

            //requirement
            XmlElement req = parent.OwnerDocument.CreateElement("Requirement");
            details.AppendChild(req);
            req.InnerText = _requirement.ToString();

            //case sensitivity
            XmlElement csens = parent.OwnerDocument.CreateElement("CaseSensitive");
            details.AppendChild(csens);
            csens.InnerText = _caseSensitive ? "1" : "0";

            //param or name
            XmlElement pName = parent.OwnerDocument.CreateElement("CheckElemName");
            details.AppendChild(pName);
            pName.InnerText = _checkElementName ? "1" : "0";

            //value as displayed
            XmlElement asValue = parent.OwnerDocument.CreateElement("AsValue");
            details.AppendChild(asValue);
            asValue.InnerText = _asValue ? "1" : "0";
        }

        /// <summary>
        /// Missing required nodes (Details, Option, Parameter, DataType, ParameterType,
        /// ExistenceOption, Operator, Requirement, CaseSensitive) cause a NullReferenceException,
        /// and unknown enum names make Enum.Parse throw. ParamType, IsMetric, CheckElemName and
        /// AsValue are optional; when one is absent, its field keeps its current value.
        /// </summary>
        override public void FromXml(XmlNode checkNode)
        {
            base.FromXml(checkNode);

            XmlNode details = checkNode.SelectSingleNode("./Details");

            XmlNode typeType = details.SelectSingleNode("./Option");
            _option = (ElementParameterOption)Enum.Parse(typeof(ElementParameterOption), typeType.InnerText);

            XmlNode param = details.SelectSingleNode("./Parameter");
            if (_option == ElementParameterOption.BuiltIn)
            {
                _chosenBIP = (BuiltInParameter)Enum.Parse(typeof(BuiltInParameter), param.InnerText);
            }
            else
            {
                _sharedParamName = param.InnerText;
            }

            // ParamType must be read before the operator, because the metric factor passed to
            // RealRangeList depends on it.
            XmlNode paramType = details.SelectSingleNode("./ParamType");
            if(paramType != null)
            {
                _paramType = (ParameterType)Enum.Parse(typeof(ParameterType), paramType.InnerText);
                if (_option == ElementParameterOption.BuiltIn)
                {
                    // Registers the pair with ParameterHelper, the same helper ToXml queries for
                    // this parameter's unit type.
                    ParameterHelper.AddToDict(_chosenBIP, _paramType);
                }
            }
            

            XmlNode dataType = details.SelectSingleNode("./DataType");
            _typeOption = (ElementTypeOption)Enum.Parse(typeof(ElementTypeOption), dataType.InnerText);

            XmlNode elemParamType = details.SelectSingleNode("./ParameterType");
            _elemParamType = (ElementParamType)Enum.Parse(typeof(ElementParamType), elemParamType.InnerText);

            XmlNode exOption = details.SelectSingleNode("./ExistenceOption");
            _existenceOption = (ParamExistenceOption)Enum.Parse(typeof(ParamExistenceOption), exOption.InnerText);

            XmlNode oper = details.SelectSingleNode("Operator");
            // A factor of 1.0 passes the ranges on unchanged. Only Length and Area get another
            // factor, so metric ranges of other kinds load unconverted.
            double metricConversionFactor = 1.0;
            if (oper.Attributes["IsMetric"] != null)
            {
                string strMetric = oper.Attributes["IsMetric"].InnerText;
                // bool.TryParse ignores case, so "True" and "false" both parse; any other text
                // throws.
                if (bool.TryParse(strMetric, out _isMetricUnit) == false)
                {
                    throw new Exception(BIMStandardsManager.Resources.ExceptionResources.String_BooleanTypeIsNotTrueFalse);
                }
                if(_isMetricUnit == true)
                {
                    if(_paramType == ParameterType.Length)
                    {
                        // The factor is the helper's result for one meter; the Area branch uses
                        // one square meter.
                        metricConversionFactor = UnitHelper.Converter.ConvertToFeetFromMeters(1.0);                        
                    }
                    else if(_paramType == ParameterType.Area)
                    {
                        metricConversionFactor = UnitHelper.Converter.ConvertToSqFeetFromSqMeters(1.0);
                    }
                }
            }
            switch (oper.Attributes["Type"].InnerText)
            {
                case "StringRELC":
                    _operator = StringRELC.CreateFromXML(oper);
                    // A regex operator also turns on _useRegex, which CheckElement reads for name
                    // checks.
                    _useRegex = true;
                    break;
                case "StringLC":
                    _operator = StringLC.CreateFromXML(oper);
                    break;
                case "IntegerRangeList":
                    _operator = IntegerRangeList.CreateFromXML(oper);
                    break;
                case "RealRangeList":
                    _operator = RealRangeList.CreateFromXML(oper, metricConversionFactor);
                    break;
                default:
                    throw new Exception(BIMStandardsManager.Resources.ExceptionResources.String_OperatorClassNotRecognized
                        + oper.Attributes["Type"].InnerText);
            }

            XmlNode req = details.SelectSingleNode("./Requirement");
            _requirement = (Requirement)Enum.Parse(typeof(Requirement), req.InnerText);

            XmlNode csens = details.SelectSingleNode("./CaseSensitive");
            // Only the text "1" counts as true.
            _caseSensitive = (csens.InnerText == "1");

            //param or name - default off
            XmlNode pName = details.SelectSingleNode("./CheckElemName");
            if (pName != null)
            {
                _checkElementName = (pName.InnerText == "1");
            }

            //value as displayed - default off, as for CheckElemName
            XmlNode asValue = details.SelectSingleNode("./AsValue");
            if (asValue != null)
            {
                _asValue = (asValue.InnerText == "1");
            }
        }

        /// <summary>
        /// Passes through to the RevitElementFilter that Run reads its elements from.
        /// </summary>
        public String[] GetAvailableSubTypes()
        {
            RevitElementFilter f = _filter as RevitElementFilter;
            return f.GetAvailableSubTypes();
        }

        /// <summary>
        /// Passes the chosen sub-types to the RevitElementFilter that Run reads its elements from.
        /// </summary>
        public void SetSubTypes(string[] types)
        {
            RevitElementFilter f = _filter as RevitElementFilter;
            f.SetSubTypes(types);
        }
    }
}
