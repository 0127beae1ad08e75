/*
 * Drives the results window against a check run on the example model and against a results file
 * reopened with no model behind it. The shared helper opens the example model, reads its first
 * check file, runs every check, and then binds the static window instance to the first session and
 * to the session manager. Silent is set on each window the tests use. Each test finishes by
 * closing the window, because every test takes the same static Instance instead of constructing
 * one.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BIMStandardsManager;
using BIMStandardsManager.Windows;
using Xunit;

namespace ModelReview.Tests
{
    /// <summary>
    /// The results window after a check run and in the results browser.
    /// </summary>
    public class ResultsWindowTests
    {
        /// <summary>
        /// Multi-model correction is switched on before the run. The session manager comes back
        /// through the out parameter so callers can reach CurrentSession and CurrentModel.
        /// </summary>
        private static ResultsWindow showRun(out SessionManager sm)
        {
            sm = TestHost.Session(TestHost.OpenExample());
            sm.ReadChecks(sm.GetCheckFiles()[0].FullPath);
            sm.MultiModelCorrectionAllowed = true;
            sm.RunAll(null);
            ResultsWindow window = ResultsWindow.Instance;
            window.Silent = true;
            window.SetSession(sm.Sessions[0]);
            window.SetSessionManager(sm);
            return window;
        }

        [Fact]
        public void CorrectingAFailedCorrectableResultChangesTheModelThroughTheIdlingEvent()
        {
            ResultsWindow window = showRun(out SessionManager sm);
            // The window's correction is queued, not applied at once, so Idling must be subscribed
            // before Correct for the queued action ever to run.
            window.SubscribeIdling();
            CheckResult unplaced = sm.CurrentSession.Checks.First(c => c.Name == "Unplaced rooms");
            Assert.True(window.Correct(unplaced));
            // Correct has returned true, but unplaced room 102 is still in the model because
            // nothing happens until the host raises Idling.
            Assert.NotNull(sm.CurrentModel.GetElementById(102));
            TestHost.UIApp.RaiseIdling();
            Assert.Null(sm.CurrentModel.GetElementById(102));
            Assert.Equal(CheckResult.CorrectionStatusEnum.Corrected, unplaced.CorrectionStatus);

            // A result whose check cannot correct makes Correct return false and queues nothing,
            // which leaves PendingHostActions at zero.
            CheckResult notCorrectable = sm.CurrentSession.Checks.First(c => c.Name == "Unenclosed rooms");
            Assert.False(window.Correct(notCorrectable));
            Assert.Equal(0, window.PendingHostActions);
            window.Close();
        }

        [Fact]
        public void SortOrdersAndTheSavedReport()
        {
            ResultsWindow window = showRun(out SessionManager sm);
            window.SortBy("RESULT");
            List<CheckResult> byResult = window.DisplayedResults;
            // Status order is by the ordinal string form of the status, not by enum value, so
            // "Failed" sorts before "Passed".
            Assert.Equal(byResult.Select(r => r.Status.ToString()).OrderBy(s => s, System.StringComparer.Ordinal), byResult.Select(r => r.Status.ToString()));
            window.SortBy("NAME");
            Assert.Equal(window.DisplayedResults.Select(r => r.Name).OrderBy(n => n, System.StringComparer.OrdinalIgnoreCase), window.DisplayedResults.Select(r => r.Name));
            window.SortBy("FIX");
            // Sorting by FIX puts a correctable result at the top.
            Assert.Equal(CheckResult.CorrectionStatusEnum.Correctable, window.DisplayedResults[0].CorrectionStatus);

            string html = Path.Combine(TestHost.TempFolder(), "report.html");
            Assert.True(window.SaveReport(html));
            string text = File.ReadAllText(html);
            Assert.Contains("Example.rvt", text);
            Assert.Contains("<B>Unplaced rooms: Failed</B>", text);
            window.Close();
        }

        [Fact]
        public void ShowElementActsOnlyOnAnItemPickedInTheResultShownNow()
        {
            ResultsWindow window = showRun(out SessionManager sm);
            window.Show(TestHost.HostWindow);
            // An item is picked in the tree of one result, and then another result is shown;
            // ShowSelectedElement must refuse to act on the stale pick.
            window.SelectResult(sm.CurrentSession.Checks.First(c => c.Name == "Number of views"));
            window.ItemTree.SelectedNode = window.ItemTree.Nodes[0].Nodes[0];
            window.SelectResult(sm.CurrentSession.Checks.First(c => c.Name == "Model name convention"));
            Assert.False(window.ShowSelectedElement());
            window.Close();
        }

        [Fact]
        public void AReopenedResultsFileGivesTheReportOfTheRunThatWroteIt()
        {
            SessionManager run = TestHost.Session(TestHost.OpenExample());
            string other = Path.Combine(TestHost.TempFolder(), "Other.bcf");
            // Because of the copy, the run's checks come from Other.bcf rather than from the
            // example's own check file.
            File.Copy(run.GetCheckFiles()[0].FullPath, other);
            run.ReadChecks(other);
            run.RunAll(null);
            run.WriteResults();
            ResultsWindow window = ResultsWindow.Instance;
            window.Silent = true;
            window.SetSession(run.Sessions[0]);
            string report = window.BuildWholeReport();

            // A fresh session manager with no model is bound, so the second report can only come
            // from the reopened results file.
            window.SetSessionManager(new SessionManager());
            Assert.True(window.OpenResults(Path.Combine(run.OutputPath, "Example.bcr")));
            Assert.Equal(report, window.BuildWholeReport());
            window.Close();
        }

        [Fact]
        public void TheResultsBrowserShowsASavedSessionAndCorrectsNothingOffline()
        {
            SessionManager run;
            ResultsWindow window = showRun(out run);
            // The first window is closed before the results are written, and the static instance
            // is then taken again for offline browsing.
            window.Close();
            run.WriteResults();

            SessionManager browser = new SessionManager();
            ResultsWindow offline = ResultsWindow.Instance;
            offline.Silent = true;
            offline.SetSessionManager(browser);
            Assert.True(offline.OpenResults(Path.Combine(run.OutputPath, "Example.bcr")));
            Assert.Equal(run.Sessions[0].Checks.Select(c => c.Name), offline.DisplayedResults.Select(c => c.Name));
            Assert.Contains("Example.rvt", offline.SummaryText);
            // Offline, Correct returns false, and the message it leaves is the offline-correction
            // resource string.
            Assert.False(offline.Correct(offline.DisplayedResults.First(c => c.Name == "Unplaced rooms")));
            Assert.Equal(BIMStandardsManager.Resources.ExceptionResources.String_CorrectionOfflineNotAvailable, offline.LastMessage);
            offline.Close();
        }
    }
}
