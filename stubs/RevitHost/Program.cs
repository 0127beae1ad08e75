// Stand-in for the CAD host program, written for this project so its add-in can run without the host.
//
//   RevitHost.exe [model files...] [--command <class>] [--event opened|saving|savingas|sync]
//                 [--pick <elementId>] [--sharedparams <file>] [--exit]
//
// Reads the add-in manifests (*.addin) beside itself, loads the assemblies they name and starts
// their external applications (OnStartup). Opens the model files (each raises DocumentOpened; the
// first is the active document, the others stay open as linked models do). Then runs the external
// command (full or short class name) or raises the event on the active document, and prints
// "Result: <Result>". --pick sets the element Selection.PickObject answers (else it is cancelled).
// It runs until its main window is closed; with --exit it closes once the command has returned and
// no other window is open. The Idling event is raised whenever the message loop turns idle
// (at least every half second).
// OnShutdown is called at exit.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using RevitApp = Autodesk.Revit.ApplicationServices.Application;
using Form = System.Windows.Forms.Form;

namespace RevitHost
{
    internal static class Program
    {
        private class AddIn { public string Kind, Assembly, FullClassName, Text; }

        [STAThread]
        private static int Main(string[] args)
        {
            List<string> models = new List<string>();
            string command = null, evt = null, sharedParams = null;
            bool exit = false;
            for (int i = 0; i < args.Length; i++)
            {
                string a = args[i];
                Func<string> next = () => i + 1 < args.Length ? args[++i] : throw new ArgumentException(a + " needs a value");
                if (a == "--command") command = next();
                else if (a == "--event") evt = next().ToLowerInvariant();
                else if (a == "--pick") Autodesk.Revit.UI.Selection.Selection.PickedElementId = new ElementId(int.Parse(next()));
                else if (a == "--sharedparams") sharedParams = next();
                else if (a == "--exit") exit = true;
                else models.Add(a);
            }

            string dir = AppDomain.CurrentDomain.BaseDirectory;
            RevitApp app = new RevitApp();
            if (sharedParams != null) app.SharedParametersFilename = Path.GetFullPath(sharedParams);
            UIApplication ui = new UIApplication(app);
            Form main = new Form { Text = "Stand-in host", Width = 900, Height = 600 };
            ui.MainWindowHandle = main.Handle;
            UIControlledApplication uic = new UIControlledApplication(ui);

            List<AddIn> addIns = ReadManifests(dir);
            List<IExternalApplication> started = new List<IExternalApplication>();
            foreach (AddIn a in addIns.Where(x => x.Kind == "Application"))
            {
                try
                {
                    IExternalApplication ea = (IExternalApplication)Activator.CreateInstance(LoadType(dir, a));
                    Result r = ea.OnStartup(uic);
                    Console.WriteLine("Started " + a.FullClassName + ": " + r);
                    started.Add(ea);
                }
                catch (Exception ex) { Console.Error.WriteLine("Could not start " + a.FullClassName + ": " + ex); }
            }

            foreach (string m in models)
            {
                try { Console.WriteLine("Opened " + app.OpenDocumentFile(Path.GetFullPath(m)).Title); }
                catch (Exception ex) { Console.Error.WriteLine("Could not open " + m + ": " + ex.Message); }
            }

            int code = 0;
            bool done = false;
            main.Shown += (s, e) =>
            {
                try
                {
                    if (command != null) code = RunCommand(dir, addIns, command, ui);
                    else if (evt != null) RaiseEvent(uic, ui, evt);
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine("Host: " + ex);
                    code = 2;
                }
                done = true;
            };
            Application.Idle += (s, e) =>
            {
                ui.RaiseIdling();
                if (exit && done && Application.OpenForms.Cast<Form>().All(f => f == main || !f.Visible)) main.Close();
            };
            // the host is idle now and then even when nothing happens: a tick keeps Idling coming
            Timer tick = new Timer { Interval = 500 };
            tick.Tick += (s, e) => { };
            tick.Start();
            Application.Run(main);
            tick.Stop();

            foreach (IExternalApplication ea in started)
            {
                try { ea.OnShutdown(uic); }
                catch (Exception ex) { Console.Error.WriteLine("OnShutdown: " + ex.Message); }
            }
            return code;
        }

        private static List<AddIn> ReadManifests(string dir)
        {
            List<AddIn> list = new List<AddIn>();
            foreach (string file in Directory.GetFiles(dir, "*.addin"))
            {
                XmlDocument x = new XmlDocument();
                x.Load(file);
                foreach (XmlElement e in x.SelectNodes("/RevitAddIns/AddIn"))
                    list.Add(new AddIn
                    {
                        Kind = e.GetAttribute("Type"),
                        Assembly = e.SelectSingleNode("Assembly")?.InnerText.Trim(),
                        FullClassName = e.SelectSingleNode("FullClassName")?.InnerText.Trim(),
                        Text = (e.SelectSingleNode("Text") ?? e.SelectSingleNode("Name"))?.InnerText.Trim(),
                    });
            }
            return list;
        }

        private static Type LoadType(string dir, AddIn a)
        {
            string path = Path.IsPathRooted(a.Assembly) ? a.Assembly : Path.Combine(dir, a.Assembly);
            Type t = Assembly.LoadFrom(path).GetType(a.FullClassName, true);
            return t;
        }

        private static int RunCommand(string dir, List<AddIn> addIns, string name, UIApplication ui)
        {
            AddIn a = addIns.FirstOrDefault(x => x.Kind == "Command" && (x.FullClassName == name || x.FullClassName.Split('.').Last() == name));
            if (a == null) throw new ArgumentException("No external command " + name + " in the add-in manifests.");
            IExternalCommand cmd = (IExternalCommand)Activator.CreateInstance(LoadType(dir, a));
            string message = "";
            ElementSet elements = new ElementSet();
            Result r = cmd.Execute(new ExternalCommandData(ui), ref message, elements);
            Console.WriteLine("Result: " + r);
            if (!string.IsNullOrEmpty(message)) Console.WriteLine("Message: " + message);
            return r == Result.Failed ? 1 : 0;
        }

        private static void RaiseEvent(UIControlledApplication uic, UIApplication ui, string evt)
        {
            Document doc = ui.ActiveUIDocument?.Document;
            if (doc == null) throw new InvalidOperationException("No model is open to raise " + evt + " on.");
            var capp = uic.ControlledApplication;
            switch (evt)
            {
                case "opened": capp.RaiseDocumentOpened(doc); break;
                case "saving": capp.RaiseDocumentSaving(doc); break;
                case "savingas": capp.RaiseDocumentSavingAs(doc); break;
                case "sync": capp.RaiseDocumentSynchronizingWithCentral(doc); break;
                default: throw new ArgumentException("Unknown event " + evt + " (opened, saving, savingas, sync).");
            }
            Console.WriteLine("Raised " + evt + " on " + doc.Title);
        }
    }
}
