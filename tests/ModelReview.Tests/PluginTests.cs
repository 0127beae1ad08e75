/*
 * Tests that load a plug-in from a folder given in the session's config file, run its check, and
 * reload that check from a saved check file. Each test clears the process-wide plug-in cache by
 * reflection, both before and after it runs. It opens the example model, points
 * AlternatePluginFolder at the build output, and asks GetPlugins for what it finds. The second
 * test copies the same plug-in assembly into a second folder, which makes reading a check file
 * fail.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BIMStandardsManager;
using BIMStandardsManager.Checks;
using BIMStandardsManager.Resources;
using Xunit;

namespace ModelReview.Tests
{
    /// <summary>
    /// Plug-in checks: the example plug-in (examples/ExamplePlugin, built into build/ExamplePlugins) loaded from the
    /// configured plug-in folder. PluginController keeps the plug-ins it finds for the process, so each test here
    /// starts and ends with that cache empty, as a new process would have it.
    /// </summary>
    public class PluginTests : IDisposable
    {
        /// <summary>
        /// The example plug-in's build output, one folder up from the test host's folder;
        /// GetFullPath resolves the "..".
        /// </summary>
        private static readonly string ExampleFolder = Path.GetFullPath(Path.Combine(TestHost.Folder, "..", "ExamplePlugins"));

        public PluginTests()
        {
            forgetPlugins();
        }

        public void Dispose()
        {
            forgetPlugins();
        }

        private static void forgetPlugins()
        {
            // Setting the private static field AllPlugins to null empties the cache; if that field
            // is renamed, GetField returns null and this line throws.
            typeof(PluginController).GetField("AllPlugins", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        }

        private static SessionManager session(string pluginFolder)
        {
            SessionManager sm = TestHost.Session(TestHost.OpenExample());
            // This is set before the tests call GetPlugins, so the search that follows includes
            // this folder.
            sm.ConfigFile.AlternatePluginFolder = pluginFolder;
            return sm;
        }

        /// <summary>A check of the plug-in, as the editor's Plugins menu makes it.</summary>
        private static PluginCheck newCheck(Plugin plugin)
        {
            // The last argument is false, yet a check read back from a file reports Configurable
            // as true (see the first test).
            return new PluginCheck(plugin.Name, plugin.Activate(), plugin.Assembly, false);
        }

        private static List<string> itemNames(CheckResult result)
        {
            // Item names sit two levels below ItemsNode, so the grandchildren are flattened in
            // tree order.
            return result.ItemsNode.Nodes.Cast<TreeNode>().SelectMany(n => n.Nodes.Cast<TreeNode>()).Select(n => n.Text).ToList();
        }

        [Fact]
        public void TheExamplePluginIsLoadedRunAndReloadedFromACheckFile()
        {
            SessionManager sm = session(ExampleFolder);
            Plugin plugin = Assert.Single(sm.GetPlugins());
            Assert.Equal("ExamplePlugin.ViewNamePrefix", plugin.TypeClass.FullName);
            PluginCheck check = newCheck(plugin);
            Assert.Equal("6b1e3f52-8c4d-4e7a-9f21-3d5c7a0b9e14", check.PluginGUID);
            // ConfigData is the required view-name prefix; the three views in the example model
            // without "Level" at the start are the ones that fail.
            check.ConfigData = "Level";

            CheckResult result = TestHost.Run(sm, check);
            Assert.Equal(CheckResult.StatusEnum.Failed, result.Status);
            Assert.Equal(new[] { "{3D}", "North", "section 1" }, itemNames(result));
            Assert.Contains("3 view(s) have a name that does not start with Level", result.OutputMessage);
            Assert.Contains("<TD>North</TD>", result.OutputMessage);

            // The check is written to a file and read into a fresh session, so the round trip goes
            // through the plug-in lookup again.
            string file = Path.Combine(TestHost.TempFolder(), "plugin.bcf");
            sm.WriteChecks(file);
            SessionManager other = TestHost.Session(TestHost.OpenExample());
            other.ReadChecks(file);
            PluginCheck read = Assert.IsType<PluginCheck>(Assert.Single(other.AllChecks));
            Assert.Equal(new object[] { "ViewNamePrefix", "Level", true, true }, new object[] { read.PluginName, read.ConfigData, read.Configurable, read.Enabled });
            other.RunAll(null);
            // A reloaded check must report the same items as the check that was written.
            Assert.Equal(CheckResult.StatusEnum.Failed, other.CurrentSession.Checks[0].Status);
            Assert.Equal(itemNames(result), itemNames(other.CurrentSession.Checks[0]));
        }

        [Fact]
        public void APluginTypeFoundInTwoFoldersIsRefused()
        {
            // The plug-in copied into the Plugins folder beside the add-in as well as into the configured folder.
            string besideAddIn = Path.Combine(TestHost.Folder, "Plugins");
            Directory.CreateDirectory(besideAddIn);
            try
            {
                // A second copy in the Plugins folder beside the add-in gives the same type two
                // locations.
                File.Copy(Path.Combine(ExampleFolder, "ExamplePlugin.dll"), Path.Combine(besideAddIn, "ExamplePlugin.dll"));
                SessionManager sm = session(ExampleFolder);
                List<Plugin> plugins = sm.GetPlugins();
                // GetPlugins lists both copies, so writing the check still works.
                Assert.Equal(2, plugins.Count(p => p.TypeClass.FullName == "ExamplePlugin.ViewNamePrefix"));
                sm.AllChecks = new List<Check> { newCheck(plugins[0]) };
                string file = Path.Combine(TestHost.TempFolder(), "plugin.bcf");
                sm.WriteChecks(file);

                // Only reading fails, because the plug-in type in the file matches two locations;
                // the message holds the type name and the count 2.
                Exception refused = Assert.Throws<Exception>(() => TestHost.Session(TestHost.OpenExample()).ReadChecks(file));
                Assert.StartsWith(string.Format(ExceptionResources.String_PluginFoundInMultipleLocationsIssue, "ExamplePlugin.ViewNamePrefix", 2), refused.Message);
            }
            finally
            {
                // The extra folder is deleted even when an assertion fails, so later tests find
                // only one copy.
                Directory.Delete(besideAddIn, true);
            }
        }
    }
}
