/*
 * Defines the contract between a Revit review host and its check plugins: enums for check outcomes
 * and element filters, a named report variable, the data a check reads and writes, and the methods
 * a plugin implements. Each IPluginCheck method except GetReportVariables receives an ICheckData;
 * the check reads the document, application and filter data from it and writes back Result,
 * ReportTokens, ResultData, ResultsTree and Correctable.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System.Collections.Generic;
using System.Windows.Forms;

namespace BIMreviewPlugins
{
    public class CheckInfo
    {
        public CheckInfo()
        {
        }

        public enum ResultType
        {
            UNKNOWN,
            Passed,
            Failed,
            ReportOnly,
            Skipped,
            ERROR
        }
        public enum FilterType
        {
            None,
            Elements,
            Rooms,
            PlanCircuits,
            Views
        }
    }

    public class ReportVariable
    {
        public enum VariableTypeEnum
        {
            Value,
            Table
        }

        public VariableTypeEnum VariableType;
        public string VariableName;
        /// <summary>
        /// Both fields stay public, so callers can change them after construction.
        /// </summary>
        public ReportVariable(VariableTypeEnum type, string name)
        {
            VariableType = type;
            VariableName = name;
        }
    }
  


    public interface ICheckData
    {
        string Name { get; set; }
        string Category { get; set; }
        CheckInfo.FilterType Filter { get; set; }
        string PassMessage { get; set; }
        string FailMessage { get; set; }
        string ConfigData { get; set; }
        string PluginName { get; set; }
        string PluginGUID { get; set; }
        string[] FilterSubTypes { get; set; }
        bool SupportsFamilyDocuments { get; set; }
        bool SupportsEmbeddedFamilies { get; set; }
        bool SupportsProjects { get; set; }
        bool IsConfigurable { get; set; }

        /// <summary>
        /// These three members have getters only, so a check can read them through this interface
        /// but cannot replace them.
        /// </summary>
        Document RevitDocument { get; }
        UIApplication App { get; }
        List<object> FilterData { get; }
        CheckInfo.ResultType Result { get; set; }
        Dictionary<string, string> ReportTokens { get; set; }
        object ResultData { get; set; }
        TreeNode ResultsTree { get; set; }
        bool Correctable { get; set; }
    }

    public interface IPluginCheck
    {
        void Initialize(ICheckData data);
        /// <summary>
        /// Configure and CorrectCheck take an IWin32Window, which can serve as the owner of any
        /// Windows Forms dialog they show.
        /// </summary>
        void Configure(IWin32Window window, ICheckData data);
        List<ReportVariable> GetReportVariables();
        void RunCheck(ICheckData data);
        void CorrectCheck(IWin32Window window, ICheckData data);
    }
}
