/*
 * Turns an exception into readable reports: a one-line summary, a numbered chain of the exception
 * and its inner exceptions, and a full report adding environment, stack trace, assembly details
 * and caller-supplied extra lines. The full report can go to a log file, the Windows event log, an
 * SMTP message, or an Outlook message with the log attached, launched from the registered mailto
 * command. Application name, log directory, unique-name switch and mail settings are static, so
 * setting them once affects every instance. Failures while writing the log or sending mail are
 * recorded in the event log instead of being thrown.
 */
using System;
using System.Net.Mail;
using System.Reflection;
using System.IO;
using System.Diagnostics;
using System.Web.Services.Protocols;
using System.Text;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using BIMStandardsManager;
using System.Collections.Generic;
using System.Collections;
using BIMStandardsManager.Resources;

namespace Sytatra.Common.Exception
{
    public class NiceException
    {
        private System.Exception _ex;

        private static string applicationName = "Autodesk Application";
        private static string logDirectory = Path.GetTempPath();
        private string logFileName = string.Empty;
        private static bool uniqueFileName = true;

        private static string mailToAddress = "devfeedback@vendor.example";
        private static string mailFromAddress = "ExceptionHandler@vendor.example";
        private static string mailServer;

        private int _depthCount;
        /// <summary>
        /// GetExecutingAssembly here returns the assembly that contains this class; its version and
        /// references feed the full report.
        /// </summary>
        private Assembly _asm;
        private List<string> _additionalInfo;

        public NiceException(System.Exception ex)
        {
            _ex = ex;
            _asm = Assembly.GetExecutingAssembly();
        }

        #region Properties
        public static string ApplicationName
        {
            get { return applicationName; }
            set { applicationName = value; }
        }
        public static string MailServer
        {
            get { return mailServer; }
            set { mailServer = value; }
        }
        public static string MailToAddress
        {
            get { return mailToAddress; }
            set { mailToAddress = value; }
        }
        public static string MailFromAddress
        {
            get { return mailFromAddress; }
            set { mailFromAddress = value; }
        }
        public static string LogDirectory
        {
            get { return logDirectory; }
            set { logDirectory = value; }
        }
        /// <summary>
        /// Computed lazily on first read and then kept, so later changes to the static settings do
        /// not rename it.
        /// </summary>
        public string LogFileName
        {
            get
            {
                if (this.logFileName == string.Empty)
                    this.logFileName = getLogFileName();
                return logFileName;
            }
            set { logFileName = value; }
        }
        public static bool UniqueLogFileName
        {
            get { return uniqueFileName; }
            set { uniqueFileName = value; }
        }
        #endregion

        #region Public Interface

        /// <summary>
        /// Covers only the outermost exception; inner exceptions appear in GetDetails.
        /// </summary>
        public string GetBasicMessage()
        {
            string msg = string.Format(ExceptionResources.String_TheApplicationHasEncounteredAnError,
                _ex.GetType().ToString(), _ex.Message);
            return msg;                
        }

        public string GetDetails()
        {
            // Resets the counter so numbering starts at 1 on every call.
            _depthCount = 0;
            string msg = getExceptionMessage(_ex);
            return msg;
        }

        /// <summary>
        /// File.CreateText overwrites an existing file, so with UniqueLogFileName false each report
        /// replaces the previous one. Returns the path written, or null after a failure.
        /// </summary>
        public string WriteToLogFile()
        {
            try
            {
                if (this.logFileName == string.Empty)
                    this.logFileName = getLogFileName();

                StreamWriter log = File.CreateText(logFileName);

                string msg = getFullDetails();
                log.Write(msg);
                log.Flush();
                log.Close();                
                return this.logFileName;
            }
            catch (System.Exception fileEx)
            {
                // The event log source is the application name.
                EventLog.WriteEntry(applicationName,
                    string.Format("The ExceptionHandler attempted to save "
                    + "the error data to {0}, but an error occurred during the save process. "
                    + "File Error: {1}\nOriginal Issue: {2}", 
                        this.LogFileName, fileEx.Message, this.GetBasicMessage()), 
                    EventLogEntryType.Error);
            }
            return null;
        }

        public bool SendEmail(bool important)
        {
            try
            {                
                // Without a server the throw lands in the catch below, so the method logs the
                // failure and returns false.
                if (mailServer == null)
                    throw new System.Exception(ExceptionResources.String_MailServerNotSet);

                MailMessage m = new MailMessage();
                m.From = new MailAddress(mailFromAddress);
                m.To.Add(new MailAddress(mailToAddress));
                m.Subject = ExceptionResources.String_EXCEPTION_REPORT + applicationName;

                if (important)
                    m.Priority = MailPriority.High;

                m.IsBodyHtml = false;
                m.Body = getFullDetails();
                SmtpClient smtp = new SmtpClient(mailServer);                
                smtp.Send(m);                
                return true;
            }
            catch (System.Exception smtpEx)
            {
                EventLog.WriteEntry(applicationName,
                    string.Format("The ExceptionHandler attempted to send "
                    + "the exception via e-mail, but an error occurred during the e-mail process. "
                    + "E-mail Error: {0}\nOriginal Issue: {1}",
                    smtpEx.Message, this.GetBasicMessage()),
                    EventLogEntryType.Error);
            }
            return false;
        }

        /// <summary>
        /// Returns true only when the registered mailto command mentions Outlook; a missing
        /// registry key or value also throws inside getMailtoCommand and yields false.
        /// </summary>
        public bool CanSendViaOutlook()
        {
            try
            {
                String mailtoCommand = getMailtoCommand();
                return true;
            }
            catch
            {
                return false;
            }
        }

        public bool CanSendViaEmail()
        {
            // Checks configuration only; it does not contact the server.
            if(mailServer == null || mailToAddress == null || mailFromAddress == null)
                return false;

            return true;
        }

        public void SendEmailViaOutlook()
        {
            // The log must be written first because it becomes the attachment; if writing fails
            // nothing is launched.
            String logFile = this.WriteToLogFile();
            if (logFile == null)
                return;

            String mailtoCommand = getMailtoCommand();
            
            //Remove traces of /m or "%1" in the mailto/Outlook command string
            mailtoCommand = mailtoCommand.Replace("\"%1\"", "");
            mailtoCommand = mailtoCommand.Replace("/m", "");
            mailtoCommand = mailtoCommand.Replace("/M", "");

            //Add a /a switch to attach the file
            mailtoCommand = mailtoCommand + " /a \"" + Path.GetFullPath(logFile) + "\"";

            // Splits at the first space: a command "OUTLOOK.EXE /c ipm.note" gives the executable
            // "OUTLOOK.EXE" and arguments " /c ipm.note" plus the appended attachment switch.
            int firstSpace = mailtoCommand.IndexOf(" ");
            String execFile = mailtoCommand.Substring(0, firstSpace);
            String execParms = mailtoCommand.Substring(firstSpace);

            Process.Start(execFile, execParms);
        }

        public void WriteToEventLog()
        {
            string msg = this.GetDetails();
            System.Diagnostics.EventLog.WriteEntry(applicationName, msg, System.Diagnostics.EventLogEntryType.Error);
        }

        /// <summary>
        /// The list is created before the null check, so even a null argument makes the full report
        /// print an Additional Info heading.
        /// </summary>
        public void AddAdditionalDetails(IEnumerable items)
        {
            if (_additionalInfo == null)
                _additionalInfo = new List<string>();

            if (items == null)
                return;

            foreach (object item in items)
            {
                _additionalInfo.Add(item.ToString());
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Report order is header, time, application and version, the exception chain, environment,
        /// stack trace, assembly info, then any additional lines.
        /// </summary>
        private string getFullDetails()
        {
            var sb = new StringBuilder(); 
            var nl = Environment.NewLine;
            sb.Append("EXCEPTION REPORT" + nl + "==============");
            sb.AppendFormat(nl + "Date/Time: {0}", DateTime.Now);
            sb.AppendFormat(nl + nl + "Application: {0}", applicationName);
            sb.AppendFormat(nl + "Version: {0}", getAssemblyVersionString());
            sb.Append(nl + nl + "Exception:");
            string msgs = this.GetDetails();
            sb.Append(msgs);
            sb.Append(nl + nl + "ENVIRONMENT:\n");
            sb.Append(nl + "Machine: " + System.Environment.MachineName);
            sb.Append(nl + "User: " + System.Environment.UserName);
            sb.Append(nl + "Domain: " + System.Environment.UserDomainName);
            sb.Append(nl + "Interactive Mode?: " + System.Environment.UserInteractive.ToString());
            sb.Append(nl + "Operating System: " + System.Environment.OSVersion.ToString());
            sb.Append(nl + "CLR Version: " + System.Environment.Version.ToString());
            sb.Append(nl + "Current Directory: " + System.Environment.CurrentDirectory);
            sb.Append(nl + "CommandLine: " + System.Environment.CommandLine);
            // TickCount is milliseconds since the system started.
            sb.Append(nl + "System Uptime: " + System.Environment.TickCount.ToString());
            sb.Append(nl + "Has Shutdown Started?: " + System.Environment.HasShutdownStarted.ToString());
            sb.Append(nl + nl + "STACK TRACE\n============");
            // Only the outermost exception's stack trace is included; inner exceptions contribute
            // their type and message.
            sb.Append(_ex.StackTrace);
            sb.Append(getAssemblyInfo(_asm));

            if (_additionalInfo != null)
            {
                sb.Append(nl + nl + "Additional Info" + nl + "============");
                foreach (string moreInfo in _additionalInfo)
                {
                    sb.Append(nl + " " + moreInfo);
                }
            }


            return sb.ToString();
        }

        /// <summary>
        /// Recurses through InnerException, numbering each level: an exception with one inner one
        /// yields "Exception 1: ..." then a blank line and "Exception 2: ...".
        /// </summary>
        private string getExceptionMessage(System.Exception ex)
        {
            _depthCount++;
            string msg =
                $"Exception {_depthCount.ToString()}: {ex.GetType().ToString()}{Environment.NewLine}Message: {ex.Message}";

            //add special stuff if this is a web services exception:
            if (ex is SoapException)
            {
                var sex = (SoapException)ex;
                msg += Environment.NewLine + $"SoapException Details:" + Environment.NewLine;
                // A null Detail appends nothing, since concatenating null adds an empty string.
                msg += sex.Detail?.InnerXml;
            }
            if (ex is COMException)
            {
                var comex = (COMException)ex;
                msg += Environment.NewLine + $"COMException Details:" + Environment.NewLine;
                msg += "Error Code: " + comex.ErrorCode;
            }

            if (ex is ReflectionTypeLoadException)
            {
                var typeEx = (ReflectionTypeLoadException)ex;
                msg += Environment.NewLine + "Type Loader Property Exceptions:" + Environment.NewLine;
                if (typeEx.LoaderExceptions != null)
                {
                    int i = 0;
                    foreach (System.Exception loaderEx in typeEx.LoaderExceptions)
                    {
                        i++;
                        msg += Environment.NewLine + i.ToString() + ": " +
                            loaderEx.GetType().Name + ": " + loaderEx.Message;
                    }
                    msg += Environment.NewLine;
                }
            }

            //are there inner exceptions?
            if (ex.InnerException != null)
            {
                msg += Environment.NewLine + Environment.NewLine;
                msg += getExceptionMessage(ex.InnerException);
            }

            return msg;
        }

        private string getAssemblyVersionString()
        {
            // A Build of 731 appends the short date 731 days after the reference date; a Build of
            // 730 or less appends nothing.
            Version v = _asm.GetName().Version;
            string timestamp = v.ToString();

            // Build number is days from jan 1, 2000.. if it reaches high 
            // enough, it should show a actual date
            if (v.Build > 730)
            {
                DateTime refDate = new DateTime(2000, 1, 1);
                DateTime build = refDate.AddDays(Convert.ToDouble(v.Build));
                timestamp += " [" + build.ToShortDateString() + "]";
            }

            return timestamp;
        }

        private string getAssemblyInfo(Assembly asm)
        {
            var sb = new StringBuilder();
            var nl = Environment.NewLine;
            sb.Append(nl + nl + "Assembly Info");
            sb.Append(nl + nl + "=============");
            sb.Append(nl + nl + "Name: " + asm.GetName().Name);
            sb.Append(nl + nl + "Version: " + asm.GetName().Version.ToString());
            sb.Append(nl + nl + "Codebase: " + asm.CodeBase);
            sb.Append(nl + nl + "In the GAC? " + asm.GlobalAssemblyCache.ToString());
            sb.Append(nl + nl + "Image Runtime Version: " + asm.ImageRuntimeVersion);
            sb.Append(nl + nl + "Referenced Assemblies:");
            AssemblyName[] refAssemblies = asm.GetReferencedAssemblies();
            if (refAssemblies == null || refAssemblies.Length == 0)
            {
                sb.Append(nl + "NONE!");
            }
            else
            {
                foreach (AssemblyName refAsm in refAssemblies)
                {
                    sb.AppendFormat(nl + "  {0}  {1}", refAsm.Name, refAsm.Version);
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Also stores the application name in logFileName as a side effect; the caller then
        /// overwrites it with the returned path. The unique form appends a yyyy-MM-dd-HHmmss stamp
        /// to the application name before ".log".
        /// </summary>
        private string getLogFileName()
        {
            string fileName = null;
            this.logFileName = applicationName;
            if (uniqueFileName)
            {            
                fileName = Path.Combine(logDirectory, logFileName + DateTime.Now.ToString("yyyy-MM-dd-HHmmss") + ".log");
            }
            else
                fileName = Path.Combine(logDirectory, logFileName + ".log");

            return fileName;
        }

        private string getMailtoCommand()
        {
            // Reads the default value of the mailto open command in the registry.
            RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Classes\mailto\shell\open\command");
            String mailtoCommand = key.GetValue("").ToString();

            // The command is rejected unless it contains OUTLOOK, and also when OUTLOOK EXPRESS
            // appears after its first character.
            if (mailtoCommand.ToUpper().IndexOf("OUTLOOK") < 0)
                throw new System.Exception(ExceptionResources.String_OnlyOutlookEmailIsSupported);
            else if (mailtoCommand.ToUpper().IndexOf("OUTLOOK EXPRESS") > 0)
                throw new System.Exception(ExceptionResources.String_OnlyOutlookEmailIsSupportedNotOutlookExpress);

            return mailtoCommand;
        }

        #endregion
    }
}
