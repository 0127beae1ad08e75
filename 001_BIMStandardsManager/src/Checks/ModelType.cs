/*
 * Checks whether the current model's file extension is one of the model types the user selected,
 * and reports pass or fail. It gives no element detail and no correction. The static list of
 * label/extension pairs is the shared lookup: settings store indices into it, Run compares the
 * model's extension with the chosen entries' values, and the report helper joins the chosen
 * entries' labels. Run must execute before ParseReport, because the extension shown for
 * %Extension% is the one Run stored. The settings object is written to, and read back from, a
 * Details XML element.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Autodesk.Revit.DB;
using BIMStandardsManager.Helpers;
using BIMStandardsManager.Resources;
using BIMStandardsManager.Windows.CheckDetailControls;

namespace BIMStandardsManager.Checks
{
    [CheckAttribute(ttip: "Model Type", checkGroup: "Standards")]
    public class ModelType : Check
    {
        /// <summary>
        /// Upper-case three-letter extension captured by the most recent Run. It stays empty until
        /// Run has executed, so a report parsed before that shows nothing for %Extension%.
        /// </summary>
        private string mModelExtension;
        /// <summary>
        /// Settings persist positions in this list, so index 0 means RVT and index 1 means RFA.
        /// Reordering or inserting entries changes what previously saved settings select. Key is
        /// the display label; Value is the upper-case extension Run compares against.
        /// </summary>
        public static readonly List<KeyValuePair<string, string>> ModelTypeNameExtensionPairs = new List<KeyValuePair<string, string>>(new KeyValuePair<string, string>[]{
                                                                                                        new KeyValuePair<string, string>(
                                                                                                            String.Format("{0} (RVT)",CheckResources.String_RevitProject),
                                                                                                            "RVT"),
                                                                                                        new KeyValuePair<string, string>(
                                                                                                            String.Format("{0} (RFA)",CheckResources.String_RevitFamily),
                                                                                                            "RFA") });
        public class Settings
        {
            /// <summary>
            /// Indices into ModelTypeNameExtensionPairs. A duplicate index does not change the
            /// comparison in Run, but its label appears again in the report text.
            /// </summary>
            private List<int> mSelectedIndices;
            public Settings()
            {
                mSelectedIndices = new List<int>();
            }

            public List<int> SelectedIndices
            {
                get { return mSelectedIndices; }
                set { mSelectedIndices = value; }
            }
        }

        Settings mSettingsObj;
        public Settings SettingsObj
        {
            get { return mSettingsObj; }
            set { mSettingsObj = value; }
        }

        #region Ctor
        public ModelType(String name, bool isCondition)
            : base(name, isCondition)
        {
            _correctable = false;
            SupportsFamilyDocuments = true;
            SupportsEmbeddedFamilies = false;

            _filter = new NoFilter();
            _familyFilter = null;
            _detailWindowControl = typeof(ModelTypeDetails);


            _outputMessageFail = String.Format(
                    "<B>%CheckName%: %CheckResult%</B><BR/><BR/><P>{0}</P>" +
                    "<P>{1} %Extension% </P>" +
                    "<P>{2} %CurrentType% </P>",
                    CheckResources.String_TheModelTypeDoesNotMeetTheSpecifiedCriteria,
                    CheckResources.String_CurrentModelExtension,
                    CheckResources.String_SpecifiedModelType
                    );

            _outputMessagePass = String.Format(
                    "<B>%CheckName%: %CheckResult%</B><BR/><BR/><P>{0}</P>",
                    CheckResources.String_TheModelTypeMeetsTheSpecifiedCriteria
                );
            
            mModelExtension = String.Empty;
            mSettingsObj = new Settings();
        }
        #endregion

        #region BaseClass Overrides
        public override void Run(CheckResult result)
        {
            // Upper-casing lets a lower-case name match the upper-case values. For example,
            // 'Office.rvt' becomes 'OFFICE.RVT', and its last three characters give 'RVT'.
            String fileName = SessionManager.GetInstance().CurrentModel.Name.ToUpper();
            mModelExtension = fileName.Substring(fileName.Length - 3);
            // The check passes on the first selected entry whose extension matches. With no
            // selected indices the loop never runs and the check fails.
            foreach (int index in mSettingsObj.SelectedIndices)
            {
                if (mModelExtension == ModelTypeNameExtensionPairs[index].Value)
                {
                    result.Status = CheckResult.StatusEnum.Passed;
                    return;
                }
            }
            result.Status = CheckResult.StatusEnum.Failed;
        }

        public override List<ReportVariable> GetReportVariables()
        {
            List<ReportVariable> list = base.GetReportVariables();
            list.Add(new ReportVariable(ReportVariable.VariableTypeEnum.Value, CheckResources.String_ModelExtension, "%Extension%"));
            list.Add(new ReportVariable(ReportVariable.VariableTypeEnum.Value, CheckResources.String_SelectedTypes, "%CurrentType%"));
            return list;

        }

        /// <summary>
        /// Fills the two check-specific placeholders from the extension left by Run and from the
        /// current selection. Any other placeholders are left untouched here.
        /// </summary>
        public override void ParseReport(CheckResult result, ref string report)
        {
            if (report.Contains("%Extension%"))
            {
                report = report.Replace("%Extension%", mModelExtension);
            }

            if (report.Contains("%CurrentType%"))
            {
                report = report.Replace("%CurrentType%", ParseSelectedTypes());
            }
        }

        public override void BuildItemTree(CheckResult result, TreeNode node)
        {
            //no child nodes to add
        }

        public override void Correct(CheckResult res)
        {
            // do nothing
        }
        #endregion

        #region Xml Serialization
        /// <summary>
        /// Settings are serialized as a child Details element after the base check's own XML, which
        /// is the node FromXml looks for.
        /// </summary>
        public override void ToXml(XmlElement parent)
        {
            base.ToXml(parent);
            XmlElement ele = parent.OwnerDocument.CreateElement("Details");
            parent.AppendChild(ele);
            XmlHelper.Serialize2XmlElement(mSettingsObj, ele);
        }

        public override void FromXml(XmlNode checkNode)
        {
            base.FromXml(checkNode);

            // A missing Details node keeps the current settings object, which after construction
            // is an empty selection.
            XmlNode eleDetails = checkNode.SelectSingleNode("./Details");
            if (eleDetails != null)
            {
                mSettingsObj = XmlHelper.ReadFromXmlNode<Settings>(eleDetails);
            }
        }
        #endregion
        #region Helper Methods
        /// <summary>
        /// Joins the labels of the selected entries in selection order with ' *OR* '. For example,
        /// indices [1, 0] give '&lt;family label&gt; (RFA) *OR* &lt;project label&gt; (RVT)'. An
        /// empty selection yields an empty string.
        /// </summary>
        private string ParseSelectedTypes()
        {
            string selectedTypesList =  String.Empty;

            for (int i = 0; i < SettingsObj.SelectedIndices.Count; i++)
            {
                selectedTypesList += ModelTypeNameExtensionPairs[SettingsObj.SelectedIndices[i]].Key;
                if (SettingsObj.SelectedIndices.Count != 1 && i != SettingsObj.SelectedIndices.Count - 1)
                    selectedTypesList += " *OR* ";
            }

            return selectedTypesList;
        }

        #endregion
    }
}
