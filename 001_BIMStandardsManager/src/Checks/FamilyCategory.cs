/*
 * Checks whether a family document's own category is in a user-chosen list of model categories, or
 * is absent from it. The check is configured through a Settings object holding the chosen category
 * names and a mode index, and that object is saved into and read back from a "Details" XML
 * element. Run reads the family's category from the session's current model and stores it in a
 * field. ParseReport later reads that field to fill the %Category% placeholder, so the report
 * shows the category only after Run has executed.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Linq;
using System.Xml;
using Autodesk.Revit.DB;
using BIMStandardsManager;
using BIMStandardsManager.Checks;
using BIMStandardsManager.Windows.CheckDetailControls;
using BIMStandardsManager.Helpers;
using BIMStandardsManager.Resources;

namespace BIMStandardsManager.Checks
{
    /// <summary>
    ///  Validates a family document can (or cannot) be loaded into a certain category.
    /// </summary>
    [CheckAttribute("Family Category", "Content")]
    public class FamilyCategory : Check
    {
        #region Private Members
        /// <summary>
        /// Labels for the two modes. Index 0 is the must-match label and index 1 is the
        /// must-not-match label, which is the same meaning Run gives to Settings.MatchIndex.
        /// </summary>
        public string[] MatchOrNot;
        /// <summary>
        /// Category found by the last Run. ParseReport reads it to fill %Category%, and it stays
        /// INVALID until Run reaches a family document.
        /// </summary>
        private BuiltInCategory mModelCategory;
        private Settings mSettingsObj;
        /// <summary>
        /// Cached (display name, BuiltInCategory enum name) pairs sorted by display name; the
        /// CategoryNameList getter rebuilds it if it is null.
        /// </summary>
        private List<KeyValuePair<string, string>> mCategoryNameList;
        #endregion

        #region Internal classes
        /// <summary>
        /// User choices for this check, saved and restored as a whole by XmlHelper in ToXml and
        /// FromXml.
        /// </summary>
        public class Settings
        {
            /// <summary>
            /// Holds BuiltInCategory enum names, the Value side of the CategoryNameList pairs, not
            /// display names.
            /// </summary>
            private List<string> mChosenItems;
            /// <summary>
            /// A value of 0 selects must-match in Run; any other value selects must-not-match.
            /// </summary>
            private int mMatchIndex;
            public Settings()
            {
                mChosenItems = new List<string>();
                mMatchIndex = 0;
            }

            public List<string> ChosenItems
            {
                get { return mChosenItems; }
                set { mChosenItems = value; }
            }
            public int MatchIndex
            {
                get { return mMatchIndex; }
                set { mMatchIndex = value; }
            }
        }
        #endregion

        #region Constructor and Initialization
        /// <summary>
        /// Configures a family-only, non-correctable check with no element filter, and builds the
        /// category list up front so it is ready for the details control.
        /// </summary>
        public FamilyCategory(string name, bool isCondition) :
            base(name, isCondition)
        {

            _correctable = false;
            SupportsProjects = false;
            SupportsFamilyDocuments = true;
            SupportsEmbeddedFamilies = false;
            _filter = new NoFilter();
            _familyFilter = null;
            _detailWindowControl = typeof(FamilyCategoryDetails);
            // Fail text carries %Category%, which ParseReport replaces with the friendly name of
            // the category found by Run; the pass text has no such placeholder.
            _outputMessageFail = string.Format(
               "<B>%CheckName%: %CheckResult%</B><BR/><BR/>" +
                "<P>{0}</P>" +
                "<P>{1}%Category% </P>",
                CheckResources.String_FamilyCategory_FailMsg,
                CheckResources.String_CurrentCategoryColon);
            _outputMessagePass = string.Format(
                "<B>%CheckName%: %CheckResult%</B><BR/><BR/>" +
                "<P>{0}</P>",
                CheckResources.String_FamilyCategory_PassMsg);
            MatchOrNot = BuildupMatchOrNot();
            mModelCategory = BuiltInCategory.INVALID;
            mSettingsObj = new Settings();
            mCategoryNameList = GetRevitCategoryNameList();
        }
        #endregion

        #region Properties
        public Settings SettingsObj
        {
            get { return mSettingsObj; }
            set { mSettingsObj = value; }
        }
        public List<KeyValuePair<string, string>> CategoryNameList
        {
            // Rebuilds the list on demand when it is null, for example after SettingsObj has been
            // swapped or the field cleared.
            get 
            {
                if (mCategoryNameList == null)
                {
                    mCategoryNameList = GetRevitCategoryNameList();
                }
                return mCategoryNameList; 
            }
        }
        #endregion


        #region Public Methods


        #region Check Overrides
        /// <summary>
        /// Run the check
        /// </summary>
        /// <param name="result"> Results data structure to be filled out</param>
        public override void Run(CheckResult result)
        {          
            // Test
            if (!result.Document.IsFamily)
            {
                // Project documents end here with a skipped status, so neither mModelCategory nor
                // the status is set by the comparison below.
                result.SkipCheck(CheckResources.String_ThisCheckWorksOnlyOnFamilyDocuments);
                return;
            }
            // Get the Model's overall category.
            mModelCategory = GetFamilyDocCategory(SessionManager.GetInstance().CurrentModel.GetRevitDoc());

            // Match categories case.
            if (mSettingsObj.MatchIndex == 0)
            {
                // Must-match mode: the first chosen name equal to the model category passes the
                // check. If ChosenItems is empty the loop does nothing and the check fails.
                foreach (string keyValue in mSettingsObj.ChosenItems)
                {
                    // Find returns a default pair with a null Value when no entry has this name,
                    // so a chosen name missing from the current list can never match. Example:
                    // with ChosenItems holding "OST_Doors" and a door family, both sides are
                    // "OST_Doors" and the check passes.
                    if (mModelCategory.ToString() == CategoryNameList.Find(e => e.Value == keyValue).Value)
                    {
                        result.Status = CheckResult.StatusEnum.Passed;
                        return;
                    }
                }
                // No chosen name matched, or none were chosen.
                result.Status = CheckResult.StatusEnum.Failed;
            }
            // Not match categories case.
            else
            {
                // Must-not-match mode is the same comparison with the outcome inverted: any hit
                // fails the check.
                foreach (string keyValue in mSettingsObj.ChosenItems)
                {
                    if (mModelCategory.ToString() == CategoryNameList.Find(e => e.Value == keyValue).Value)
                    {
                        result.Status = CheckResult.StatusEnum.Failed;
                        return;
                    }
                }
                // No chosen category equals the model's, which includes the case of an empty
                // ChosenItems list.
                result.Status = CheckResult.StatusEnum.Passed;
            }

        }

        public override List<ReportVariable> GetReportVariables()
        {
            List<ReportVariable> variables = base.GetReportVariables();
            // Adds %Category% to the variables the base class offers for report templates.
            variables.Add(new ReportVariable(ReportVariable.VariableTypeEnum.Value, CheckResources.String_CurrentCategory, "%Category%"));
            return variables;
        }

        public override void ParseReport(CheckResult result, ref string report)
        {
            // Uses the category stored by the last Run rather than anything in result, so this
            // must follow Run to show the right name.
            if (report.Contains("%Category%"))
                report = report.Replace("%Category%", ParseBuildingType(mModelCategory));
        }

        public override void BuildItemTree(CheckResult result, TreeNode node)
        {

        }

        /// <summary>
        /// Correction is not supported by this check.
        /// </summary>
        /// <param name="res">The results for this check.</param>
        public override void Correct(CheckResult res)
        {

        }



        /// <summary>
        /// Serialize to XML
        /// </summary>
        /// <param name="parent"></param>
        public override void ToXml(XmlElement parent)
        {
            base.ToXml(parent);
            // The settings are written under a "Details" child, which FromXml looks for by the
            // same name.
            XmlElement detailsElem = parent.OwnerDocument.CreateElement("Details");
            parent.AppendChild(detailsElem);
            XmlHelper.Serialize2XmlElement(mSettingsObj, detailsElem);
        }

        /// <summary>
        /// De-serialize from XML
        /// </summary>
        /// <param name="checkNode"></param>
        public override void FromXml(XmlNode checkNode)
        {
            base.FromXml(checkNode);
            XmlNode detailsElem = checkNode.SelectSingleNode("./Details");
            if (detailsElem != null)
            {
                // Replaces the whole Settings object. When no Details node exists, the settings
                // from the constructor are kept.
                mSettingsObj = XmlHelper.ReadFromXmlNode<Settings>(detailsElem);
            }
        }
        #endregion Check Overrides

        /// <summary>
        /// Build the MatchOrNot item list.
        /// </summary>
        /// <returns></returns>
        public static string[] BuildupMatchOrNot()
        {
            // The order here sets index 0 to must-match, which Run relies on through MatchIndex.
            return new string[]
                {
                    CheckResources.String_MustMatch,
                    CheckResources.String_MustNotMatch
                };
        }
        /// <summary>
        /// Get a list of the model category names.
        /// </summary>
        /// <returns></returns>
        public static List<KeyValuePair<string, string>> GetRevitCategoryNameList()
        {

            // Create the list to return to caller.
            List<KeyValuePair<string, string>> categoryList = new List<KeyValuePair<string, string>>();

            // Get ALL categories that can relate to modeling elements.
            List<CategoryReference> categories = CategoryHelper.GetCategoryReferences(false, true);
           
            // Add the categories, then sort them.
            foreach (CategoryReference category in categories)
            {
                // Key is the display name shown to the user; Value is the enum name that Run
                // compares with BuiltInCategory.ToString().
                categoryList.Add(new KeyValuePair<string, string>(category.FullName, category.Bic.ToString()));
            }
            // Sorted by display name so the list reads alphabetically.
            categoryList.Sort(MyComparion);
            return categoryList;
        }
        #endregion Public Methods


        #region Private Methods
        private static int MyComparion(KeyValuePair<string, string> kvp1, KeyValuePair<string, string> kvp2)
        {
            // Plain string.CompareTo, so the order follows the current culture's string
            // comparison.
            return kvp1.Key.CompareTo(kvp2.Key);
        }

        /// <summary>
        /// Get a more friendly version of a Revit category name
        /// </summary>
        /// <param name="en"></param>
        /// <returns></returns>
        private string ParseBuildingType(BuiltInCategory en)
        {
            // Turns the enum value into its display name for the report.
            return CategoryHelper.GetCategoryName(en);
        }

        private BuiltInCategory GetFamilyDocCategory(Document doc)
        {
            BuiltInCategory category = BuiltInCategory.INVALID;
            // Reads the category of the family that owns the document.
            Family family = doc.OwnerFamily;
            Category familyCategory = family.FamilyCategory;
            if (familyCategory != null)
            {
                // The category id's integer value is cast straight to BuiltInCategory. A family
                // with no category gives INVALID.
                category = (BuiltInCategory)familyCategory.Id.IntegerValue;
            }
            return category;
        }
        #endregion Private Methods

    }
}
