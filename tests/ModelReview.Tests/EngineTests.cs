/*
 * Drives the check engine through SessionManager the way the check command does, each test on a
 * freshly opened example model from TestHost. One test reads the first check file found, runs
 * every check, writes the results and reads them back with a second manager. The others write and
 * re-read a check file that holds a condition, round-trip a logical filter expression through XML,
 * and show how conditions, wrong file types, disabled checks, a throwing check and a bad check
 * file each end.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BIMStandardsManager;
using BIMStandardsManager.Checks;
using Xunit;

namespace ModelReview.Tests
{
    /// <summary>
    /// The check engine as the check command runs it: a check file read, RunAll on a model, the
    /// results written and read back.
    /// </summary>
    public class EngineTests
    {
        [Fact]
        public void CheckCommandRunsTheShippedCheckFileAndWritesResultsThatReadBack()
        {
            SessionManager sm = TestHost.Session(TestHost.OpenExample());
            // Runs whichever check file GetCheckFiles lists first; the statuses asserted below
            // depend on checks of those names being in that file.
            sm.ReadChecks(sm.GetCheckFiles()[0].FullPath);
            sm.RunAll(null);

            Session session = sm.CurrentSession;
            // ToDictionary throws on a repeated name, so the check names in the file must be
            // unique for this lookup.
            var status = session.Checks.ToDictionary(c => c.Name, c => c.Status);
            Assert.Equal(CheckResult.StatusEnum.Passed, status["Model name convention"]);
            Assert.Equal(CheckResult.StatusEnum.Failed, status["Unplaced rooms"]);
            Assert.Equal(CheckResult.StatusEnum.Failed, status["Restricted text"]);
            // NumFailed must agree with a fresh count of Failed statuses.
            Assert.Equal(session.Checks.Count(c => c.Status == CheckResult.StatusEnum.Failed), session.NumFailed);
            // Every message must have its %CheckName% token filled, and no check may end in ERROR.
            Assert.DoesNotContain(session.Checks, c => c.OutputMessage.Contains("%CheckName%") || c.Status == CheckResult.StatusEnum.ERROR);
            // Flattens the item tree of the unplaced-rooms result to all its node texts, at any
            // depth, and requires one of them to contain "102".
            Assert.Contains("102", string.Join(" ", session.Checks.First(c => c.Name == "Unplaced rooms").ItemsNode.Nodes.Cast<System.Windows.Forms.TreeNode>().SelectMany(flatten)));

            sm.WriteResults();
            // WriteResults names the result file after the model, with the .bcr extension, in
            // OutputPath.
            string bcr = Path.Combine(sm.OutputPath, "Example.bcr");
            Assert.True(File.Exists(bcr));
            SessionManager browser = new SessionManager(true);
            browser.ReadResults(bcr);
            Session read = browser.Sessions[0];
            Assert.Equal("Example.rvt", read.Name);
            // Joining the four fields into one string per check compares order, names, statuses
            // and messages in a single assertion.
            Assert.Equal(session.Checks.Select(c => c.Name + c.Status + c.CorrectionStatus + c.OutputMessage),
                read.Checks.Select(c => c.Name + c.Status + c.CorrectionStatus + c.OutputMessage));
            Assert.Equal(session.NumFailed, read.NumFailed);
        }

        private static IEnumerable<string> flatten(System.Windows.Forms.TreeNode node)
        {
            // Depth-first, pre-order: the node's own text comes before its children's.
            return new[] { node.Text }.Concat(node.Nodes.Cast<System.Windows.Forms.TreeNode>().SelectMany(flatten));
        }

        [Fact]
        public void CheckFileRoundTripKeepsChecksConditionsAndSettings()
        {
            SessionManager sm = TestHost.Session(TestHost.OpenExample());
            Check condition = TestHost.NewCheck("ModelName", "Is example", true);
            ((ModelName)condition).Convention = new StringRELC(new List<string> { "^EXAMPLE$" }, true);
            // The condition lives in AllConditions, apart from AllChecks; after the round trip it
            // must still report IsACondition.
            sm.AllConditions = new List<Check> { condition };
            Check check = TestHost.NewCheck("UnPlacedRooms", "Rooms placed");
            check.AllowCorrection = true;
            check.Notes = "note";
            // The expression names the condition in brackets; after reading, ConditionIDs must
            // hold the condition's ID, so the name is resolved to an ID by the time the file is
            // read.
            check.Conditioner = new Conditioner("[Is example]");
            check.Conditioner.CheckValidation();
            sm.AllChecks = new List<Check> { check };
            string file = Path.Combine(TestHost.TempFolder(), "a.bcf");
            sm.WriteChecks(file);

            SessionManager other = TestHost.Session(TestHost.OpenExample());
            other.ReadChecks(file);
            Assert.Equal(file, other.CurrentCheckFile);
            Check c2 = Assert.Single(other.AllChecks);
            Check cond2 = Assert.Single(other.AllConditions);
            Assert.IsType<UnPlacedRooms>(c2);
            Assert.True(cond2.IsACondition);
            // Comparing two object arrays checks six fields in one assertion.
            Assert.Equal(new object[] { check.ID, "Rooms placed", true, "note", check.Category, check.OutputMessageFailed },
                new object[] { c2.ID, c2.Name, c2.AllowCorrection, c2.Notes, c2.Category, c2.OutputMessageFailed });
            Assert.Equal(new[] { cond2.ID }, c2.Conditioner.ConditionIDs);
            Assert.Equal("^EXAMPLE$", string.Join(",", ((ModelName)cond2).Convention.RequiredValues));
        }

        [Fact]
        public void ALogicalFilterExpressionReadsBackItsOperands()
        {
            Autodesk.Revit.DB.Document doc = TestHost.OpenExample();
            // Builds (name matches .*Generic.*) AND (Comments equals "exterior").
            var written = new RevitElementLogicalFilter(new RevitElementNameFilter(FilterExpression.Operator.RegexMatch, ".*Generic.*"),
                RevitElementLogicalFilter.LogicalOp.AND, new RevitElementParameterFilter("Comments", FilterExpression.Operator.EqualTo, "exterior"));
            var xml = new System.Xml.XmlDocument();
            System.Xml.XmlElement node = xml.CreateElement("Expression");
            xml.AppendChild(node);
            written.ToXml(node);

            // The OR operator and null operands are start values that FromXml must replace; equal
            // ToString output shows the operator and both operands were read.
            var read = new RevitElementLogicalFilter(null, RevitElementLogicalFilter.LogicalOp.OR, null);
            read.FromXml(node);
            Assert.Equal(written.ToString(), read.ToString());
            // Of elements 40, 41 and 44 of the example model, only 40 must satisfy both operands.
            Assert.Equal(new[] { true, false, false }, new[] { 40, 41, 44 }.Select(id => read.Evaluate(doc.GetElement(new Autodesk.Revit.DB.ElementId(id)))).ToArray());
        }

        [Theory]
        [InlineData("^EXAMPLE$", CheckResult.StatusEnum.Failed)]
        [InlineData("^OTHER$", CheckResult.StatusEnum.Skipped)]
        [InlineData("^OTHER$", CheckResult.StatusEnum.Failed, "NOT [Is example]")]
        public void ConditionsDecideWhetherACheckRuns(string convention, CheckResult.StatusEnum expected, string expression = "[Is example]")
        {
            SessionManager sm = TestHost.Session(TestHost.OpenExample());
            Check condition = TestHost.NewCheck("ModelName", "Is example", true);
            ((ModelName)condition).Convention = new StringRELC(new List<string> { convention }, true);
            sm.AllConditions = new List<Check> { condition };
            Check check = TestHost.NewCheck("UnPlacedRooms");
            check.Conditioner = new Conditioner(expression);
            check.Conditioner.CheckValidation();
            CheckResult result = TestHost.Run(sm, check);
            // The output message is shown if the status is wrong.
            Assert.True(expected == result.Status, result.OutputMessage);
        }

        [Fact]
        public void ACheckThatDoesNotApplyToTheDocumentIsSkippedAndDisabledChecksDoNotRun()
        {
            SessionManager sm = TestHost.Session(TestHost.OpenExample());
            Check familyOnly = TestHost.NewCheck("FamilyCategory");
            Check disabled = TestHost.NewCheck("UnPlacedRooms");
            disabled.Enabled = false;
            sm.AllChecks = new List<Check> { familyOnly, disabled };
            sm.RunAll(null);
            // The disabled check leaves no result at all, so the one result is the family-only
            // check's.
            CheckResult result = Assert.Single(sm.CurrentSession.Checks);
            Assert.Equal(CheckResult.StatusEnum.Skipped, result.Status);
            Assert.Equal(BIMStandardsManager.Resources.CommonResources.String_ThisCheckWasSkippedBecauseOfWrongFileType, result.OutputMessage);
            Assert.Equal(1, sm.CurrentSession.NumSkipped);
        }

        [Fact]
        public void ACheckThatThrowsGivesAnErrorResultAndTheRunGoesOn()
        {
            SessionManager sm = TestHost.Session(TestHost.OpenExample());
            Check bad = TestHost.NewCheck("ModelName");
            ((ModelName)bad).Convention = null;
            sm.AllChecks = new List<Check> { bad, TestHost.NewCheck("UnPlacedRooms") };
            sm.RunAll(null);
            Assert.Equal(new[] { CheckResult.StatusEnum.ERROR, CheckResult.StatusEnum.Failed }, sm.CurrentSession.Checks.Select(c => c.Status).ToArray());
        }

        [Fact]
        public void ReadingAnUnknownCheckTypeOrAMissingFileFails()
        {
            SessionManager sm = TestHost.Session(TestHost.OpenExample());
            string file = Path.Combine(TestHost.TempFolder(), "bad.bcf");
            // An unknown Type attribute must raise ApplicationException; a path that does not
            // exist must raise FileNotFoundException.
            File.WriteAllText(file, "<ModelReviewChecks Version=\"1\"><Conditions/><Checks><Check Type=\"NoSuchCheck\"><Name>x</Name></Check></Checks></ModelReviewChecks>");
            Assert.Throws<ApplicationException>(() => sm.ReadChecks(file));
            Assert.Throws<FileNotFoundException>(() => sm.ReadChecks(file + ".missing"));
        }
    }
}
