using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using BIMreviewPlugins;
using BIMStandardsManager;
using BIMStandardsManager.Results;
using BIMStandardsManager.Resources;
using BIMStandardsManager.Helpers;
using BIMStandardsManager.Windows.CheckDetailControls;

namespace BIMStandardsManager.Checks
{
    /// <summary>
    /// Class to represent a plugin check
    /// </summary>
    class PluginCheck : Check
    {
        #region Fields

        /// <summary>
        /// The plugin object
        /// </summary>
        private IPluginCheck _plugin;

        /// <summary>
        /// The plugin name
        /// </summary>
        private String _pluginName;
        /// <summary>
        /// The plugin name
        /// </summary>
        public String PluginName
        {
            get { return _pluginName; }
            set { _pluginName = value; }
        }

        /// <summary>
        /// The plugin's GUID
        /// </summary>
        private String _pluginGUID;
        /// <summary>
        /// The plugin's GUID
        /// </summary>
        public String PluginGUID
        {
            get { return _pluginGUID; }
            set { _pluginGUID = value; }
        }

        /// <summary>
        /// The assembly the plugin came from
        /// </summary>
        private Assembly _pluginAsm;
        /// <summary>
        /// The assembly the plugin came from
        /// </summary>
        public Assembly PluginAssembly
        {
            get { return _pluginAsm; }
        }
        /// <summary>
        /// Whether the plugin is configurable
        /// </summary>
        private Boolean _configurable;
        /// <summary>
        /// Whether the plugin is configurable
        /// </summary>
        public Boolean Configurable
        {
            get { return _configurable; }
            set { _configurable = value; }
        }
        /// <summary>
        /// Configuration Data
        /// </summary>
        private String _configData;
        /// <summary>
        /// Configuration Data
        /// </summary>
        public String ConfigData
        {
            get { return _configData; }
            set { _configData = value; }
        }

        /// <summary>
        /// The plugin type name
        /// </summary>
        private String _pluginTypeName;

        /// <summary>
        /// Sub Types to filter to
        /// </summary>
        private String[] _filterSubTypes;
        /// <summary>
        /// Sub Types to filter to
        /// </summary>
        public String[] FilterSubTypes
        {
            get { return _filterSubTypes; }
            // The subtypes are pushed to the filter straight away, but only when it is a
            // RevitElementFilter.
            set
            {
                _filterSubTypes = value;
                setFilterSubTypes();
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Display Name
        /// </summary>
        public override string DisplayName
        {
            get
            {
                return (CheckResources.String_Plugin + _pluginName);
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Constructor for Check
        /// </summary>
        /// <param name="name">The name of the check</param>
        /// <param name="isCondition">Whether the check is a condition (does not influence overal status)</param>
        public PluginCheck(String name, Boolean isCondition)
            : base(name, isCondition)
        {
            // The base constructor may already have set a filter. A NoFilter is only the default
            // when none exists.
            if (this._filter == null)
            {
                this._filter = new NoFilter();
            }

            this._outputMessageFail = "<B>%CheckName%: %CheckResult%</B><BR/><BR/>";
            this._outputMessagePass = "<B>%CheckName%: %CheckResult%</B><BR/><BR/>";
            this._detailWindowControl = typeof(PluginDetails);
            this._resultsType = typeof(PluginCheckResult);

            // Plugin checks are not marked correctable, even though Correct forwards to the
            // plugin.
            this._correctable = false;
        }

        /// <summary>
        /// Constructor for checks
        /// </summary>
        /// <param name="name">The name of the check</param>
        /// <param name="plugin">The plugin for the check</param>
        /// <param name="asm">The assembly the plugin is from</param>
        /// <param name="isCondition">Whether this is a condition</param>
        public PluginCheck(String name, IPluginCheck plugin, Assembly asm, Boolean isCondition)
            : base(name, isCondition)
        {
            // This constructor is for a newly added plugin. Checks loaded from XML use the other
            // constructor, followed by FromXml.
            this._plugin = plugin;
            this._pluginAsm = asm;
            // The full type name is what FromXml uses to find the plugin again, so it has to stay
            // stable between sessions.
            this._pluginTypeName = plugin.GetType().FullName;
            this._pluginName = plugin.GetType().Name;
            this._outputMessageFail = "<B>%CheckName%: %CheckResult%</B><BR/><BR/>";
            this._outputMessagePass = "<B>%CheckName%: %CheckResult%</B><BR/><BR/>";
            this._detailWindowControl = typeof(PluginDetails);
            this._resultsType = typeof(PluginCheckResult);

            this._correctable = false;

            //Configure the plugin check
            PluginCheckResult pcr = (PluginCheckResult)Activator.CreateInstance(this._resultsType, this, null);
            this._plugin.Initialize(pcr);
            setFilter(pcr.Filter);
        }

        /// <summary>
        /// Run the check
        /// </summary>
        /// <param name="result">Plugin check result
        /// </param>
        public override void Run(CheckResult result)
        {
            PluginCheckResult pResult = result as PluginCheckResult;
            // The result is handed to the plugin as ICheckData. The plugin sets the status and
            // contents itself; this method does not set them.
            this._plugin.RunCheck(result as ICheckData);
        }

        /// <summary>
        /// Get report variables
        /// </summary>
        /// <returns></returns>
        public override List<ReportVariable> GetReportVariables()
        {
            List<ReportVariable> ret = base.GetReportVariables();
            // Any exception from the plugin is swallowed, so the base variables are still offered
            // when the plugin fails.
            try
            {
                List<BIMreviewPlugins.ReportVariable> vars = this._plugin.GetReportVariables();

                if (vars != null)
                {
                    foreach (BIMreviewPlugins.ReportVariable var in vars)
                    {
                        // Every plugin variable type other than Value is mapped to Table.
                        ReportVariable.VariableTypeEnum type = ReportVariable.VariableTypeEnum.Table;
                        if (var.VariableType == BIMreviewPlugins.ReportVariable.VariableTypeEnum.Value)
                        {
                            type = ReportVariable.VariableTypeEnum.Value;
                        }
                        // The variable name serves as both the label and the token to replace in
                        // the report.
                        ReportVariable rep = new ReportVariable(type, var.VariableName, var.VariableName);
                        ret.Add(rep);
                    }
                }
            }
            catch
            {
            }
            return ret;
        }

        /// <summary>
        /// Parse report
        /// </summary>
        /// <param name="result">Plugin check result</param>
        /// <param name="report">Check report</param>
        public override void ParseReport(CheckResult result, ref string report)
        {
            PluginCheckResult pcr = result as PluginCheckResult;
            if (pcr.ReplaceTokens != null)
            {
                // The token replacements are applied to the report, using the keys and values the
                // plugin put in ReplaceTokens.
                foreach (KeyValuePair<string, string> token in pcr.ReplaceTokens)
                {
                    if (report.Contains(token.Key))
                    {
                        report = report.Replace(token.Key, token.Value);
                    }
                }
            }
        }

        /// <summary>
        /// Build item tree
        /// </summary>
        /// <param name="result">Check result</param>
        /// <param name="node">Node to buld</param>
        public override void BuildItemTree(CheckResult result, TreeNode node)
        {
            PluginCheckResult pcr = result as PluginCheckResult;
            // The plugin's own tree is added as one child node, and the tree's contents are built
            // by the plugin.
            node.Nodes.Add(pcr.ResultsTree);
        }

        /// <summary>
        /// Correct check
        /// </summary>
        /// <param name="res"></param>
        public override void Correct(CheckResult res)
        {
            PluginCheckResult pcr = res as PluginCheckResult;
            // A null window is passed, so the plugin receives no owner form for its correction.
            this._plugin.CorrectCheck(null, pcr);
        }

        /// <summary>
        /// Save check to XMl
        /// </summary>
        /// <param name="parent">Parent node</param>
        public override void ToXml(XmlElement parent)
        {
            base.ToXml(parent);

            // The child element names must match the paths read in FromXml. The type name, not the
            // display name, is what locates the plugin again.
            XmlElement plugin = parent.OwnerDocument.CreateElement("Details");
            parent.AppendChild(plugin);

            XmlElement pluginName = parent.OwnerDocument.CreateElement("pluginName");
            plugin.AppendChild(pluginName);
            pluginName.InnerText = _pluginName;

            XmlElement pluginType = parent.OwnerDocument.CreateElement("pluginType");
            plugin.AppendChild(pluginType);
            pluginType.InnerText = _pluginTypeName;

            XmlElement pluginGUID = parent.OwnerDocument.CreateElement("pluginGUID");
            plugin.AppendChild(pluginGUID);
            pluginGUID.InnerText = _pluginGUID;

            XmlElement configData = parent.OwnerDocument.CreateElement("configData");
            plugin.AppendChild(configData);
            // The configuration data is stored as an opaque string, and only the plugin interprets
            // it.
            configData.InnerText = _configData;
        }

        /// <summary>
        /// Load check from XMl
        /// </summary>
        /// <param name="checkNode">Check node</param>
        public override void FromXml(XmlNode checkNode)
        {
            base.FromXml(checkNode);
            XmlNode plugin = checkNode.SelectSingleNode("./Details");
            if (plugin != null)
            {
                // Each missing child node leaves the field unchanged.
                XmlNode pName = plugin.SelectSingleNode("./pluginName");
                if (pName != null)
                {
                    _pluginName = pName.InnerText;
                }
                XmlNode pType = plugin.SelectSingleNode("./pluginType");
                if (pType != null)
                {
                    _pluginTypeName = pType.InnerText;
                }
                XmlNode pGUID = plugin.SelectSingleNode("./pluginGUID");
                if (pGUID != null)
                {
                    _pluginGUID = pGUID.InnerText;
                }
                XmlNode conDat = plugin.SelectSingleNode("./configData");
                if (conDat != null)
                {
                    _configData = conDat.InnerText;
                }

                //Recreate the plugin from the plugin type
                Plugin pluginR = PluginController.GetPluginByTypeName(pType.InnerText);
                // If no loaded plugin has the saved type name, the check is logged and disabled
                // instead of throwing, so the rest of the check set still loads.
                if (pluginR == null)
                {
                    Helpers.Logging.WriteLog(CheckResources.String_UnableToFindPlugin + _pluginName);
                    this.Enabled = false;
                }
                else
                {
                    // The order matters. The plugin is activated, then it declares its filter
                    // type, then the matching filter is created and the saved filter settings are
                    // loaded into it. Loading the settings before setFilter would lose them,
                    // because setFilter replaces the filter object.
                    this._plugin = pluginR.Activate();
                    //Configure the plugin check
                    PluginCheckResult pcr = (PluginCheckResult)Activator.CreateInstance(this._resultsType, this, null);
                    this._plugin.Initialize(pcr);
                    this._pluginAsm = pluginR.Assembly;
                    setFilter(pcr.Filter);
                    this._filter.FromXML(checkNode.OwnerDocument, checkNode.SelectSingleNode("./Filter"));
                    // The subtypes are read back from the loaded filter so that FilterSubTypes
                    // matches what was saved.
                    this.getFilterSubTypes();
                }
            }
        }

        /// <summary>
        /// Configure the check if applicable
        /// </summary>
        /// <param name="form">Window calling method</param>
        public void Configure(Form form)
        {
            // Plugins that are not configurable are left as they are, and no result object is
            // created.
            if (!this._configurable)
            {
                return;
            }
            // A new result object is built only to give the plugin an ICheckData to configure
            // against.
            ICheckData data = (ICheckData)Activator.CreateInstance(this._resultsType, this, null);
            this._plugin.Configure(form, data);
            // The stored subtypes are re-applied to the filter after configuration.
            setFilterSubTypes();
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Map filter based on type
        /// </summary>
        /// <param name="fType">Filter Type</param>
        private void setFilter(CheckInfo.FilterType fType)
        {
            // The filter type comes from the plugin through pcr.Filter. Any value not listed here
            // throws.
            switch (fType)
            {
                case CheckInfo.FilterType.Elements:
                    this._filter = new RevitElementFilter();
                    break;
                case CheckInfo.FilterType.None:
                    this._filter = new NoFilter();
                    break;
                case CheckInfo.FilterType.PlanCircuits:
                    this._filter = new PlanCircuitFilter();
                    break;
                case CheckInfo.FilterType.Rooms:
                    RoomElementFilter rep = new RoomElementFilter();
                    this._filter = rep;
                    break;
                case CheckInfo.FilterType.Views:
                    this._filter = new ViewFilter();
                    break;
                default:
                    throw new Exception(BIMStandardsManager.Resources.ExceptionResources.String_UnableToMapFilterType + fType.ToString());
            }
        }

        /// <summary>
        /// Set the filter subtypes
        /// </summary>
        private void setFilterSubTypes()
        {
            // Subtypes only apply to RevitElementFilter. A null array leaves the filter's current
            // subtypes in place.
            if (this._filter is RevitElementFilter)
            {
                RevitElementFilter ref1 = this._filter as RevitElementFilter;
                if (_filterSubTypes != null)
                {
                    ref1.SetSubTypes(this._filterSubTypes);
                }
            }
        }

        /// <summary>
        /// Get filter subtypes
        /// </summary>
        private void getFilterSubTypes()
        {
            // For other filter types the stored subtypes are left untouched.
            if (this._filter is RevitElementFilter)
            {
                RevitElementFilter ref1 = this._filter as RevitElementFilter;
                this._filterSubTypes = ref1.GetSelectedSubTypes();
            }
        }
        #endregion
    }
}
