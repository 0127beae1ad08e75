/*
 * Finds small geometry in a family document by measuring edges and curves against a length
 * threshold for each view detail level, and builds a report of the offenders. Run takes elements
 * from a RevitElementFilter and, for each element that has family visibility settings, gets its
 * geometry once for each enabled detail level the element is shown at. It walks solids, faces,
 * curves and one level of geometry instances. Every geometry object with at least one length under
 * the threshold becomes its own FCSresult in the shared BadElements list, so one element can
 * appear several times. The thresholds and level flags are saved to and read from a "Details" XML
 * element, and Units only changes how lengths are printed in the report table.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Forms;
using System.Globalization;
using System.Xml;
using System.Linq;
using System.Text;

using Autodesk.Revit.DB;

using BIMStandardsManager;
using BIMStandardsManager.Checks;
using BIMStandardsManager.Windows.CheckDetailControls;
using BIMStandardsManager.Helpers;
using static BIMStandardsManager.Helpers.UnitHelper;
using BIMStandardsManager.Resources;

namespace BIMStandardsManager.Checks
{
    /// <summary>
    ///  Checks all geometry in a family for sizes below certain thresholds.
    /// </summary>
    [CheckAttribute("Family Content Size", "Content")]
    public class FamilyContentSize : Check
    {
        #region Private members

        /// <summary>
        /// Only coarse checking is on by default. The three flags are independent, and each enabled
        /// level adds its own pass over the element's geometry.
        /// </summary>
        private bool _checkMedium = false;
        private bool _checkFine = false;
        /// <summary>
        /// Thresholds compare in feet, Revit's internal length unit, whatever Units says. A length
        /// counts as small only when it is strictly below the threshold for the level being tested.
        /// </summary>
        private double _coarseValue = 1.0; // in feet
        private double _mediumValue = 0.25;  // in feet
        private double _fineValue = 0.10;  // in feet
        private bool _checkCoarse = true;
        /// <summary>
        /// Display unit label for buildElementTable. It is matched against the centimetre and inch
        /// abbreviations; any other value prints the raw feet values under this label.
        /// </summary>
        private string _units = CheckResources.String_Unknown;
        #endregion Private members


        #region Constructor and Initializers

        public FamilyContentSize(string name, bool isCondition) :
            base(name, isCondition)
        {

            // Fail text uses %NumBadElements% and %ElementTable%, which ParseReport fills here;
            // %FilterSize% is not replaced by this class.
            _outputMessageFail = string.Format(
                "<B>%CheckName%: %CheckResult%</B><BR/><BR/>" +
                "<P>{0} %NumBadElements% {1} %FilterSize% {2}</P><BR/>" +
                "%ElementTable%",
                CheckResources.String_ThereWere,
                CheckResources.String_OutOf,
                CheckResources.String_ElementsWhichDidNotMatchTheRequirements);

            _outputMessagePass = string.Format(
                "<B>%CheckName%: %CheckResult%</B><BR/><BR/>" +
                "<P>{0} %FilterSize% {1}</P><BR/>",
                CheckResources.String_ThereWereNoElements,
                CheckResources.String_CheckedWhichDidNotMatchTheRequirements);


            _filter = new RevitElementFilter();
            _detailWindowControl = typeof(FamilyContentSizeDetails);
            // Run casts its result argument to FamilyContentSizeResult, so the result type named
            // here has to match that cast.
            _resultsType = typeof(FamilyContentSizeResult);
            _correctable = false;
            SupportsProjects = false;
            SupportsFamilyDocuments = true;
            // Unlike FamilyCategory, this check also runs on families nested inside other
            // families.
            SupportsEmbeddedFamilies = true;

        }
        #endregion Constructor and Initializers

        #region Properties

        /// <summary>
        /// Value for a coarse element, in feet
        /// </summary>
        public double CoarseValue
        {
            get { return _coarseValue; }
            set { _coarseValue = value; }
        }

        /// <summary>
        /// Value for a medium element, in feet
        /// </summary>
        public double MediumValue
        {
            get { return _mediumValue; }
            set { _mediumValue = value; }
        }

        /// <summary>
        /// Value for a fine element, in feet
        /// </summary>
        public double FineValue
        {
            get { return _fineValue; }
            set { _fineValue = value; }
        }
        public bool CheckCoarse
        {
            get { return _checkCoarse; }
            set { _checkCoarse = value; }
        }
        public bool CheckMedium
        {
            get { return _checkMedium; }
            set { _checkMedium = value; }
        }
        public bool CheckFine
        {
            get { return _checkFine; }
            set { _checkFine = value; }
        }
        public string Units
        {
            get { return _units; }
            set { _units = value; }
        }

        #endregion Properties



        #region Public Methods
        /// <summary>
        /// Returns the short class names of thirteen Revit element types. Form is fully qualified
        /// because System.Windows.Forms, which also has a Form class, is imported.
        /// </summary>
        public string[] GetElementTypes()
        {
            return new string[]
			{
                typeof(Blend).Name,
                typeof(CurveByPoints).Name,
                typeof(Extrusion).Name,
                typeof(Autodesk.Revit.DB.Form).Name,
                typeof(GenericForm).Name,
                typeof(ImportInstance).Name,
                typeof(ModelCurve).Name,
                typeof(ModelText).Name,
                typeof(Revolution).Name,
                typeof(ReferencePoint).Name,
                typeof(SymbolicCurve).Name,
                typeof(Sweep).Name,
                typeof(SweptBlend).Name
			};
        }

        #region Check Overrides


        /// <summary>
        /// Run the check
        /// </summary>
        /// <param name="result"> Results data structure to be filled out</param>
        public override void Run(CheckResult result)
        {

            // Get access to the derived classes.
            FamilyContentSizeResult fcsResult = result as FamilyContentSizeResult;
            // A fresh list for each run, so findings from an earlier run never carry over into the
            // count or the table.
            fcsResult.BadElements = new List<FCSresult>();
            // Get the settings from the filter.
            RevitElementFilter filter = _filter as RevitElementFilter;
            // Get the elements after the filter has been run.
            List<Element> revitElements = filter.GetElements();
            // Check all the elements in the filter.
            foreach (Element elm in revitElements)
            {
                // Null entries from the filter are skipped. Each element tested adds zero or more
                // FCSresult entries through test.
                if(elm != null)
                   test(fcsResult.BadElements, elm);
            }
            // Fill out the results.
            if (fcsResult.BadElements.Count == 0)
            {
                result.Status = CheckResult.StatusEnum.Passed;
            }
            else
            {
                // Fails on any entry, and the number of entries can be higher than the number of
                // distinct elements because entries are made per geometry object and per detail
                // level.
                result.Status = CheckResult.StatusEnum.Failed;
            }
            // Called only after every element has been tested, so the element list read above
            // stays the same during the loop.
            _filter.Invalidate();
        }

        public override List<ReportVariable> GetReportVariables()
        {
            List<ReportVariable> variables = base.GetReportVariables();
            variables.Add(new ReportVariable(ReportVariable.VariableTypeEnum.Value, CheckResources.String_NumberOfBadElements, "%NumBadElements%"));
            variables.Add(new ReportVariable(ReportVariable.VariableTypeEnum.Table, CheckResources.String_ElementTable, "%ElementTable%"));
            return variables;
        }


        public override void ParseReport(CheckResult result, ref string report)
        {
            FamilyContentSizeResult fcsResult = result as FamilyContentSizeResult;

            // The count is the number of FCSresult entries, not the number of distinct elements.
            if (report.Contains("%NumBadElements%"))
                report = report.Replace("%NumBadElements%", fcsResult.BadElements.Count.ToString());

            if (report.Contains("%ElementTable%"))
                report = report.Replace("%ElementTable%", buildElementTable(fcsResult.BadElements));
        }

        public override void BuildItemTree(CheckResult result, TreeNode node)
        {
            FamilyContentSizeResult fcsResult = result as FamilyContentSizeResult;                       

            // BadElements is null until Run has filled it, so no child nodes are added before a
            // run.
            if (fcsResult.BadElements != null)
            {
                foreach (FCSresult fcs in fcsResult.BadElements)
                {
                    TreeNode fcsNode = new TreeNode();
                    // The text is built from the element's class name and id only, so every entry
                    // for the same element gives the same text.
                    fcsNode.Text = string.Format("{0}: ({1}={2})", fcs.TypeName, CommonResources.String_ID, fcs.Id);
                    fcsNode.Name = fcsNode.Text;
                    // The Tag holds the element id so a later selection can locate the element.
                    fcsNode.Tag = fcs.Id;
                    // Skips duplicate text, so an element flagged at several levels or in several
                    // geometry objects shows once in the tree.
                    if (!node.Nodes.ContainsKey(fcsNode.Text))
                    {
                        node.Nodes.Add(fcsNode);
                    }
                }
            }      

        }

        /// <summary>
        /// Correction is not supported by this check.
        /// </summary>
        /// <param name="res">The results for this check.</param>
        public override void Correct(CheckResult res)
        {
        }

        /// <summary>
        /// Serialize to XML
        /// </summary>
        /// <param name="parent"></param>
        public override void ToXml(XmlElement parent)
        {
            base.ToXml(parent);

            XmlElement detailsElem = parent.OwnerDocument.CreateElement("Details");
            parent.AppendChild(detailsElem);

            // The element name spells "Course", and FromXml reads the same name; renaming one side
            // alone would drop the saved coarse settings.
            XmlElement courseElem = parent.OwnerDocument.CreateElement("DetailCourse");
            detailsElem.AppendChild(courseElem);
            courseElem.InnerText = _checkCoarse ? "1" : "0";

            XmlElement mediumElem = parent.OwnerDocument.CreateElement("DetailMedium");
            detailsElem.AppendChild(mediumElem);
            mediumElem.InnerText = _checkMedium ? "1" : "0";

            XmlElement fineElem = parent.OwnerDocument.CreateElement("DetailFine");
            detailsElem.AppendChild(fineElem);
            fineElem.InnerText = _checkFine ? "1" : "0";

            XmlElement coarseValueElem = parent.OwnerDocument.CreateElement("DetailCourseValue");
            detailsElem.AppendChild(coarseValueElem);
            // Invariant culture writes a period as the decimal separator whatever the machine's
            // locale is, and FromXml parses with the same culture.
            coarseValueElem.InnerText = _coarseValue.ToString(CultureInfo.InvariantCulture);

            XmlElement mediumValueElem = parent.OwnerDocument.CreateElement("DetailMediumValue");
            detailsElem.AppendChild(mediumValueElem);
            mediumValueElem.InnerText = _mediumValue.ToString(CultureInfo.InvariantCulture);

            XmlElement fineValueElem = parent.OwnerDocument.CreateElement("DetailFineValue");
            detailsElem.AppendChild(fineValueElem);
            fineValueElem.InnerText = _fineValue.ToString(CultureInfo.InvariantCulture);

            XmlElement unitsElem = parent.OwnerDocument.CreateElement("Units");
            detailsElem.AppendChild(unitsElem);
            unitsElem.InnerText = _units;

        }

        /// <summary>
        /// De-serialize from XML
        /// </summary>
        /// <param name="checkNode"></param>
        public override void FromXml(XmlNode checkNode)
        {
            base.FromXml(checkNode);

            // A Details child must exist, because its result is used without a null test below;
            // every setting inside it is optional.
            XmlNode detailsNode = checkNode.SelectSingleNode("./Details");

            XmlNode courseNode = detailsNode.SelectSingleNode("./DetailCourse");
            if (courseNode != null)
            {
                // Any text other than "1", including an empty element, reads as false.
                _checkCoarse = courseNode.InnerText == "1";
            }
            XmlNode mediumNode = detailsNode.SelectSingleNode("./DetailMedium");
            if (mediumNode != null)
            {
                _checkMedium = mediumNode.InnerText == "1";
            }

            XmlNode fineNode = detailsNode.SelectSingleNode("./DetailFine");
            if (fineNode != null)
            {
                _checkFine = fineNode.InnerText == "1";
            }

            XmlNode courseValueNode = detailsNode.SelectSingleNode("./DetailCourseValue");
            if (courseValueNode != null)
            {
                // Missing value nodes keep the current thresholds, which are the constructor
                // defaults for a new check.
                _coarseValue = Convert.ToDouble(courseValueNode.InnerText, CultureInfo.InvariantCulture);
            }

            XmlNode mediumValueNode = detailsNode.SelectSingleNode("./DetailMediumValue");
            if (mediumValueNode != null)
            {
                _mediumValue = Convert.ToDouble(mediumValueNode.InnerText, CultureInfo.InvariantCulture);
            }

            XmlNode fineValueNode = detailsNode.SelectSingleNode("./DetailFineValue");
            if (fineValueNode != null)
            {
                _fineValue = Convert.ToDouble(fineValueNode.InnerText, CultureInfo.InvariantCulture);
            }

            XmlNode unitsNode = detailsNode.SelectSingleNode("./Units");
            if (unitsNode != null)
            {
                // Units is taken as stored; buildElementTable only converts values for the two
                // known abbreviations.
                _units = unitsNode.InnerText;
            }
        }
        #endregion Check Overrides


        #endregion Public Methods


        #region Private Methods

        /// <summary>
        /// Tests some geometry for small geometry.
        /// </summary>
        /// <param name="results"></param>
        /// <param name="elm"></param>
        private void test(List<FCSresult> results, Element elm)
        {
            // Access the visibility object for the current element.
            FamilyElementVisibility visibility = GetFamilyElementVisibility(elm);
            // If the object can be tested, continue.
            if (visibility != null)
            {                
                // Get the options class for the session.
                Options opts = SessionManager.GetInstance().Application.Application.Create.NewGeometryOptions();
                
                // Check each of the detail levels if required.

                // Check the coarse elements.
                if (_checkCoarse && visibility.IsShownInCoarse)
                {
                    // The same Options object is reused and only its DetailLevel is changed
                    // between passes, so each CheckElements call sees geometry for one level.
                    opts.DetailLevel = ViewDetailLevel.Coarse;
                    // A level is tested only if it is enabled and the element is visible at that
                    // level, so hidden geometry is never measured.
                    CheckElements(results, opts, elm);
                }

                // Then check the medium elements.
                if (_checkMedium && visibility.IsShownInMedium)
                {
                    opts.DetailLevel = ViewDetailLevel.Medium;
                    CheckElements(results, opts, elm);
                }

                //Now check the fine elements.
                if (_checkFine && visibility.IsShownInFine)
                {
                    opts.DetailLevel = ViewDetailLevel.Fine;
                    CheckElements(results, opts, elm);
                }
            }
        }
        private string buildElementTable(List<FCSresult> results)
        {
            // Builds one HTML table row per FCSresult with columns for id, element class, detail
            // level and the small lengths found.
            StringBuilder reportStringBuilder = new StringBuilder();

            reportStringBuilder.Append(
                string.Format("<TABLE border=1><TR><TH>{0}</TH><TH>{1}</TH><TH>{2}</TH><TH>{3}</TH></TR>",
                CommonResources.String_ID, CommonResources.String_Element, CommonResources.String_DetailLevel, CommonResources.String_SmallGeometry));

            foreach (FCSresult fcs in results)
            {
                string rowGeoItems = string.Empty;

                foreach (KeyValuePair<string, List<double>> kvp in fcs.SmallGeometry)
                {
                    // Limits each geometry label to five printed values and ends with an "and N
                    // more" line.
                    int shortcutCounter = 0;
                    foreach (var item in kvp.Value)
                    {
                        var item_display = item;
                        if (_units == CommonResources.String_UnitsCentimetersAbbrev )
                        {
                            // Stored lengths are in feet and are converted only for display.
                            item_display = Converter.ConvertToCMFromFeet(item);
                        }
                        else if (_units == CommonResources.String_UnitsInchesAbbrev)
                        {
                            item_display = Converter.ConvertToINFromFeet(item);
                        }
                        // One line per length, such as "Solid edge - 0.083 in", where the label is
                        // the key and the value is shown with two or three decimals.
                        rowGeoItems += string.Format("{0} - {1:0.00#} {2}<BR>", kvp.Key, item_display, _units);
                        // The test runs before the increment, so it is true after the fifth value.
                        // Example: with 8 values the first 5 are printed, shortcutCounter becomes
                        // 5, and hiddenItems is 8 - 5 = 3.
                        if (shortcutCounter++ >= 4)
                        {
                            int hiddenItems = kvp.Value.Count - shortcutCounter;
                            rowGeoItems += string.Format("{0} {1} {2}<BR>", CheckResources.String_And, hiddenItems, CheckResources.String_More);
                            break;
                        }
                    }
                }

                // rowGeoItems holds the lines for every geometry label of this entry.
                reportStringBuilder.AppendFormat("<TR><TD>{0}</TD><TD>{1}</TD><TD>{2}</TD><TD>{3}</TD></TR>", fcs.Id, fcs.TypeName, fcs.LevelTested, rowGeoItems);
            }
            reportStringBuilder.Append("</TABLE>");

            return reportStringBuilder.ToString();
        }

        /// <summary>
        /// Check all elements inside geometry elements.
        /// </summary>
        /// <param name="results"></param>
        /// <param name="opts"></param>
        /// <param name="elm"></param>
        private void CheckElements(List<FCSresult> results, Options opts, Element elm)
        {
            // Grab the geometry from the element.
            GeometryElement geoElement = elm.get_Geometry(opts);

            // If there is actually geometry, continue.
            if (geoElement != null)
            {
                // Get the enumerator for the goemetry.
                IEnumerator<GeometryObject> geoObjectEnum = geoElement.GetEnumerator();

                // Reset the enumerator to start.
                geoObjectEnum.Reset();

                // Get the current list until done.
                while (geoObjectEnum.MoveNext())
                {
                    // Get current element
                    GeometryObject geoObject = geoObjectEnum.Current;

                    // Get the type.
                    string typeName = geoObject.GetType().Name;

                    // Test the type.
                    if (geoObject is Solid)
                    {
                        // Perform solid check.
                        CheckSolid(results, elm, geoObject, opts.DetailLevel);
                    }
                    else if (geoObject is Face)
                    {
                        // Perform face check.
                        CheckFace(results, elm, geoObject, opts.DetailLevel);
                    }
                    else if (geoObject is Curve)
                    {
                        // Perform curve check.
                        CheckCurve(results, elm, geoObject, opts.DetailLevel);
                    }
                    else if (geoObject is GeometryInstance)
                    {
                        // Extract the geometry instance into objects and check them.
                        CheckInstance(results, elm, geoObject, opts.DetailLevel);
                    }
                }
            }
        }

        /// <summary>
        /// Check a solid for small geometry.
        /// </summary>
        /// <param name="results"></param>
        /// <param name="e"></param>
        /// <param name="o"></param>
        /// <param name="dl"></param>
        private void CheckSolid(List<FCSresult> results, Element e, GeometryObject o, ViewDetailLevel dl)
        {
            // Convert the element to a solid.
            Solid solid = o as Solid;

            // Test the element.
            if (solid == null)
            {
                return;
            }

            // Threshold for this entry's detail level. Example: at Coarse with the default of 1.0
            // ft, an edge of 0.5 ft is recorded and an edge of exactly 1.0 ft is not.
            double detailValue = GetDetailValue(dl);
            // A new entry for each solid, so an element with several small-edged solids gets
            // several rows for the same id and level.
            FCSresult fcsItem = new FCSresult();
            fcsItem.Name = e.Name;
            fcsItem.Id = e.Id.IntegerValue;
            fcsItem.TypeName = e.GetType().Name;
            fcsItem.LevelTested = dl.ToString();

            // Every edge of the solid is measured by its approximate length.
            foreach (Edge edge in solid.Edges)
            {
                if (edge.ApproximateLength < detailValue)
                {
                    fcsItem.AddSmallGeometry(CheckResources.String_SolidEdge, edge.ApproximateLength);
                }
            }
            // Entries with no small edges are dropped, so only offenders reach the results.
            if (fcsItem.SmallGeometry != null && fcsItem.SmallGeometry.Count > 0)
                results.Add(fcsItem);
        }

        /// <summary>
        /// Check a face for small geometry.
        /// </summary>
        /// <param name="results"></param>
        /// <param name="e"></param>
        /// <param name="o"></param>
        /// <param name="dl"></param>
        private void CheckFace(List<FCSresult> results, Element e, GeometryObject o, ViewDetailLevel dl)
        {
            // Convert the element to a face.
            Face face = o as Face;

            // Test the element.
            if (face == null)
            {
                return;
            }

            // Faces are handled like solids, but their edges come from the face's edge loops.
            double detailValue = GetDetailValue(dl);
            FCSresult fcsItem = new FCSresult();
            fcsItem.Name = e.Name;
            fcsItem.Id = e.Id.IntegerValue;
            fcsItem.TypeName = e.GetType().Name;
            fcsItem.LevelTested = dl.ToString();

            // Each loop is a closed boundary of the face, and a face can have more than one loop,
            // for example around a hole.
            foreach (EdgeArray eArray in face.EdgeLoops)
            {
                foreach (Edge edge in eArray)
                {
                    if (edge.ApproximateLength < detailValue)
                    {
                        fcsItem.AddSmallGeometry(CheckResources.String_FaceEdge, edge.ApproximateLength);
                    }
                }
            }
            // As with solids, only a face that has a short edge is added.
            if (fcsItem.SmallGeometry != null && fcsItem.SmallGeometry.Count > 0)
                results.Add(fcsItem);
        }

        /// <summary>
        /// Check a curve for geometry
        /// </summary>
        /// <param name="results"></param>
        /// <param name="e"></param>
        /// <param name="o"></param>
        /// <param name="dl"></param>
        private void CheckCurve(List<FCSresult> results, Element e, GeometryObject o, ViewDetailLevel dl)
        {
            // Convert the element to a curve.
            Curve curve = o as Curve;

            // Test the element.
            if (curve == null)
            {
                return;
            }

            // A curve is judged on its whole approximate length rather than on edges.
            double detailValue = GetDetailValue(dl);
            FCSresult fcsItem = new FCSresult();
            fcsItem.Name = e.Name;
            fcsItem.Id = e.Id.IntegerValue;
            fcsItem.TypeName = e.GetType().Name;
            fcsItem.LevelTested = dl.ToString();
            
            if (curve.ApproximateLength < detailValue)
            {
                // The label is the curve's runtime class name, such as Line or Arc, so the table
                // groups curves by their kind.
                fcsItem.AddSmallGeometry(o.GetType().Name, curve.ApproximateLength);
            }
           
            if (fcsItem.SmallGeometry != null && fcsItem.SmallGeometry.Count > 0)
                results.Add(fcsItem);

        }

        /// <summary>
        /// Get all of the instances of geometry in a geometryInstance
        /// </summary>
        /// <param name="results"></param>
        /// <param name="e"></param>
        /// <param name="o"></param>
        /// <param name="dl"></param>
        private void CheckInstance(List<FCSresult> results, Element e, GeometryObject o, ViewDetailLevel dl)
        {
            // Test for existance.
            GeometryInstance instance = o as GeometryInstance;

            // Geometry instances are used for the symbols placed inside the element; this method
            // opens one level of them.
            if (instance == null)
            {
                return;
            }

            double detailValue = GetDetailValue(dl);
            FCSresult fcsItem = new FCSresult();
            fcsItem.Name = e.Name;
            fcsItem.Id = e.Id.IntegerValue;
            fcsItem.TypeName = e.GetType().Name;
            fcsItem.LevelTested = dl.ToString();
            
            // Extract the geometry from the instance.
            GeometryElement instanceGeom = instance.GetInstanceGeometry();

            // Loop over the different types and check them.
            IEnumerator<GeometryObject> geoObjectEnum = instanceGeom.GetEnumerator();

            // Reset the enumerator to start.
            geoObjectEnum.Reset();

            // Get the current list until done.
            while (geoObjectEnum.MoveNext())
            {
                // Get current element
                GeometryObject geoObject = geoObjectEnum.Current;

                // Get the type name.
                string iTypeName = geoObject.GetType().Name;
                
                // Check the type.
                if (geoObject is Solid)
                {
                    // Geometry in the instance is checked with the same methods, using the host
                    // element's id and name and the same detail level. A GeometryInstance nested
                    // inside matches none of these branches and is not examined.
                    CheckSolid(results, e, geoObject, dl);
                }

                else if (geoObject is Face)
                {
                    CheckFace(results, e, geoObject, dl);
                }
                else if (geoObject is Curve)
                {
                    CheckCurve(results, e, geoObject, dl);
                }
            }
 
        }

        /// <summary>
        /// Get the correct detail value.
        /// </summary>
        /// <param name="dl"></param>
        /// <returns></returns>
        private double GetDetailValue(ViewDetailLevel dl)
        {
            // Chooses the threshold for the level set in test.
            switch (dl)
            {
                case ViewDetailLevel.Fine:
                    return _fineValue;

                case ViewDetailLevel.Medium:
                    return _mediumValue;

                case ViewDetailLevel.Coarse:
                    return _coarseValue;
            }

            // A level other than the three gives 0.0, and since lengths are never negative nothing
            // would be flagged.
            return 0.0;
        }

        /// <summary>
        /// Helper to get the family element visibility.
        /// </summary>
        /// <param name="elm"></param>
        /// <returns></returns>
        private FamilyElementVisibility GetFamilyElementVisibility(Element elm)
        {
            // Only the element kinds listed here carry family visibility settings, and test skips
            // any element that returns null. Revit's Extrusion, Blend, Revolution, Sweep,
            // SweptBlend and Form derive from GenericForm, so they take this branch.
            if (elm is GenericForm)
            {
                return (elm as GenericForm).GetVisibility();
            }
            else if (elm is ImportInstance)
            {
                return (elm as ImportInstance).GetVisibility();

            }
            else if (elm is ModelCurve)
            {
                return (elm as ModelCurve).GetVisibility();
            }
            else if (elm is CurveByPoints)
            {
                return (elm as CurveByPoints).GetVisibility();
            }
            else if (elm is SymbolicCurve)
            {
                return (elm as SymbolicCurve).GetVisibility();
            }
            else if (elm is ModelText)
            {
                return (elm as ModelText).GetVisibility();
            }
            else if (elm is ReferencePoint)
            {
                return (elm as ReferencePoint).GetVisibility();
            }

            // Any other element, such as one that is not a form, curve, import, text or reference
            // point, is skipped entirely.
            return null;
        }
        #endregion Private Methods
    }
}
