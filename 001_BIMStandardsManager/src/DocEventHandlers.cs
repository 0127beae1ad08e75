/*
 * Runs the configured event check file when Revit opens, saves, saves-as or synchronizes a
 * document. Each handler stores the event's document in the shared static DocOfInterest, picks the
 * family or project list by document type, and passes an enum value as the list index.
 * RunCheckFor*Event looks up that slot in the session's EventsSetting and runs it only when the
 * slot exists, is checked and points to an existing file. RunEventCheckFile then reads
 * DocOfInterest, so a handler must set it before calling.
 */
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.DB;
using System.Windows.Forms;
using System.IO;
using Autodesk.Revit.UI;
using System.Reflection;
using Autodesk.Revit.DB.ExtensibleStorage;
using Autodesk.Revit.UI.Events;
using BIMStandardsManager;
using BIMStandardsManager.Helpers;

namespace BIMStandardsManager
{
    public class DocEventHandlers
    {
        /// <summary>
        /// Shared between the handlers and the checker: it holds the most recent event's document
        /// and is overwritten by each handler before a check runs.
        /// </summary>
        static Document DocOfInterest;

        #region Event / Callback Code

        public static void DocOpenedHandler(object o, DocumentOpenedEventArgs a)
        {
            RevitAPIPostDocEventArgs PostEventArg = a as RevitAPIPostDocEventArgs;
            if (PostEventArg != null)
            {
                DocOfInterest = PostEventArg.Document;
            }
            else
            {
                DocOfInterest = a.Document;
            }
            if (DocOfInterest.IsFamilyDocument)
            {
                RunCheckForFamilyEvent((int)EventCheckFile.FamilyEventName.DocumentOpened);
            }
            else
            {
                RunCheckForProjectEvent((int)EventCheckFile.ProjectEventName.DocumentOpened);
            }
        }

        public static void DocSavingHandler(object o, DocumentSavingEventArgs a)
        {
            RevitAPIPreDocEventArgs PreEventArg = a as RevitAPIPreDocEventArgs;
            if (PreEventArg != null)
            {
                DocOfInterest = PreEventArg.Document;
            }
            else
            {
                DocOfInterest = a.Document;
            }

            if (DocOfInterest.IsFamilyDocument)
            {
                RunCheckForFamilyEvent((int)EventCheckFile.FamilyEventName.DocumentSaving);
            }
            else
            {
                RunCheckForProjectEvent((int)EventCheckFile.ProjectEventName.DocumentSaving);
            }
        }

        public static void DocSavingAsHandler(object o, DocumentSavingAsEventArgs a)
        {
            RevitAPIPreDocEventArgs PreEventArg = a as RevitAPIPreDocEventArgs;
            if (PreEventArg != null)
            {
                DocOfInterest = PreEventArg.Document;
            }
            else
            {
                DocOfInterest = a.Document;
            }

            if (DocOfInterest.IsFamilyDocument)
            {
                // Save As uses the same DocumentSaving slot as a plain save, so one check file
                // covers both.
                RunCheckForFamilyEvent((int)EventCheckFile.FamilyEventName.DocumentSaving);
            }
            else
            {
                RunCheckForProjectEvent((int)EventCheckFile.ProjectEventName.DocumentSaving);
            }
        }

        public static void DocSyncingWithCentralHandler(object o, DocumentSynchronizingWithCentralEventArgs a)
        {
            RevitAPIPreDocEventArgs PreEventArg = a as RevitAPIPreDocEventArgs;
            if (PreEventArg != null)
            {
                DocOfInterest = PreEventArg.Document;
            }
            else
            {
                DocOfInterest = a.Document;
            }

            // Runs the project slot regardless of document type; this handler has no family
            // branch.
            RunCheckForProjectEvent((int)EventCheckFile.ProjectEventName.DocumentSyncingWithCentral);
        }

        public static void IdlingHandler(object o, IdlingEventArgs a)
        {
            // Unsubscribes itself on its first call, so the handler body runs at most once per
            // subscription.
            CommandEventsApp.RvtControlledApp.Idling -= IdlingHandler;
        }

        public static void RunCheckForProjectEvent(int index)
        {
            var EventsSetting = SessionManager.GetInstance().ConfigFile.EventsSetting;
            if (EventsSetting != null)
            {
                // The enum value is used directly as an index, so the list read from the config
                // must have more entries than that value; a shorter list throws
                // ArgumentOutOfRangeException.
                EventCheckFile CheckFile = EventsSetting.ProjectEventsCheckFiles[index];
                // Disabled slots, empty paths and paths to missing files are skipped without any
                // message.
                if (CheckFile != null && CheckFile.Checked && System.IO.File.Exists(CheckFile.CheckFilePath))
                {
                    RunEventCheckFile(CheckFile.CheckFilePath);
                }
            }
        }

        public static void RunCheckForFamilyEvent(int index)
        {
            var EventsSetting = SessionManager.GetInstance().ConfigFile.EventsSetting;
            if (EventsSetting != null)
            {
                EventCheckFile CheckFile = EventsSetting.FamilyEventsCheckFiles[index];
                if (CheckFile != null && CheckFile.Checked && System.IO.File.Exists(CheckFile.CheckFilePath))
                {
                    RunEventCheckFile(CheckFile.CheckFilePath);
                }
            }
        }

        public static void RunEventCheckFile(string checkFileName)
        {
            var iniPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            var aniPath = Path.Combine(iniPath, "Checking.ani");

            // The using block disposes the busy cursor, loaded from Checking.ani beside the
            // assembly, once checking ends or throws.
            using (new BusyCursor(aniPath))
            {
                EventChecker EventCheckExecutor = new EventChecker(DocOfInterest, checkFileName);
                EventCheckExecutor.StartChecking();
            }
        }
        #endregion
    }
}
