/*
 * Tests the check command run without a user, over a folder of models and on the models open in a
 * host. RunBatch is called directly with a folder, a check file and an output folder, and the test
 * reads back the results files it writes. Execute is driven through the execute helper. A 50 ms
 * timer waits for the modal StandardsForm, picks the run option and check file, and accepts the
 * form. The helper then closes the results window and returns the shared SessionManager. host
 * builds a separate UIApplication with its own copies of the model files, opened in the order
 * given.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.UI;
using System.Windows.Forms;
using BIMStandardsManager;
using BIMStandardsManager.Checks;
using BIMStandardsManager.Results;
using BIMStandardsManager.Windows;
using Xunit;

namespace ModelReview.Tests
{
    /// <summary>
    /// The check command's unattended run over a folder of models.
    /// </summary>
    public class CommandTests
    {
        [Fact]
        public void RunBatchWritesOneResultsFilePerModelAndLeavesDatedCopiesOut()
        {
            string folder = TestHost.TempFolder();
            string example = File.ReadAllText(Path.Combine(TestHost.Folder, "Models", "Example.rvt"));
            // The model files are text, so each copy is made by rewriting the title attribute to
            // match its new file name.
            File.WriteAllText(Path.Combine(folder, "Tower.rvt"), example.Replace("title=\"Example.rvt\"", "title=\"Tower.rvt\""));
            Directory.CreateDirectory(Path.Combine(folder, "sub"));
            File.WriteAllText(Path.Combine(folder, "sub", "Annex.rvt"), example.Replace("title=\"Example.rvt\"", "title=\"Annex.rvt\""));
            // Tower.0001.rvt has a dated, numbered name, and the test expects it to produce no
            // results file.
            File.WriteAllText(Path.Combine(folder, "Tower.0001.rvt"), example.Replace("title=\"Example.rvt\"", "title=\"Tower.0001.rvt\""));
            string output = TestHost.TempFolder();
            string checkFile = new SessionManager().GetCheckFiles()[0].FullPath;

            Command command = new Command();
            List<string> status = new List<string>();
            List<int> progress = new List<int>();
            command.StatusViewEvent += status.Add;
            command.ProgressEvent += progress.Add;
            Result result = command.RunBatch(TestHost.UIApp, folder, checkFile, output);

            // Even a batch run that writes its results is expected to return Cancelled.
            Assert.Equal(Result.Cancelled, result);
            // Two files are expected: Annex.bcr is found one folder down, and Tower.0001.rvt is
            // skipped.
            Assert.Equal(new[] { "Annex.bcr", "Tower.bcr" }, Directory.GetFiles(output).Select(Path.GetFileName).OrderBy(f => f));
            SessionManager browser = new SessionManager(true);
            browser.ReadResults(Path.Combine(output, "Tower.bcr"));
            Assert.Contains(browser.Sessions[0].Checks, c => c.Name == "Unplaced rooms" && c.Status == CheckResult.StatusEnum.Failed);
            Assert.Equal(100, progress.Last());
            // The status line naming the models to run must end in the count, 2 here.
            Assert.Contains(status, s => s.StartsWith(BIMStandardsManager.Resources.CommonResources.String_ModelsToRun) && s.EndsWith("2"));
        }
    
        /// <summary>
        /// Runs the check command as the host does, answering its options dialog with the run option (and check file, if given).
        /// </summary>
        private static SessionManager execute(UIApplication app, StandardsForm.RunOption option, string folder, string checkFile = null)
        {
            // Execute blocks while its options dialog is modal, so this timer's ticks run inside
            // the dialog's message loop and answer it.
            Timer answer = new Timer { Interval = 50 };
            answer.Tick += delegate
            {
                StandardsForm form = Application.OpenForms.OfType<StandardsForm>().FirstOrDefault();
                if (form == null)
                    return;
                // The timer is stopped on the first tick that finds the form, so the dialog is
                // answered only once.
                answer.Stop();
                form.SetRunOption(option, folder);
                if (checkFile != null)
                    form.SelectCheckFile(checkFile);
                // Setting DialogResult closes the modal form, but only when Accept approves the
                // chosen options.
                if (form.Accept())
                    form.DialogResult = DialogResult.OK;
            };
            answer.Start();
            string message = string.Empty;
            Result result = new Command().Execute(new ExternalCommandData(app), ref message, new Autodesk.Revit.DB.ElementSet());
            Assert.Equal(Result.Cancelled, result);
            // The results window is closed so the next test does not start with it open.
            ResultsWindow.Instance.Close();
            return SessionManager.GetInstance();
        }

        private static UIApplication host(params string[] models)
        {
            // A fresh Application is built on every call, so documents opened here never mix with
            // those in TestHost.UIApp.
            UIApplication app = new UIApplication(new Autodesk.Revit.ApplicationServices.Application());
            app.MainWindowHandle = TestHost.HostWindow.Handle;
            string folder = TestHost.TempFolder();
            foreach (string model in models)
            {
                string path = Path.Combine(folder, model);
                File.Copy(Path.Combine(TestHost.Folder, "Models", model), path);
                // Opening order matters: the links test expects the first model opened to be the
                // current one.
                app.Application.OpenDocumentFile(path);
            }
            return app;
        }

        [Fact]
        public void TheLinksRunChecksTheActiveModelAndTheOpenModelItLinks()
        {
            string checkFile = Path.Combine(TestHost.TempFolder(), "links.bcf");
            DocumentLocations locations = (DocumentLocations)TestHost.NewCheck("DocumentLocations");
            // Requiring a linked document makes the locations check list each link it finds in the
            // active model.
            locations.DocRequirement = DocumentLocations.DocumentRequirement.LinkedDocument;
            new SessionManager(true) { AllChecks = new List<Check> { TestHost.NewCheck("UnusedFamilies"), locations } }.WriteChecks(checkFile);
            SessionManager sm = execute(host("Example.rvt", "Structure.rvt"), StandardsForm.RunOption.CURRENTPLUSLINKS, null, checkFile);
            Assert.Equal(new[] { "Example.rvt", "Structure.rvt" }, sm.Sessions.Select(s => s.Name));
            Assert.All(sm.Sessions, s => Assert.True(File.Exists(s.OutputXMLFile)));
            Assert.Equal("Example.rvt", sm.CurrentModel.Name);
            Assert.Equal(new[] { 220 }, RoomCheckTests.Tags(sm.Sessions[0].Checks[0]));
            // Structure.rvt is listed as a linked model only because it is open and the active
            // model links it.
            Assert.Equal(new[] { "Structure.rvt" }, ((DocumentLocatonResult)sm.Sessions[0].Checks[1]).AllModelsChecked.Select(m => m.DocumentName));
            // a link placed twice is checked once
            UIApplication app = host();
            string folder = TestHost.TempFolder();
            // A second RevitLinkInstance (402) with the same link type, 400, is inserted before
            // 401. The active model then places Structure.rvt twice.
            File.WriteAllText(Path.Combine(folder, "Example.rvt"), File.ReadAllText(Path.Combine(TestHost.Folder, "Models", "Example.rvt"))
                .Replace("<RevitLinkInstance id=\"401\"", "<RevitLinkInstance id=\"402\" name=\"Structure.rvt\" type=\"400\"/><RevitLinkInstance id=\"401\""));
            File.Copy(Path.Combine(TestHost.Folder, "Models", "Structure.rvt"), Path.Combine(folder, "Structure.rvt"));
            app.Application.OpenDocumentFile(Path.Combine(folder, "Example.rvt"));
            app.Application.OpenDocumentFile(Path.Combine(folder, "Structure.rvt"));
            sm = execute(app, StandardsForm.RunOption.CURRENTPLUSLINKS, null, checkFile);
            // Structure.rvt still gives one session, not two.
            Assert.Equal(new[] { "Example.rvt", "Structure.rvt" }, sm.Sessions.Select(s => s.Name));
        }

        [Fact]
        public void TheFolderRunChecksEveryModelUnderTheFolder()
        {
            string folder = TestHost.TempFolder();
            string example = File.ReadAllText(Path.Combine(TestHost.Folder, "Models", "Example.rvt"));
            // C.0003.rvt has a numbered name, like a dated copy.
            foreach (string name in new[] { "A.rvt", "B.rvt", "C.0003.rvt" })
                File.WriteAllText(Path.Combine(folder, name), example.Replace("title=\"Example.rvt\"", "title=\"" + name + "\""));
            File.WriteAllText(Path.Combine(folder, "Chair.rfa"), "<Model kind=\"family\" title=\"Chair.rfa\" category=\"OST_Furniture\"/>");
            // Example.rvt is open and active here, yet the folder run is expected to leave it out.
            SessionManager sm = execute(host("Example.rvt"), StandardsForm.RunOption.FOLDER, folder);
            // A.rvt, B.rvt and the Chair.rfa family are checked, and C.0003.rvt is not.
            Assert.Equal(new[] { "A.rvt", "B.rvt", "Chair.rfa" }, sm.Sessions.Select(s => s.Name).OrderBy(n => n));
            Assert.All(sm.Sessions, s => Assert.True(File.Exists(s.OutputXMLFile)));
        }
    }
}
