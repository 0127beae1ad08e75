/*
 * Adapts a CheckResult to the plugin-facing ICheckData interface. Most properties read and write
 * straight through to the inherited _check definition, so a plugin setting Name, messages, support
 * flags or Correctable changes the check itself, not just this result. Plugin-only settings are
 * reached by casting _check to Checks.PluginCheck. Result translates between the host's StatusEnum
 * and the plugin library's ResultType one member at a time. Tokens, opaque result data and a
 * results tree node are simply stored for the plugin.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using BIMreviewPlugins;

using RevitDbA = Autodesk.Revit.DB;
using RevitUi = Autodesk.Revit.UI;
using ExceptionString = BIMStandardsManager.Resources.ExceptionResources;
namespace BIMStandardsManager.Results {
    class PluginCheckResult : CheckResult, ICheckData   {
        #region Private fields
        private BIMreviewPlugins.CheckInfo.FilterType _filterType;
        /// <summary>
        /// Written by the Result setter. The Result getter does not read it; it derives its answer
        /// from _status.
        /// </summary>
        private BIMreviewPlugins.CheckInfo.ResultType _resultType;
        /// <summary>
        /// Backs both ReplaceTokens (read-only) and ReportTokens. A plugin that assigns
        /// ReportTokens therefore changes what ReplaceTokens returns.
        /// </summary>
        private Dictionary<string, string> _replaceTokens;
        private object _resultData;
        private TreeNode _tempNode;
        #endregion

        public Dictionary<string, string> ReplaceTokens {
            get { return _replaceTokens; }
        }

        #region Constructors

        public PluginCheckResult(Check defintion, RevitDocument document)
            : base(defintion, document) {
        }
        #endregion

        #region ICheckData Members

        /// <summary>
        /// Writes to _check, which is shared with the check definition, so renaming here renames
        /// the check.
        /// </summary>
        public String Name {
            get {
                return _check.Name;
            }
            set {
                _check.Name = value;
            }
        }

        public String Category {
            get {
                return _check.Category;
            }
            set {
                _check.Category = value;
            }
        }

        public CheckInfo.FilterType Filter {
            get {
                return _filterType;
            }
            set {
                _filterType = value;
            }
        }

        public String PassMessage {
            get {
                return _check.OutputMessagePassed;
            }

            set {
                _check.OutputMessagePassed = value;
            }
        }

        public String FailMessage {
            get {
                return _check.OutputMessageFailed;
            }

            set {
                _check.OutputMessageFailed = value;
            }
        }

        /// <summary>
        /// The setter writes only when _check is a PluginCheck; for any other check type the value
        /// is dropped without error. PluginName, PluginGUID and IsConfigurable follow the same
        /// pattern.
        /// </summary>
        public String ConfigData {
            get {
                if (_check != null) return (_check as Checks.PluginCheck).ConfigData;
                else return null;
            }
            set {
                Checks.PluginCheck pluginCheck = _check as Checks.PluginCheck;
                if (pluginCheck != null) pluginCheck.ConfigData = value;
            }
        }

        public String PluginName {
            get {
                if (_check != null) return (_check as Checks.PluginCheck).PluginName;
                else return null;
            }
            set {
                Checks.PluginCheck pluginCheck = _check as Checks.PluginCheck;
                if (pluginCheck != null) pluginCheck.PluginName = value;
            }
        }

        public string PluginGUID {
            get {
                if (_check != null) return (_check as Checks.PluginCheck).PluginGUID;
                else return null;
            }
            set {
                Checks.PluginCheck pluginCheck = _check as Checks.PluginCheck;
                if (pluginCheck != null) pluginCheck.PluginGUID = value;
            }
        }

        /// <summary>
        /// Unlike the neighbouring setters, this one tests only that a check is attached before
        /// casting.
        /// </summary>
        public string[] FilterSubTypes {
            get {
                if (_check != null) return (_check as Checks.PluginCheck).FilterSubTypes;
                else return null;
            }
            set {
                if (_check != null) (_check as Checks.PluginCheck).FilterSubTypes = value;
            }
        }

        public bool SupportsFamilyDocuments {
            get {
                return _check.SupportsFamilyDocuments;
            }
            set {
                _check.SupportsFamilyDocuments = value;
            }
        }

        public bool SupportsEmbeddedFamilies {
            get {
                return _check.SupportsEmbeddedFamilies; 
            }
            set {
                _check.SupportsEmbeddedFamilies = value;
            }
        }

        public bool SupportsProjects {
            get {
                return _check.SupportsProjects;
            }
            set {
                _check.SupportsProjects = value;
            }
        }

        /// <summary>
        /// Returns false when no check is attached.
        /// </summary>
        public bool IsConfigurable {
            get {
                if (_check != null) return (_check as Checks.PluginCheck).Configurable;
                else return false;
            }
            set {
                Checks.PluginCheck pluginCheck = _check as Checks.PluginCheck;
                if (pluginCheck != null) pluginCheck.Configurable = value;
            }
        }

        /// <summary>
        /// Returns null when the check has no filter. Otherwise it returns whatever list the
        /// filter's GetObjects produces.
        /// </summary>
        public List<object> FilterData {
            get { 
                if (_check.Filter != null) return _check.Filter.GetObjects();
                else return null;
            }
        }

        /// <summary>
        /// Resolved on each read through the inherited Document's GetRevitDoc, not cached here.
        /// </summary>
        public Autodesk.Revit.DB.Document RevitDocument {
            get { return this.Document.GetRevitDoc(); }
        }

        /// <summary>
        /// Comes from the SessionManager singleton, so every result in a session reports the same
        /// application.
        /// </summary>
        public Autodesk.Revit.UI.UIApplication App {
            get { return SessionManager.GetInstance().Application; }  
        }

        /// <summary>
        /// Each of the six StatusEnum members maps to the ResultType member of the same name; for
        /// example, Failed gives ResultType.Failed. Any status added to StatusEnum without a case
        /// here reaches the default branch, which throws with the resource message followed by the
        /// status name.
        /// </summary>
        public CheckInfo.ResultType Result {
            get { 
                switch (this._status) {
                    case CheckResult.StatusEnum.ERROR: return CheckInfo.ResultType.ERROR;
                    case CheckResult.StatusEnum.Failed: return CheckInfo.ResultType.Failed;
                    case CheckResult.StatusEnum.Passed: return CheckInfo.ResultType.Passed;
                    case CheckResult.StatusEnum.ReportOnly: return CheckInfo.ResultType.ReportOnly;
                    case CheckResult.StatusEnum.Skipped: return CheckInfo.ResultType.Skipped;
                    case CheckResult.StatusEnum.UNKNOWN: return CheckInfo.ResultType.UNKNOWN;
                    default: throw new Exception(ExceptionString.String_UnableToMapNewStatusToPlugin + ": " + this._status.ToString());
                }
            }
            // _resultType is assigned before the switch. An unmapped value therefore throws with
            // _resultType already updated while _status keeps its old value.
            set {
                _resultType = value;
                switch (value) {
                    case CheckInfo.ResultType.ERROR: this._status = CheckResult.StatusEnum.ERROR;
                        break;
                    case CheckInfo.ResultType.Failed: this._status = CheckResult.StatusEnum.Failed;
                        break;
                    case CheckInfo.ResultType.Passed: this._status = CheckResult.StatusEnum.Passed;
                        break;
                    case CheckInfo.ResultType.ReportOnly: this._status = CheckResult.StatusEnum.ReportOnly;
                        break;
                    case CheckInfo.ResultType.Skipped: this._status = CheckResult.StatusEnum.Skipped;
                        break;
                    case CheckInfo.ResultType.UNKNOWN: this._status = CheckResult.StatusEnum.UNKNOWN;
                        break;
                    default: throw new Exception(ExceptionString.String_UnableToMapResultTypeFromPlugin + ": " + value.ToString());
                }
            }
        }

        public Dictionary<string, string> ReportTokens {
            get { return _replaceTokens; }
            set { _replaceTokens = value; }
        }

        /// <summary>
        /// Stored as a plain object. Its actual type is whatever the plugin chooses to put there.
        /// </summary>
        public object ResultData {
            get { return _resultData; }
            set { _resultData = value; }
        }

        public System.Windows.Forms.TreeNode ResultsTree {
            get{ return _tempNode; }
            set{ _tempNode = value;}
        }

        /// <summary>
        /// Forwards to the check definition, so a plugin can mark the check itself correctable.
        /// </summary>
        public bool Correctable {
            get { return _check.Correctable; }
            set { _check.Correctable = value; } 
        }

        #endregion
    }
}
