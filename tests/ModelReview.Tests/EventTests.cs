/*
 * Exercises CommandEventsApp the way a host would: each test sets up one project-event slot in the
 * current SessionManager's config, starts the add-in on a UIControlledApplication that wraps the
 * test UI application, and raises a document event on it. A ticked slot whose file exists gives an
 * event-mode run with failures, an open results window and a .bcr file. An unticked slot, a
 * missing file, or an event raised after OnShutdown leaves the SessionManager that the test
 * created as the instance.
 */
using System.IO;
using System.Linq;
using Autodesk.Revit.UI;
using BIMStandardsManager;
using BIMStandardsManager.Windows;
using Xunit;

namespace ModelReview.Tests
{
    /// <summary>
    /// Check files run on document events: the host starts CommandEventsApp and raises the events.
    /// </summary>
    public class EventTests
    {
        /// <summary>
        /// The same host object later raises the events and goes to OnShutdown, so subscribing and
        /// unsubscribing act on one object.
        /// </summary>
        private static UIControlledApplication startAddIn(out CommandEventsApp app)
        {
            app = new CommandEventsApp();
            UIControlledApplication host = new UIControlledApplication(TestHost.UIApp);
            app.OnStartup(host);
            return host;
        }

        /// <summary>
        /// Slots are indexed by casting a ProjectEventName value to int, so the list order has to
        /// follow that enum.
        /// </summary>
        private static EventCheckFile slot(int index)
        {
            return SessionManager.GetInstance().ConfigFile.EventsSetting.ProjectEventsCheckFiles[index];
        }

        [Fact]
        public void OpeningAModelRunsTheConfiguredFailingCheckFileAndShowsTheResults()
        {
            new SessionManager();
            var doc = TestHost.OpenExample();
            EventCheckFile opened = slot((int)EventCheckFile.ProjectEventName.DocumentOpened);
            opened.Checked = true;
            opened.CheckFilePath = SessionManager.GetInstance().GetCheckFiles()[0].FullPath;
            SessionManager.GetInstance().OutputPath = TestHost.TempFolder();
            UIControlledApplication host = startAddIn(out CommandEventsApp app);
            try
            {
                host.ControlledApplication.RaiseDocumentOpened(doc);
                // Fetched again after the event, because the run is judged through whatever
                // instance GetInstance returns now.
                SessionManager ran = SessionManager.GetInstance();
                Assert.Equal(Check.CheckRunMode.Event, ran.RunMode);
                Assert.True(ran.Sessions[0].NumFailed > 0);
                Assert.True(ResultsWindow.Instance.Visible);
                Assert.True(File.Exists(Path.Combine(ran.OutputPath, "Example.bcr")));
            }
            finally
            {
                // Runs even when an assertion fails, so no handlers or open window carry over into
                // later tests.
                app.OnShutdown(host);
                ResultsWindow.Instance.Close();
            }
        }

        /// <summary>
        /// The first case points an unticked slot at a real file; the second ticks the slot but
        /// points it at a path that does not exist.
        /// </summary>
        [Theory]
        [InlineData(false, true)]
        [InlineData(true, false)]
        public void AnUntickedSlotOrAMissingFileRunsNothing(bool ticked, bool fileExists)
        {
            SessionManager before = new SessionManager();
            EventCheckFile saving = slot((int)EventCheckFile.ProjectEventName.DocumentSaving);
            saving.Checked = ticked;
            saving.CheckFilePath = fileExists ? before.GetCheckFiles()[0].FullPath : "/no/such/file.bcf";
            UIControlledApplication host = startAddIn(out CommandEventsApp app);
            host.ControlledApplication.RaiseDocumentSaving(TestHost.OpenExample());
            app.OnShutdown(host);
            // Nothing ran: the instance is still the one built here, and it holds no sessions.
            Assert.Same(before, SessionManager.GetInstance());
            Assert.Empty(before.Sessions);
        }

        [Fact]
        public void ShutdownUnsubscribesTheEvents()
        {
            SessionManager before = new SessionManager();
            EventCheckFile syncing = slot((int)EventCheckFile.ProjectEventName.DocumentSyncingWithCentral);
            syncing.Checked = true;
            syncing.CheckFilePath = before.GetCheckFiles()[0].FullPath;
            UIControlledApplication host = startAddIn(out CommandEventsApp app);
            // The add-in is shut down before the event is raised, so the raise must not start a
            // run.
            app.OnShutdown(host);
            host.ControlledApplication.RaiseDocumentSynchronizingWithCentral(TestHost.OpenExample());
            Assert.Same(before, SessionManager.GetInstance());
        }
    }
}
