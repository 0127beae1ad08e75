/*
 * Runs each standards check on the small Building model through the same RunAll path the engine
 * uses, then checks its status, the element ids tagged on its item tree and its message.
 * Corrections are made by calling Correct on the result, and rerun clears the cached filters
 * before running the same check object on the same document again, so edits and corrections show
 * up. The Configured table builds each check through its public settings; the round-trip test
 * saves them all to one check file, reads them back and requires each reloaded check to give the
 * same outcome on its own Building.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Analysis;
using BIMStandardsManager;
using BIMStandardsManager.Checks;
using BIMStandardsManager.Results;
using Xunit;
using Status = BIMStandardsManager.CheckResult.StatusEnum;

namespace ModelReview.Tests
{
    /// <summary>
    /// The standards checks of the model, its views, units, text and parameters, each run through
    /// the engine on a small stand-in model (some elements pass, some fail), their corrections made
    /// as the results window makes them, the rules they share, and their settings surviving a save
    /// and reload of the check file.
    /// </summary>
    public class StandardsCheckTests
    {
        // Walls 40, 41 (type 50, "60 min") and 42 (type 51, "30 min"); doors 210, 211 (type 201,
        // 915 mm, 211 mirrored, "30 min") and 212 (type 202, 813 mm, no fire rating) hosted by them;
        // window 232 in wall 40; groups 301 (window and wall 40), 303 (wall 42), 304 (door 211);
        // text notes 60-62; views 20-25; a link to the open model LINK.
        private const string Building = @"
  <Units><Format unitType=""UT_Length"" displayUnits=""DUT_METERS"" accuracy=""0.001""/></Units>
  <EnergyDataSettings id=""7""/>
  <Level id=""1"" name=""Level 1"" elevation=""0""/>
  <View id=""20"" name=""A101 - Plan"" type=""FloorPlan"" level=""1""/>
  <View id=""21"" name=""Level 2"" type=""FloorPlan""/>
  <View id=""22"" name=""a102 - plan"" type=""FloorPlan""/>
  <View id=""23"" name=""Section 1"" type=""Section""/>
  <View id=""24"" name=""{3D}"" type=""ThreeD""/>
  <View id=""25"" name=""Plan Template"" type=""FloorPlan"" template=""true""/>
  <ElementType id=""50"" name=""Generic 200""><Param name=""Fire Rating"" value=""60 min""/></ElementType>
  <ElementType id=""51"" name=""Partition""><Param name=""Fire Rating"" value=""30 min""/></ElementType>
  <Wall id=""40"" name=""Generic 200"" type=""50"" level=""1""/>
  <Wall id=""41"" name=""Generic 200"" type=""50"" level=""1""/>
  <Wall id=""42"" name=""Partition"" type=""51"" level=""1""/>
  <Family id=""200"" name=""Door"" category=""OST_Doors""/>
  <FamilySymbol id=""201"" name=""Fire Door"" family=""200"">
    <Param builtIn=""ALL_MODEL_TYPE_COMMENTS"" value=""FIRE DOOR""/>
    <Param name=""Width"" storage=""Double"" type=""Length"" value=""3.0019685""/>
    <Param name=""Closer"" storage=""Integer"" type=""YesNo"" value=""1""/>
  </FamilySymbol>
  <FamilySymbol id=""202"" name=""Door"" family=""200"">
    <Param builtIn=""ALL_MODEL_TYPE_COMMENTS"" value=""Fire door""/>
    <Param name=""Width"" storage=""Double"" type=""Length"" value=""2.6673228""/>
  </FamilySymbol>
  <FamilyInstance id=""210"" symbol=""201"" host=""40"" level=""1""><Param name=""Fire Rating"" value=""60 min""/></FamilyInstance>
  <FamilyInstance id=""211"" symbol=""201"" host=""41"" level=""1"" mirrored=""true""><Param name=""Fire Rating"" value=""30 min""/></FamilyInstance>
  <FamilyInstance id=""212"" symbol=""202"" host=""42"" level=""1""/>
  <Family id=""230"" name=""Window"" category=""OST_Windows""/>
  <FamilySymbol id=""231"" name=""W1"" family=""230""/>
  <FamilyInstance id=""232"" symbol=""231"" host=""40"" level=""1""><Param name=""Fire Rating"" value=""60 min""/></FamilyInstance>
  <GroupType id=""300"" name=""Window Group""/>
  <GroupType id=""302"" name=""Wall Group""/>
  <Group id=""301"" type=""300"" members=""232 40""/>
  <Group id=""303"" type=""302"" members=""42""/>
  <Group id=""304"" type=""300"" members=""211""/>
  <TextNote id=""60"" text=""TBD - confirm with client"" coord=""0,0,0""/>
  <TextNote id=""61"" text=""See detail 5"" coord=""1,0,0""/>
  <TextNote id=""62"" text=""Size tbd; DRAFT only"" coord=""2,0,0""/>
  <RevitLinkInstance id=""401"" name=""Structure""><Param builtIn=""IFC_LINK_FILE_NAME"" value=""StdChecksLink""/></RevitLinkInstance>";

        /// <summary>The linked model, open beside each Building as the host keeps its links open.</summary>
        private static readonly Document Link = TestHost.OpenXml("", "StdChecksLink.rvt");

        /// <summary>
        /// Each check configured through its public settings as its detail control publishes them,
        /// for the Building model (the model is given where a setting depends on it).
        /// </summary>
        private static readonly Dictionary<string, Func<Document, Check>> Configured = new Dictionary<string, Func<Document, Check>>
        {
            ["ModelName"] = d => make<ModelName>(c => c.Convention = relc(false, "X", "test")),
            ["NumberOfViews"] = d => make<NumberOfViews>(c =>
            {
                ((ViewFilter)c.Filter).SetSubTypes(new[] { "FloorPlan" });
                // Floor plans 20, 21 and 22 count; template 25 is left out, so the count is 3 and
                // at least 3 passes.
                c.Operator = NumberOfViews.OperatorEnum.GreaterThanOrEqual;
                c.NumTarget = 3;
            }),
            ["ViewName"] = d => make<ViewName>(c =>
            {
                // Not case-sensitive: "a102 - plan" passes, while "Level 2" and "Section 1" fail.
                c.Convention = relc(false, @"[A-Z]\d{3} - .*");
                ((ViewFilter)c.Filter).SetSubTypes(new[] { "FloorPlan", "Section" });
            }),
            ["ModelType"] = d => make<ModelType>(c => c.SettingsObj.SelectedIndices.Add(0)),
            ["ModelFileSize"] = d => make<BIMStandardsManager.Checks.ModelFileSize>(c =>
            {
                c.Unit = BIMStandardsManager.Checks.ModelFileSize.FileSizeUnit.BYTES;
                // The range is taken from the saved file's real size, so the check passes whatever
                // the Building's size on disk is.
                long size = new FileInfo(d.PathName).Length;
                c.AllowedRange = new IntegerRangeList(size + "-" + (size + 10));
            }),
            ["DocumentLocations"] = d => make<DocumentLocations>(c =>
            {
                c.DocRequirement = DocumentLocations.DocumentRequirement.Both;
                c.ValueRequirement = DocumentLocations.Requirement.MustMatch;
                // The allowed location is the Building's own folder with a trailing separator; the
                // test expects the host to match it and the link to fall outside it.
                c.Operator = new StringLC(new List<string> { Path.GetDirectoryName(d.PathName) + Path.DirectorySeparatorChar }, false);
            }),
            ["BuildingType"] = d => make<BuildingType>(c =>
            {
                // Unspecified is the one accepted type and the Building has it, so this check
                // passes; ForceTypeItem is what a correction would write.
                c.SettingsObj.ChosenItems.Add("Unspecified");
                c.SettingsObj.ForceTypeItem = "Office";
            }),
            ["ProjectUnitsCheck"] = d => units("DUT_METERS", "0.001;0.005"),
            ["RestrictedText"] = d => make<RestrictedText>(c => c.Configurations = new List<RestrictedTextConfig>
            {
                textConfig("tbd", false, false, "TO CONFIRM", true),
                textConfig(@"\bDRAFT\b", true, true, "", false),
            }),
            ["ElementParameterCase"] = d => make<ElementParameterCase>(c =>
            {
                c.SetSubTypes(new[] { "FamilyInstance" });
                c.Option = ElementParameterCase.ElementParameterOption.BuiltIn;
                c.ChosenParam = BuiltInParameter.ALL_MODEL_TYPE_COMMENTS;
                c.ElementParameterType = ElementParameterCase.ElementParamType.TypeParameter;
                // Type 201's comment "FIRE DOOR" passes; type 202's "Fire door" fails.
                c.CaseOption = ElementParameterCase.ParamCaseOption.UpperCase;
            }),
            ["ElementParameterRequirements"] = d => make<ElementParameterRequirements>(c =>
            {
                c.SetSubTypes(new[] { "FamilyInstance" });
                c.Option = ElementParameterRequirements.ElementParameterOption.Shared;
                c.SharedParamName = "Fire Rating";
                c.TypeOption = ElementParameterRequirements.ElementTypeOption.String;
                c.CaseSensitive = true;
                // Instances 210 and window 232 hold "60 min" and pass; 211 holds "30 min" and 212
                // has no Fire Rating, so both fail.
                c.Operator = new StringLC(new List<string> { "60 min" }, true);
            }),
            ["ElementParameterRequirements metric"] = d => widths("0.915"),
            ["ElementParameterRequirements as value"] = d => make<ElementParameterRequirements>(c =>
            {
                c.SetSubTypes(new[] { "FamilyInstance" });
                c.Option = ElementParameterRequirements.ElementParameterOption.Shared;
                c.SharedParamName = "Closer";
                c.ElementParameterType = ElementParameterRequirements.ElementParamType.TypeParameter;
                c.ExistenceOption = ElementParameterRequirements.ParamExistenceOption.MayExist;
                c.AsValue = true;   // "Yes", not the stored 1
                // Type 201's Closer shows as "Yes" and passes; type 202 has no Closer, which
                // MayExist allows.
                c.Operator = new StringLC(new List<string> { "Yes" }, true);
            }),
            ["ElementParameterCase as value"] = d => make<ElementParameterCase>(c =>
            {
                c.SetSubTypes(new[] { "FamilyInstance" });
                c.Option = ElementParameterCase.ElementParameterOption.Shared;
                c.SharedParamName = "Closer";
                c.ElementParameterType = ElementParameterCase.ElementParamType.TypeParameter;
                c.CaseOption = ElementParameterCase.ParamCaseOption.UpperCase;
                c.AsValue = true;   // "Yes" is not upper case; the stored 1 would be
            }),
            ["ElementParameterVersusHost"] = d => versusHost(ElementParameterVersusHost.ComparisonTypeEnum.MatchValue),
            ["ElementParameterVersusHost table"] = d => versusHost(ElementParameterVersusHost.ComparisonTypeEnum.MatchTable),
            ["MirroredComponents"] = d => TestHost.NewCheck("MirroredComponents"),
            ["NumberOfElements"] = d => walls("GreaterThan", 2),
            ["NumberOfGroups"] = d => make<NumberOfGroups>(c =>
            {
                c.Operator = NumberOfGroups.OperatorEnum.LessThanOrEqual;
                c.NumTarget = 3;
                // The Building holds three groups, so at most 3 passes.
                c.CorrectGroups = true;
                ((RevitElementFilter)c.Filter).SetSubTypes(new[] { "Group" });
            }),
            ["GroupContents"] = d => make<GroupContents>(c =>
            {
                c.SettingsObj.ChosenItems.AddRange(new[] { "OST_Windows", "OST_Doors" });
                c.Operator = GroupContents.OperatorEnum.Equals;
                // Groups 301 (window 232) and 304 (door 211) hold a chosen category; 303 holds
                // only a wall, so the count is 2 and Equals 2 passes.
                c.NumTarget = 2;
                ((RevitElementFilter)c.Filter).SetSubTypes(new[] { "Group" });
            }),
        };

        #region Helpers

        private static T make<T>(Action<T> configure) where T : Check
        {
            // NewCheck is called with the class's simple name, so each check type must be known to
            // it by that name.
            T check = (T)TestHost.NewCheck(typeof(T).Name);
            configure(check);
            return check;
        }

        private static StringRELC relc(bool caseSensitive, params string[] values)
        {
            return new StringRELC(values.ToList(), caseSensitive);
        }

        private static RestrictedTextConfig textConfig(string search, bool regex, bool caseSensitive, string replacement, bool replace)
        {
            return new RestrictedTextConfig
            {
                ConfigType = regex ? RestrictedTextConfig.ConfigTypeEnum.Regex : RestrictedTextConfig.ConfigTypeEnum.Plain,
                PlainText = search,
                CaseSensitive = caseSensitive,
                RegexText = new Regex(search, caseSensitive ? RegexOptions.None : RegexOptions.IgnoreCase),
                Replacement = replacement,
                Replace = replace,
            };
        }

        private static Check units(string validUnit, string rounding)
        {
            return make<ProjectUnitsCheck>(c =>
            {
                c.UnitsToCheck = UnitType.UT_Length;
                c.ValidUnitValues = new List<DisplayUnitType> { (DisplayUnitType)Enum.Parse(typeof(DisplayUnitType), validUnit) };
                // Without rounding values the check only tests the display unit.
                c.CheckRounding = rounding != null;
                if (rounding != null)
                    c.RoundingValues = new RealRangeList(rounding);
            });
        }

        /// <summary>The door types' Width within a range entered in metres, as the details publish it.</summary>
        private static Check widths(string metres)
        {
            return make<ElementParameterRequirements>(c =>
            {
                c.SetSubTypes(new[] { "FamilyInstance" });
                c.Option = ElementParameterRequirements.ElementParameterOption.Shared;
                c.SharedParamName = "Width";
                c.ElementParameterType = ElementParameterRequirements.ElementParamType.TypeParameter;
                c.ExistenceOption = ElementParameterRequirements.ParamExistenceOption.MayExist;
                c.TypeOption = ElementParameterRequirements.ElementTypeOption.Double;
                c.ParamType = ParameterType.Length;
                c.IsMetric = true;
                // The range text is in metres and is scaled by the feet-per-metre factor, so 0.915
                // m is held as about 3.00197 ft, type 201's stored Width.
                c.Operator = new RealRangeList(metres, false, BIMStandardsManager.Helpers.UnitHelper.Converter.ConvertToFeetFromMeters(1.0));
            });
        }

        /// <summary>An instance's Fire Rating against its host type's.</summary>
        private static Check versusHost(ElementParameterVersusHost.ComparisonTypeEnum comparison)
        {
            return make<ElementParameterVersusHost>(c =>
            {
                c.ElementParamName = "Fire Rating";
                c.ElementOption = ElementParameterVersusHost.AttachedToEnum.Instance;
                c.HostParamName = "Fire Rating";
                c.HostOption = ElementParameterVersusHost.AttachedToEnum.Type;
                c.ComparisonType = comparison;
                // Used in table mode only: an instance value of "60 min" maps to "60 min, 90 min",
                // "30 min" to "30 min".
                c.CorrespondenceTable = new Dictionary<string, string> { { "60 min", "60 min, 90 min" }, { "30 min", "30 min" } };
                // The correction writes the host type's value into the instance parameter, as the
                // versus-host test asserts.
                c.CorrectionType = ElementParameterVersusHost.CorrectionTypeEnum.UpdateParameter;
            });
        }

        private static Check walls(string op, int target)
        {
            return make<NumberOfElements>(c =>
            {
                ((RevitElementFilter)c.Filter).SetSubTypes(new[] { "Wall" });
                // A name not in OperatorEnum makes Enum.Parse throw.
                c.Operator = (NumberOfElements.OperatorEnum)Enum.Parse(typeof(NumberOfElements.OperatorEnum), op);
                c.NumTarget = target;
            });
        }

        /// <summary>Opens a Building and makes it the current model, as it is when the checks are read.</summary>
        private static Document building()
        {
            // Reading Link makes sure the linked model is open before the Building, which
            // DocumentLocations expects to find beside it.
            Assert.NotNull(Link);
            Document doc = TestHost.OpenXml(Building);
            // Makes the new Building the session's current model; the returned manager is not
            // needed here.
            TestHost.Session(doc);
            return doc;
        }

        /// <summary>Runs the check through RunAll as the check command does; every report token is filled.</summary>
        private static CheckResult run(Document doc, Check check)
        {
            CheckResult r = TestHost.Run(TestHost.Session(doc), check);
            // Every run in this class must end without ERROR and with no %Token% left unfilled in
            // its message.
            Assert.NotEqual(Status.ERROR, r.Status);
            Assert.DoesNotMatch("%[A-Za-z]+%", r.OutputMessage);
            return r;
        }

        /// <summary>Runs the check again on the same model, its filters cleared as the command clears them after a run.</summary>
        private static CheckResult rerun(CheckResult r)
        {
            // Clears the element sets cached by the last run, so a changed choice, such as the
            // view subtypes in the views test, is counted afresh.
            FilterManager.InvalidateAllFilters();
            // Same document and same check object, so edits to the check and corrections already
            // made are both seen.
            return run(r.Document.GetRevitDoc(), r.CheckDefinition);
        }

        /// <summary>The correction as the results window makes it: the check opens its own transaction on the result's model.</summary>
        private static void correct(CheckResult r)
        {
            r.CheckDefinition.Correct(r);
        }

        /// <summary>The element ids tagged on the item tree, sorted.</summary>
        private static int[] ids(CheckResult r)
        {
            // Only nodes tagged with an int are element ids; other nodes are skipped, and
            // duplicates are kept, as RestrictedText lists note 62 twice.
            return nodes(r.ItemsNode).Where(n => n.Tag is int).Select(n => (int)n.Tag).OrderBy(i => i).ToArray();
        }

        private static IEnumerable<TreeNode> nodes(TreeNode node)
        {
            return node.Nodes.Cast<TreeNode>().SelectMany(n => new[] { n }.Concat(nodes(n)));
        }

        private static string text(Document doc, int id, string param)
        {
            Element e = doc.GetElement(new ElementId(id));
            // A null parameter name reads the text note's own text; otherwise the named parameter
            // as a string.
            return param == null ? ((TextNote)e).Text : e.LookupParameter(param).AsString();
        }

        #endregion

        #region One test a check

        [Theory]
        [InlineData("[A-Z]+_[A-Z]", false, true)]      // the upper-cased title less ".RVT" matches the pattern
        [InlineData("[A-Z]+", false, false)]           // the whole name must match (anchored at the end)
        [InlineData("OWER_A", false, false)]           // ... and at the start
        [InlineData("Tower_A", false, true)]           // case ignored
        [InlineData("Tower_A", true, false)]           // case-sensitive against the upper-cased name
        [InlineData("TOWER_A", true, true)]
        [InlineData("X;TOWER_.", false, true)]         // any one of several values
        [InlineData("TOWER|X", false, false)]          // an alternative must match the whole name too
        public void ModelNameFollowsTheStringConventions(string values, bool caseSensitive, bool passes)
        {
            // The title "Tower_A.rvt" is compared upper-cased without the extension, as TOWER_A;
            // several values are given separated by semicolons.
            CheckResult r = run(TestHost.OpenXml("", "Tower_A.rvt"), make<ModelName>(c => c.Convention = relc(caseSensitive, values.Split(';'))));
            Assert.Equal(passes ? Status.Passed : Status.Failed, r.Status);
            // The message must show TOWER_A followed by a space or a closing parenthesis.
            Assert.Matches("TOWER_A[ )]", r.OutputMessage);
        }

        [Fact]
        public void NumberOfViewsCountsTheChosenViewTypesLessTemplates()
        {
            // Passing null is enough, as this entry does not use the model.
            CheckResult r = run(building(), Configured["NumberOfViews"](null));   // at least 3 floor plans
            Assert.Equal(Status.Passed, r.Status);
            Assert.Equal(new[] { 20, 21, 22 }, ids(r));
            Assert.Contains(" 3 ", r.OutputMessage);
            ((NumberOfViews)r.CheckDefinition).NumTarget = 4;
            // Three floor plans against a target of 4 fails.
            Assert.Equal(Status.Failed, rerun(r).Status);
            ((ViewFilter)r.CheckDefinition.Filter).SetSubTypes(new[] { "Section" });   // the next run counts the new choice
            // Only section 23 is counted once the subtype is Section.
            Assert.Equal(new[] { 23 }, ids(rerun(r)));
        }

        [Fact]
        public void ViewNameFlagsViewsOfTheChosenTypesNotFollowingTheConvention()
        {
            CheckResult r = run(building(), Configured["ViewName"](null));
            Assert.Equal(Status.Failed, r.Status);
            Assert.Equal(new[] { 21, 23 }, ids(r));   // "a102 - plan" passes upper-cased; the 3D view is not chosen
        }

        [Fact]
        public void ModelTypeAcceptsOnlyTheTickedFileTypes()
        {
            CheckResult project = run(building(), Configured["ModelType"](null));   // RVT ticked
            Assert.Equal(Status.Passed, project.Status);
            // The kind attribute opens a family document, which the ticked RVT type does not
            // accept.
            CheckResult family = run(TestHost.OpenXml("", "Door.rfa", "kind=\"family\""), Configured["ModelType"](null));
            Assert.Equal(Status.Failed, family.Status);
            Assert.Contains("RFA", family.OutputMessage);
        }

        [Fact]
        public void ModelFileSizeTestsTheFileOnDiskAgainstTheRangeEndsIncluded()
        {
            Document doc = building();
            long size = new FileInfo(doc.PathName).Length;
            CheckResult r = run(doc, Configured["ModelFileSize"](doc));   // size to size + 10
            Assert.Equal(Status.Passed, r.Status);
            ((BIMStandardsManager.Checks.ModelFileSize)r.CheckDefinition).AllowedRange = new IntegerRangeList("0-" + (size - 1));
            r = rerun(r);
            Assert.Equal(Status.Failed, r.Status);
            Assert.Contains(size + " BYTES", r.OutputMessage);
        }

        [Fact]
        public void DocumentLocationsFlagsTheLinkOutsideTheAllowedFolder()
        {
            Document doc = building();
            DocumentLocatonResult r = (DocumentLocatonResult)run(doc, Configured["DocumentLocations"](doc));
            Assert.Equal(Status.Failed, r.Status);
            // The host is listed first, then its link.
            Assert.Equal(new[] { doc.Title, Link.Title }, r.AllModelsChecked.Select(m => m.DocumentName));
            Assert.Equal(new[] { Link.Title }, r.BadModels.Select(m => m.DocumentName));
            Assert.Contains(Link.Title, r.OutputMessage);
        }

        [Fact]
        public void BuildingTypeCorrectionSetsTheForcedType()
        {
            CheckResult r = run(building(), make<BuildingType>(c =>
            {
                c.SettingsObj.ChosenItems.Add("Office");
                c.SettingsObj.ForceTypeItem = "Office";
            }));
            Assert.Equal(Status.Failed, r.Status);   // the model's type is Unspecified
            correct(r);
            // The correction wrote ForceTypeItem into the model's energy settings, so the rerun
            // sees Office.
            Assert.Equal(gbXMLBuildingType.Office, EnergyDataSettings.GetFromDocument(r.Document.GetRevitDoc()).BuildingType);
            Assert.Equal(Status.Passed, rerun(r).Status);
        }

        [Theory]
        [InlineData("DUT_METERS", null, true)]
        [InlineData("DUT_DECIMAL_FEET", null, false)]
        [InlineData("DUT_METERS", "0.001", true)]
        [InlineData("DUT_METERS", "0.01;0.1", false)]
        [InlineData("DUT_METERS", "0.00109", true)]          // within the 0.0001 tolerance
        [InlineData("DUT_METERS", "0.0012", false)]          // beyond it
        [InlineData("DUT_METERS", "0.0001-0.00095", true)]   // a range widened by the tolerance
        public void ProjectUnitsTestsTheDisplayUnitAndItsRounding(string validUnit, string rounding, bool passes)
        {
            CheckResult r = run(building(), units(validUnit, rounding));
            Assert.Equal(passes ? Status.Passed : Status.Failed, r.Status);
        }

        [Fact]
        public void RestrictedTextFindsEachConfigInTheNotesAndReplacesWhereAsked()
        {
            CheckResult r = run(building(), Configured["RestrictedText"](null));
            Assert.Equal(Status.Failed, r.Status);
            // Note 60 matches "tbd" ignoring case; note 62 matches both "tbd" and "DRAFT", so it
            // is listed once per config.
            Assert.Equal(new[] { 60, 62, 62 }, ids(r));
            correct(r);
            Document doc = r.Document.GetRevitDoc();
            Assert.Equal("TO CONFIRM - confirm with client", text(doc, 60, null));
            Assert.Equal("Size TO CONFIRM; DRAFT only", text(doc, 62, null));   // DRAFT is not to be replaced
            // Only the DRAFT match, which has no replacement, is still found.
            Assert.Equal(new[] { 62 }, ids(rerun(r)));
        }

        [Fact]
        public void ElementParameterCaseFlagsTypesNotInUpperCaseAndRewritesThem()
        {
            CheckResult r = run(building(), Configured["ElementParameterCase"](null));
            Assert.Equal(Status.Failed, r.Status);
            Assert.Equal(new[] { 202 }, ids(r));
            correct(r);
            Assert.Equal("FIRE DOOR", r.Document.GetRevitDoc().GetElement(new ElementId(202)).get_Parameter(BuiltInParameter.ALL_MODEL_TYPE_COMMENTS).AsString());
            Assert.Equal(Status.Passed, rerun(r).Status);
            // an instance without a type is listed but has no type parameter to rewrite; the others still are
            Document doc = TestHost.OpenXml(Building + "<FamilyInstance id=\"213\" name=\"Loose\" level=\"1\"/>");
            r = run(doc, Configured["ElementParameterCase"](null));
            Assert.Equal(new[] { 202, 213 }, ids(r));
            correct(r);
            Assert.Equal("FIRE DOOR", doc.GetElement(new ElementId(202)).get_Parameter(BuiltInParameter.ALL_MODEL_TYPE_COMMENTS).AsString());
            // a comment that cannot be written undoes the correction, and the failure reaches the results window
            doc = TestHost.OpenXml(Building + "<FamilySymbol id=\"203\" name=\"Exit\" family=\"200\"><Param builtIn=\"ALL_MODEL_TYPE_COMMENTS\" value=\"Exit\" readOnly=\"true\"/></FamilySymbol><FamilyInstance id=\"214\" symbol=\"203\" level=\"1\"/>");
            r = run(doc, Configured["ElementParameterCase"](null));
            Assert.ThrowsAny<Exception>(() => correct(r));
            Assert.Equal("Fire door", doc.GetElement(new ElementId(202)).get_Parameter(BuiltInParameter.ALL_MODEL_TYPE_COMMENTS).AsString());
        }

        [Fact]
        public void ElementParameterRequirementsFlagsWrongAndMissingValuesAndWritesTheRequiredOne()
        {
            CheckResult r = run(building(), Configured["ElementParameterRequirements"](null));
            Assert.Equal(Status.Failed, r.Status);
            Assert.Equal(new[] { 211, 212 }, ids(r));
            correct(r);
            Assert.Equal("60 min", text(r.Document.GetRevitDoc(), 211, "Fire Rating"));
            Assert.Equal(new[] { 212 }, ids(rerun(r)));   // a missing parameter cannot be written
            // a read-only value undoes the correction, and the failure reaches the results window
            Document doc = TestHost.OpenXml(Building + "<FamilyInstance id=\"213\" symbol=\"201\" level=\"1\"><Param name=\"Fire Rating\" value=\"30 min\" readOnly=\"true\"/><Param name=\"Ref\" storage=\"ElementId\" value=\"-2000011\"/></FamilyInstance>");
            r = run(doc, Configured["ElementParameterRequirements"](null));
            Assert.ThrowsAny<Exception>(() => correct(r));
            Assert.Equal("30 min", text(doc, 211, "Fire Rating"));
            // a built-in reference (a negative id) is a value set, though it names no element
            r = run(doc, make<ElementParameterRequirements>(c =>
            {
                c.SetSubTypes(new[] { "FamilyInstance" });
                c.Option = ElementParameterRequirements.ElementParameterOption.Shared;
                c.SharedParamName = "Ref";
                c.ExistenceOption = ElementParameterRequirements.ParamExistenceOption.MayExist;
                c.TypeOption = ElementParameterRequirements.ElementTypeOption.Element;
                // MustNotBe flags any element that has the value set; 213's Ref holds a negative
                // id and is flagged.
                c.ValueRequirement = ElementParameterRequirements.Requirement.MustNotBe;
            }));
            Assert.Equal(new[] { 213 }, ids(r));
        }

        [Fact]
        public void ElementParameterRequirementsKeepsTheUnitChosenInTheEditor()
        {
            // Opens a Building so a session is current while the editor works.
            building();
            ElementParameterRequirements check = (ElementParameterRequirements)Configured["ElementParameterRequirements metric"](null);
            var editor = new BIMStandardsManager.Windows.CheckDetailControls.ElementParamReqDetails();
            using (var form = new System.Windows.Forms.Form())
            {
                form.Controls.Add(editor);
                // Showing the form creates the controls so Focus and selection behave as they
                // would on screen.
                form.Show();
                ((BIMStandardsManager.Windows.CheckDetailControls.ICheckDetails)editor).InitializeUI(check);
                ComboBox unit = (ComboBox)editor.Controls.Find("cbUnit", true)[0];
                unit.Focus();
                unit.SelectedIndex = 1;   // feet, chosen with the arrow keys
                ((RadioButton)editor.Controls.Find("rbMustExist", true)[0]).Checked = true;
                ((BIMStandardsManager.Windows.CheckDetailControls.ICheckDetails)editor).PublishDetails();
            }
            // Publishing must take the unit from the combo box, so feet clears IsMetric.
            Assert.False(check.IsMetric);
        }

        [Fact]
        public void ElementParameterVersusHostFlagsAnInstanceDifferingFromItsHostTypeAndCopiesTheHostValue()
        {
            ElementAndHostResults r = (ElementAndHostResults)run(building(), Configured["ElementParameterVersusHost"](null));
            Assert.Equal(Status.Failed, r.Status);
            var bad = Assert.Single(r.BadElements);
            // Door 211 holds "30 min" while its host wall 41's type 50 holds "60 min"; the other
            // hosted instances match.
            Assert.Equal(new[] { 211, 41 }, new[] { bad.Id, bad.HostId });
            correct(r);
            Assert.Equal("60 min", text(r.Document.GetRevitDoc(), 211, "Fire Rating"));
            Assert.Equal(Status.Passed, rerun(r).Status);
            // instances without a host have nothing to be compared with: the check passes
            r = (ElementAndHostResults)run(TestHost.OpenXml(@"<Level id=""1"" name=""Level 1"" elevation=""0""/><Family id=""200"" name=""Door"" category=""OST_Doors""/>
  <FamilySymbol id=""201"" name=""Door"" family=""200""/><FamilyInstance id=""210"" symbol=""201"" level=""1""/>"), Configured["ElementParameterVersusHost"](null));
            Assert.Equal(Status.Passed, r.Status);
        }

        [Fact]
        public void MirroredComponentsListsTheMirroredInstances()
        {
            CheckResult r = run(building(), Configured["MirroredComponents"](null));
            Assert.Equal(Status.Failed, r.Status);
            // Only door 211 is marked mirrored.
            Assert.Equal(new[] { 211 }, ids(r));
        }

        [Fact]
        public void NumberOfGroupsCorrectionUngroupsTheGroupsKeepingTheirMembers()
        {
            CheckResult r = run(building(), make<NumberOfGroups>(c =>
            {
                c.Operator = NumberOfGroups.OperatorEnum.Equals;
                // NumTarget keeps the value NewCheck gave it; three groups fail against it, and
                // after ungrouping the count of zero passes.
                c.CorrectGroups = true;
                ((RevitElementFilter)c.Filter).SetSubTypes(new[] { "Group" });
            }));
            Assert.Equal(Status.Failed, r.Status);
            Assert.Equal(new[] { 301, 303, 304 }, ids(r));
            correct(r);
            Document doc = r.Document.GetRevitDoc();
            // The groups are gone, but their members are still in the model.
            Assert.All(new[] { 301, 303, 304 }, id => Assert.Null(doc.GetElement(new ElementId(id))));
            Assert.All(new[] { 40, 42, 211, 232 }, id => Assert.NotNull(doc.GetElement(new ElementId(id))));
            Assert.Equal(Status.Passed, rerun(r).Status);
        }

        [Fact]
        public void GroupContentsCountsTheGroupsHoldingTheChosenCategories()
        {
            GroupContentsResult r = (GroupContentsResult)run(building(), Configured["GroupContents"](null));   // equals 2
            Assert.Equal(Status.Passed, r.Status);
            Assert.Equal(new[] { 301, 304 }, ids(r));
            // Each listed group holds one chosen category: 301 a window, 304 a door.
            Assert.All(r.BadElements, g => Assert.Single(g.Categories));   // the wall in group 301 is not chosen
        }

        #endregion

        #region Shared rules

        /// <summary>The count against the target for each operator (the NumberOf* checks share the rule); 3 walls.</summary>
        [Theory]
        [InlineData("Equals", 3, true)]
        [InlineData("Equals", 2, false)]
        [InlineData("GreaterThan", 2, true)]
        [InlineData("GreaterThan", 3, false)]
        [InlineData("GreaterThanOrEqual", 3, true)]
        [InlineData("GreaterThanOrEqual", 4, false)]
        [InlineData("LessThan", 4, true)]
        [InlineData("LessThan", 3, false)]
        [InlineData("LessThanOrEqual", 3, true)]
        [InlineData("LessThanOrEqual", 2, false)]
        [InlineData("IsNot", 2, true)]
        [InlineData("IsNot", 3, false)]
        public void NumberOfElementsComparesTheCountWithTheTarget(string op, int target, bool passes)
        {
            // Walls 40, 41 and 42 are counted, so the count is 3.
            CheckResult r = run(building(), walls(op, target));
            Assert.Equal(passes ? Status.Passed : Status.Failed, r.Status);
            // All counted walls are listed, whether the check passes or fails.
            Assert.Equal(new[] { 40, 41, 42 }, ids(r));
            Assert.Contains(" 3 ", r.OutputMessage);
        }

        /// <summary>
        /// A length range entered in metres is held in feet and matched within 0.0001 ft: the door
        /// types are 915 mm (201) and 813 mm (202) wide.
        /// </summary>
        [Theory]
        [InlineData("0.915", new[] { 202 })]
        [InlineData("0.91502", new[] { 202 })]
        [InlineData("0.9151", new[] { 201, 202 })]
        [InlineData("0.813-0.915", new int[0])]
        [InlineData("0.8135-0.92", new[] { 202 })]
        public void MetricLengthRangesMatchWithinTheTolerance(string metres, int[] failing)
        {
            CheckResult r = run(building(), widths(metres));
            Assert.Equal(failing.Length == 0 ? Status.Passed : Status.Failed, r.Status);
            Assert.Equal(failing, ids(r));
        }

        [Fact]
        public void EveryChecksSettingsSurviveASaveAndReloadOfTheCheckFile()
        {
            // A separate Building for each entry, since ModelFileSize and DocumentLocations are
            // built from their model's path.
            List<Document> models = Configured.Keys.Select(k => building()).ToList();
            // The index pairs each entry with its own model.
            List<Check> checks = Configured.Values.Select((configure, i) => configure(models[i])).ToList();
            SessionManager sm = TestHost.Session(models[0]);
            sm.AllChecks = checks;
            string file = Path.Combine(TestHost.TempFolder(), "standards.bcf");
            sm.WriteChecks(file);

            SessionManager reader = TestHost.Session(models[0]);
            reader.ReadChecks(file);
            List<Check> reloaded = reader.AllChecks;
            // The reloaded checks must come back in the same order with the same types.
            Assert.Equal(checks.Select(c => c.GetType()), reloaded.Select(c => c.GetType()));
            for (int i = 0; i < checks.Count; i++)
            {
                CheckResult before = run(models[i], checks[i]);
                CheckResult after = run(models[i], reloaded[i]);
                // Each key is prefixed so a failing assertion names the check whose status, ids or
                // message changed after reloading.
                Assert.Equal(Configured.Keys.ElementAt(i) + before.Status + string.Join(",", ids(before)) + before.OutputMessage,
                    Configured.Keys.ElementAt(i) + after.Status + string.Join(",", ids(after)) + after.OutputMessage);
            }
        }

        #endregion
    }
}
