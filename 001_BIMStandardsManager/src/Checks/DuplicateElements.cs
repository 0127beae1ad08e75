/*
 * Finds family instances that sit at nearly the same insertion point as another instance, then
 * reports them or deletes them. Run gathers the filtered instances into elementDict. SortAndSeek
 * splits them into buckets by type or family id, and SeekDuplicateElements walks each bucket
 * greedily: it takes one base instance at a time and asks FamilyInstancesWithinDistanceFrom which
 * of the remaining instances match it. The result maps each base id to the data of its duplicates.
 * ParseReport, BuildTableOfDuplicateElements and BuildItemTree render that map, and Correct
 * deletes the listed duplicates while keeping each base. The progress counters and elementDict are
 * instance state that Initialize resets at the start of every Run, and ToXml and FromXml persist
 * the tolerance and matching options.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Windows.Forms;
using System.Globalization;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using BIMStandardsManager;
using BIMStandardsManager.Helpers;
using BIMStandardsManager.Windows;

namespace BIMStandardsManager.Checks
{
 
    /// <summary>
    /// Registered with the display name and group given in the attribute. The settings below are
    /// read while Run executes, so a change made between runs takes effect on the next run.
    /// </summary>
    [Check("Duplicate Elements", "Cleanup")]
    class DuplicateElements : Check
    {
        /// <summary>
        /// Unit in which LinearTolerance is entered, which Run turns into _linearUnitFactor. ToXml
        /// writes the member names and FromXml reads them back with Enum.Parse; they also appear in
        /// the %Tolerance% report text, so renaming a member breaks saved settings.
        /// </summary>
        public enum LinearUnitEnum
        {
            Decimal_Meters = 100,

            Decimal_Feet = 101,
        }

        /// <summary>
        /// Degree is the only member, and FamilyInstancesWithinDistanceFrom converts
        /// AngularTolerance from degrees whatever this value is. Its name is saved and parsed in
        /// the same way as LinearUnitEnum.
        /// </summary>
        public enum AngularUnitEnum
        {
            Degree = 0,
        }

        // category ids whose instances are not compared
        private const int SkippedCategoryId1 = -2000127;
        private const int SkippedCategoryId2 = -2000176;
        private const int SkippedCategoryId3 = -2000177;
        private const int SkippedCategoryId4 = -2003000;
        /// <summary>
        /// This id is tested in a second group together with OST_DetailComponents. All of the
        /// skipped ids are compared with the candidate's category only, and only after the
        /// candidate has already passed the distance test.
        /// </summary>
        private const int SkippedCategoryId5 = -2000280;

        /// <summary>
        /// _linearTolerance is expressed in _linearUnit. Every Run recomputes _linearUnitFactor so
        /// that tolerance times factor is in the feet that DistanceTo returns; with the defaults
        /// 0.01 and Decimal_Feet the threshold is 0.01 feet.
        /// </summary>
        private double _linearTolerance = 0.01, _linearUnitFactor = 1.0;
        /// <summary>
        /// The constructor replaces this default with the model's unit system, and FromXml may
        /// replace it again from saved settings.
        /// </summary>
        private LinearUnitEnum _linearUnit = LinearUnitEnum.Decimal_Feet;

        /// <summary>
        /// Entered in degrees and used only when _includeRotation is true. Its invariant string
        /// also sets how many fraction digits the angle text shows.
        /// </summary>
        private double _angularTolerance = 0.1;
        private AngularUnitEnum _angularUnit;

        /// <summary>
        /// When true, instances are bucketed by type id and must share it to match. When false they
        /// are bucketed by family id, so different types of one family can be reported as
        /// duplicates.
        /// </summary>
        private bool _includeType = true;
        /// <summary>
        /// When true, two rotations must differ by less than _angularTolerance. It is off by
        /// default, so rotated copies at the same point still count as duplicates.
        /// </summary>
        private bool _includeRotation;

        /// <summary>
        /// When true, a candidate matches only if the name of its created phase equals the base's.
        /// </summary>
        private bool _checkOverlappingPhases;

        public DuplicateElements(string name, bool isCondition)
            :
            base(name, isCondition)
        {
            // The filter is stored in _filter and Run casts it back to RevitElementFilter, so
            // replacing it with another filter type breaks Run.
            _filter = new RevitElementFilter();
            RevitElementFilter filter = _filter as RevitElementFilter;
            // only check family instances
            filter.SetSubTypes(new[] { "FamilyInstance" });         
            _detailWindowControl = typeof(BIMStandardsManager.Windows.CheckDetailControls.DuplicateElementsDetails);
            _resultsType = typeof(BIMStandardsManager.Results.DuplicateElementsResult);
            // ParseReport replaces this template's placeholders with the number of groups, the
            // tolerance text and the HTML table.
            _outputMessageFail = string.Format(
                "<B>%CheckName%: %CheckResult%</B>" + "<BR/><BR/>"
                + "<P>%NumIdenticalInstances% {0} (%Tolerance%).</P>" + "%ElementTable%",
                BIMStandardsManager.Resources.CheckResources.String_ElementsHaveDuplicateInstances
            );
            _outputMessagePass = string.Format(
                "<B>%CheckName%: %CheckResult%</B>" + "<BR/><BR/>" +
                "<P>{0}</P>",
                BIMStandardsManager.Resources.CheckResources.String_ThereAreNoDuplicateElementsInTheModel
            );
            // Setting _correctable and AllowCorrection is what lets Correct delete the reported
            // duplicates.
            AllowCorrection = _correctable = true;
            SupportsFamilyDocuments = true;
            SupportsEmbeddedFamilies = true;
            SupportsProjects = true;

            // The session must have a current model when the check is constructed, because that
            // model's unit system picks the default LinearUnit.
            if (SessionManager.GetInstance().CurrentModel.IsMetricUnits())
            {
                _linearUnit = LinearUnitEnum.Decimal_Meters;
            }
            else
            {
                _linearUnit = LinearUnitEnum.Decimal_Feet;
            }

            // elementDict is created by its field initializer, which runs before this constructor
            // body, so clearing it here works.
            Initialize();
        }

        /// <summary>
        /// Resets the progress counters and the element map. Run calls this again, so a second run
        /// starts from an empty map and from zero progress.
        /// </summary>
        private void Initialize()
        {
            loopTimes = 0;
            groupIndex = 0;
            groupCount = 1;
            lastPercentage = 0;
            elementDict.Clear();
        }
      
        /// <summary>
        /// The value is read in the units of LinearUnit, so changing LinearUnit alone rescales the
        /// threshold: 0.01 means 0.01 feet under Decimal_Feet but 0.01 meters under Decimal_Meters.
        /// </summary>
        public double LinearTolerance
        {
            get
            {
                return _linearTolerance;
            }
            set
            {
                _linearTolerance = value;
            }
        }

        public LinearUnitEnum LinearUnit
        {
            get
            {
                return _linearUnit;
            }
            set
            {
                _linearUnit = value;
            }
        }

        public double AngularTolerance
        {
            get
            {
                return _angularTolerance;
            }
            set
            {
                _angularTolerance = value;
            }
        }

        public AngularUnitEnum AngularUnit
        {
            get
            {
                return _angularUnit;
            }
            set
            {
                _angularUnit = value;
            }
        }

        public bool IncludeType
        {
            get
            {
                return _includeType;
            }
            set
            {
                _includeType = value;
            }
        }

        public bool IncludeRotation
        {
            get
            {
                return _includeRotation;
            }
            set
            {
                _includeRotation = value;
            }
        }

        public bool CheckOverlappingPhases
        {
            get
            {
                return _checkOverlappingPhases;
            }
            set
            {
                _checkOverlappingPhases = value;
            }
        }

        private int loopTimes=0;
        /// <summary>
        /// groupIndex is the 0-based index of the bucket being searched and groupCount is the
        /// number of buckets. Both feed the progress percentage in SeekDuplicateElements.
        /// </summary>
        private int groupIndex = 0;
        private int groupCount = 1;

        /// <summary>
        /// Last percentage sent to the session. It is kept across buckets, so the status text
        /// changes only when the whole-run value changes.
        /// </summary>
        private int lastPercentage = 0;

        /// <summary>
        /// Maps element id to element for the current run. The ContainsKey test in Run drops
        /// repeated ids returned by the filter.
        /// </summary>
        Dictionary<int, Element> elementDict = new Dictionary<int, Element>();

        /// <summary>
        /// Run expects res to be a DuplicateElementsResult, because tempRes is used without a null
        /// test.
        /// </summary>
        public override void Run(CheckResult res)
        {
            Initialize();

            RevitElementFilter filter = _filter as RevitElementFilter;

            var list = filter.GetElements();

            BIMStandardsManager.Results.DuplicateElementsResult tempRes = res as BIMStandardsManager.Results.DuplicateElementsResult;
            // Set before the empty-list return, so a run with nothing to check ends as Passed.
            tempRes.Status = CheckResult.StatusEnum.Passed;

            // A null or empty filter result returns here and leaves BadElements as it was.
            if ((list == null) || (list.Count == 0))
            {
                return;
            }

            foreach (var el in list)
            {
                if (!elementDict.ContainsKey(el.Id.IntegerValue))
                {
                    elementDict.Add(el.Id.IntegerValue, el);
                }
            }

            // Gives the factor per unit of tolerance: 1.0 for feet, and for meters the value
            // UnitHelper returns when converting one meter to feet.
            switch (_linearUnit)
            {
                case LinearUnitEnum.Decimal_Meters:
                    _linearUnitFactor = UnitHelper.Converter.ConvertToFeetFromMeters(1.0);
                    break;
                case LinearUnitEnum.Decimal_Feet:
                    _linearUnitFactor = 1.0;
                    break;
                default:
                    _linearUnitFactor = 1.0;            
                    break;
            }

            // Keys are base instance ids and each list holds that base's duplicates, never the
            // base itself. Any non-empty map fails the check.
            tempRes.BadElements = SortAndSeek(res, elementDict);

            if ((tempRes.BadElements != null) && (tempRes.BadElements.Count != 0))
            {
                tempRes.Status = CheckResult.StatusEnum.Failed;
            }
            else
            {
                tempRes.Status = CheckResult.StatusEnum.Passed;
            }
        }

        /// <summary>
        /// Fills the fail template's placeholders. When there are no bad elements nothing is
        /// replaced, and the pass template contains none of these placeholders.
        /// </summary>
        public override void ParseReport(CheckResult res, ref string report)
        {
            BIMStandardsManager.Results.DuplicateElementsResult tempRes = res as BIMStandardsManager.Results.DuplicateElementsResult;

            if ((tempRes != null) && (tempRes.BadElements != null) && (tempRes.BadElements.Count != 0))
            {
                // This placeholder becomes the number of base entries, that is the number of
                // groups, not the total number of duplicates.
                if (report.Contains("%NumIdenticalInstances%"))
                {
                    report = report.Replace("%NumIdenticalInstances%", tempRes.BadElements.Count.ToString());
                }


                if (report.Contains("%Tolerance%"))
                {
                    // Formats with the current culture plus the enum name; for example, 0.01 with
                    // Decimal_Feet gives "0.01 Decimal_Feet" where the culture uses a dot as the
                    // decimal separator.
                    report = report.Replace("%Tolerance%", _linearTolerance.ToString() + " " + _linearUnit.ToString());
                }


                if (report.Contains("%ElementTable%"))
                {
                    report = report.Replace("%ElementTable%", BuildTableOfDuplicateElements(res, tempRes.BadElements));
                }
                             
            }
        }


        /// <summary>
        /// Builds one tree group per base id. The group's first child is the base, the following
        /// children are its duplicates, and each node's Tag holds the integer element id. Groups
        /// are numbered from 1 in the map's enumeration order; a base that no longer resolves to a
        /// FamilyInstance is skipped and does not use up a number.
        /// </summary>
        public override void BuildItemTree(CheckResult res, TreeNode node)
        {
            var tempRes = res as BIMStandardsManager.Results.DuplicateElementsResult;

            var app = SessionManager.GetInstance().Application;
            int seq = 0;

            if ((tempRes != null) && (tempRes.BadElements != null) && (tempRes.BadElements.Count != 0))
            {
                foreach (var kvp in tempRes.BadElements)
                {
                    TreeNode tNodeGroup = new TreeNode();
                    FamilyInstance fiBased = res.Document.GetElementById(kvp.Key) as FamilyInstance;
                    if (fiBased != null)
                    {
                        string basedCategoryName = BIMStandardsManager.Resources.CheckResources.String_NA;
                        if (fiBased.Category != null)
                        {
                            basedCategoryName = fiBased.Category.Name;
                        }         

                        string basedFamilyName = BIMStandardsManager.Resources.CheckResources.String_NA;
                        if ((fiBased.Symbol != null) && (fiBased.Symbol.Family != null))
                        {
                            basedFamilyName = fiBased.Symbol.Family.Name;
                        }

                        string groupPhaseStatus = BIMStandardsManager.Resources.CheckResources.String_NA;

                        // When the family has a type, that type element's name replaces the family
                        // name in the labels, or "???" is used if the element is not an
                        // ElementType. The phase slot stays at the not-available text in the tree.
                        if (fiBased.Symbol.Family.GetTypeId() != ElementId.InvalidElementId)
                        {
                            var type = fiBased.Document.GetElement(fiBased.Symbol.Family.GetTypeId()) as ElementType;
                            if (type != null)
                            {
                                basedFamilyName = type.Name;
                            }
                            else
                            {
                                basedFamilyName = "???";
                            }
                        }

                        tNodeGroup.Text = string.Format("{0}{1}: ({2} / {3})", BIMStandardsManager.Resources.CheckResources.String_GroupNumber, ++seq, basedCategoryName, basedFamilyName);

                        node.Nodes.Add(tNodeGroup);

                        TreeNode tNode = new TreeNode();
                        tNode.Text = string.Format("{0} / {1} / {2} / {3}", basedCategoryName, basedFamilyName, groupPhaseStatus, kvp.Key);
                        tNode.Tag = kvp.Key;

                        tNodeGroup.Nodes.Add(tNode);

                        foreach (var resd in kvp.Value)
                        {
                            tNode = new TreeNode();
                            // Duplicate nodes put the family type name in the third slot, where
                            // the base node shows the phase text.
                            tNode.Text = string.Format("{0} / {1} / {2} / {3}", resd.categoryName, resd.familyName, resd.familyTypeName, resd.id);
                            tNode.Tag = resd.id;

                            tNodeGroup.Nodes.Add(tNode);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Deletes every duplicate listed under each base while keeping the base itself, all inside
        /// one transaction named after the check. A failure on any element is rethrown as an
        /// ApplicationException naming that element; the outer catch then rolls back the whole
        /// transaction and rethrows, so either all listed duplicates are deleted or none are.
        /// </summary>
        public override void Correct(CheckResult res)
        {
            BIMStandardsManager.Results.DuplicateElementsResult tempRes = res as BIMStandardsManager.Results.DuplicateElementsResult;

            if ((tempRes != null) && (tempRes.BadElements != null) && (tempRes.BadElements.Count != 0))
            {
                var doc = res.Document.GetRevitDoc();

                // Nothing is deleted when the wrapper has no Revit document.
                if (doc == null)
                {
                    return;
                }

                var trans = new Transaction(doc, Name);
                try
                {
                    trans.Start();

                    foreach (var kvp in tempRes.BadElements)
                    {
                        foreach (var resd in kvp.Value)
                        {
                            try
                            {
                                // An exception from either the lookup or the delete is turned into
                                // the descriptive error below.
                                doc.Delete(tempRes.Document.GetElementById(resd.id).Id);
                            }
                            catch
                            {
                                string error = string.Format("{0} {1} / {2} / {3} / {4}", BIMStandardsManager.Resources.ExceptionResources.String_DuplicateElementsErrorInDeleting,
                                                                                resd.categoryName, resd.familyName, resd.familyTypeName, resd.id);

                                throw new ApplicationException(error);
                            }
                        }
                    }

                    trans.Commit();
                }
                catch
                {
                    trans.RollBack();
                    throw;
                }
            }
        }

        /// <summary>
        /// Adds this check's three placeholders to the base list so report templates can offer
        /// them. The element table is registered as a Table variable, while the other two are Value
        /// variables.
        /// </summary>
        public override List<ReportVariable> GetReportVariables()
        {
            List<ReportVariable> Variables = base.GetReportVariables();

            if (Variables != null)
            {
                Variables.Add(new ReportVariable(ReportVariable.VariableTypeEnum.Value, BIMStandardsManager.Resources.CheckResources.String_Tolerance, "%Tolerance%"));
                Variables.Add(new ReportVariable(ReportVariable.VariableTypeEnum.Value, BIMStandardsManager.Resources.CheckResources.String_NumberofIdenticalInstances, "%NumIdenticalInstances%"));
                Variables.Add(new ReportVariable(ReportVariable.VariableTypeEnum.Table, BIMStandardsManager.Resources.CheckResources.String_ElementTable, "%ElementTable%"));
            }

            return Variables;
        }

        /// <summary>
        /// Writes the settings under a Details child of parent. The angular tolerance and angular
        /// unit are stored as attributes of the IncludeRotation element, and FromXml reads them
        /// from that same node, so the two methods must change together. Numbers use the invariant
        /// culture, so a file saved under one locale loads under another.
        /// </summary>
        public override void ToXml(XmlElement parent)
        {
            base.ToXml(parent);

            // add a new element to preserve paired objects
            XmlElement Details = parent.OwnerDocument.CreateElement("Details");
            parent.AppendChild(Details);

            // add linear tolerance
            XmlElement qElem = parent.OwnerDocument.CreateElement("LinearTolerance");
            Details.AppendChild(qElem);
            qElem.InnerText = _linearTolerance.ToString(CultureInfo.InvariantCulture);

            // add linear units
            XmlAttribute aElem = parent.OwnerDocument.CreateAttribute("LinearUnit");
            qElem.Attributes.Append(aElem);
            aElem.InnerText = _linearUnit.ToString();

            // add whether to include Type in duplication 
            qElem = parent.OwnerDocument.CreateElement("IncludeType");
            Details.AppendChild(qElem);
            // bool.ToString writes True or False, which Convert.ToBoolean in FromXml reads back.
            qElem.InnerText = _includeType.ToString();

            // add whether to include rotation in duplication 
            qElem = parent.OwnerDocument.CreateElement("IncludeRotation");
            Details.AppendChild(qElem);
            qElem.InnerText = _includeRotation.ToString();

            // add angular tolerance
            aElem = parent.OwnerDocument.CreateAttribute("AngularTolerance");
            qElem.Attributes.Append(aElem);
            aElem.InnerText = _angularTolerance.ToString(CultureInfo.InvariantCulture);

            // add angle unit               
            aElem = parent.OwnerDocument.CreateAttribute("AngularUnit");
            qElem.Attributes.Append(aElem);
            aElem.InnerText = _angularUnit.ToString();

            // add whether to check overlapping phases
            qElem = parent.OwnerDocument.CreateElement("CheckPhases");
            Details.AppendChild(qElem);
            qElem.InnerText = _checkOverlappingPhases.ToString();

        }

        /// <summary>
        /// Restores the settings written by ToXml and overrides the constructor's unit choice.
        /// Without a Details node every setting keeps its current value. With one, every child and
        /// attribute that ToXml writes must exist, because each lookup is dereferenced directly and
        /// a missing one throws.
        /// </summary>
        public override void FromXml(System.Xml.XmlNode checkNode)
        {
            base.FromXml(checkNode);

            XmlNode details = checkNode.SelectSingleNode("./Details");

            XmlNode qNode;

            if (details != null)
            {
                qNode = details.SelectSingleNode("LinearTolerance");
                _linearTolerance = Convert.ToDouble(qNode.InnerText, CultureInfo.InvariantCulture);
                // Enum.Parse needs the exact member name, as ToXml writes it.
                _linearUnit = (LinearUnitEnum)Enum.Parse(typeof(LinearUnitEnum), qNode.Attributes["LinearUnit"].InnerText);

                qNode = details.SelectSingleNode("IncludeType");
                _includeType = Convert.ToBoolean(qNode.InnerText);
                qNode = details.SelectSingleNode("IncludeRotation");
                _includeRotation = Convert.ToBoolean(qNode.InnerText);
                _angularTolerance = Convert.ToDouble(qNode.Attributes["AngularTolerance"].InnerText, CultureInfo.InvariantCulture);
                _angularUnit = (AngularUnitEnum)Enum.Parse(typeof(AngularUnitEnum), qNode.Attributes["AngularUnit"].InnerText);

                qNode = details.SelectSingleNode("CheckPhases");
                _checkOverlappingPhases = Convert.ToBoolean(qNode.InnerText);
            }
        }
       

        /// <summary>
        /// Renders the result map as an HTML table with one row per base that still resolves to a
        /// FamilyInstance. The cells are in header order: category, family, distance, type, angle,
        /// phase. Each cell starts from the base's value and collects the distinct values of its
        /// duplicates, joined with &lt;BR&gt;.
        /// </summary>
        private string BuildTableOfDuplicateElements(CheckResult res, Dictionary<int, List<BIMStandardsManager.Results.DuplicateElementsResult.ResultData>> dictOfDupElems)
        {
            StringBuilder sb = new StringBuilder();

            // add table header row
            sb.Append(string.Format(
                "<TABLE border=1><TR><TH>{0}</TH><TH>{1}</TH><TH>{2}</TH><TH>{3}</TH><TH>{4}</TH><TH>{5}</TH></TR>",
                BIMStandardsManager.Resources.CheckResources.String_Category,
                BIMStandardsManager.Resources.CheckResources.String_FamilyName,
                BIMStandardsManager.Resources.CheckResources.String_Distance,
                BIMStandardsManager.Resources.CheckResources.String_TypeName,
                BIMStandardsManager.Resources.CheckResources.String_Angle,
                BIMStandardsManager.Resources.CheckResources.String_Phase
            ));

            foreach (var kvp in dictOfDupElems)
            {
                FamilyInstance fiBased = res.Document.GetElementById(kvp.Key) as FamilyInstance;

                if (fiBased != null)
                {
                    string basedCategoryName = BIMStandardsManager.Resources.CheckResources.String_NA;

                    if (fiBased.Category != null)
                    {
                        basedCategoryName = fiBased.Category.Name;
                    }


                    string basedFamilyName = BIMStandardsManager.Resources.CheckResources.String_NA;
                    if ((fiBased.Symbol != null) && (fiBased.Symbol.Family != null))
                    {
                        basedFamilyName = fiBased.Symbol.Family.Name;
                    }


                    string basedFamilyTypeName = BIMStandardsManager.Resources.CheckResources.String_NA;
                    // Seeded with the base's "Family | Type" text. When IncludeType is false,
                    // duplicate types that differ from it are appended below.
                    if ((fiBased.GetTypeId() != ElementId.InvalidElementId) && (fiBased.Symbol != null) && (fiBased.Symbol.Family != null))
                    {
                        basedFamilyTypeName = fiBased.Symbol.Family.Name.ToString() + " | " + fiBased.Symbol.Name.ToString();
                    }

                    // The distance and angle cells start empty and take the first duplicate's
                    // text. Every angle string comes from the base rotation in
                    // FamilyInstancesWithinDistanceFrom, so the angle cell normally shows a single
                    // value.
                    string groupDistanceStr = string.Empty;
                    string groupAngleStr = string.Empty;

                    string groupPhaseStatus = BIMStandardsManager.Resources.CheckResources.String_NA;
                    // The base's created phase name seeds the phase cell. Duplicates in other
                    // phases add their names, which can only happen when CheckOverlappingPhases is
                    // false.
                    Phase phase = res.Document.GetElementById(fiBased.CreatedPhaseId.IntegerValue) as Phase;
                    if (phase != null)
                    {
                        groupPhaseStatus = phase.Name;
                    }

                    // A value is added only when it is not already a substring of the cell text,
                    // so repeated values appear once.
                    foreach (var resd in kvp.Value)
                    {
                        if (!basedFamilyTypeName.Contains(resd.typeName))
                        {
                            basedFamilyTypeName = basedFamilyTypeName + "<BR>" + resd.typeName;
                        }

                        if (groupDistanceStr == string.Empty)
                        {
                            groupDistanceStr = resd.distanceStr;
                        }
                        else if (!groupDistanceStr.Contains(resd.distanceStr))
                        {
                            groupDistanceStr = groupDistanceStr + "<BR>" + resd.distanceStr;
                        }

                        if (groupAngleStr == string.Empty)
                        {
                            groupAngleStr = resd.angleStr;
                        }
                        else if (!groupAngleStr.Contains(resd.angleStr))
                        {
                            groupAngleStr = groupAngleStr + "<BR>" + resd.angleStr;
                        }

                        if (!groupPhaseStatus.Contains(resd.phaseStr))
                        {
                            groupPhaseStatus = groupPhaseStatus + "<BR>" + resd.phaseStr;
                        }
                    }
                    // add table row here
                    sb.AppendFormat("<TR><TD>{0}</TD><TD>{1}</TD><TD>{2}</TD><TD>{3}</TD><TD>{4}</TD><TD>{5}</TD></TR>",
                        basedCategoryName,
                        basedFamilyName,
                        groupDistanceStr,
                        basedFamilyTypeName,
                        groupAngleStr,
                        groupPhaseStatus);
                }
            }

            sb.Append("</TABLE>");

            return sb.ToString();
        }


        /// <summary>
        /// Splits the instances into buckets, keyed by type id when IncludeType is true or by
        /// family id otherwise, and searches each bucket separately, so instances of different
        /// families are never compared. Two instances of one family with types A and B share a
        /// bucket only when IncludeType is false. Each bucket is a new dictionary, so the removals
        /// SeekDuplicateElements makes do not touch elementDict.
        /// </summary>
        Dictionary<int, List<BIMStandardsManager.Results.DuplicateElementsResult.ResultData>> SortAndSeek( CheckResult res, Dictionary<int, Element> dictOrig )
        {
            Dictionary<int, List<BIMStandardsManager.Results.DuplicateElementsResult.ResultData>> dictRest = new Dictionary<int, List<BIMStandardsManager.Results.DuplicateElementsResult.ResultData>>();
            Dictionary<string, Dictionary<int, Element>> dictOfDict = new Dictionary<string, Dictionary<int, Element>>();
         
            string key = string.Empty;

            foreach (var kvp in dictOrig)
            {
                FamilyInstance fi = kvp.Value as FamilyInstance;
                if (fi != null)
                {
                    if (_includeType)
                    {
                        // Every family instance must have a Symbol here, because its id is read
                        // without a null test.
                        key = fi.Symbol.Id.IntegerValue.ToString();
                    }
                    else
                    {
                        key = fi.Symbol.Family.Id.IntegerValue.ToString();
                    }

                    if (!dictOfDict.ContainsKey(key))
                    {
                        dictOfDict.Add(key, new Dictionary<int, Element>());
                    }                

                    if (!dictOfDict[key].ContainsKey(kvp.Key))
                    {
                        dictOfDict[key].Add(kvp.Key, kvp.Value); 
                    }
                }
         
            }

            // Each bucket covers an equal share of the 0 to 100 progress range, placed by
            // groupIndex.
            groupCount = dictOfDict.Count;

            foreach (var kvp in dictOfDict)
            {
                Dictionary<int, List<BIMStandardsManager.Results.DuplicateElementsResult.ResultData>> dict = new Dictionary<int, List<BIMStandardsManager.Results.DuplicateElementsResult.ResultData>>();
                dict = SeekDuplicateElements(res, kvp.Value);
                groupIndex++;
                // Each element sits in exactly one bucket, so a base id appears in only one
                // partial map and no entry is lost when MergeDicts keeps the first value for a
                // key.
                MergeDicts<int, List<BIMStandardsManager.Results.DuplicateElementsResult.ResultData>>(dictRest, dict);
            }

            return dictRest;
        }


        /// <summary>
        /// Runs a greedy search inside one bucket and empties dictOrig as it goes. The first
        /// remaining instance becomes the base and is removed; its matches among the rest are found
        /// and removed too, so they are neither reported twice nor used as bases later. Buckets
        /// with fewer than two instances return an empty map. Results follow dictionary order: with
        /// A, B and C where only the pairs A–B and B–C are close, B is reported under A and C is
        /// left unreported, since B is gone.
        /// </summary>
        Dictionary<int, List<BIMStandardsManager.Results.DuplicateElementsResult.ResultData>> SeekDuplicateElements( CheckResult res, Dictionary<int, Element> dictOrig )
        {
            Dictionary<int, List<BIMStandardsManager.Results.DuplicateElementsResult.ResultData>> dictRest = new Dictionary<int, List<BIMStandardsManager.Results.DuplicateElementsResult.ResultData>>();
            
            SessionManager session = SessionManager.GetInstance();

            string progressPrefix = this.Name;

            int totalOriLc = dictOrig.Count;
            int currentOriLc = 0;

            if ((dictOrig != null) && (dictOrig.Count > 1))
            {
                var enumerator = dictOrig.GetEnumerator();
                enumerator.MoveNext();
                FamilyInstance fi = enumerator.Current.Value as FamilyInstance;

                session.UpdateProgressStatus(progressPrefix + " " + lastPercentage.ToString() + BIMStandardsManager.Resources.CheckResources.String_PercentComplete);

                // The base is removed before the search so it is never compared with itself.
                dictOrig.Remove(enumerator.Current.Key);

                do
                {
                    loopTimes++; // for tracking performance 

                    // On cancellation this bucket's matches are discarded and an empty map is
                    // returned.
                    if (session.IsCancelled)
                    {
                        dictRest.Clear();
                        return dictRest;
                    }

                    List<BIMStandardsManager.Results.DuplicateElementsResult.ResultData> dFIsList;

                    currentOriLc = dictOrig.Count;
                    // percentageStep is the share of the bucket still left, falling from just
                    // under 100 toward 0.
                    double percentageStep = currentOriLc * 100.0 / totalOriLc;
                    int currentPercentage;

                    // The in-bucket curve (99+p)(100-p)/99 rises from 0 at p=100 to 100 at p=0;
                    // the bucket offset is added, the sum is rounded and then divided by the
                    // bucket count. Example: groupIndex 1 of 4 buckets with p=50 gives 149*50/99 =
                    // 75.25, plus 100 = 175.25, rounded to 175, divided by 4 = 43.75, cast to 43.
                    currentPercentage = (int)(Math.Round((99.0 + percentageStep) * (100.0 - percentageStep) / 99.0 + groupIndex * 100.0) / groupCount);

                    if (currentPercentage < 0)
                    {
                        currentPercentage = 0;
                    }
                    else if (currentPercentage > 100)
                    {
                        currentPercentage = 100;
                    }

                    if (currentPercentage != lastPercentage)
                    {
                        session.UpdateProgressStatus(progressPrefix + " " + currentPercentage.ToString() + BIMStandardsManager.Resources.CheckResources.String_PercentComplete);
                        lastPercentage = currentPercentage;
                    }

                    dFIsList = FamilyInstancesWithinDistanceFrom(fi, dictOrig);

                    // A base gets an entry only when it has at least one match, so every list in
                    // the result is non-empty.
                    if ((dFIsList != null) && (dFIsList.Count != 0))
                    {
                        if (!dictRest.ContainsKey(fi.Id.IntegerValue))
                        {
                            dictRest.Add(fi.Id.IntegerValue, new List<BIMStandardsManager.Results.DuplicateElementsResult.ResultData>());
                        }

                        dictRest[fi.Id.IntegerValue].AddRange(dFIsList);
                    }

                    // FamilyInstancesWithinDistanceFrom returns a list on every path, possibly
                    // empty, and matched instances leave the pool here.
                    foreach (var rd in dFIsList)
                    {
                        dictOrig.Remove(rd.id);
                    }

                    // check again the next one:
                    enumerator = dictOrig.GetEnumerator();
                    enumerator.MoveNext();
                    fi = enumerator.Current.Value as FamilyInstance;
                    dictOrig.Remove(enumerator.Current.Key);
               
                }
                while (dictOrig.Count > 0);
            }

            return dictRest;
        }

        /// <summary>
        /// Returns result data for each instance in dict that duplicates baseFI. A candidate needs
        /// the same Mirrored flag and a location point closer than the threshold, then must pass,
        /// in order, the type, rotation, phase, column base elevation and skipped-category tests;
        /// failing any one of them drops it. A base without a location point, or whose Rotation
        /// throws, returns an empty list, so such instances never collect duplicates.
        /// </summary>
        List<BIMStandardsManager.Results.DuplicateElementsResult.ResultData> FamilyInstancesWithinDistanceFrom(FamilyInstance baseFI, Dictionary<int, Element> dict)
        {
            SessionManager session = SessionManager.GetInstance();
            Autodesk.Revit.UI.UIApplication app = session.Application;
            List<BIMStandardsManager.Results.DuplicateElementsResult.ResultData> fiList = new List<BIMStandardsManager.Results.DuplicateElementsResult.ResultData>();
           
            LocationPoint baseLP = baseFI.Location as LocationPoint;
            
            if (baseLP == null)
            {
                return fiList;
            }


            // Stays 0 when the base has no type. It is compared with the candidate's typeId when
            // IncludeType is true.
            int baseFamilyTypeId = 0;
            
            if (baseFI.GetTypeId() != ElementId.InvalidElementId)
            {
                baseFamilyTypeId = baseFI.GetTypeId().IntegerValue;
            }

            double baseFIRotation = 0.0;
            try
            {
                baseFIRotation = baseLP.Rotation;
            }
            catch
            {
                return fiList;
            }

            // if the base family and the target family on different phases, skip
            string groupPhaseStatus = BIMStandardsManager.Resources.CheckResources.String_NA;

            // The base's created phase name is compared with each candidate's by name; it is the
            // not-available text when the base has no phase.
            Phase refPhase = baseFI.Document.GetElement(baseFI.CreatedPhaseId) as Phase;
            if (refPhase != null)
            {
                groupPhaseStatus = refPhase.Name;
            }

            LocationPoint lp = null;
            double distance = 0.0;
           
            foreach (var kvp in dict)
            {
                loopTimes++; // for tracking performance 

                if (session.IsCancelled)
                {
                    fiList.Clear();
                    return fiList;
                }

                FamilyInstance fi = kvp.Value as FamilyInstance;

                // Mirrored and unmirrored instances never match, even at the same point.
                if ((fi != null) && (baseFI.Mirrored == fi.Mirrored))
                {
                    lp = fi.Location as LocationPoint;
                    if (lp != null)
                    {
                        try
                        {
                            if (baseLP.Point != null)
                            {
                                distance = baseLP.Point.DistanceTo(lp.Point);
                            }
                            else
                            {
                                continue;
                            }
                        }
                        catch
                        {
                            continue;
                        }

                        Phase fiPhase = fi.Document.GetElement(fi.CreatedPhaseId) as Phase;

                        // The test is strictly less than: with the 0.01 feet default, a candidate
                        // exactly 0.01 feet away does not match.
                        if (distance < (_linearTolerance * _linearUnitFactor))
                        {
                                BIMStandardsManager.Results.DuplicateElementsResult.ResultData resd = new BIMStandardsManager.Results.DuplicateElementsResult.ResultData();

                                resd.id = fi.Id.IntegerValue;

                                if ((fi.GetTypeId() != ElementId.InvalidElementId) && (fi.Symbol != null) && (fi.Symbol.Family != null))
                                {
                                    resd.typeId = fi.GetTypeId().IntegerValue;

                                    resd.typeName = fi.Symbol.Family.Name.ToString() + " | " + fi.Symbol.Name.ToString();
                                }

                                if (fiPhase != null)
                                {
                                    resd.phaseStr = fiPhase.Name;
                                } 
                                

                                // These tests run after resd is partly filled; a candidate that
                                // fails any test from here on is dropped together with its resd.
                                if (_includeType && (baseFamilyTypeId != resd.typeId))
                                {
                                    continue;
                                }

                                // Rotations are in radians, so the degree tolerance is scaled by
                                // the helper's radians-per-degree value before the absolute
                                // difference is compared.
                                if (_includeRotation && (Math.Abs(baseLP.Rotation - lp.Rotation) >= (_angularTolerance * UnitHelper.Converter.ConvertToRadianFromDegree(1.0))))
                                {
                                    continue;
                                }

                                if (_checkOverlappingPhases && (groupPhaseStatus != resd.phaseStr))
                                {
                                    continue;
                                }

                                // Non-column instances, and columns that lack either level, get
                                // negative infinity and so compare equal. Two columns at one point
                                // match only when their lower ends sit at the same elevation.
                                if (GetColumnBaseElevation(baseFI) != GetColumnBaseElevation(fi))
                                {
                                    continue;
                                }
                        
                                Category category = fi.Category;
                                if ((category != null) && (
                                    // skip detection for these categories
                                    (category.Id.IntegerValue == SkippedCategoryId1) ||
                                    (category.Id.IntegerValue == SkippedCategoryId2) ||
                                    (category.Id.IntegerValue == SkippedCategoryId3) ||
                                    (category.Id.IntegerValue == SkippedCategoryId4)
                                    ))
                                {
                                    continue;
                                }

                                if ((category != null) && (
                                    // skip detection for these categories as well
                                    (category.Id.IntegerValue == SkippedCategoryId5) ||
                                    (category.Id.IntegerValue == (int)BuiltInCategory.OST_DetailComponents)
                                    ))
                                {
                                    continue;
                                }

                                // store distance
                                resd.distanceStr = UnitHelper.Parser.ParseDistance(distance, FractionalDigitsFromTelerance(_linearTolerance));

                                // store angle
                                resd.angleStr = UnitHelper.Parser.ParseAngle(baseFIRotation, FractionalDigitsFromTelerance(_angularTolerance));

                                // The distance text above uses the number of fraction digits
                                // FractionalDigitsFromTelerance derives from the tolerance, for
                                // example 3 for 0.01. The angle text comes from the base's
                                // rotation, so every duplicate of one base carries the same angle
                                // string.
                                if (category != null)
                                {
                                    resd.categoryName = category.Name;
                                }

                                if (fi.Symbol.Family != null)
                                {
                                    resd.familyName = fi.Symbol.Family.Name;
                                }

                                // Uses the same naming rule as BuildItemTree: the name of the
                                // family's type element, or "???" when that element is not an
                                // ElementType.
                                if (fi.Symbol.Family.GetTypeId() != ElementId.InvalidElementId)
                                {
                                    var type = fi.Document.GetElement(fi.Symbol.Family.GetTypeId()) as ElementType;
                                    if (type != null)
                                    {
                                        resd.familyTypeName = type.Name;
                                    }
                                    else
                                    {
                                        resd.familyTypeName = "???";
                                    }
                                }

                                fiList.Add(resd);
                        } // found an instance which duplicates the base one and saved its data.
                    } // end if locationpoint
                } // end if familyinstance
            } // end foreach kvp

            return fiList;
        }


        /// <summary>
        /// For tolerances below 1, returns the length of the invariant string minus one: 0.01 gives
        /// "0.01" and so 3, and 0.1 gives 2. A tolerance of 1 or more gives 0.
        /// </summary>
        private int FractionalDigitsFromTelerance(double tolerance)
        {
            if (tolerance < 1.0)
            {
                return tolerance.ToString(CultureInfo.InvariantCulture).Length - 1;
            }

            return 0;
        }

        /// <summary>
        /// Copies the entries of second into first and keeps first's value when a key is already
        /// present. A null second leaves first unchanged.
        /// </summary>
        public static void MergeDicts<TKey, TValue>(IDictionary<TKey, TValue> first, IDictionary<TKey, TValue> second)
        {
            if (second == null)
            {
                return;
            }

            if (first == null)
            {
                first = new Dictionary<TKey, TValue>();
            }

            foreach (KeyValuePair<TKey, TValue> item in second)
            {
                if (!first.ContainsKey(item.Key))
                {
                    first.Add(item.Key, item.Value);
                }
            }
        }
        
        /// <param name="e">an element</param>
        /// <returns>Calculated base elevation for an element</returns>
        public static double GetColumnBaseElevation(Element e)
        {
            // Returns negative infinity for anything that is not an architectural or structural
            // column. The category is read directly, so e must have one.
            if ((e.Category.Id.IntegerValue != (int)BuiltInCategory.OST_Columns) && (e.Category.Id.IntegerValue != (int)BuiltInCategory.OST_StructuralColumns))
            {
                return double.NegativeInfinity;
            }

            // Get the base level of the column
            Level baseLevel = null;
            ElementId idLevel = e.get_Parameter(Autodesk.Revit.DB.BuiltInParameter.FAMILY_BASE_LEVEL_PARAM).AsElementId();
            // -1 is the integer value of ElementId.InvalidElementId, meaning the parameter points
            // at no level.
            if (-1 != idLevel.IntegerValue)
            {
                baseLevel = e.Document.GetElement(idLevel) as Level;
            }
            if (null == baseLevel)
            {
                return double.NegativeInfinity;
            }

            // Get the base level offset of the column
            double baseOffset = e.get_Parameter(Autodesk.Revit.DB.BuiltInParameter.FAMILY_BASE_LEVEL_OFFSET_PARAM).AsDouble();


            // Get the top level of the column
            Level topLevel = null;
            ElementId topLevelId = e.get_Parameter(Autodesk.Revit.DB.BuiltInParameter.FAMILY_TOP_LEVEL_PARAM).AsElementId();
            if (-1 != topLevelId.IntegerValue)
            {
                topLevel = e.Document.GetElement(topLevelId) as Level;
            }
            if (null == topLevel)
            {
                return double.NegativeInfinity;
            }

            // Get the top level offset of the column
            double topOffset = e.get_Parameter(Autodesk.Revit.DB.BuiltInParameter.FAMILY_TOP_LEVEL_OFFSET_PARAM).AsDouble();


            // Calculate equivalent elevations
            double baseElevation = baseLevel.Elevation + baseOffset;
            double topElevation = topLevel.Elevation + topOffset;

            // If column is inverted, swap base with top elevation
            if (baseElevation > topElevation)
            {
                double temp = baseElevation;
                baseElevation = topElevation;
                topElevation = temp;
            }

            // Returns the lower end of the column. A base of level 0 plus offset 1 and a top of
            // level 10 minus 2 give 1 and 8, so 1 is returned; a base at level 10 and a top at
            // level 0 with zero offsets are swapped, so 0 is returned.
            return baseElevation;
        }
    }
}
