using System;
using System.IO;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using BIMStandardsManager;

namespace ModelReview.Tests
{
    /// <summary>
    /// Opens stand-in models and sets up a session manager on them as the check command does.
    /// </summary>
    internal static class TestHost
    {
        public static readonly string Folder = Path.GetDirectoryName(typeof(TestHost).Assembly.Location);

        public static UIApplication UIApp = new UIApplication(new Autodesk.Revit.ApplicationServices.Application());

        /// <summary>The host's main window, which owns the add-in's windows.</summary>
        public static readonly System.Windows.Forms.Form HostWindow = new System.Windows.Forms.Form();

        static TestHost()
        {
            UIApp.MainWindowHandle = HostWindow.Handle;
        }

        /// <summary>A temp folder of its own for a test.</summary>
        public static string TempFolder()
        {
            string dir = Path.Combine(Path.GetTempPath(), "mrtest-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        public static Document Open(string path)
        {
            return UIApp.Application.OpenDocumentFile(path);
        }

        /// <summary>A fresh copy of the example model, so that no test sees another's changes.</summary>
        public static Document OpenExample()
        {
            string path = Path.Combine(TempFolder(), "Example.rvt");
            File.Copy(Path.Combine(Folder, "Models", "Example.rvt"), path);
            return Open(path);
        }

        /// <summary>Writes the model XML (the inner elements of a Model element) to a file and opens it.</summary>
        public static Document OpenXml(string inner, string title = "Test.rvt", string attributes = "")
        {
            string path = Path.Combine(TempFolder(), title);
            File.WriteAllText(path, "<Model title=\"" + title + "\" " + attributes + ">" + inner + "</Model>");
            return Open(path);
        }

        public static SessionManager Session(Document doc)
        {
            SessionManager sm = new SessionManager();
            sm.Application = UIApp;
            sm.CurrentModel = new RevitDocument(doc, UIApp);
            sm.OutputPath = TempFolder();
            return sm;
        }

        public static Check NewCheck(string typeName, string name = null, bool isCondition = false)
        {
            Type t = typeof(Check).Assembly.GetType("BIMStandardsManager.Checks." + typeName, true);
            return (Check)Activator.CreateInstance(t, name ?? typeName, isCondition);
        }

        /// <summary>Runs one check on the session's model through RunAll and returns its result.</summary>
        public static CheckResult Run(SessionManager sm, Check check)
        {
            sm.AllChecks = new System.Collections.Generic.List<Check> { check };
            sm.RunAll(null);
            return sm.CurrentSession.Checks[0];
        }
    }
}
