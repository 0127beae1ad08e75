/*
 * Checks the resources and error reporting of the add-in assembly. Every static property of six
 * strongly typed resource classes must return a value. An enum bound to a ComboBox must carry a
 * display string for each name. An exception handed to the add-in's thread-exception handler must
 * open the crash window and write a log only when its Source is the add-in.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BIMStandardsManager;
using OurResManager;
using Xunit;

namespace ModelReview.Tests
{
    public class ResourceTests
    {
        [Fact]
        public void EveryStronglyTypedResourceReturnsTextForEveryKey()
        {
            Assembly asm = typeof(Check).Assembly;
            foreach (string name in new[] { "BIMStandardsManager.Resources.CommonResources", "BIMStandardsManager.Resources.ExceptionResources",
                "BIMStandardsManager.Resources.CheckResources", "BIMStandardsManager.Resources.FilterResources",
                "BIMStandardsManager.Resources.MiscResources", "BIMStandardsManager.Properties.Resources" })
            {
                // Passing true makes GetType throw, so a missing resource class fails the test.
                Type type = asm.GetType(name, true);
                // ResourceManager and Culture are plumbing; every other property is a resource
                // key, and the message names the key that returned null.
                foreach (PropertyInfo p in type.GetProperties(BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public)
                    .Where(p => p.Name != "ResourceManager" && p.Name != "Culture"))
                    Assert.True(p.GetValue(null) != null, name + "." + p.Name);
            }
        }

        [Fact]
        public void OurResManagerBindsAnEnumToAComboBoxWithItsDisplayStrings()
        {
            ComboBox cb = new ComboBox();
            OurResManager.OurResManager.BindEnumToControl(typeof(CheckResult.StatusEnum), OurResManager.OurResManager.Res_ModelReview, cb);
            var items = ((System.Collections.IEnumerable)cb.DataSource).Cast<EnumData>().ToList();
            // The bound items keep the order of Enum.GetNames.
            Assert.Equal(Enum.GetNames(typeof(CheckResult.StatusEnum)), items.Select(i => i.Name));
            Assert.All(items, i => Assert.False(string.IsNullOrEmpty(i.Display)));
            Assert.Equal("Passed", new CheckResult("x") { Status = CheckResult.StatusEnum.Passed }.StatusDisplay);
        }

        [Theory]
        [InlineData("ModelReview", true)]
        [InlineData("SomeOtherLibrary", false)]
        public void AnAddInExceptionShowsTheCrashReportWhichWritesItsLog(string source, bool reported)
        {
            string dir = TestHost.TempFolder();
            // Logs go to a new temporary folder, so counting the .log files there shows what this
            // call wrote.
            Sytatra.Common.Exception.NiceException.LogDirectory = dir;
            Exception thrown;
            // Throwing and catching gives the exception a stack trace.
            try { throw new InvalidOperationException("boom in a check"); }
            catch (Exception ex) { thrown = ex; }
            // Source decides the case: "ModelReview" shows the crash window, and
            // "SomeOtherLibrary" shows nothing.
            thrown.Source = source;
            bool shown = false;
            // A Windows Forms timer ticks on this thread's message loop every 50 ms. While the
            // handler shows the window it can find the first crash window, record that it
            // appeared, and close it so the handler returns.
            Timer close = new Timer { Interval = 50 };
            close.Tick += delegate
            {
                Form window = Application.OpenForms.OfType<Sytatra.Common.Exception.NiceExceptionWindow>().FirstOrDefault();
                if (window == null)
                    return;
                shown = true;
                close.Stop();
                window.Close();
            };
            close.Start();
            Command.Application_ThreadException(null, new System.Threading.ThreadExceptionEventArgs(thrown));
            // If no window appeared, the timer is still running and is stopped here.
            close.Stop();
            Assert.Equal(reported, shown);
            string[] logs = Directory.GetFiles(dir, "*.log");
            // Exactly one log when the exception is reported, none otherwise.
            Assert.Equal(reported ? 1 : 0, logs.Length);
            if (reported)
                Assert.Contains("boom in a check", File.ReadAllText(logs[0]));
        }
    }
}
