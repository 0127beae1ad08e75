using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.UI;
using BIMStandardsManager;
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
            File.WriteAllText(Path.Combine(folder, "Tower.rvt"), example.Replace("title=\"Example.rvt\"", "title=\"Tower.rvt\""));
            Directory.CreateDirectory(Path.Combine(folder, "sub"));
            File.WriteAllText(Path.Combine(folder, "sub", "Annex.rvt"), example.Replace("title=\"Example.rvt\"", "title=\"Annex.rvt\""));
            File.WriteAllText(Path.Combine(folder, "Tower.0001.rvt"), example.Replace("title=\"Example.rvt\"", "title=\"Tower.0001.rvt\""));
            string output = TestHost.TempFolder();
            string checkFile = new SessionManager().GetCheckFiles()[0].FullPath;

            Command command = new Command();
            List<string> status = new List<string>();
            List<int> progress = new List<int>();
            command.StatusViewEvent += status.Add;
            command.ProgressEvent += progress.Add;
            Result result = command.RunBatch(TestHost.UIApp, folder, checkFile, output);

            Assert.Equal(Result.Cancelled, result);
            Assert.Equal(new[] { "Annex.bcr", "Tower.bcr" }, Directory.GetFiles(output).Select(Path.GetFileName).OrderBy(f => f));
            SessionManager browser = new SessionManager(true);
            browser.ReadResults(Path.Combine(output, "Tower.bcr"));
            Assert.Contains(browser.Sessions[0].Checks, c => c.Name == "Unplaced rooms" && c.Status == CheckResult.StatusEnum.Failed);
            Assert.Equal(100, progress.Last());
            Assert.Contains(status, s => s.StartsWith(BIMStandardsManager.Resources.CommonResources.String_ModelsToRun) && s.EndsWith("2"));
        }
    }
}
