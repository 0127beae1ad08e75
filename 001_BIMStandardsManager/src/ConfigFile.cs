/*
 * Loads, holds and saves the add-in's XML configuration, ModelReview.config, kept beside the
 * assembly. The ConfigFile constructor reads the document once and, in a fixed order, extracts the
 * output path, logging flag, plugin folder, event check-file slots, check options and culture into
 * fields, while CheckFiles is read lazily. Token paths ([BIM], [MYDOCS]) are expanded on read, and
 * the unexpanded forms are kept for writing back. SaveFile pushes the fields into the same
 * in-memory XmlDocument and writes it over the file. The static culture helpers apply the
 * configured culture to the current thread and resource classes, then restore the thread's
 * previous cultures.
 */
using BIMStandardsManager.Helpers;
using BIMStandardsManager.Resources;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Xml;

namespace BIMStandardsManager
{
    /// <summary>
    /// Holds the check file assigned to each document event, split into a project list and a family
    /// list. DocEventHandlers reads them by casting event enum values to list indices, and SaveFile
    /// serializes this object into the Events element.
    /// </summary>
    public class EventsAndCheckFiles
    {
        List<EventCheckFile> mProjectEventsCheckFiles = null;
        List<EventCheckFile> mFamilyEventsCheckFiles = null;

        public List<EventCheckFile> ProjectEventsCheckFiles
        {
            get
            {
                return mProjectEventsCheckFiles;
            }
            set
            {
                mProjectEventsCheckFiles = value;
            }
        }

        public List<EventCheckFile> FamilyEventsCheckFiles
        {
            get
            {
                return mFamilyEventsCheckFiles;
            }
            set
            {
                mFamilyEventsCheckFiles = value;
            }
        }

        public EventsAndCheckFiles()
        {

        }

        /// <summary>
        /// Builds the default used when the config has no Events element: three project slots and
        /// two family slots, each with an empty path. The slot counts must cover every enum value
        /// DocEventHandlers uses as an index, or lookups there go out of range.
        /// </summary>
        public static EventsAndCheckFiles CreateInitialInstance()
        {
            EventsAndCheckFiles Instance = new EventsAndCheckFiles();

            Instance.ProjectEventsCheckFiles = new List<EventCheckFile>();
            for (int i = 0; i < 3; i++)
            {
                EventCheckFile NewEventCheckFile = new EventCheckFile();
                NewEventCheckFile.CheckFilePath = string.Empty;
                Instance.ProjectEventsCheckFiles.Add(NewEventCheckFile);
            }

            Instance.FamilyEventsCheckFiles = new List<EventCheckFile>();
            for (int i = 0; i < 2; i++)
            {
                EventCheckFile NewEventCheckFile = new EventCheckFile();
                NewEventCheckFile.CheckFilePath = string.Empty;
                Instance.FamilyEventsCheckFiles.Add(NewEventCheckFile);
            }

            return Instance;
        }
    }

    public class ConfigFile
    {
        /// <summary>
        /// _filename is set by getFileName to ModelReview.config in the assembly's directory;
        /// _xmldoc is the loaded document that the readers and SaveFile all work on.
        /// </summary>
        private string _filename;
        private XmlDocument _xmldoc;
        private List<CheckFile> _checkFiles;
        /// <summary>
        /// _outputPath holds the expanded path, while _originalOutputPath keeps the text as written
        /// in the XML, with any [MYDOCS] token intact.
        /// </summary>
        private string _outputPath;
        private string _originalOutputPath;
        private string _alternatePluginFolder = string.Empty;
        private bool _loggingEnabled = false;
        private string mCulture = null;
        private EventsAndCheckFiles mEventsSetting = null;
        private CheckOptions mCheckOptions = null;

        public ConfigFile()
        {
            getFileName();
            if (!File.Exists(_filename))
            {
                throw new FileNotFoundException(string.Format(ExceptionResources.String_TheConfigurationFileWasNotFound, _filename));
            }
            _xmldoc = new XmlDocument();
            // Clearing the resolver stops the loader from fetching external DTDs or entities
            // referenced by the file.
            _xmldoc.XmlResolver = null;
            _xmldoc.Load(_filename);
            // Each of these steps reads _xmldoc, so they must follow Load. A malformed file makes
            // Load throw, and no ConfigFile is created.
            this.GetOutputPath();
            setupLogging();
            setPluginInfo();
            GetEventsSetting();
            GetCulture();
        }

        public string OutputPath
        {
            get
            {
                // The XML is re-read only when the field is the empty string. A null field, which
                // is left when the config has no OutputPath node, is returned as null.
                if (_outputPath == string.Empty)
                {
                    this.GetOutputPath();
                }
                return _outputPath;
            }
            set
            {
                // Setting the value expands [MYDOCS] immediately, so the stored value is the
                // expanded path; OriginalOutputPath is not updated here.
                _outputPath = value;
                parseOutputFile();
            }
        }

        public string OriginalOutputPath
        {
            get
            {
                return _originalOutputPath;
            }
            set
            {
                _originalOutputPath = value;
            }
        }

        public List<CheckFile> CheckFiles
        {
            get
            {
                // On the first read this parses StandardsFiles. When the config has no File
                // entries, GetCheckFiles returns null without setting the field, so each later
                // read parses again and still yields null.
                if (_checkFiles == null)
                {
                    this.GetCheckFiles();
                }
                return _checkFiles;
            }
            set
            {
                _checkFiles = value;
            }
        }

        public bool LoggingEnabled
        {
            get { return _loggingEnabled; }
        }

        public string AlternatePluginFolder
        {
            get { return _alternatePluginFolder; }
            set { _alternatePluginFolder = value; }
        }

        public EventsAndCheckFiles EventsSetting
        {
            get { return mEventsSetting; }
        }

        public CheckOptions CheckOptions
        {
            get { return mCheckOptions; }
            set { mCheckOptions = value; }
        }

        public string Culture
        {
            get { return mCulture; }
            set { mCulture = value; }
        }

        public CheckFile[] GetCheckFiles()
        {
            if (_xmldoc == null)
            {
                throw new Exception(ExceptionResources.String__xmldocIsNullInConfigFileClass);
            }
            // Each File element needs both Path and Name attributes. Path is checked first, so an
            // entry missing both reports the missing Path.
            XmlNodeList XmlNodeCheckFiles;
            XmlNodeCheckFiles = _xmldoc.SelectNodes("/configuration/StandardsFiles/File");
            if (XmlNodeCheckFiles == null || XmlNodeCheckFiles.Count == 0)
            {
                return null;
            }
            List<CheckFile> list = new List<CheckFile>();
            foreach (XmlNode node in XmlNodeCheckFiles)
            {
                //verify that config has both Name and Path attributes.  If not, throw exception.
                if (node.Attributes.GetNamedItem("Path") == null)
                {
                    throw new Exception(ExceptionResources.String_PathAttributeMissingOnConfigFileEntry + node.InnerXml);
                }
                string path = node.Attributes["Path"].InnerText;
                string originalPath = path;
                // Example: Path="[BIM]\Checks\Walls.xml" with DLLPath C:\AddIn gives
                // C:\AddIn\Checks\Walls.xml for loading, while originalPath keeps the token for
                // SaveFile.
                path = path.Replace("[BIM]", SessionManager.GetInstance().DLLPath);

                if (node.Attributes.GetNamedItem("Name") == null)
                {
                    throw new Exception(ExceptionResources.String_NameAttributeMissingOnConfigFileEntry + node.InnerXml);
                }

                //add the check file to the list in the config object.
                CheckFile check = new CheckFile(path, originalPath,
                node.Attributes["Name"].InnerText);
                list.Add(check);
            }
            // The cached list and the returned array are both built here, replacing any list set
            // earlier through the CheckFiles setter.
            _checkFiles = list;

            return list.ToArray();
        }

        public string GetOutputPath()
        {
            // With no OutputPath node the temp folder is returned but not stored, so _outputPath
            // and _originalOutputPath keep their previous values.
            XmlNode node = _xmldoc.SelectSingleNode("/configuration/OutputPath");
            if (node == null)
            {
                return Path.GetTempPath();
            }

            string outputPath = node.InnerText;
            _outputPath = outputPath;
            _originalOutputPath = outputPath;
            parseOutputFile();
            return _outputPath;
        }

        public void SaveFile()
        {
            XmlNode parentNode = _xmldoc.SelectSingleNode("/configuration");
            XmlNode parentNode1 = _xmldoc.SelectSingleNode("/configuration/StandardsFiles");
            // RemoveAll clears every child and attribute of StandardsFiles, so entries removed
            // from _checkFiles also disappear from the saved file.
            parentNode1.RemoveAll();
            foreach (CheckFile checkFile in _checkFiles)
            {
                XmlElement fileNode = _xmldoc.CreateElement("File");
                parentNode1.AppendChild(fileNode);

                XmlAttribute attribute = _xmldoc.CreateAttribute("Name");
                attribute.InnerText = checkFile.Description;
                fileNode.Attributes.Append(attribute);

                attribute = _xmldoc.CreateAttribute("Path");
                // OriginalPath is written back, so tokens such as [BIM] survive a save instead of
                // being replaced by the machine-specific expanded path.
                attribute.InnerText = checkFile.OriginalPath;
                fileNode.Attributes.Append(attribute);
            }
            // Writes the current _outputPath, in which [MYDOCS] has already been expanded.
            // setXmlValue only updates an existing node; if the node is missing, it logs and
            // writes nothing.
            setXmlValue("/configuration/OutputPath", _outputPath);

            // An empty plugin folder leaves any existing PluginFolder node as it is rather than
            // clearing it.
            if (!string.IsNullOrEmpty(_alternatePluginFolder))
            {
                XmlNode PluginFolderNode = _xmldoc.SelectSingleNode("/configuration/PluginFolder");
                if (PluginFolderNode == null)
                {
                    //No Plugin Folder node exists.  Create one.
                    PluginFolderNode = _xmldoc.CreateElement("PluginFolder");
                    parentNode.AppendChild(PluginFolderNode);
                }
                PluginFolderNode.InnerText = _alternatePluginFolder;
            }

            // Events and Options are removed and rebuilt from the current objects on each save,
            // then appended at the end of the configuration element.
            XmlNode EventsConfigXmlNode = parentNode.SelectSingleNode("./Events");
            if (EventsConfigXmlNode != null)
            {
                parentNode.RemoveChild(EventsConfigXmlNode);
            }
            XmlElement EventsConfigXmlElement = parentNode.OwnerDocument.CreateElement("Events");
            parentNode.AppendChild(EventsConfigXmlElement);
            XmlHelper.Serialize2XmlElement(this.mEventsSetting, EventsConfigXmlElement);

            XmlNode OptionsConfigXmlNode = parentNode.SelectSingleNode("./Options");
            if (OptionsConfigXmlNode != null)
            {
                parentNode.RemoveChild(OptionsConfigXmlNode);
            }
            XmlElement OptionsConfigXmlElement = parentNode.OwnerDocument.CreateElement("Options");
            parentNode.AppendChild(OptionsConfigXmlElement);
            XmlHelper.Serialize2XmlElement(this.mCheckOptions, OptionsConfigXmlElement);


            _xmldoc.Save(_filename);
        }

        private void getFileName()
        {
            var executingDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            _filename = Path.Combine(executingDirectory, "ModelReview.config");
        }

        private void parseOutputFile()
        {
            // Example: "[MYDOCS]\Reviews" becomes the user's Documents folder followed by
            // \Reviews; paths without the token are unchanged.
            _outputPath = _outputPath.Replace("[MYDOCS]", Environment.GetFolderPath(Environment.SpecialFolder.Personal));
        }

        private void setupLogging()
        {
            if (_xmldoc == null)
            {
                return;
            }
            XmlNode node = _xmldoc.SelectSingleNode("/configuration/Logging");
            // Only the exact text 1 enables logging; any other value, including true, leaves it
            // off.
            if (node != null && node.InnerText == "1")
            {
                _loggingEnabled = true;
            }
        }

        private void setPluginInfo()
        {
            if (_xmldoc == null)
            {
                return;
            }
            XmlNode node = _xmldoc.SelectSingleNode("/configuration/PluginFolder");
            if (node != null)
            {
                _alternatePluginFolder = node.InnerText;
            }
        }

        /// <summary>
        /// Loads Options as well as Events. A missing element falls back to CreateInitialInstance
        /// or to a default CheckOptions respectively.
        /// </summary>
        private void GetEventsSetting()
        {
            var ConfigurationXmlNode = _xmldoc.SelectSingleNode("/configuration");
            var EventsConfigXmlNode = ConfigurationXmlNode.SelectSingleNode("./Events");
            if (EventsConfigXmlNode != null)
            {
                this.mEventsSetting = XmlHelper.ReadFromXmlNode<EventsAndCheckFiles>(EventsConfigXmlNode);
            }
            else
            {
                this.mEventsSetting = EventsAndCheckFiles.CreateInitialInstance();
            }

            ConfigurationXmlNode = _xmldoc.SelectSingleNode("/configuration");
            var OptionsConfigXmlNode = ConfigurationXmlNode.SelectSingleNode("./Options");
            if (OptionsConfigXmlNode != null)
            {
                this.mCheckOptions = XmlHelper.ReadFromXmlNode<CheckOptions>(OptionsConfigXmlNode);
            }
            else
            {
                this.mCheckOptions = new CheckOptions();
            }
        }

        private void setXmlValue(string xPath, string value)
        {
            XmlNode node = _xmldoc.SelectSingleNode(xPath);
            if (node == null)
            {
                Logging.WriteLog("SetXmlValue: Did not find config entry: " + xPath);
                return;
            }
            node.InnerText = value;
        }

        /// <summary>
        /// Returns null, after logging, when the path matches no node, so callers must handle a
        /// missing entry.
        /// </summary>
        private string getXmlValue(string xPath)
        {
            XmlNode node = _xmldoc.SelectSingleNode(xPath);
            if (node == null)
            {
                Logging.WriteLog("getXMLvalue: Did not find config entry: " + xPath);
                return null;
            }
            return node.InnerText;
        }

        private void GetCulture()
        {
            var cultureNode = _xmldoc.SelectSingleNode("/configuration/Culture");
            if (cultureNode != null)
            {
                this.mCulture = cultureNode.InnerText;
            }
            else
            {
                // Without a Culture node, the thread's current UI culture name is used, so
                // SetCurrentCulture then leaves the UI culture unchanged.
                this.mCulture = Thread.CurrentThread.CurrentUICulture.Name;
            }
        }

        /// <summary>
        /// Constructs a fresh ConfigFile, which re-reads the file on every call. A missing config
        /// throws FileNotFoundException, and an unknown culture name makes the CultureInfo
        /// constructor throw. Formatting and UI cultures are both set to the same value, and the
        /// three resource classes are pinned to it explicitly.
        /// </summary>
        public static void SetCurrentCulture()
        {
            ConfigFile cf = new ConfigFile();
            CultureInfo ci = new CultureInfo(cf.Culture);
            Thread.CurrentThread.CurrentCulture = ci;
            Thread.CurrentThread.CurrentUICulture = ci;

            CommonResources.Culture = ci;
            ExceptionResources.Culture = ci;
            MiscResources.Culture = ci;
        }

        /// <summary>
        /// Restores only the two thread cultures; the resource classes keep the culture assigned by
        /// SetCurrentCulture until it runs again.
        /// </summary>
        public static void RecoverSystemCulture(CultureInfo cultureInfo, CultureInfo cultureInfoUI)
        {
            Thread.CurrentThread.CurrentCulture = cultureInfo;
            Thread.CurrentThread.CurrentUICulture = cultureInfoUI;
        }
    }

    public class CheckOptions
    {
        /// <summary>
        /// The default of 100 applies when the config has no Options element.
        /// </summary>
        int mMaxElementToReport = 100;

        public CheckOptions() { }

        public int MaxElementToReport
        {
            get
            {
                return mMaxElementToReport;
            }
            set
            {
                mMaxElementToReport = value;
            }
        }
    }
}
