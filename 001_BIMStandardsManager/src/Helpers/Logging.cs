/*
 * Appends optional text log lines to a file and formats exceptions into readable text. Logging is
 * off until Enabled is set. The first enabled write picks a file in the temp folder named with the
 * current tick count, and every later write in the process appends to that same file. Each line is
 * prefixed with the local date and time unless AddDateCode is cleared.
 */
using System;
using System.Diagnostics;
using System.IO;
using Autodesk.Revit.Exceptions;

namespace BIMStandardsManager.Helpers
{
    internal static class Logging
    {

        /// <summary>
        /// Stays empty until the first enabled WriteLog call sets a default path.
        /// </summary>
        static string Filename = string.Empty;
        static bool addDate = true;
        public static bool AddDateCode { get { return addDate; } set { addDate = value; } }

        static bool enabled = false;
        public static bool Enabled
        {
            get { return enabled; }
            set { enabled = value; }
        }

        public static void WriteLog(string msg)
        {
            if (!enabled) return;

            if (Filename == string.Empty) setFileDefault();

            string line = msg;

            if (addDate) line = DateTime.Now.ToString() + ": " + msg;

            // AppendAllText creates the file if it is missing, and opens and closes it on each
            // call.
            System.IO.File.AppendAllText(Filename, line + Environment.NewLine);
        }

        public static string GetExceptionMessage(Exception ex)
        {
            // Starts with the exception type and message. For a Revit ApplicationException it adds
            // the Revit file, function and line, then one level of inner exception, then the stack
            // trace.
            string exMMsg = String.Format("An Error Occurred. Please convey this information to technical support. \nType: {0}\nMessage: {1}\n",
                ex.GetType().Name, ex.Message);

            if (ex is Autodesk.Revit.Exceptions.ApplicationException)
            {
                Autodesk.Revit.Exceptions.ApplicationException ae = ex as Autodesk.Revit.Exceptions.ApplicationException;
                exMMsg += "\nFunction Info: " + ae.FunctionId.File + "/" + ae.FunctionId.Function + "/Line: " + ae.FunctionId.Line.ToString() + "\n";
            }

            if (ex.InnerException != null)
            {
                exMMsg += String.Format("Inner Exception: {0}: {1}\n", ex.InnerException.GetType().Name, ex.InnerException.Message);
            }
            exMMsg += String.Format("\nTracing: {0}\n", ex.StackTrace);
            return exMMsg;
        }

        static void setFileDefault()
        {
            Filename = Path.Combine(Path.GetTempPath(), "ModelReview-" + DateTime.Now.Ticks.ToString() + ".log");
        }

    }
}
