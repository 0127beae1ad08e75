/*
 * Checks that a parameter on each hosted element (family instance, rebar or opening) agrees with a
 * parameter on its host. Agreement means either equal values or a match through a host-to-element
 * correspondence table of plain strings or regular expressions, and failures can be corrected. Run
 * collects elements through the Revit element filter, finds each one's host, and hands the pair to
 * testElementVsHost. That method reads both parameters from the instance or its type and records
 * mismatches as ElemHostResult entries, which then feed the HTML report, the host-grouped tree and
 * Correct. FromXml and ToXml persist the configuration under a Details node, and buildComparison
 * must compile the table before table comparisons run.
 */
using System;
using System.Collections.Generic;
using System.Text;
using BIMStandardsManager.Resources;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using System.Windows.Forms;
using System.Xml;
using BIMStandardsManager.Windows.CheckDetailControls;
using System.Text.RegularExpressions;
using BIMStandardsManager.Helpers;

namespace BIMStandardsManager.Checks
{
    /// <summary>
    /// Registered check that compares one named parameter of a hosted element with one named
    /// parameter of its host and can update or switch the element to make them agree.
    /// </summary>
    [Check("Element Parameter Versus Host", "Standards")]
    public class ElementParameterVersusHost : Check
    {
        /// <summary>
        /// Selects whether a parameter is read from the element or host instance itself or from its
        /// ElementType, fetched through GetTypeId; if no type is found the pair is skipped.
        /// </summary>
        public enum AttachedToEnum 
        { 
            Instance, 
            Type 
        };
        /// <summary>
        /// How Correct repairs a failure: NoCorrection also makes Run clear the correctable flag,
        /// UpdateParameter writes into the element parameter, and SwitchType changes a family
        /// instance's symbol to one whose parameter matches the host value.
        /// </summary>
        public enum CorrectionTypeEnum 
        { 
            NoCorrection, 
            UpdateParameter, 
            SwitchType 
        };
        /// <summary>
        /// MatchValue requires equal values; MatchTable looks the host value up in the
        /// correspondence table and requires the element value to be one of the values listed for
        /// that entry.
        /// </summary>
        public enum ComparisonTypeEnum 
        { 
            MatchValue, 
            MatchTable 
        };

        /// <summary>
        /// Type names given to the filter as its sub-types, so the check only sees these three
        /// element classes, the ones Run knows how to find a host for.
        /// </summary>
        public static readonly string ElementTypeName_FamilyInstance = typeof(FamilyInstance).Name;
        public static readonly string ElementTypeName_Rebar = typeof(Rebar).Name;
        public static readonly string ElementTypeName_Opening = typeof(Autodesk.Revit.DB.Opening).Name;

        private AttachedToEnum _elementOption;
        private AttachedToEnum _hostOption;
        private string _elementParamName;
        private string _hostParamName;
        private CorrectionTypeEnum _correctionType;
        private ComparisonTypeEnum _comparisonType;
        /// <summary>
        /// Table as configured and persisted: each key is a host value or pattern, each value a
        /// comma-separated list of accepted element values or patterns.
        /// </summary>
        private Dictionary<string, string> _correspondenceTable;
        /// <summary>
        /// When true, keys and listed values are treated as regular expressions instead of plain
        /// text.
        /// </summary>
        private bool _correspondenceRegex;
        /// <summary>
        /// Plain-text form built by buildComparison: upper-cased host key mapped to upper-cased,
        /// trimmed accepted values, which makes matching case-insensitive.
        /// </summary>
        private Dictionary<string, List<string>> _correspondenceTableSimple;
        /// <summary>
        /// Regex form built by buildComparison; every pattern is anchored so it must match the
        /// whole value.
        /// </summary>
        private Dictionary<Regex, List<Regex>> _correspondenceTableRegex;

        public AttachedToEnum ElementOption
        {
            get { return _elementOption; }
            set { _elementOption = value; }
        }
        public AttachedToEnum HostOption
        {
            get { return _hostOption; }
            set { _hostOption = value; }
        }
        public string ElementParamName 
        {
            get { return _elementParamName; }
            set { _elementParamName = value; }
        }
        public string HostParamName
        {
            get { return _hostParamName; }
            set { _hostParamName = value; }
        }
        public CorrectionTypeEnum CorrectionType
        {
            get { return _correctionType; }
            set { _correctionType = value; }
        }
        /// <summary>
        /// Setting this does not rebuild the compiled tables; Run rebuilds them from this table
        /// before each table-mode run.
        /// </summary>
        public Dictionary<string, string> CorrespondenceTable
        {
            get { return _correspondenceTable; }
            set { _correspondenceTable = value; }
        }
        public bool CorrespondenceRegex
        {
            get { return _correspondenceRegex; }
            set { _correspondenceRegex = value; }
        }
        public ComparisonTypeEnum ComparisonType
        {
            get { return _comparisonType; }
            set { _comparisonType = value; }
        }



        /// <summary>
        /// Sets up the filter, the report templates and the result and detail types; only project
        /// documents are supported. The fail template keeps %ElementTable% for ParseReport to fill
        /// in, and ElementParameterRequirements is registered in _correctionImpactedTypes.
        /// </summary>
        public ElementParameterVersusHost(string name, bool isCondition)
            : base(name, isCondition)
        {
            RevitElementFilter revType = new RevitElementFilter();
            _filter = revType;

            revType.SetSubTypes(new string[] { ElementTypeName_FamilyInstance, ElementTypeName_Rebar, ElementTypeName_Opening });
            SupportsEmbeddedFamilies = false;
            SupportsFamilyDocuments = false;
            SupportsProjects = true;
            _outputMessageFail = String.Format("<B>%CheckName%: %CheckResult%</B><BR/><BR/><P>{0}</P><BR/>%ElementTable%",
                                               CheckResources.String_ElemParamHost_FailMsg);
            _outputMessagePass = String.Format("<B>%CheckName%: %CheckResult%</B><BR/><BR/><P>{0}</P><BR/>",
                                               CheckResources.String_ElemParamHost_PassMsg);
            _detailWindowControl = typeof(ElementVsHostDetails);
            _resultsType = typeof(ElementAndHostResults);
            _correctable = true;
            _correctionImpactedTypes = new List<Type>();
            _correctionImpactedTypes.Add(typeof(ElementParameterRequirements));
        }
        


        /// <summary>
        /// Resets the failure list, tests each hosted element against its host and sets the status
        /// from the number of failures. Elements without a host are skipped silently, so a model
        /// with no hosted elements passes.
        /// </summary>
        public override void Run(CheckResult result)
        {
            ElementAndHostResults elemHostResult = result as ElementAndHostResults;
            elemHostResult.BadElements = new List<ElementAndHostResults.ElemHostResult>();
            
            
            RevitElementFilter revFilter = _filter as RevitElementFilter;
            
            // A null list skips testing altogether, and the check then passes with no failures.
            List<Element> elements = revFilter.GetElements();
            bool hostFound = false;
            if (elements != null)
            {
                // The compiled tables must exist before testElementVsHost reaches
                // compareAgainstTable, so they are rebuilt here on every table-mode run; a null
                // _correspondenceTable would throw inside buildComparison.
                if (_comparisonType == ComparisonTypeEnum.MatchTable)
                {
                    buildComparison();
                }

                foreach (Element e in elements)
                {
                    if (e is FamilyInstance)
                    {
                        FamilyInstance fi = e as FamilyInstance;

                        // Instances without a host are not tested and leave hostFound unchanged.
                        if (fi.Host != null)
                        {
                            hostFound = true;
                            testElementVsHost(e, fi.Host, elemHostResult);
                        }
                    }
                    else if (e is Rebar)
                    {
                        Rebar rebar = e as Rebar;
                        // Rebar exposes only a host id, so the host is resolved in the rebar's own
                        // document; an id with no element yields no host and the rebar is skipped.
                        Element host = rebar.Document.GetElement(rebar.GetHostId());
                        if( host != null )
                        {

                            hostFound = true;
                            testElementVsHost(e, host, elemHostResult);
                        }
                    }
                    else if (e is Opening)
                    {
                        Opening hostedOpening = e as Opening;
                        if (hostedOpening.Host != null)
                        {
                            hostFound = true;
                            testElementVsHost(e , hostedOpening.Host, elemHostResult);
                        }
                    }
                }
            }

            // The filter found hosted elements, but none had both parameters with the same storage
            // type. That means the parameter names or attach options do not fit these elements, so
            // the run stops with a configuration error instead of reporting a pass.
            if (hostFound && elemHostResult.NumElemsTested == 0)
            {
                throw new CheckException(BIMStandardsManager.Resources.ExceptionResources.String_ConfigurationProblemNoCombinationParametersConfigured);
            }

            // A check configured as NoCorrection is marked not correctable after it runs.
            if( _correctionType == CorrectionTypeEnum.NoCorrection )
            {
                _correctable = false;
            }

            // Status depends only on recorded mismatches; pairs skipped for missing parameters or
            // different storage types do not fail the check.
            if (elemHostResult.BadElements.Count > 0)
            {
                result.Status = CheckResult.StatusEnum.Failed;
            }
            else
            {
                result.Status = CheckResult.StatusEnum.Passed;
            }
        }

        /// <summary>
        /// Fills this check's two placeholders in a report string; any other placeholders are left
        /// as they are. The table is built from BadElements, so Run must have filled the result
        /// first.
        /// </summary>
        public override void ParseReport(CheckResult result, ref string report)
        {
            ElementAndHostResults elemHostResult = result as ElementAndHostResults;

            if (report.Contains("%ElementTable%"))
            {
                report = report.Replace("%ElementTable%", buildReport(elemHostResult.BadElements));
            }

            if (report.Contains("%NumBadElements%"))
            {
                report = report.Replace("%NumBadElements%", elemHostResult.BadElements.Count.ToString());
            }
        }

        /// <summary>
        /// Groups failures under one node per host: the first failure for a host id creates its
        /// node and later ones reuse it through the dictionary, so each host's element nodes keep
        /// the order of BadElements. Node tags hold integer ids of the host or the element.
        /// </summary>
        public override void BuildItemTree(CheckResult result, TreeNode node)
        {
            Dictionary<int, TreeNode> hosts = new Dictionary<int, TreeNode>();

            ElementAndHostResults elemHostResult = result as ElementAndHostResults;
            if (elemHostResult.BadElements != null)
            {
                TreeNode hostNode = null;
                foreach (ElementAndHostResults.ElemHostResult r in elemHostResult.BadElements)
                {
                    if (!hosts.ContainsKey(r.HostId))
                    {
                        hostNode = new TreeNode(String.Format(CheckResources.String_ElementAndHostResultsNodeName, r.HostType, r.HostName, r.HostId, _hostParamName, r.HostValue));
                        hostNode.Tag = r.HostId;
                        node.Nodes.Add(hostNode);
                        hosts.Add(r.HostId, hostNode);
                    }
                    else
                    {
                        hostNode = hosts[r.HostId];
                    }

                    TreeNode elemNode = new TreeNode(String.Format(CheckResources.String_ElementAndHostResultsNodeName, r.TypeName, r.Name, r.Id, _elementParamName, r.Value));
                    elemNode.Tag = r.Id;
                    hostNode.Nodes.Add(elemNode);
                }
            }
        }

        /// <summary>
        /// Re-fetches each failed element and host by id, re-resolves the instance or type that
        /// holds each parameter, and repeats the lookup and storage-type test from
        /// testElementVsHost before changing anything. All changes share one transaction named
        /// after the check; any exception rolls back every change made so far and is swallowed.
        /// </summary>
        public override void Correct(CheckResult res)
        {
            ElementAndHostResults result = res as ElementAndHostResults;
            Document doc = res.Document.GetRevitDoc();

            Transaction t = new Transaction(doc, this.Name);
            try
            {
                t.Start();
                foreach (ElementAndHostResults.ElemHostResult r in result.BadElements)
                {
                    ElementId id = new ElementId(r.Id);
                    Element elem = doc.GetElement(id);
                    Element elemValueHolder;
                    if (_elementOption == AttachedToEnum.Type)
                    {
                        elemValueHolder = doc.GetElement(elem.GetTypeId()) as ElementType;
                    }
                    else
                    {
                        elemValueHolder = elem;
                    }


                    ElementId hostId = new ElementId(r.HostId);
                    Element host = doc.GetElement(hostId);
                    Element hostValueHolder;
                    if (_hostOption == AttachedToEnum.Type)
                    {
                        hostValueHolder = doc.GetElement(host.GetTypeId()) as ElementType;
                    }
                    else
                    {
                        hostValueHolder = host;
                    }

                    
                    // A missing type leaves nothing to read or write, so that entry is skipped
                    // while the rest continue.
                    if (elemValueHolder == null || hostValueHolder == null)
                    {
                        continue;
                    }


                    Parameter elemParam = elemValueHolder.LookupParameter(_elementParamName);
                    Parameter hostParam = hostValueHolder.LookupParameter(_hostParamName);

                    // The same guard as in testElementVsHost is applied again, because the
                    // parameters are looked up afresh here.
                    if (hostParam != null && elemParam != null && hostParam.StorageType == elemParam.StorageType)
                    { 
                        if (CorrectionType == CorrectionTypeEnum.SwitchType)
                        {
                            SwitchElements(elem, elemParam, host, hostParam);
                        }
                        else if (CorrectionType == CorrectionTypeEnum.UpdateParameter)
                        {
                            // Read-only element parameters are left unchanged in UpdateParameter
                            // mode, and nothing is reported for them.
                            if (elemParam.IsReadOnly == false)
                            {
                                // In MatchValue mode the host parameter's current raw value is
                                // copied straight across, so the stored CorrectionValue is not
                                // used.
                                if (_comparisonType == ComparisonTypeEnum.MatchValue)
                                {
                                    if (elemParam.StorageType == StorageType.String)
                                    {
                                        elemParam.Set(hostParam.AsString());
                                    }

                                    if (elemParam.StorageType == StorageType.Integer)
                                    {
                                        elemParam.Set(hostParam.AsInteger());
                                    }


                                    if (elemParam.StorageType == StorageType.Double)
                                    {
                                        elemParam.Set(hostParam.AsDouble());
                                    }

                                    if (elemParam.StorageType == StorageType.ElementId)
                                    {
                                        ElementId hostValueId = hostParam.AsElementId();
                                        elemParam.Set(hostValueId);
                                    }
                                }
                                else if (r.CorrectionValue != null)
                                {
                                    switch (elemParam.StorageType)
                                    {
                                        // Table values for id parameters are element names (see
                                        // testElementVsHost), and no correction is written for
                                        // them.
                                        case StorageType.ElementId:
                                            {
                                                break;
                                            }

                                        case StorageType.Double:
                                            {
                                                // SetValueString parses the text as a formatted
                                                // display value, the same form the double comparison
                                                // uses when a value string exists.
                                                elemParam.SetValueString(r.CorrectionValue);
                                                break; 
                                            }

                                        case StorageType.Integer:
                                            {
                                                int iValue = -1;
                                                // Text that is not a whole number leaves the
                                                // parameter unchanged; for example "3" sets 3, while
                                                // "3.0" sets nothing.
                                                bool success = int.TryParse(r.CorrectionValue, out iValue);
                                                if (success == false)
                                                {
                                                    break;
                                                }
                                                elemParam.Set(iValue);
                                                break;
                                            }

                                        case StorageType.String:
                                            {
                                                elemParam.Set(r.CorrectionValue);
                                                break;
                                            }
                                    }
                                }
                            }
                        }
                    }
                }
                t.Commit();
            }
            catch
            {
                // The rollback covers the whole batch, so one failing element undoes every
                // correction made in this call.
                t.RollBack();
            }
        }

        /// <summary>
        /// Reads the configuration from the Details child; Enum.Parse throws if an attach option or
        /// correction type is not one of the enum names. ComparisonType is optional: when
        /// getXmlValue gives null, the comparison type, regex flag and table keep their current
        /// values.
        /// </summary>
        public override void FromXml(XmlNode checkNode)
        {
            base.FromXml(checkNode);

            
            XmlNode detailsNode = checkNode.SelectSingleNode("./Details");

            _elementParamName = getXmlValue(detailsNode, "./ElementParam");
            _elementOption = (AttachedToEnum)Enum.Parse(typeof(AttachedToEnum), getXmlValue(detailsNode, "./ElementAttach"));

            _hostParamName = getXmlValue(detailsNode, "./HostParam");
            _hostOption = (AttachedToEnum)Enum.Parse(typeof(AttachedToEnum), getXmlValue(detailsNode, "./HostAttach"));

            _correctionType = (CorrectionTypeEnum)Enum.Parse(typeof(CorrectionTypeEnum), getXmlValue(detailsNode, "./CorrectionType"));

            
            string comparisonTypeText = getXmlValue(detailsNode, "./ComparisonType");
            if (comparisonTypeText != null)
            {
                _comparisonType = (ComparisonTypeEnum)Enum.Parse(typeof(ComparisonTypeEnum), comparisonTypeText);
                // The flag is true only for the exact text "True", which is what bool.ToString
                // writes in ToXml; "true" reads as false.
                _correspondenceRegex = getXmlValue(detailsNode, "./CorrespondenceRegex") == true.ToString();

                // Each Row needs both Host and Element attributes, and a repeated Host value makes
                // Dictionary.Add throw.
                XmlNodeList rows = detailsNode.SelectNodes("./CorrespondenceTable/Row");
                if (rows != null)
                {
                    _correspondenceTable = new Dictionary<string, string>();
                    foreach (XmlNode row in rows)
                    {
                        _correspondenceTable.Add(row.Attributes["Host"].InnerText, row.Attributes["Element"].InnerText);
                    }
                }
            }
        }

        /// <summary>
        /// Writes the same Details layout that FromXml reads, always including ComparisonType and
        /// the regex flag, so a saved check reloads through the table branch. The
        /// CorrespondenceTable element is written only when a table exists.
        /// </summary>
        public override void ToXml(XmlElement parent)
        {
            base.ToXml(parent);

            
            XmlElement detailsElem = parent.OwnerDocument.CreateElement("Details");
            parent.AppendChild(detailsElem);

            addXmlValue(detailsElem, "ElementParam", _elementParamName);
            addXmlValue(detailsElem, "ElementAttach", _elementOption.ToString());

            addXmlValue(detailsElem, "HostParam", _hostParamName);
            addXmlValue(detailsElem, "HostAttach", _hostOption.ToString());

            addXmlValue(detailsElem, "CorrectionType", _correctionType.ToString());
            addXmlValue(detailsElem, "ComparisonType", _comparisonType.ToString());

            addXmlValue(detailsElem, "CorrespondenceRegex", _correspondenceRegex.ToString());

            if (_correspondenceTable != null)
            {
                XmlElement tableElem = parent.OwnerDocument.CreateElement("CorrespondenceTable");
                detailsElem.AppendChild(tableElem);

                foreach (KeyValuePair<string, string> pair in _correspondenceTable)
                {
                    XmlElement rowElem = parent.OwnerDocument.CreateElement("Row");
                    tableElem.AppendChild(rowElem);

                    XmlAttribute hostAttr = parent.OwnerDocument.CreateAttribute("Host");
                    hostAttr.InnerText = pair.Key;

                    XmlAttribute elemAttr = parent.OwnerDocument.CreateAttribute("Element");
                    elemAttr.InnerText = pair.Value;

                    rowElem.Attributes.Append(hostAttr);
                    rowElem.Attributes.Append(elemAttr);
                }
            }

        }

        /// <summary>
        /// Adds this check's two placeholders to the base list; they are the same names ParseReport
        /// replaces.
        /// </summary>
        public override List<ReportVariable> GetReportVariables()
        {
            List<ReportVariable> variables = base.GetReportVariables();

            variables.Add(new ReportVariable(ReportVariable.VariableTypeEnum.Table, CheckResources.String_NonMatchingElements, "%ElementTable%"));
            variables.Add(new ReportVariable(ReportVariable.VariableTypeEnum.Value, CheckResources.String_NumberOfBadElements, "%NumBadElements%"));

            return variables;
        }

        /// <summary>
        /// Swaps a family instance to another type of the same family whose parameter matches the
        /// host parameter's value. The match value follows the host's storage type; for doubles the
        /// formatted value string is used unless it is blank, in which case the raw number is used.
        /// With several candidates FindBestTypeMatch chooses relative to the current symbol, and a
        /// null candidate list or null best match leaves the instance unchanged. Rebar and openings
        /// are never switched.
        /// </summary>
        private void SwitchElements(Element elmElement, Parameter elmParam, Element hostElement,
                                    Parameter hostParam)
        {
            // Returns at once outside SwitchType mode; Correct only calls it in that mode.
            if (_correctionType != CorrectionTypeEnum.SwitchType)
            {
                return;
            }

            if (elmElement is FamilyInstance)
            {
                FamilyInstance elmFamInstance = elmElement as FamilyInstance;
                Object match = null;
                switch (hostParam.StorageType)
                {
                    case StorageType.Double:
                        if (hostParam.AsValueString().Trim().Length > 0)
                        {
                            match = hostParam.AsValueString();
                        }
                        else
                        {
                            match = hostParam.AsDouble();
                        }
                        break;
                    case StorageType.ElementId:
                        match = hostParam.AsElementId();
                        break;
                    case StorageType.Integer:
                        match = hostParam.AsInteger();
                        break;
                    case StorageType.String:
                        match = hostParam.AsString();
                        break;
                }
                
                // Candidates are searched using the host parameter's definition, not the element
                // parameter's, among the symbols of the instance's own family.
                List<FamilySymbol> candidates = FamilyHelper.GetMatchingSymbols( elmFamInstance.Symbol.Family, hostParam.Definition, match);

                if (candidates == null)
                {
                    return;
                }

                FamilySymbol best = null;
                if (candidates.Count == 1)
                {
                    best = candidates[0];
                }
                else
                {
                    best = FamilyHelper.FindBestTypeMatch( elmFamInstance.Symbol, candidates);
                }
                if (best != null)
                {
                    elmFamInstance.Symbol = best;
                }
            }
        }

        /// <summary>
        /// Compares one element/host pair and appends at most one ElemHostResult. The pair counts
        /// as tested only when both parameters exist on their holders and share a storage type;
        /// otherwise it is skipped without a record, which Run's configuration error depends on.
        /// Each storage type is turned into comparable values, which MatchValue compares directly
        /// and MatchTable passes as text to compareAgainstTable.
        /// </summary>
        private void testElementVsHost(Element e, Element host, ElementAndHostResults result)
        {
            UIApplication app = SessionManager.GetInstance().Application;

            Element elem = e;
            if (_elementOption == AttachedToEnum.Type)
            {
                // Types are looked up in the element's own document.
                elem = e.Document.GetElement(e.GetTypeId()) as ElementType;
            }

            Element hst = host;
            if (_hostOption == AttachedToEnum.Type)
            {
                // The host's type is looked up in the host's own document.
                hst = host.Document.GetElement(host.GetTypeId()) as ElementType;
            }

            if (elem == null || hst == null)
            {
                return;
            }

            Parameter elementParam = elem.LookupParameter(_elementParamName);
            Parameter hostParam = hst.LookupParameter(_hostParamName);

            // If either param is null or they don't match in storage type, we don't check it
            if (elementParam == null || hostParam == null)
            {
                return;
            }

            if (elementParam.StorageType != hostParam.StorageType)
            {
                return;
            }

            // Both counters move together, so a host carrying several elements is counted once per
            // element.
            result.NumElemsTested++;
            result.NumHostsTested++;
            switch (elementParam.StorageType) 
            {
                case StorageType.Double:
                    // When the element's display string is not blank, doubles are compared as
                    // trimmed formatted text, so two lengths that both format as "3000" count as
                    // equal even if the stored numbers differ. Without a display string the raw
                    // doubles must be exactly equal.
                    if (elementParam.AsValueString().Trim().Length > 0)
                    {
                        if (_comparisonType == ComparisonTypeEnum.MatchValue)
                        {
                            if (elementParam.AsValueString().Trim() != hostParam.AsValueString().Trim())
                            {
                                ElementAndHostResults.ElemHostResult newRes = buildResult(e, elementParam.AsValueString(),
                                                                                          host, hostParam.AsValueString());
                                result.BadElements.Add(newRes);
                            }
                        }
                        else
                        {
                            ElementAndHostResults.ElemHostResult newRes = compareAgainstTable(host, hostParam.AsValueString(), e, elementParam.AsValueString());
                            if (newRes != null)
                            {
                                result.BadElements.Add(newRes);
                            }
                        }
                    }
                    else
                    {
                    if (_comparisonType == ComparisonTypeEnum.MatchValue)
                    {
                        if (elementParam.AsDouble() != hostParam.AsDouble())
                        {
                            ElementAndHostResults.ElemHostResult newRes = buildResult(e, elementParam.AsDouble().ToString(),
                                                                                      host, hostParam.AsDouble().ToString());
                            result.BadElements.Add(newRes);
                        }
                    }
                    else
                    {
                        ElementAndHostResults.ElemHostResult newRes = compareAgainstTable(host, hostParam.AsDouble().ToString(), e, elementParam.AsDouble().ToString());
                        if (newRes != null)
                        {
                            result.BadElements.Add(newRes);
                        }
                    }
                    }
                    break;
                case StorageType.ElementId:
                    {
                        ElementId elemParamId = elementParam.AsElementId();
                        ElementId hostParamId = hostParam.AsElementId();

                        if (_comparisonType == ComparisonTypeEnum.MatchValue)
                        {
                            // Ids are compared by integer value, but the record shows the names of
                            // the referenced elements, looked up in the element's document, or the
                            // NULL text when no element has that id.
                            if (elemParamId.IntegerValue != hostParamId.IntegerValue)
                            {
                                Element elemParamElement = e.Document.GetElement(elemParamId);
                                Element hostParamElement = e.Document.GetElement(hostParamId);

                                ElementAndHostResults.ElemHostResult newRes = buildResult(e, elemParamElement != null ? elemParamElement.Name : CheckResources.String_ParenthesisNULL,
                                                                                          host, hostParamElement != null ? hostParamElement.Name : CheckResources.String_ParenthesisNULL);
                                result.BadElements.Add(newRes);
                            }
                        }
                        else
                        {
                            // Table mode matches on the referenced elements' names, so table rows
                            // for id parameters list names rather than ids.
                            Element elemParamElement = e.Document.GetElement(elemParamId);
                            Element hostParamElement = e.Document.GetElement(hostParamId);
                            String elemValue = elemParamElement != null ? elemParamElement.Name : CheckResources.String_ParenthesisNULL;
                            String hostValue = hostParamElement != null ? hostParamElement.Name : CheckResources.String_ParenthesisNULL;

                            ElementAndHostResults.ElemHostResult newRes = compareAgainstTable(host, hostValue, e, elemValue);
                            if (newRes != null)
                            {
                                result.BadElements.Add(newRes);
                            }
                        }
                    }
                    break;
                case StorageType.Integer:
                    {
                        if (_comparisonType == ComparisonTypeEnum.MatchValue)
                        {
                            if (elementParam.AsInteger() != hostParam.AsInteger())
                            {
                                ElementAndHostResults.ElemHostResult newRes = buildResult(e, elementParam.AsInteger().ToString(),
                                                                                          host, hostParam.AsInteger().ToString());
                                result.BadElements.Add(newRes);
                            }
                        }
                        else
                        {
                            ElementAndHostResults.ElemHostResult newRes = compareAgainstTable(host, hostParam.AsInteger().ToString(), e, elementParam.AsInteger().ToString());
                            if (newRes != null)
                            {
                                result.BadElements.Add(newRes);
                            }
                        }
                    }
                    break;
                case StorageType.String:
                    {
                        // String values are trimmed before comparison and a null value stays null,
                        // so null equals null, but null and an empty string differ.
                        string hValue = hostParam.AsString();
                        string eValue = elementParam.AsString();

                        if (hValue != null)
                        {
                            hValue = hValue.Trim();
                        }

                        if (eValue != null)
                        {
                            eValue = eValue.Trim();
                        }

                        if (_comparisonType == ComparisonTypeEnum.MatchValue)
                        {
                            if (eValue != hValue)
                            {
                                ElementAndHostResults.ElemHostResult newRes = buildResult(e, eValue, host, hValue);
                                result.BadElements.Add(newRes);
                            }
                        }
                        else
                        {
                            ElementAndHostResults.ElemHostResult newRes = compareAgainstTable(host, hValue, e, eValue);
                            if (newRes != null)
                            {
                                result.BadElements.Add(newRes);
                            }
                        }
                    }
                    break;
            }
       }

        /// <summary>
        /// Returns null when the element value is accepted for the host value, otherwise a failure
        /// whose Problem says either that the value is wrong or that the host value has no entry.
        /// Example in plain mode: row Host="Ext", Element="a, b" compiles to EXT with [A, B]. Host
        /// "ext" with element "B" passes, with element "c" it fails with correction "A", and host
        /// "int" fails as unconfigured with no correction value.
        /// </summary>
        private ElementAndHostResults.ElemHostResult compareAgainstTable(Element host, string hostValue, Element e, string elemValue)
        {
            String correctionValue = null;
            bool hostValueFoundInTable = false;

            // Regex mode takes the first key, in dictionary order, that matches the whole host
            // value ignoring case, then tests the element value against that key's patterns
            // case-sensitively; later keys are not tried. The correction value comes from the last
            // pattern's text with the leading ^ and trailing $ trimmed off.
            if (_correspondenceRegex)
            {
                foreach (KeyValuePair<Regex, List<Regex>> pair in _correspondenceTableRegex)
                {
                    if (hostValue != null && pair.Key.IsMatch(hostValue))
                    {
                        hostValueFoundInTable = true;
                        foreach (Regex reg in pair.Value)
                        {
                            if (elemValue != null && reg.IsMatch(elemValue))
                            {
                                return null;
                            }
                            correctionValue = reg.ToString().TrimStart(new char[] { '^' }).TrimEnd(new char[] { '$' });
                        }

                        break;
                    }
                }
            }
            else
            {
                // Plain mode compares upper-cased text and offers the first listed value, already
                // upper-cased, as the correction. A null host value never matches a key, and a
                // null element value is never accepted.
                foreach (KeyValuePair<string, List<string>> pair in _correspondenceTableSimple)
                {
                    if (hostValue != null && pair.Key == hostValue.ToUpper())
                    {
                        hostValueFoundInTable = true;
                        if (elemValue != null && pair.Value.Contains(elemValue.ToUpper()))
                        {
                            return null;
                        }
                        if (pair.Value.Count > 0)
                        {
                            correctionValue = pair.Value[0];
                        }
                    }
                }
            }

            // buildResult sets CorrectionValue to the host value; it is replaced below with the
            // value chosen from the table, which may be null.
            ElementAndHostResults.ElemHostResult res = buildResult(e, elemValue, host, hostValue);
            if (hostValueFoundInTable)
            {
                res.Problem = CheckResources.String_IncorrectValue;
            }
            else
            {
                res.Problem = CheckResources.String_NoValueConfiguredForHostValue + hostValue;
            }
            res.CorrectionValue = correctionValue;
            return res;
        }

        /// <summary>
        /// Compiles _correspondenceTable into the form compareAgainstTable uses, replacing any
        /// earlier compiled table. Each value list is split on commas and trimmed, so "A, B" gives
        /// two entries and an empty value gives one empty entry that accepts an empty element
        /// value. In plain mode, keys that differ only in case collide after upper-casing and make
        /// Add throw.
        /// </summary>
        private void buildComparison()
        {
            if (_correspondenceRegex)
            {
                _correspondenceTableRegex = new Dictionary<Regex, List<Regex>>();
                foreach (KeyValuePair<string, string> pair in _correspondenceTable)
                {
                    // Wrapping in ^(?: and )$ anchors the whole pattern even when it contains
                    // alternation; for example "A|B" becomes ^(?:A|B)$, which does not match "AB".
                    // An invalid pattern makes the Regex constructor throw.
                    Regex keyRegex = new Regex("^(?:" + pair.Key + ")$", RegexOptions.IgnoreCase);
                    List<Regex> valueRegexList = new List<Regex>();
                    if (pair.Value != null)
                    {
                        String[] valuesArray = pair.Value.Split(new char[] { ','});
                        foreach( String s in valuesArray)
                        {
                            // Element patterns are compiled without IgnoreCase, unlike the key, so
                            // they match case-sensitively.
                            Regex r = new Regex("^(?:" + s.Trim() + ")$");
                            valueRegexList.Add(r);
                        }
                    }
                    _correspondenceTableRegex.Add(keyRegex, valueRegexList);
                }
            }
            else
            {
                _correspondenceTableSimple = new Dictionary<string, List<string>>();
                foreach (KeyValuePair<string, string> pair in _correspondenceTable)
                {
                    List<string> strList = new List<string>();
                    if (pair.Value != null)
                    {
                        String[] valuesArray = pair.Value.Split(new char[] { ',' });
                        foreach (String s in valuesArray)
                        {
                            strList.Add(s.Trim().ToUpper());
                        }
                    }
                    _correspondenceTableSimple.Add(pair.Key.ToUpper(), strList);
                }
            }
        }

        /// <summary>
        /// Builds the record used by the report, the tree and Correct from the display strings
        /// passed in, putting the not-set text in place of null values. Ids are stored as integers,
        /// which Correct turns back into ElementIds and BuildItemTree uses as keys and tags.
        /// CorrectionValue starts out as the host value.
        /// </summary>
        private ElementAndHostResults.ElemHostResult buildResult(Element e, string elemValue, Element host, string hostValue)
        {
            ElementAndHostResults.ElemHostResult newRes = new ElementAndHostResults.ElemHostResult();

            if (e.Category != null)
            {
                newRes.Category = e.Category.Name;
            }
            newRes.HostId = host.Id.IntegerValue;
            newRes.HostName = host.Name;
            newRes.HostType = host.GetType().Name;
            newRes.HostValue = hostValue != null ? hostValue : CheckResources.String_ParenthesisNotSet;
            newRes.Id = e.Id.IntegerValue;;

            // Level is filled only when the element has a level id, just as Category is filled
            // only when the element has a category.
            if (e.LevelId != ElementId.InvalidElementId)
            {
                newRes.Level = e.Document.GetElement(e.LevelId).Name;
            }
            
            newRes.Name = e.Name;
            newRes.TypeName = e.GetType().Name;
            newRes.Value = elemValue != null ? elemValue : CheckResources.String_ParenthesisNotSet;
            newRes.CorrectionValue = hostValue;
            return newRes;
        }

        /// <summary>
        /// Renders the failures as an HTML table with one row per ElemHostResult in list order; a
        /// null list gives a table with only the header row.
        /// </summary>
        private string buildReport(List<ElementAndHostResults.ElemHostResult> results)
        {
            StringBuilder sb = new StringBuilder();
            
            sb.AppendLine("<TABLE border='1'>");
            sb.AppendLine(string.Format("<TR><TH>{0}</TH><TH>{1}</TH><TH>{2}</TH><TH>{3}</TH><TH>{4}</TH><TH>{5}</TH></TR>",
                                        CheckResources.String_Category, CommonResources.String_ID, CommonResources.String_Name, CheckResources.String_Host,
                                        CheckResources.String_ElementValue, CheckResources.String_HostValue));

            if (results != null)
            {
                foreach (ElementAndHostResults.ElemHostResult r in results)
                {
                    String e = r.Value;
                    String h = r.HostValue;

                    // Empty values are written as &nbsp; so that no cell is left empty.
                    if (e == null || e == String.Empty)
                    {
                        e = "&nbsp;";
                    }

                    if (h == null || h == String.Empty)
                    {
                        h = "&nbsp;";
                    }

                    sb.AppendFormat("<TR><TD>{0}</TD><TD>{1}</TD><TD>{2}</TD><TD>{3}</TD><TD>{4}</TD><TD>{5}</TD></TR>",
                                        r.Category, r.Id, r.Name, (r.HostType + ": " + r.HostName), e, h);
                }
            }
            
            sb.AppendLine("</TABLE>");

            return sb.ToString();
        }
    
    }
}
