using System;
using System.Diagnostics;
using System.Windows.Forms;
using BIMStandardsManager.Resources;

namespace BIMStandardsManager.Helpers
{
    /// <summary>
    /// Help topics for the windows. Context ids are keys of OurResManager's ContextId resource,
    /// whose values are the topics' URLs.
    /// </summary>
    public static class UtilityHelper
    {
        public const string DefaultHelpContextID = "HID_MR_MANAGE";

        /// <summary>
        /// "HID_MR_" + the check's class name in upper case (e.g. HID_MR_MODELFILESIZE), or the
        /// general topic when there is no check or no topic for its class.
        /// </summary>
        public static string GetCurrentCheckHelpContextID(Check check)
        {
            if (check == null)
            {
                return DefaultHelpContextID;
            }

            string contextId = "HID_MR_" + check.GetType().Name.ToUpperInvariant();
            try
            {
                if (OurResManager.OurResManager.ReadContextIdURL(contextId) != null)
                {
                    return contextId;
                }
            }
            catch (Exception ex)
            {
                Logging.WriteLog(Logging.GetExceptionMessage(ex));
            }
            return DefaultHelpContextID;
        }

        /// <summary>
        /// Opens the URL of the help topic in the default browser; tells the user when it cannot.
        /// </summary>
        public static void ShowHelpInRevit(string contextId)
        {
            string url = null;
            try
            {
                url = OurResManager.OurResManager.ReadContextIdURL(contextId);
                if (string.IsNullOrEmpty(url))
                {
                    throw new ApplicationException(contextId);
                }
                // The topic is relative to the add-in's folder, beside ModelReview.dll. The folder is
                // taken as a file URI, so that the topic's #anchor stays an anchor.
                url = new Uri(new Uri(new Uri(typeof(UtilityHelper).Assembly.Location).AbsoluteUri), url).AbsoluteUri;
                // Mono's shell start opens no documents, so elsewhere than on Windows the desktop's
                // opener is handed the topic.
                if (Environment.OSVersion.Platform != PlatformID.Win32NT)
                    Process.Start("xdg-open", url);
                else
                    Process.Start(url);
            }
            catch (Exception ex)
            {
                Logging.WriteLog(Logging.GetExceptionMessage(ex));
                MessageBox.Show(ExceptionResources.String_Error + ": " + (url ?? contextId) + Environment.NewLine + ex.Message,
                    CommonResources.String_ModelReview, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }
    }
}
