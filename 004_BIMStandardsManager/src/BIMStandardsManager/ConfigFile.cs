/*
 * Loads the ModelReview.config XML file that sits beside the running assembly and reads the UI
 * culture from it, falling back to the thread's current UI culture when the file names none.
 * SetCurrentCulture builds a ConfigFile and applies that culture to the current thread and to the
 * three resource classes, and RecoverSystemCulture puts back cultures a caller saved earlier.
 */
using System.IO;
using System.Reflection;
using System.Xml;
using System.Threading;
using System.Globalization;
using BIMStandardsManager.Resources;

namespace BIMStandardsManager
{
    public class ConfigFile
    {
        private string _filename;
        private XmlDocument _xmldoc;
        private string mCulture;

        /// <summary>
        /// Throws FileNotFoundException when the file is absent; XmlDocument.Load also throws on
        /// malformed XML. The culture is resolved once, here.
        /// </summary>
        public ConfigFile()
        {
            getFileName();

            if (!File.Exists(_filename))
            {
                throw new FileNotFoundException(string.Format(ExceptionResources.String_TheConfigurationFileWasNotFound, _filename));
            }
            _xmldoc = new XmlDocument();
            _xmldoc.Load(_filename);

            GetCulture();
        }

        /// <summary>
        /// The setter changes only the in-memory value; nothing is written back to the file.
        /// </summary>
        public string Culture
        {
            get { return mCulture; }
            set { mCulture = value;}
        }

        private void getFileName()
        {
            string path = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            // Located by the executing assembly's folder, so the working directory has no effect.
            _filename = Path.Combine(path, "ModelReview.config");
        }

        private void GetCulture()
        {
            XmlNode lboxNode = _xmldoc.SelectSingleNode("/configuration/Culture");
            if (lboxNode != null)
            {
                mCulture = lboxNode.InnerText;
            }
            else
            {
                this.mCulture = System.Threading.Thread.CurrentThread.CurrentUICulture.Name;
            }
            
        }

        /// <summary>
        /// Throws if the config file is missing, and the CultureInfo constructor throws for an
        /// unknown culture name.
        /// </summary>
        public static void SetCurrentCulture()
        {
            ConfigFile cf = new ConfigFile();
            
            CultureInfo ci = new CultureInfo(cf.Culture);

            System.Threading.Thread.CurrentThread.CurrentCulture = ci;
            System.Threading.Thread.CurrentThread.CurrentUICulture = ci;

            BIMStandardsManager.Resources.CommonResources.Culture = ci;
            BIMStandardsManager.Resources.ExceptionResources.Culture = ci;
            BIMStandardsManager.Resources.MiscResources.Culture = ci;

        }

        /// <summary>
        /// Takes both cultures separately because they may differ; the caller has to capture them
        /// before calling SetCurrentCulture.
        /// </summary>
        public static void RecoverSystemCulture(System.Globalization.CultureInfo cultureInfo, System.Globalization.CultureInfo cultureInfoUI )
        {
            System.Threading.Thread.CurrentThread.CurrentCulture = cultureInfo;
            System.Threading.Thread.CurrentThread.CurrentUICulture = cultureInfoUI;
        }
    }
}
