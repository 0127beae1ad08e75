// Stand-in for the CAD host's API, written for this project so its code can run without the host.
// The application and its events, the add-in attributes and exceptions, and the UI side:
// UIApplication, UIDocument, selection, external commands/applications/events.
// Members marked "host side" are called by the stand-in host program (stubs/RevitHost).
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;

namespace Autodesk.Revit.ApplicationServices
{
    public class Application : IDisposable
    {
        internal readonly List<Document> docs = new List<Document>();
        internal EventHandler<DocumentOpenedEventArgs> opened;
        internal EventHandler<DocumentSavingEventArgs> saving;
        internal EventHandler<DocumentSavingAsEventArgs> savingAs;
        internal EventHandler<DocumentSynchronizingWithCentralEventArgs> syncing;
        internal EventHandler<Autodesk.Revit.UI.Events.IdlingEventArgs> idling;
        internal IntPtr mainWindow;
        internal Autodesk.Revit.UI.UIApplication ui;

        /// <summary>Host side: the session's one application.</summary>
        public Application() { Create = new Autodesk.Revit.Creation.Application(); }

        public Autodesk.Revit.Creation.Application Create { get; private set; }
        public DocumentSet Documents { get { return new DocumentSet(docs); } }
        /// <summary>
        /// VersionName, VersionNumber and VersionBuild are fixed strings in this stub, whereas
        /// Revit reports the values of the release that is actually running.
        /// </summary>
        public string VersionName { get { return "Stand-in Host 2020"; } }
        public string VersionNumber { get { return "2020"; } }
        public string VersionBuild { get { return "20200101_0000(x64)"; } }
        public string SharedParametersFilename { get; set; } = "";

        /// <summary>Opens a model file (see ModelLoader); an open file is returned as it is. Raises DocumentOpened.</summary>
        public Document OpenDocumentFile(string fileName)
        {
            if (string.IsNullOrEmpty(fileName) || !System.IO.File.Exists(fileName))
                throw new Autodesk.Revit.Exceptions.ArgumentException("The file " + fileName + " does not exist.");
            string full = System.IO.Path.GetFullPath(fileName);
            Document open = docs.FirstOrDefault(d => string.Equals(d.PathName, full, StringComparison.OrdinalIgnoreCase));
            if (open != null) return open;
            Document doc = ModelLoader.Load(this, full);
            Register(doc);
            opened?.Invoke(this, new DocumentOpenedEventArgs(doc));
            return doc;
        }

        /// <summary>Opens the shared parameter file named by SharedParametersFilename; null when there is none.</summary>
        public DefinitionFile OpenSharedParameterFile()
        {
            if (string.IsNullOrEmpty(SharedParametersFilename) || !System.IO.File.Exists(SharedParametersFilename)) return null;
            return DefinitionFile.Read(SharedParametersFilename);
        }

        public void Dispose() { }

        internal void Register(Document doc)
        {
            docs.Add(doc);
            Document.AllOpen.Add(doc);
        }

        /// <summary>The active document: the first one opened that is still open (family documents opened for editing excepted).</summary>
        internal Document ActiveDocument
        {
            get { return docs.FirstOrDefault(d => !d.editedFamily) ?? docs.FirstOrDefault(); }
        }
    }

    public class ControlledApplication : IDisposable
    {
        private readonly Application app;
        internal ControlledApplication(Application application) { app = application; }

        public event EventHandler<DocumentOpenedEventArgs> DocumentOpened { add { app.opened += value; } remove { app.opened -= value; } }
        public event EventHandler<DocumentSavingEventArgs> DocumentSaving { add { app.saving += value; } remove { app.saving -= value; } }
        public event EventHandler<DocumentSavingAsEventArgs> DocumentSavingAs { add { app.savingAs += value; } remove { app.savingAs -= value; } }
        public event EventHandler<DocumentSynchronizingWithCentralEventArgs> DocumentSynchronizingWithCentral { add { app.syncing += value; } remove { app.syncing -= value; } }

        /// <summary>Host side: raises DocumentOpened for a document.</summary>
        public void RaiseDocumentOpened(Document document) { app.opened?.Invoke(app, new DocumentOpenedEventArgs(document)); }
        /// <summary>Host side: raises DocumentSaving, as when the user saves the document.</summary>
        public void RaiseDocumentSaving(Document document) { app.saving?.Invoke(app, new DocumentSavingEventArgs(document)); }
        /// <summary>Host side: raises DocumentSavingAs, as when the user saves the document under a new name.</summary>
        public void RaiseDocumentSavingAs(Document document) { app.savingAs?.Invoke(app, new DocumentSavingAsEventArgs(document)); }
        /// <summary>Host side: raises DocumentSynchronizingWithCentral.</summary>
        public void RaiseDocumentSynchronizingWithCentral(Document document) { app.syncing?.Invoke(app, new DocumentSynchronizingWithCentralEventArgs(document)); }

        public void Dispose() { }
    }
}

namespace Autodesk.Revit.DB.Events
{
    public class RevitAPIEventArgs : EventArgs { }
    public class RevitAPIPreEventArgs : RevitAPIEventArgs { }
    public class RevitAPIPostEventArgs : RevitAPIEventArgs { }

    public class RevitAPIPreDocEventArgs : RevitAPIPreEventArgs
    {
        internal RevitAPIPreDocEventArgs(Document document) { Document = document; }
        public Document Document { get; private set; }
    }

    public class RevitAPIPostDocEventArgs : RevitAPIPostEventArgs
    {
        internal RevitAPIPostDocEventArgs(Document document) { Document = document; }
        public Document Document { get; private set; }
    }

    public class DocumentOpenedEventArgs : RevitAPIPostDocEventArgs
    {
        internal DocumentOpenedEventArgs(Document document) : base(document) { }
    }

    public class DocumentSavingEventArgs : RevitAPIPreDocEventArgs
    {
        internal DocumentSavingEventArgs(Document document) : base(document) { }
    }

    public class DocumentSavingAsEventArgs : RevitAPIPreDocEventArgs
    {
        internal DocumentSavingAsEventArgs(Document document) : base(document) { }
    }

    public class DocumentSynchronizingWithCentralEventArgs : RevitAPIPreDocEventArgs
    {
        internal DocumentSynchronizingWithCentralEventArgs(Document document) : base(document) { }
    }
}

namespace Autodesk.Revit.Attributes
{
    [AttributeUsage(AttributeTargets.Class)]
    public class RegenerationAttribute : Attribute
    {
        /// <summary>
        /// The option is discarded and no Option property is kept, unlike Revit's
        /// RegenerationAttribute, which stores the option it is given.
        /// </summary>
        public RegenerationAttribute(RegenerationOption option) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class TransactionAttribute : Attribute
    {
        /// <summary>
        /// The mode is discarded and no Mode property is kept, unlike Revit's TransactionAttribute,
        /// which stores the mode so the host can read it before running the command.
        /// </summary>
        public TransactionAttribute(TransactionMode mode) { }
    }
}

namespace Autodesk.Revit.Exceptions
{
    /// <summary>Where an exception was thrown in the host.</summary>
    public class FunctionId
    {
        internal FunctionId(string file, int line, string function) { File = file; Line = line; Function = function; }
        public string File { get; private set; }
        public int Line { get; private set; }
        public string Function { get; private set; }
    }

    public class ApplicationException : System.ApplicationException
    {
        public ApplicationException(string message) : base(message)
        {
            System.Diagnostics.StackFrame f = new System.Diagnostics.StackTrace(1, true).GetFrame(0);
            FunctionId = new FunctionId(f?.GetFileName() ?? "RevitAPI", f?.GetFileLineNumber() ?? 0, f?.GetMethod()?.Name ?? "");
        }
        public FunctionId FunctionId { get; private set; }
    }

    public class OperationCanceledException : ApplicationException
    {
        public OperationCanceledException(string message) : base(message) { }
    }

    public class InvalidOperationException : ApplicationException
    {
        public InvalidOperationException(string message) : base(message) { }
    }

    public class ArgumentException : ApplicationException
    {
        public ArgumentException(string message) : base(message) { }
    }
}

namespace Autodesk.Revit.UI.Events
{
    public class IdlingEventArgs : RevitAPIEventArgs { }
}

namespace Autodesk.Revit.UI
{
    using Autodesk.Revit.UI.Events;
    using Autodesk.Revit.UI.Selection;
    using Application = Autodesk.Revit.ApplicationServices.Application;

    public class UIApplication : IDisposable
    {
        private readonly Application app;

        public UIApplication(Application application)
        {
            app = application;
            if (app.ui == null) app.ui = this;
        }

        public Application Application { get { return app; } }

        public UIDocument ActiveUIDocument
        {
            get { Document d = app.ActiveDocument; return d != null ? new UIDocument(d) : null; }
        }

        /// <summary>The host's main window; host side: set by the host program.</summary>
        public IntPtr MainWindowHandle { get { return app.mainWindow; } set { app.mainWindow = value; } }

        public event EventHandler<IdlingEventArgs> Idling { add { app.idling += value; } remove { app.idling -= value; } }

        /// <summary>Host side: the host is idle. Runs the raised external events, then the Idling handlers.</summary>
        public void RaiseIdling()
        {
            ExternalEvent.RunPending(this);
            app.idling?.Invoke(this, new IdlingEventArgs());
        }

        public void Dispose() { }
    }

    public class UIControlledApplication
    {
        private readonly UIApplication ui;

        /// <summary>Host side: made by the host to start an external application.</summary>
        public UIControlledApplication(UIApplication application)
        {
            ui = application;
            ControlledApplication = new Autodesk.Revit.ApplicationServices.ControlledApplication(application.Application);
        }

        public Autodesk.Revit.ApplicationServices.ControlledApplication ControlledApplication { get; private set; }
        public event EventHandler<IdlingEventArgs> Idling { add { ui.Idling += value; } remove { ui.Idling -= value; } }
    }

    public class UIDocument : IDisposable
    {
        public UIDocument(Document document) { Document = document; Selection = new Autodesk.Revit.UI.Selection.Selection(document); }
        public Document Document { get; private set; }
        public Autodesk.Revit.UI.Selection.Selection Selection { get; private set; }

        /// <summary>Zooms to the elements; the stand-in only notes them (see ShownElementIds).</summary>
        public void ShowElements(Element element) { Show(new[] { element.Id }); }
        public void ShowElements(ElementId elementId) { Show(new[] { elementId }); }
        public void ShowElements(ElementSet elements) { Show(elements.list.Select(e => e.Id)); }

        private void Show(IEnumerable<ElementId> ids)
        {
            List<ElementId> l = ids.ToList();
            if (l.Count == 0 || l.Any(i => Document.GetElement(i) == null))
                throw new Autodesk.Revit.Exceptions.ArgumentException("An element to show is not in the document.");
            Document.lastShown = l;
        }

        public void Dispose() { }
    }

    public class ExternalCommandData : IDisposable
    {
        /// <summary>Host side: made by the host when it runs an external command.</summary>
        public ExternalCommandData(UIApplication application) { Application = application; }
        public UIApplication Application { get; private set; }
        public void Dispose() { }
    }

    public interface IExternalCommand
    {
        Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements);
    }

    public interface IExternalApplication
    {
        Result OnStartup(UIControlledApplication application);
        Result OnShutdown(UIControlledApplication application);
    }

    public interface IExternalEventHandler
    {
        void Execute(UIApplication app);
        string GetName();
    }

    public enum ExternalEventRequest { Accepted = 0, Pending = 1, Denied = 2, TimedOut = 3 }

    /// <summary>An event that runs its handler when the host is next idle (UIApplication.RaiseIdling).</summary>
    public class ExternalEvent : IDisposable
    {
        private static readonly List<ExternalEvent> pending = new List<ExternalEvent>();
        private readonly IExternalEventHandler handler;
        private bool disposed;

        private ExternalEvent(IExternalEventHandler h) { handler = h; }

        public static ExternalEvent Create(IExternalEventHandler handler)
        {
            if (handler == null) throw new Autodesk.Revit.Exceptions.ArgumentException("handler is null.");
            return new ExternalEvent(handler);
        }

        public ExternalEventRequest Raise()
        {
            if (disposed) return ExternalEventRequest.Denied;
            lock (pending)
            {
                if (pending.Contains(this)) return ExternalEventRequest.Pending;
                pending.Add(this);
            }
            return ExternalEventRequest.Accepted;
        }

        internal static void RunPending(UIApplication ui)
        {
            List<ExternalEvent> now;
            lock (pending) { now = new List<ExternalEvent>(pending); pending.Clear(); }
            foreach (ExternalEvent e in now) e.handler.Execute(ui);
        }

        public void Dispose() { disposed = true; lock (pending) pending.Remove(this); }
    }
}

namespace Autodesk.Revit.UI.Selection
{
    using Autodesk.Revit.DB;

    public class Selection : IDisposable
    {
        private readonly Document doc;
        internal Selection(Document document) { doc = document; }

        /// <summary>
        /// Host side: the element the user picks next. While it is null (or not in the document),
        /// PickObject throws OperationCanceledException, as when the user presses Esc.
        /// </summary>
        public static ElementId PickedElementId { get; set; }

        public ICollection<ElementId> GetElementIds() { return doc.selection.Select(i => new ElementId(i)).ToList(); }

        public void SetElementIds(ICollection<ElementId> elementIds)
        {
            doc.selection = elementIds.Where(i => doc.GetElement(i) != null).Select(i => i.IntegerValue).Distinct().ToList();
        }

        public Reference PickObject(ObjectType objectType) { return PickObject(objectType, ""); }

        /// <summary>
        /// Both objectType and statusPrompt are ignored, so any element of this document named by
        /// PickedElementId is returned at once. Revit instead waits for the user, limits the pick
        /// to the given object type and shows the prompt in its status bar.
        /// </summary>
        public Reference PickObject(ObjectType objectType, string statusPrompt)
        {
            ElementId id = PickedElementId;
            if (id == null || doc.GetElement(id) == null)
                throw new Autodesk.Revit.Exceptions.OperationCanceledException("The user aborted the pick operation.");
            return new Reference(id);
        }

        public void Dispose() { }
    }
}

namespace Autodesk.Revit.DB
{
    public class Reference : APIObject
    {
        internal Reference(ElementId id) { ElementId = id; }
        public ElementId ElementId { get; private set; }
    }
}
