/*
 * Tests the checks that run on family documents and on the families loaded in a project. Each test
 * opens a model built from the shared Door or Project markup (or a smaller one) through Open,
 * creates a check by name with TestHost.NewCheck and configures it. It then runs the check and
 * asserts the status, the flagged element ids from Tags, the HTML in OutputMessage and, after
 * Correct, the repaired model and a passing rerun. Later tests follow the per-family results into
 * the .bcr file, a reloaded SessionManager and the HTML report, and save the check settings to a
 * .bcf file and read them back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using Autodesk.Revit.DB;
using BIMStandardsManager;
using BIMStandardsManager.Checks;
using BIMStandardsManager.Helpers;
using BIMStandardsManager.Results;
using Xunit;
using static ModelReview.Tests.RoomCheckTests;
using Req = BIMStandardsManager.Checks.FamilyParameterRequirements;

namespace ModelReview.Tests
{
    /// <summary>
    /// The family and content checks on family documents, and the checks on the families
    /// loaded in a project: their results kept per family and written to the .bcr and the report.
    /// </summary>
    public class FamilyCheckTests
    {
        // A door family: the knob has 0.5 ft edges, the frame line (0.1 ft) is hidden at coarse
        // detail, the swing shows only when cut. "Fire Rating" is an instance parameter, type 813
        // has no description and a 2.5 ft width. "Supplier" has another GUID than the shared
        // parameter file's, "Legacy code" is not in the file.
        internal const string Door = @"
<FamilyParameter name='Width' type='Length' group='PG_DIMENSIONS'/>
<FamilyParameter name='Fire Rating' type='Text' group='PG_IDENTITY_DATA' instance='true'/>
<FamilyParameter name='Legacy' type='Text' group='PG_DATA'/>
<FamilyParameter builtIn='ALL_MODEL_DESCRIPTION' name='Description' type='Text' group='PG_IDENTITY_DATA'/>
<FamilyParameter name='Manufacturer' type='Text' shared='true' guid='5d2b4c5e-1a2b-4c3d-9e8f-0a1b2c3d4e5f'/>
<FamilyParameter name='Supplier' type='Text' shared='true' guid='aaaaaaaa-0000-0000-0000-000000000001'/>
<FamilyParameter name='Legacy code' type='Text' shared='true' guid='bbbbbbbb-0000-0000-0000-000000000002'/>
<FamilyType name='915' current='true'><Value param='Width' value='3'/><Value param='Description' value='single door'/><Value param='Fire Rating' value='60 min'/></FamilyType>
<FamilyType name='813'><Value param='Width' value='2.5'/></FamilyType>
<Extrusion id='1' name='Panel'><Visibility type='Model'/><Geometry><Solid><Face><Loop points='0,0,0;3,0,0;3,0,7;0,0,7'/></Face></Solid></Geometry></Extrusion>
<Extrusion id='2' name='Knob'><Visibility type='Model'/><Geometry><Solid><Face><Loop points='2.5,0,3;3,0,3;3,0,3.5;2.5,0,3.5'/></Face></Solid></Geometry></Extrusion>
<SymbolicCurve id='3' name='Swing' points='0,0,0;2,2,0;3,3,0'><Visibility type='ViewSpecific' onlyWhenCut='true'/></SymbolicCurve>
<ModelCurve id='4' name='Frame line' points='0,0,0;0,0,0.1'><Visibility type='Model' coarse='false'/></ModelCurve>";

        /// <summary>
        /// Makes the opened model a family document in the door category; OpenDoor passes it with
        /// the title Door.rfa.
        /// </summary>
        private const string FamilyDoc = "kind='family' category='OST_Doors'";

        // A project loading the door family and a window family; Desk and Light are placed nowhere,
        // but the door nests a Light; the shed is modelled in place.
        internal const string Project = "<Level id='1' name='L1' elevation='0'/>" +
            "<Family id='200' name='Door' category='OST_Doors'><Param name='Work Plane-Based' storage='Integer' value='0'/>" +
            "<Model kind='family' title='Door.rfa' category='OST_Doors'>" + Door +
            "<Family id='50' name='Light' category='OST_GenericModel'/><FamilySymbol id='51' name='L' family='50'/>" +
            "<FamilyInstance id='52' symbol='51' location='1,0,7'/><FamilyInstance id='53' symbol='51' location='1,0,7'/></Model></Family>" +
            "<FamilySymbol id='201' name='915' family='200'/>" +
            "<FamilyInstance id='210' symbol='201' level='1' location='10,0'/><FamilyInstance id='211' symbol='201' level='1' location='10,0'/>" +
            "<Family id='230' name='Window' category='OST_Windows'><Param name='Work Plane-Based' storage='Integer' value='0'/>" +
            "<Model kind='family' title='Window.rfa' category='OST_Windows'><Extrusion id='1' name='Frame'><Visibility type='Model'/></Extrusion></Model></Family>" +
            "<FamilySymbol id='231' name='W' family='230'/><FamilyInstance id='232' symbol='231' level='1' location='20,7'/>" +
            "<Family id='220' name='Desk' category='OST_Furniture'><Param name='Work Plane-Based' storage='Integer' value='0'/></Family>" +
            "<Family id='240' name='Light' category='OST_GenericModel'><Param name='Work Plane-Based' storage='Integer' value='1'/></Family>" +
            "<Family id='250' name='Shed' category='OST_GenericModel' inPlace='true'><Param name='Work Plane-Based' storage='Integer' value='0'/></Family>";

        private static SessionManager OpenDoor(string model = Door)
        {
            return Open(model, "Door.rfa", FamilyDoc);
        }

        /// <summary>
        /// Node text in tree order, so assertions on it also check the order in which items are
        /// listed.
        /// </summary>
        private static List<string> Texts(CheckResult r)
        {
            return r.ItemsNode.Nodes.Cast<TreeNode>().Select(n => n.Text).ToList();
        }

        /// <summary>
        /// Reached through the result's document, so it reflects the model as left after Correct.
        /// </summary>
        private static FamilyManager Manager(CheckResult r)
        {
            return r.Document.GetRevitDoc().FamilyManager;
        }

        private static FamilyType Type(CheckResult r, string name)
        {
            // Single throws when no type, or more than one, has the name.
            return Manager(r).Types.Cast<FamilyType>().Single(t => t.Name == name);
        }

        [Fact]
        public void FamilyCategoryPassesAFamilyOfAChosenCategoryAndFailsAnother()
        {
            // Opens a fresh family of the given category each time; the chosen list is doors and
            // windows, and only the match index changes between calls.
            Func<string, int, CheckResult> run = (category, match) =>
            {
                SessionManager sm = Open(Door, "Item.rfa", "kind='family' category='" + category + "'");
                FamilyCategory check = (FamilyCategory)TestHost.NewCheck("FamilyCategory");
                check.SettingsObj.MatchIndex = match;
                check.SettingsObj.ChosenItems = new List<string> { "OST_Doors", "OST_Windows" };
                return Run(sm, check);
            };
            // With index 0 a door passes and furniture fails; with index 1 the outcome flips, so 1
            // acts as "must not be one of the chosen categories".
            Assert.Equal(CheckResult.StatusEnum.Passed, run("OST_Doors", 0).Status);
            CheckResult desk = run("OST_Furniture", 0);
            Assert.Equal(CheckResult.StatusEnum.Failed, desk.Status);
            // The failure message names the category by its display name, not by the OST_ enum
            // name.
            Assert.Contains(CategoryHelper.GetCategoryName(BuiltInCategory.OST_Furniture), desk.OutputMessage);
            Assert.Equal(CheckResult.StatusEnum.Failed, run("OST_Doors", 1).Status);
            Assert.Equal(CheckResult.StatusEnum.Passed, run("OST_Furniture", 1).Status);
        }

        [Fact]
        public void FamilyContentSizeFlagsEdgesAndCurvesShorterThanTheThresholdOfEachDetailLevelShown()
        {
            SessionManager sm = OpenDoor();
            FamilyContentSize check = (FamilyContentSize)TestHost.NewCheck("FamilyContentSize");
            ((RevitElementFilter)check.Filter).SetSubTypes(check.GetElementTypes());
            // The filter's sub-types are set to the check's own element types before the run.
            check.CheckCoarse = true;
            check.CheckMedium = true;
            CheckResult r = Run(sm, check);
            Assert.Equal(CheckResult.StatusEnum.Failed, r.Status);
            // The knob's 0.5 ft edges are flagged at coarse, and the 0.1 ft frame line, which is
            // hidden at coarse, is flagged at medium. The 3 by 7 ft panel and the swing are not
            // flagged.
            Assert.Equal(new[] { 2, 4 }, Tags(r));
            Assert.Contains("<TD>2</TD><TD>Extrusion</TD><TD>Coarse</TD>", r.OutputMessage);
            Assert.Contains("<TD>4</TD><TD>ModelCurve</TD><TD>Medium</TD>", r.OutputMessage);
        }

        /// <summary>
        /// Swing is flagged because it shows only when cut while the setting is False. Frame line
        /// is flagged because it is hidden at coarse and the detail-level settings keep their
        /// defaults here.
        /// </summary>
        [Fact]
        public void FamilyElementVisibilityFlagsElementsWhoseFlagsDifferAndSetsThem()
        {
            SessionManager sm = OpenDoor();
            FamilyElementVisibilityCheck check = visibilityCheck();
            CheckResult r = Run(sm, check);
            Assert.Equal(CheckResult.StatusEnum.Failed, r.Status);
            Assert.Equal(2, r.ItemsNode.Nodes.Count);
            Assert.Contains("Swing", Texts(r)[0]);
            Assert.Contains("Frame line", Texts(r)[1]);
            Correct(r);
            // Correct cleared the swing's only-when-cut flag and made the frame line visible at
            // coarse.
            Assert.False(((SymbolicCurve)El(r, 3)).GetVisibility().IsShownOnlyWhenCut);
            Assert.True(((ModelCurve)El(r, 4)).GetVisibility().IsShownInCoarse);
            // A new check instance, so the pass comes from the repaired model and not from state
            // left on the old check.
            Assert.Equal(CheckResult.StatusEnum.Passed, Run(sm, visibilityCheck()).Status);
        }

        private static FamilyElementVisibilityCheck visibilityCheck()
        {
            // The filter is limited to the family view element names; the three view-direction
            // settings are ignored, and only the "when cut" flag is required to be false.
            FamilyElementVisibilityCheck check = (FamilyElementVisibilityCheck)TestHost.NewCheck("FamilyElementVisibilityCheck");
            ((RevitElementFilter)check.Filter).SetSubTypes(check.FamilyViewElementNames.ToArray());
            check.ViewDispFrontBack = check.ViewDispLeftRight = check.ViewDispPlanRCP = FamilyElementVisibilityCheck.VisibilitySelectionEnum.Ignore;
            check.ViewDispWhenCutPlanRCP = FamilyElementVisibilityCheck.VisibilitySelectionEnum.False;
            return check;
        }

        /// <summary>A requirement as the parameter and value windows make it.</summary>
        private static Req.FamilyParamRequirementData Requirement(string custom, Req.RequirementEnum requirement, ParameterType type,
            Req.ApplyToEnum applyTo, Req.ValueRequirementEnum? match = null, UnitInfo unit = null, bool caseSensitive = true, bool regex = false, params string[] values)
        {
            Req.FamilyParamRequirementData d = new Req.FamilyParamRequirementData();
            // A name such as "ALL_MODEL_DESCRIPTION" is parsed as a BuiltInParameter; any other
            // name becomes a custom parameter.
            if (custom.StartsWith("ALL_"))
                d.ParamData.SelectedBuiltInParam = (BuiltInParameter)Enum.Parse(typeof(BuiltInParameter), custom);
            else
            {
                d.ParamData.ParamDefType = Req.ParamDefinitionEnum.Custom;
                d.ParamData.CustomParam = custom;
            }
            d.Requirement = requirement;
            d.ParameterType = type;
            // The storage type is derived from the parameter type, as the window derives it.
            d.ParamData.StorageType = Req.ParameterType2StorageType(type);
            d.ApplyTo = applyTo;
            // Without a match kind, the requirement concerns existence only.
            if (match == null)
                return d;
            d.ValueRequirement = true;
            d.ValueRequirementData.ValueMatchType = match.Value;
            d.ValueRequirementData.CaseSensitive = caseSensitive;
            d.ValueRequirementData.UnitInfo = unit;
            d.ValueRequirementData.UseRegularExpression = regex;
            d.ValueRequirementData.ValueList.AddRange(values);
            // Regex values are compiled with the case flag. Otherwise, for numeric types, values
            // such as "2.8-3.2" become a range list. Text values are matched from ValueList alone.
            if (regex)
                d.ValueRequirementData.RegularExpressionList = new StringRELC(new List<string>(values), caseSensitive);
            else if (BIMStandardsManager.Windows.ValueReqWindow.ExamplesAvailableForNumbers(type))
                d.ValueRequirementData.RangeList = new RealRangeList(d.ValueRequirementData.ValueList);
            return d;
        }

        [Fact]
        public void FamilyParameterRequirementsFlagsEachUnmetRequirementAndCorrectsWhatItCan()
        {
            SessionManager sm = OpenDoor();
            FamilyParameterRequirements check = (FamilyParameterRequirements)TestHost.NewCheck("FamilyParameterRequirements");
            // Each requirement below is unmet except the last Width one. Fire Rating exists but as
            // an instance parameter, Finish is absent, Legacy must not exist, type 813 has no
            // description, and 813's 2.5 ft width is outside 2.8-3.2.
            foreach (Req.FamilyParamRequirementData d in new[] {
                Requirement("Fire Rating", Req.RequirementEnum.MustExist, ParameterType.Text, Req.ApplyToEnum.Type),
                Requirement("Finish", Req.RequirementEnum.MustExist, ParameterType.Text, Req.ApplyToEnum.Type),
                Requirement("Legacy", Req.RequirementEnum.MustNotExist, ParameterType.Text, Req.ApplyToEnum.Type),
                Requirement("ALL_MODEL_DESCRIPTION", Req.RequirementEnum.MustExist, ParameterType.Text, Req.ApplyToEnum.Type, Req.ValueRequirementEnum.MustMatch, null, true, false, "single door"),
                Requirement("Width", Req.RequirementEnum.MustExist, ParameterType.Length, Req.ApplyToEnum.Type, Req.ValueRequirementEnum.MustMatch, UnitInfo.CreateDecimalFeetUnitInfo(), true, false, "2.8-3.2"),
                Requirement("Width", Req.RequirementEnum.MayExist, ParameterType.Length, Req.ApplyToEnum.Type) })
                check.ParamReqDataList.Add(d);
            CheckResult r = Run(sm, check);
            Assert.Equal(CheckResult.StatusEnum.Failed, r.Status);
            // Bad requirements keep their list order, named by built-in enum name or custom name;
            // the MayExist Width is absent.
            Assert.Equal(new[] { "Fire Rating", "Finish", "Legacy", "ALL_MODEL_DESCRIPTION", "Width" }, ((FamilyParamReqResult)r).BadElements
                .Select(d => d.ParamData.ParamDefType == Req.ParamDefinitionEnum.Builtin ? d.ParamData.SelectedBuiltInParam.ToString() : d.ParamData.CustomParam));
            Assert.Matches(": 2<BR/>.*problems: 3<BR/>.*problems: 2<BR/>", r.OutputMessage);
            Assert.Contains("Fire Rating)</TD><TD>MustExist</TD><TD>Text</TD><TD>Type</TD>", r.OutputMessage);
            Assert.Contains("Legacy)</TD><TD>MustNotExist</TD>", r.OutputMessage);
            Assert.Contains("</TD><TD>813</TD><TD>MustMatch</TD><TD>&nbsp;</TD>", r.OutputMessage);
            // 915 meets both value requirements ("single door", width 3 within 2.8-3.2), so no row
            // names it.
            Assert.DoesNotContain("<TD>915</TD>", r.OutputMessage);
            // Correction turns Fire Rating into a type parameter, adds Finish, removes Legacy and
            // copies the description to 813. It leaves 813's width at 2.5, because a range gives
            // no single value to set.
            Correct(r);
            FamilyManager fm = Manager(r);
            Assert.False(fm.get_Parameter("Fire Rating").IsInstance);
            Assert.NotNull(fm.get_Parameter("Finish"));
            Assert.Null(fm.get_Parameter("Legacy"));
            Assert.Equal("single door", Type(r, "813").AsString(fm.get_Parameter(BuiltInParameter.ALL_MODEL_DESCRIPTION)));
            Assert.Equal(2.5, Type(r, "813").AsDouble(fm.get_Parameter("Width")));
            // Setting values per type does not leave another type current.
            Assert.Equal("915", fm.CurrentType.Name);
        }

        [Fact]
        public void FamilySharedParametersFlagsSharedParametersWhoseGuidDiffersFromTheFileOrMissingFromIt()
        {
            string file = Path.Combine(TestHost.TempFolder(), "shared.txt");
            // Manufacturer has the same GUID as the door's; Supplier's GUID here differs from the
            // door's; Legacy code is absent from the file.
            File.WriteAllText(file, "# shared parameters\nGROUP\t1\tIdentity\n" +
                "PARAM\t5d2b4c5e-1a2b-4c3d-9e8f-0a1b2c3d4e5f\tManufacturer\tText\t1\nPARAM\t11111111-0000-0000-0000-000000000001\tSupplier\tText\t1\n");
            Autodesk.Revit.ApplicationServices.Application app = TestHost.UIApp.Application;
            app.SharedParametersFilename = file;
            try
            {
                SessionManager sm = OpenDoor();
                CheckResult r = Run(sm, TestHost.NewCheck("FamilySharedParameters"));
                Assert.Equal(CheckResult.StatusEnum.Failed, r.Status);
                // The flagged items are Supplier, for the other GUID, and Legacy code, for being
                // absent from the file, each with its own message below; Manufacturer passes.
                Assert.Equal(new[] { "Supplier", "Legacy code" }, Texts(r));
                Assert.Contains(BIMStandardsManager.Resources.CheckResources.String_NotTheSameSharedParameter, r.OutputMessage);
                Assert.Contains(BIMStandardsManager.Resources.CheckResources.String_NotASharedParameter, r.OutputMessage);
            }
            finally
            {
                // Reset in finally so that no later test reads this file as the application's
                // shared parameter file.
                app.SharedParametersFilename = "";
            }
        }

        [Fact]
        public void NumberOfFamiliesCountsTheFamiliesItsFilterKeeps()
        {
            SessionManager sm = Open(Project);
            NumberOfFamilies check = (NumberOfFamilies)TestHost.NewCheck("NumberOfFamilies");
            // The expression keeps families that are not in-place, which drops Shed (250).
            check.Filter.AddExpression(check.Filter.CreateFromGUI(FamilyElementFilter.ID_IsInPlace, FilterExpression.Operator.EqualTo, FilterHelper.ID_FALSE));
            check.Operator = NumberOfFamilies.OperatorEnum.Equals;
            check.NumTarget = 4;
            CheckResult r = Run(sm, check);
            Assert.Equal(CheckResult.StatusEnum.Passed, r.Status);
            // Door, Window, Desk and Light give exactly 4, so Equals 4 passes. The Light nested in
            // the door's model is not counted, and the ids follow the project order.
            Assert.Equal(new[] { 200, 230, 220, 240 }, Tags(r));
        }

        [Fact]
        public void UnusedFamiliesFlagsTheStandaloneFamilyPlacedNowhereAndDeletesIt()
        {
            SessionManager sm = Open(Project);
            CheckResult r = Run(sm, TestHost.NewCheck("UnusedFamilies"));
            Assert.Equal(CheckResult.StatusEnum.Failed, r.Status);
            // Only Desk is flagged. Light 240 is placed nowhere, but the door nests a family named
            // Light, and Shed is in-place.
            Assert.Equal(new[] { 220 }, Tags(r));
            Assert.Contains("<TD>220</TD><TD>Desk</TD>", r.OutputMessage);
            Correct(r);
            Assert.Null(El(r, 220));
            // Deleting Desk leaves the other unplaced Light in place.
            Assert.NotNull(El(r, 240));
        }

        [Fact]
        public void FamilyChecksRunOnEachLoadedFamilyAndTheirResultsGoToTheResultsFileAndReport()
        {
            SessionManager sm = Open(Project, "Hotel.rvt");
            // The check is skipped on the project itself but runs in each loaded family.
            CheckResult r = TestHost.Run(sm, visibilityCheck());
            Assert.Equal(CheckResult.StatusEnum.Skipped, r.Status);
            Session session = sm.CurrentSession;
            // Shed, which is in-place, is not collected; the families are named with .rfa in
            // project order.
            Assert.Equal(new[] { "Door.rfa", "Window.rfa", "Desk.rfa", "Light.rfa" }, session.EmbeddedFamilies.Select(f => f.Name));
            // Family results are keyed by this id, both in the session and in the reloaded .bcr.
            int door = session.EmbeddedFamilies[0].Id;
            CheckResult doorResult = Assert.Single(session.FamilyChecks[door]);
            Assert.Equal(CheckResult.StatusEnum.Failed, doorResult.Status);
            Assert.Contains("Frame line", string.Join("|", Texts(doorResult)));
            // Window's only extrusion has default visibility, so it passes.
            Assert.Equal(CheckResult.StatusEnum.Passed, session.FamilyChecks[session.EmbeddedFamilies[1].Id][0].Status);

            // Named after the model, Hotel.bcr, in OutputPath.
            sm.WriteResults();
            XmlDocument bcr = new XmlDocument();
            bcr.Load(Path.Combine(sm.OutputPath, "Hotel.bcr"));
            XmlNode family = bcr.SelectSingleNode("/ModelResults/EmbeddedFamilies/EmbeddedFamily[@Name='Door.rfa']");
            Assert.Equal(door.ToString(), family.Attributes["Id"].Value);
            Assert.Equal("Failed", family.SelectSingleNode("CheckResults/CheckResult/Status").InnerText);
            // A separate manager reads the file back, showing that the family results survive the
            // round trip.
            SessionManager browser = new SessionManager(true);
            browser.ReadResults(Path.Combine(sm.OutputPath, "Hotel.bcr"));
            Assert.Equal(CheckResult.StatusEnum.Failed, browser.Sessions[0].FamilyChecks[door][0].Status);

            StringBuilder html = new StringBuilder();
            session.BuildHTML(html);
            string report = html.ToString();
            Assert.Contains("Family: Door.rfa", report);
            // The report embeds the door result's table, compared from "<TABLE" onward.
            Assert.Contains(doorResult.OutputMessage.Substring(doorResult.OutputMessage.IndexOf("<TABLE")), report);
        }

        /// <summary>
        /// DuplicateElements finds 210/211 in the project and 52/53 in the door. ProjectOnly never
        /// collects families (EmbeddedFamilies stays null), and FamilyOnly skips the project but
        /// still checks families.
        /// </summary>
        [Theory]
        [InlineData(Check.EmbeddedFamilyMode.Both, CheckResult.StatusEnum.Failed, true)]
        [InlineData(Check.EmbeddedFamilyMode.ProjectOnly, CheckResult.StatusEnum.Failed, false)]
        [InlineData(Check.EmbeddedFamilyMode.FamilyOnly, CheckResult.StatusEnum.Skipped, true)]
        public void ACheckOnProjectsAndFamiliesRunsWhereItsEmbeddedFamilyModeSays(Check.EmbeddedFamilyMode mode, CheckResult.StatusEnum project, bool families)
        {
            SessionManager sm = Open(Project);
            Check check = TestHost.NewCheck("DuplicateElements");
            check.EmbedFamilyMode = mode;
            CheckResult r = TestHost.Run(sm, check);
            Assert.Equal(project, r.Status);
            if (project == CheckResult.StatusEnum.Failed)
                Assert.Equal(new[] { 210, 211 }, Tags(r));
            Assert.Equal(families, sm.CurrentSession.EmbeddedFamilies != null);
            if (families)
                Assert.Equal(new[] { 52, 53 }, Tags(sm.CurrentSession.FamilyChecks[sm.CurrentSession.EmbeddedFamilies[0].Id][0]));
        }

        // ---- the rules the checks rest on ----

        [Theory]
        [InlineData(0.5, "", true, false, "Coarse")]
        [InlineData(1.0, "", true, false, null)]                // the threshold itself is long enough
        [InlineData(0.5, "coarse='false'", true, false, null)]  // not shown at coarse: not measured there
        [InlineData(0.05, "", false, true, "Fine")]             // fine threshold 0.1 ft
        [InlineData(0.5, "", false, true, null)]
        [InlineData(0.05, "fine='false'", false, true, null)]
        [InlineData(0.05, "", false, false, null)]              // no detail level checked
        public void ContentIsTooSmallBelowTheThresholdOfADetailLevelItShowsIn(double side, string visibility, bool coarse, bool fine, string flaggedAt)
        {
            // Invariant culture keeps the decimal point in "0.05" whatever the machine's locale.
            string s = side.ToString(System.Globalization.CultureInfo.InvariantCulture);
            // One square face with the given side, so every edge has that length; the case adds
            // visibility attributes.
            SessionManager sm = OpenDoor("<Extrusion id='1' name='Box'><Visibility type='Model' " + visibility + "/><Geometry><Solid>" +
                "<Face><Loop points='0,0,0;" + s + ",0,0;" + s + "," + s + ",0;0," + s + ",0'/></Face></Solid></Geometry></Extrusion>");
            FamilyContentSize check = (FamilyContentSize)TestHost.NewCheck("FamilyContentSize");
            ((RevitElementFilter)check.Filter).SetSubTypes(check.GetElementTypes());
            check.CheckCoarse = coarse;
            check.CheckFine = fine;
            CheckResult r = Run(sm, check);
            // For example, 0.05 ft at fine is under the 0.1 ft fine threshold and is flagged,
            // while 0.5 ft at fine is not. The same 0.05 is not flagged when hidden at fine or
            // when no level is checked.
            Assert.Equal(flaggedAt == null ? new int[0] : new[] { 1 }, Tags(r));
            if (flaggedAt != null)
                Assert.Contains("<TD>" + flaggedAt + "</TD>", r.OutputMessage);
        }

        /// <summary>
        /// True requires the flag set and False requires it clear. View directions count only for
        /// model elements, "when cut" only for view-specific ones, and detail levels count for
        /// both.
        /// </summary>
        [Theory]
        [InlineData("Model", "frontBack='false'", "FrontBack", "True", true)]
        [InlineData("Model", "frontBack='false'", "FrontBack", "Ignore", false)]
        [InlineData("ViewSpecific", "frontBack='false'", "FrontBack", "True", false)]   // view-specific: only "when cut" counts
        [InlineData("Model", "topBottom='false'", "PlanRCP", "True", true)]
        [InlineData("Model", "leftRight='true'", "LeftRight", "False", true)]
        [InlineData("ViewSpecific", "onlyWhenCut='true'", "WhenCutPlanRCP", "False", true)]
        [InlineData("Model", "onlyWhenCut='true'", "WhenCutPlanRCP", "False", false)]   // model elements: "when cut" does not count
        [InlineData("ViewSpecific", "medium='false'", "Medium", "True", true)]          // detail levels count for both
        public void VisibilityFlagsMustEqualTheTrueOrFalseSettingsThatApplyToTheElementKind(string kind, string flags, string setting, string value, bool flagged)
        {
            SessionManager sm = OpenDoor("<SymbolicCurve id='3' name='Line' points='0,0,0;3,0,0'><Visibility type='" + kind + "' " + flags + "/></SymbolicCurve>");
            FamilyElementVisibilityCheck check = (FamilyElementVisibilityCheck)TestHost.NewCheck("FamilyElementVisibilityCheck");
            ((RevitElementFilter)check.Filter).SetSubTypes(check.FamilyViewElementNames.ToArray());
            // Every setting is first set to Ignore, so only the case's one setting can flag the
            // curve.
            foreach (string p in new[] { "ViewDispPlanRCP", "ViewDispFrontBack", "ViewDispLeftRight", "ViewDispWhenCutPlanRCP", "DetailLevelCoarse", "DetailLevelMedium", "DetailLevelFine" })
                typeof(FamilyElementVisibilityCheck).GetProperty(p).SetValue(check, FamilyElementVisibilityCheck.VisibilitySelectionEnum.Ignore);
            // "Medium" maps to DetailLevelMedium; other names get the ViewDisp prefix.
            typeof(FamilyElementVisibilityCheck).GetProperty(setting.StartsWith("Medium") ? "DetailLevelMedium" : "ViewDisp" + setting)
                .SetValue(check, Enum.Parse(typeof(FamilyElementVisibilityCheck.VisibilitySelectionEnum), value));
            CheckResult r = Run(sm, check);
            Assert.Equal(flagged, r.Status == CheckResult.StatusEnum.Failed);
            if (!flagged)
                return;
            Correct(r);
            // The rerun reuses the same configured check, so the pass shows that Correct set
            // exactly the flag that setting demands.
            Assert.Equal(CheckResult.StatusEnum.Passed, Run(sm, check).Status);
        }

        /// <summary>
        /// The first character picks the match: '=' must match, '!' must not match, '~' a regex
        /// that must match. A trailing " ft" or " m" picks the unit, and the last value lists the
        /// failing types. For example, 3 ft is 0.9144 m, so "=0.9144 m" fails only 813 (2.5 ft,
        /// 0.762 m). "=60 MIN" fails both types when case-sensitive, but only the empty 813
        /// otherwise.
        /// </summary>
        [Theory]
        [InlineData("Colour", "MustExist", "Text", "Type", null, false, "915 813")]
        [InlineData("Colour", "MayExist", "Text", "Type", null, false, "")]
        [InlineData("Width", "MustNotExist", "Length", "Type", null, false, "915 813")]
        [InlineData("Width", "MustExist", "Text", "Type", null, false, "915 813")]          // wrong parameter type
        [InlineData("Fire Rating", "MayExist", "Text", "Type", null, false, "915 813")]     // instance, not type
        [InlineData("Fire Rating", "MustExist", "Text", "Instance", "=60 min", true, "813")] // empty in 813
        [InlineData("Fire Rating", "MustExist", "Text", "Instance", "=60 MIN", false, "813")]
        [InlineData("Fire Rating", "MustExist", "Text", "Instance", "=60 MIN", true, "915 813")]
        [InlineData("Fire Rating", "MustExist", "Text", "Instance", "!60 min", true, "915")]
        [InlineData("Fire Rating", "MustExist", "Text", "Instance", "~^[0-9]+ min$", true, "813")]
        [InlineData("Width", "MustExist", "Length", "Type", "=2.8-3.2 ft", true, "813")]
        [InlineData("Width", "MustExist", "Length", "Type", "=0.8-0.95 m", true, "813")]
        [InlineData("Width", "MustExist", "Length", "Type", "=0.9144 m", true, "813")]     // a single value, within 0.0001
        [InlineData("Width", "MustExist", "Length", "Type", "!2.8-3.2 ft", true, "915")]
        public void FamilyTypesMustMeetTheParameterRequirement(string name, string requirement, string type, string applyTo, string value, bool caseSensitive, string failingTypes)
        {
            SessionManager sm = OpenDoor();
            FamilyParameterRequirements check = (FamilyParameterRequirements)TestHost.NewCheck("FamilyParameterRequirements");
            // A null value means an existence-only requirement; '~' still yields MustMatch, with
            // regex set below.
            Req.ValueRequirementEnum? match = value == null ? (Req.ValueRequirementEnum?)null : value[0] == '!' ? Req.ValueRequirementEnum.MustNotMatch : Req.ValueRequirementEnum.MustMatch;
            string v = value == null ? null : value.Substring(1);
            UnitInfo unit = v == null ? null : v.EndsWith(" ft") ? UnitInfo.CreateDecimalFeetUnitInfo() : v.EndsWith(" m") ? UnitInfo.CreateMetersUnitInfo() : null;
            if (unit != null)
                v = v.Substring(0, v.LastIndexOf(' '));
            check.ParamReqDataList.Add(Requirement(name, (Req.RequirementEnum)Enum.Parse(typeof(Req.RequirementEnum), requirement),
                (ParameterType)Enum.Parse(typeof(ParameterType), type), (Req.ApplyToEnum)Enum.Parse(typeof(Req.ApplyToEnum), applyTo),
                match, unit, caseSensitive, value != null && value[0] == '~', v == null ? new string[0] : new[] { v }));
            CheckResult r = Run(sm, check);
            Req.FamilyParamRequirementData d = check.ParamReqDataList[0];
            // Results are kept per family type, listed in the family's type order (915 before
            // 813).
            Assert.Equal(failingTypes, string.Join(" ", d.ListResultAndCorrectData.Where(kv => kv.Value.IsFailed).Select(kv => kv.Key.Name)));
            // The check passes only when no type fails.
            Assert.Equal(failingTypes == "", r.Status == CheckResult.StatusEnum.Passed);
        }

        [Fact]
        public void IntegerAndUnitlessNumberRequirementsAreMatchedAndCorrected()
        {
            // Adds an integer Leaves parameter: 2 in type 915 and 5 in type 813.
            SessionManager sm = OpenDoor(Door.Replace("<FamilyType name='915'", "<FamilyParameter name='Leaves' type='Integer'/><FamilyType name='915'")
                .Replace("<Value param='Width' value='3'/>", "<Value param='Width' value='3'/><Value param='Leaves' value='2'/>")
                .Replace("<Value param='Width' value='2.5'/>", "<Value param='Width' value='2.5'/><Value param='Leaves' value='5'/>"));
            FamilyParameterRequirements check = (FamilyParameterRequirements)TestHost.NewCheck("FamilyParameterRequirements");
            check.ParamReqDataList.Add(Requirement("Leaves", Req.RequirementEnum.MustExist, ParameterType.Integer, Req.ApplyToEnum.Type, Req.ValueRequirementEnum.MustMatch, null, true, false, "2"));
            // No unit is given, so the 3 is unitless; 813's 2.5 fails, as does its Leaves of 5.
            check.ParamReqDataList.Add(Requirement("Width", Req.RequirementEnum.MustExist, ParameterType.Length, Req.ApplyToEnum.Type, Req.ValueRequirementEnum.MustMatch, null, true, false, "3"));
            CheckResult r = Run(sm, check);
            Assert.Equal(new[] { "813", "813" }, check.ParamReqDataList.Select(d => string.Join(" ", d.ListResultAndCorrectData.Where(kv => kv.Value.IsFailed).Select(kv => kv.Key.Name))));
            Correct(r);
            Assert.Equal(2, Type(r, "813").AsInteger(Manager(r).get_Parameter("Leaves")));
            // Single target values, unlike ranges, are written into the failing type: Leaves
            // becomes 2 and Width 3.0.
            Assert.Equal(3.0, Type(r, "813").AsDouble(Manager(r).get_Parameter("Width")));
        }

        private static List<Check> configuredFamilyChecks()
        {
            // Index 1 with Windows only, so the door passes.
            FamilyCategory category = (FamilyCategory)TestHost.NewCheck("FamilyCategory");
            category.SettingsObj.MatchIndex = 1;
            category.SettingsObj.ChosenItems = new List<string> { "OST_Windows" };
            FamilyContentSize size = (FamilyContentSize)TestHost.NewCheck("FamilyContentSize");
            ((RevitElementFilter)size.Filter).SetSubTypes(new[] { "Extrusion" });
            size.CheckMedium = true;
            size.CoarseValue = 0.4;
            size.MediumValue = 0.3;
            size.Units = BIMStandardsManager.Resources.CommonResources.String_UnitsInchesAbbrev;
            FamilyElementVisibilityCheck visibility = visibilityCheck();
            visibility.DetailLevelCoarse = visibility.ViewDispWhenCutPlanRCP = FamilyElementVisibilityCheck.VisibilitySelectionEnum.Ignore;
            FamilyParameterRequirements parameters = (FamilyParameterRequirements)TestHost.NewCheck("FamilyParameterRequirements");
            // A case-insensitive regex on the instance Fire Rating: 915's "60 min" matches, and
            // 813's empty value fails.
            parameters.ParamReqDataList.Add(Requirement("Fire Rating", Req.RequirementEnum.MustExist, ParameterType.Text, Req.ApplyToEnum.Instance, Req.ValueRequirementEnum.MustMatch, null, false, true, "^[0-9]+ MIN$"));
            // 813's 0.762 m lies inside 0.75-0.8, so MustNotMatch fails it and the parameter check
            // fails.
            parameters.ParamReqDataList.Add(Requirement("Width", Req.RequirementEnum.MustExist, ParameterType.Length, Req.ApplyToEnum.Type, Req.ValueRequirementEnum.MustNotMatch, UnitInfo.CreateMetersUnitInfo(), true, false, "0.75-0.8"));
            NumberOfFamilies families = (NumberOfFamilies)TestHost.NewCheck("NumberOfFamilies");
            families.Filter.AddExpression(families.Filter.CreateFromGUI(FamilyElementFilter.ID_IsInPlace, FilterExpression.Operator.EqualTo, FilterHelper.ID_FALSE));
            // Four families that are not in-place exceed 3, so the count passes on the project.
            families.Operator = NumberOfFamilies.OperatorEnum.GreaterThan;
            families.NumTarget = 3;
            return new List<Check> { category, size, visibility, parameters, families, TestHost.NewCheck("FamilySharedParameters"), TestHost.NewCheck("UnusedFamilies") };
        }

        /// <summary>Runs the session's checks; every result of the session and its families, one a line.</summary>
        private static string verdicts(SessionManager sm)
        {
            // Runs every check in AllChecks on the current model.
            sm.RunAll(null);
            Session s = sm.CurrentSession;
            // Family documents collect no embedded families and leave FamilyChecks null. The
            // trailing newline keeps lines separate when outputs are concatenated.
            return string.Join("\n", s.Checks.Concat(s.FamilyChecks == null ? new CheckResult[0] : s.FamilyChecks.Values.SelectMany(l => l))
                .Select(c => c.Name + ": " + c.Status + " " + c.OutputMessage)) + "\n";
        }

        [Fact]
        public void FamilyCheckSettingsSurviveASaveAndReloadOfTheCheckFile()
        {
            string file = Path.Combine(TestHost.TempFolder(), "families.bcf");
            SessionManager project = Open(Project);
            project.AllChecks = configuredFamilyChecks();
            string before = verdicts(project);
            // The settings come from the project session; the door session below gets a fresh list
            // built the same way.
            project.WriteChecks(file);
            SessionManager door = OpenDoor();
            door.AllChecks = configuredFamilyChecks();
            before += verdicts(door);
            // the settings turn round the verdicts of the defaults
            Assert.Equal("Passed Passed Passed Failed Passed", string.Join(" ", door.CurrentSession.Checks.Take(4).Select(c => c.Status)) + " " + project.CurrentSession.Checks[4].Status);

            // A new session on the same Revit document, so the verdicts below depend only on the
            // settings read from the file.
            SessionManager project2 = TestHost.Session(project.CurrentModel.GetRevitDoc());
            project2.ReadChecks(file);
            string after = verdicts(project2);
            SessionManager door2 = TestHost.Session(door.CurrentModel.GetRevitDoc());
            door2.ReadChecks(file);
            // The same verdicts and messages in the same order show that every setting came back
            // from the file.
            Assert.Equal(before, after + verdicts(door2));
            string again = Path.Combine(TestHost.TempFolder(), "again.bcf");
            door2.WriteChecks(again);
            // Writing the reloaded checks reproduces the file exactly, so a save and reload
            // changes nothing.
            Assert.Equal(File.ReadAllText(file), File.ReadAllText(again));
        }
    }
}
