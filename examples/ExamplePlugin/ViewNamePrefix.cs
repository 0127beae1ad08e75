/*
 * Implements a plug-in check that reports views whose names lack a configured prefix. Initialize
 * sets the check's flags and its GUID, and on first use the default prefix and fail message.
 * Configure lets the user edit the prefix held in ConfigData. RunCheck scans the Revit document
 * and fills the results tree, the element id list, the report tokens and the pass or fail result.
 * GetReportVariables declares the three tokens that RunCheck fills and the fail message uses.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Net;
using System.Text;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using BIMreviewPlugins;
using Form = System.Windows.Forms.Form;
using View = Autodesk.Revit.DB.View;

namespace ExamplePlugin
{
    /// <summary>
    /// Example plug-in check: the name of every plan, ceiling plan, elevation, section, 3D and
    /// drafting view must start with a prefix (by default "A-"). Fails when a view does not, and
    /// lists those views. The prefix is the check's configuration (ConfigData).
    /// </summary>
    public class ViewNamePrefix : IPluginCheck
    {
        /// <summary>
        /// Written into each check's PluginGUID by Initialize.
        /// </summary>
        public const string PluginGuid = "6b1e3f52-8c4d-4e7a-9f21-3d5c7a0b9e14";
        public const string DefaultPrefix = "A-";

        /// <summary>
        /// These three tokens are declared in GetReportVariables, used in the default fail message
        /// and given values in RunCheck's ReportTokens, so all three places must use the same
        /// strings.
        /// </summary>
        public const string CountToken = "%ViewCount%";
        public const string PrefixToken = "%Prefix%";
        public const string ListToken = "%ViewList%";

        /// <summary>
        /// Only these view types are checked. Any other type, such as sheets or schedules, is
        /// ignored, and view templates are skipped in RunCheck.
        /// </summary>
        static readonly ViewType[] CheckedViewTypes =
        {
            ViewType.FloorPlan, ViewType.CeilingPlan, ViewType.Elevation, ViewType.Section, ViewType.ThreeD, ViewType.DraftingView
        };

        /// <summary>
        /// Called when the check is added to a check file and each time it is read back.
        /// </summary>
        public void Initialize(ICheckData data)
        {
            data.PluginGUID = PluginGuid;
            data.Filter = CheckInfo.FilterType.None;
            data.IsConfigurable = true;
            data.SupportsProjects = true;
            data.SupportsFamilyDocuments = false;
            data.SupportsEmbeddedFamilies = false;
            // Correctable is false, which matches the empty CorrectCheck.
            data.Correctable = false;

            // A check read back from a file already has its prefix and its (maybe edited) messages.
            if (string.IsNullOrEmpty(data.ConfigData))
            {
                data.ConfigData = DefaultPrefix;
                data.FailMessage = "<B>%CheckName%: %CheckResult%</B><BR/><BR/>" + CountToken + " view(s) have a name that does not start with "
                    + PrefixToken + ":<BR/>" + ListToken;
            }
        }

        public void Configure(IWin32Window window, ICheckData data)
        {
            using (Form form = new Form())
            {
                Label label = new Label { Text = "Views' names must start with:", Location = new Point(12, 15), AutoSize = true };
                TextBox prefix = new TextBox { Text = data.ConfigData, Location = new Point(12, 38), Width = 260 };
                Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(116, 72) };
                Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(197, 72) };
                form.Controls.AddRange(new Control[] { label, prefix, ok, cancel });
                form.AcceptButton = ok;
                form.CancelButton = cancel;
                form.ClientSize = new Size(284, 107);
                form.FormBorderStyle = FormBorderStyle.FixedDialog;
                form.MaximizeBox = false;
                form.MinimizeBox = false;
                form.StartPosition = FormStartPosition.CenterParent;
                form.Text = "View Name Prefix";

                // The prefix changes only on OK with non-blank text, and it is trimmed first: " B-
                // " becomes "B-". Cancel or a blank box keeps the old prefix.
                if (form.ShowDialog(window) == DialogResult.OK && prefix.Text.Trim() != string.Empty)
                {
                    data.ConfigData = prefix.Text.Trim();
                }
            }
        }

        public List<ReportVariable> GetReportVariables()
        {
            // Count and prefix are single values; the list is a table.
            return new List<ReportVariable>
            {
                new ReportVariable(ReportVariable.VariableTypeEnum.Value, CountToken),
                new ReportVariable(ReportVariable.VariableTypeEnum.Value, PrefixToken),
                new ReportVariable(ReportVariable.VariableTypeEnum.Table, ListToken)
            };
        }

        public void RunCheck(ICheckData data)
        {
            // An empty ConfigData falls back to the default prefix.
            string prefix = string.IsNullOrEmpty(data.ConfigData) ? DefaultPrefix : data.ConfigData;

            // The comparison is ordinal and so case-sensitive: with prefix "A-", a view named
            // "a-Level 1" is reported. Results are sorted by name, so the tree, the table and the
            // id list share one order.
            List<View> unprefixed = new FilteredElementCollector(data.RevitDocument)
                .OfClass(typeof(View))
                .Cast<View>()
                .Where(v => !v.IsTemplate && CheckedViewTypes.Contains(v.ViewType) && !v.Name.StartsWith(prefix, StringComparison.Ordinal))
                .OrderBy(v => v.Name)
                .ToList();

            TreeNode tree = new TreeNode("Views without the prefix " + prefix + " (" + unprefixed.Count + ")");
            StringBuilder table = new StringBuilder("<TABLE border=1><TR><TH>Id</TH><TH>View</TH><TH>Type</TH></TR>");
            foreach (View view in unprefixed)
            {
                TreeNode node = new TreeNode(view.Name);
                // Each node's Tag holds the view's element id as an int, the same value listed in
                // ResultData.
                node.Tag = view.Id.IntegerValue;
                tree.Nodes.Add(node);
                // View names are HTML-encoded because the table is HTML. Ids and view types are
                // written as they are.
                table.Append("<TR><TD>" + view.Id.IntegerValue + "</TD><TD>" + WebUtility.HtmlEncode(view.Name) + "</TD><TD>" + view.ViewType + "</TD></TR>");
            }
            table.Append("</TABLE>");

            data.ResultsTree = tree;
            data.ResultData = unprefixed.Select(v => v.Id.IntegerValue).ToList();
            data.ReportTokens = new Dictionary<string, string>
            {
                { CountToken, unprefixed.Count.ToString() },
                { PrefixToken, WebUtility.HtmlEncode(prefix) },
                { ListToken, unprefixed.Count > 0 ? table.ToString() : string.Empty }
            };
            // The check passes only when no view was found.
            data.Result = unprefixed.Count == 0 ? CheckInfo.ResultType.Passed : CheckInfo.ResultType.Failed;
        }

        /// <summary>
        /// Views are not renamed: a name is the user's to choose.
        /// </summary>
        public void CorrectCheck(IWin32Window window, ICheckData data)
        {
        }
    }
}
