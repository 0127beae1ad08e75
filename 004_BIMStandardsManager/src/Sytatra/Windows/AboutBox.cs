using System;
using System.Reflection;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using BIMStandardsManager;

namespace Sytatra.Windows
{
    internal partial class AboutBox : Form
    {
        /// <summary>
        /// Sets the title, icon and label fonts, then appends the file version to label1.
        /// </summary>
        public AboutBox()
        {
            InitializeComponent();
            Text = BIMStandardsManager.Resources.CommonResources.String_About;
            Icon = BIMStandardsManager.Resources.CommonResources.RVT_MR_launch;
            // Rich text doesn't allow the Frutiger Next LT W1G font family, so defaults to Lucida Sans.. Lucida was failing, so, bailed on rich text, and switched back to label.
            label2.Font = new Font("Frutiger Next LT W1G", 14f, FontStyle.Regular);
            label1.Font = new Font("Frutiger Next LT W1G", 14f, FontStyle.Regular);
            label1.Text += string.Format(" ({0}: {1})",BIMStandardsManager.Resources.CommonResources.String_Build, getVersionString());
        }

        #region Assembly Attribute Accessors

        /// <summary>
        /// Falls back to the file name from CodeBase when the Title attribute is missing or is an
        /// empty string.
        /// </summary>
        public string AssemblyTitle
        {
            get
            {
                // Get all Title attributes on this assembly
                object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyTitleAttribute), false);
                // If there is at least one Title attribute
                if (attributes.Length > 0)
                {
                    // Select the first one
                    AssemblyTitleAttribute titleAttribute = (AssemblyTitleAttribute)attributes[0];
                    // If it is not an empty string, return it
                    if (titleAttribute.Title != "")
                        return titleAttribute.Title;
                }
                // If there was no Title attribute, or if the Title attribute was the empty string, return the .exe name
                return System.IO.Path.GetFileNameWithoutExtension(Assembly.GetExecutingAssembly().CodeBase);
            }
        }

        public string AssemblyDescription
        {
            get
            {
                // Get all Description attributes on this assembly
                object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyDescriptionAttribute), false);
                // If there aren't any Description attributes, return an empty string
                if (attributes.Length == 0)
                    return "";
                // If there is a Description attribute, return its value
                return ((AssemblyDescriptionAttribute)attributes[0]).Description;
            }
            set
            {

            }
        }

        public string AssemblyProduct
        {
            get
            {
                // Get all Product attributes on this assembly
                object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyProductAttribute), false);
                // If there aren't any Product attributes, return an empty string
                if (attributes.Length == 0)
                    return "";
                // If there is a Product attribute, return its value
                return ((AssemblyProductAttribute)attributes[0]).Product;
            }
        }

        public string AssemblyCopyright
        {
            get
            {
                // Get all Copyright attributes on this assembly
                object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false);
                // If there aren't any Copyright attributes, return an empty string
                if (attributes.Length == 0)
                    return "";
                // If there is a Copyright attribute, return its value
                return ((AssemblyCopyrightAttribute)attributes[0]).Copyright;
            }
        }

        public string AssemblyCompany
        {
            get
            {
                // Get all Company attributes on this assembly
                object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyCompanyAttribute), false);
                // If there aren't any Company attributes, return an empty string
                if (attributes.Length == 0)
                    return "";
                // If there is a Company attribute, return its value
                return ((AssemblyCompanyAttribute)attributes[0]).Company;
            }
        }

        public string AssemblyTrademark
        {
            get
            {
                // Get all Trademark attributes on this assembly
                object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyTrademarkAttribute), false);
                // If there aren't any Trademark attributes, return an empty string
                if (attributes.Length == 0)
                    return "";
                // If there is a Trademark attribute, return its value
                return ((AssemblyTrademarkAttribute)attributes[0]).Trademark;
            }
        }
        #endregion


        private void sytatraLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Process.Start with a URL passes it to the shell, which opens it in the default
            // browser.
            System.Diagnostics.Process.Start("http://www.vendor.example");
        }

        private void onRTFLinkClicked(object sender, LinkClickedEventArgs e)
        {
            // The link text from the rich text box is passed to the shell to open.
            System.Diagnostics.Process.Start(e.LinkText);
        }

        private string getText()
        {
            // about box text:
            string s = string.Format("{0} {1}: {2}", BIMStandardsManager.Resources.CommonResources.String_ModelReview, BIMStandardsManager.Resources.CommonResources.String_Version, getVersionString());
            s += Environment.NewLine + Environment.NewLine + 
                BIMStandardsManager.Resources.CommonResources.String_TechnicalSupport + ": " + Environment.NewLine;
            s += "  " + BIMStandardsManager.Resources.CommonResources.String_SupportForumsAspx + Environment.NewLine;
            s += "  " + BIMStandardsManager.Resources.CommonResources.String_SupportEmail + Environment.NewLine;
            s += "  " + BIMStandardsManager.Resources.CommonResources.String_SupportTelephone + Environment.NewLine;
            s += Environment.NewLine;
            s += getDFARSText();
            s += Environment.NewLine + Environment.NewLine + BIMStandardsManager.Resources.CommonResources.String_SupportCopyright +
                Environment.NewLine + BIMStandardsManager.Resources.CommonResources.String_SupportTrademark;
            return s;
        }

        /// <summary>
        /// Get the version of this application (link labels, etc)
        /// </summary>
        /// <returns></returns>
        private string getVersionString()
        {
            // This is the Win32 file version of the file on disk, which can differ from the
            // assembly version used in NiceException reports.
            var ver = System.Diagnostics.FileVersionInfo.GetVersionInfo(System.Reflection.Assembly.GetExecutingAssembly().Location).FileVersion;
            return ver;
        }

        /// <summary>
        /// The resource heading is followed by a colon and a line break, and then comes the body
        /// text.
        /// </summary>
        private string getDFARSText()
        {
            string s = BIMStandardsManager.Resources.CommonResources.String_USGovernmentRestrictedRights +
                ":" + Environment.NewLine + BIMStandardsManager.Resources.CommonResources.String_ThisSoftwareProductAndDocumentation;
        
            return s;
        }
    }
}
