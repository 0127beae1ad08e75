using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Analysis;

using BIMStandardsManager.Windows.CheckDetailControls;
using BIMStandardsManager.Helpers;
using BIMStandardsManager.Resources;
using BIMStandardsManager.Results;


namespace BIMStandardsManager.Checks
{
    /// <summary>
    /// A check that gets the Building Type of the model
    /// </summary>
    [Check("Building Type", "Standards")]
    public class BuildingType : Check
    {
        #region Public Static Readonly Members
        
        /// <summary>
        /// representing none. Exposed to the user interface.
        /// </summary>
        public static readonly string None_Name = "BIM_CONDITION_BUILDINGTYPE_NONE";
        
        /// <summary>
        /// The enumeration of interest.
        /// </summary>
        public static readonly Type EnumOfInterest = typeof(gbXMLBuildingType);
        
        /// <summary>
        /// The enum data representing None_Name.
        /// </summary>
        public static readonly EnumDisplayHelper.EnumDisplay None_EnumData = CreateNoneEnumData();

        #endregion
        
        #region Public Readonly Members
        
        /// <summary>
        /// A list of EnumDisplayHelper members containing the ES data display and backing name for 
        /// each building Type member.
        /// </summary>
        public readonly List<EnumDisplayHelper.EnumDisplay> ListOfBuildingTypeEnumData;
        
        /// <summary>
        /// A list of EnumDisplayHelper members containing the ES data display and backing name for 
        /// each Building Type member, as well as an extra member representing that no type matching is performed
        /// </summary>
        public readonly List<EnumDisplayHelper.EnumDisplay> ListOfBuildingTypeEnumDataWithNone;

        #endregion

        #region Private Members

        /// <summary>
        /// Which building type does the Project contain upon running the check.
        /// </summary>
        private gbXMLBuildingType mCurrentBuildingType;
        
        /// <summary>
        /// These are the settings.
        /// </summary>
        private Settings mSettingsObj;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="name">The name of the check.</param>
        /// <param name="isCondition">How does this feed into overall status of the Rule?</param>
        public BuildingType(string name, bool isCondition)
            : base(name, isCondition)
        {
            //Identify whether this check can perform corrections.
            _correctable = true;

            //Identify which types of documents this check can be used in.
            SupportsProjects = true;
            SupportsFamilyDocuments = false;
            SupportsEmbeddedFamilies = false;

            _filter = new NoFilter();       // no elements required for this check.
            _familyFilter = null;

            _detailWindowControl = typeof(BuildingTypeDetails);
            _resultsType = typeof(BuildingTypeResult);

            _outputMessageFail = 
                "<B>%CheckName%: %CheckResult%</B>" +
                "<BR/>" + 
                "<BR/>" +
                "<P>" + CheckResources.String_TheModelTypeDoesNotMeetTheSpecifiedCriteria + "</P>" +
                "<P>" + CheckResources.String_CurrentBuildingType + " %BuildingType%</P>";
                
            _outputMessagePass = 
                "<B>%CheckName%: %CheckResult%</B>" +
                "<BR/>" +
                "<BR/>" +
                "<P>" + CheckResources.String_TheModelTypeMeetsTheSpecifiedCriteria + "</P>";

            mCurrentBuildingType = gbXMLBuildingType.Unspecified;

            ListOfBuildingTypeEnumData = EnumDisplayHelper.Instance.ListOfBuildingType;
            ListOfBuildingTypeEnumDataWithNone = BuildupEnumDataListWithExtraNone();

            // ChosenItems starts empty, so a new check passes no type until the user picks some.
            mSettingsObj = new Settings();
            mSettingsObj.ChosenItems = new List<string>();

            // Force the type to the "None" entry, which will prevent correction on apply
            mSettingsObj.ForceTypeItem = ListOfBuildingTypeEnumDataWithNone[ListOfBuildingTypeEnumDataWithNone.Count - 1].Name;
        }
        #endregion

        #region Public Methods and Properties 

        /// <summary>
        /// Gets and sets the SettingsObj.
        /// </summary>
        public Settings SettingsObj
        {
            get
            {
                return mSettingsObj;
            }
            set
            {
                mSettingsObj = value;
            }
        }

        #endregion

        #region Overridden methods from base class


        /// <summary>
        /// Perform the actual check
        /// </summary>
        /// <param name="result">The result that this check should place its results in</param>
        public override void Run(CheckResult result)
        {
            // Firstly identify whether this file is a project.
            BuildingTypeResult currentResult = result as BuildingTypeResult;
            // Energy settings are read only from projects, so family documents are skipped before
            // any access.
            if (currentResult.Document.IsFamily)
            {
                result.Status = CheckResult.StatusEnum.Skipped;
                currentResult.SkipCheck(CheckResources.String_ThisCheckWorksOnlyOnProjectDocuments);
                return;
            }

            // Not a family, so continue on.
            mCurrentBuildingType = EnergyDataSettings.GetFromDocument(currentResult.Document.GetRevitDoc()).BuildingType;

            // compare the building type of the currently open project with the chosen ones
            foreach (string item in mSettingsObj.ChosenItems)
            {
                // Items are compared by enum member name, the value that FromString2Enum parses
                // back; a display label never matches here.
                if (mCurrentBuildingType.ToString() == item)
                {
                    // if equal, then job done.
                    result.Status = CheckResult.StatusEnum.Passed;
                    return;
                }
            }
            
            // if not, but forcing type is None, then cannot correct
            if (mSettingsObj.ForceTypeItem == BuildingType.None_Name)
            {
                currentResult.Correctable = false;
            }
            // if not, get the forcing type
            else
            {
                currentResult.Correctable = true;
                // Enum.Parse throws when the stored name is not a gbXMLBuildingType member, so the
                // forced item must be a member name or None_Name.
                currentResult.CorrectType = FromString2Enum(mSettingsObj.ForceTypeItem);
            }

            result.Status = CheckResult.StatusEnum.Failed;
        }

        /// <summary>
        /// Gets the report variables for this check.
        /// </summary>
        /// <returns>
        /// A list of the report variables for this check instance.
        /// </returns>
        public override List<ReportVariable> GetReportVariables()
        {
            List<ReportVariable> retList = base.GetReportVariables();

            retList.Add(
                new ReportVariable(ReportVariable.VariableTypeEnum.Value, CheckResources.String_CurrentBuildingType, "%BuildingType%"));

            return retList;
        }

        /// <summary>
        /// Perform the sanitising of report variables for this check.
        /// </summary>
        /// <param name="result">The results of running this check.</param>
        /// <param name="report">The output report, before being modified by this method.</param>
        public override void ParseReport(CheckResult result, ref string report)
        {
            if (report.Contains("%BuildingType%"))
            {
                // This uses the type read by the last Run, so the report must be parsed after Run;
                // before any run it shows Unspecified.
                report = report.Replace("%BuildingType%", ParseBuildingType(mCurrentBuildingType));
            }
        }

        /// <summary>
        /// Creates the tree nodes
        /// </summary>
        public override void BuildItemTree(CheckResult result, TreeNode node)
        {
        }

        /// <summary>
        /// Correct the elements.
        /// </summary>
        /// <param name="res">The result to be corrected.</param>
        public override void Correct(CheckResult res)
        {
            BuildingTypeResult result = res as BuildingTypeResult;
            Document doc = res.Document.GetRevitDoc();

            Transaction tran = new Transaction(doc, Name);
            try
            {
                tran.Start();

                // When the result is not correctable, the transaction still commits with no
                // change, and the attempt is still recorded.
                if (result.Correctable)
                {
                    EnergyDataSettings.GetFromDocument(doc).BuildingType = result.CorrectType;
                }

                result.TriedCorrection = true;

                tran.Commit();
            }
            catch
            {
                // On failure the building type is left as it was and TriedCorrection is not kept.
                tran.RollBack();
            }
        }

        /// <summary>
        /// Converts this instance to an xml element.
        /// </summary>
        /// <param name="parent">The xml element that should be the parent of this one once this method returns</param>
        /// <remarks>
        /// You are allowed to simply use parent.OwnerDocument.CreateElement(..) to create this object.
        /// Be smart though - make sure you create one level of nesting to put your own specific members in.
        /// </remarks>
        public override void ToXml(System.Xml.XmlElement parent)
        {
            base.ToXml(parent);

            System.Xml.XmlElement details = parent.OwnerDocument.CreateElement("Details");
            parent.AppendChild(details);

            // use reflection and custom made static parser from within the XMLHelper to create the hierarchy. 
            XmlHelper.Serialize2XmlElement(mSettingsObj, details);
        }

        /// <summary>
        /// Reads information (parameters) from the given node and uses them to configure this instance.
        /// </summary>
        /// <param name="checkNode">The node holding information about this specific Check instance.</param>
        /// <remarks>Be sure to call the base class version of this method to make use of default behaviour.</remarks>
        public override void FromXml(System.Xml.XmlNode checkNode)
        {
            base.FromXml(checkNode);

            // Without a Details node the settings made in the constructor stay in place.
            System.Xml.XmlNode detailsNode = checkNode.SelectSingleNode("./Details");
            if (detailsNode != null)
            {
                mSettingsObj = XmlHelper.ReadFromXmlNode<Settings>(detailsNode);
            }
        }

        #endregion

        #region Static Methods

        /// <summary>
        /// Creates a single EnumDataMember representing the backing "don't check", and the User display "None".
        /// </summary>
        /// <returns>an EnumDisplay class representing the "None" entry</returns>
        public static EnumDisplayHelper.EnumDisplay CreateNoneEnumData()
        {
            EnumDisplayHelper.EnumDisplay ED = new EnumDisplayHelper.EnumDisplay(EnumOfInterest, None_Name, CheckResources.String_None);
            return ED;
        }

        #endregion
        
        #region Private Methods

        /// <summary>
        /// Creates a list of EnumData with an extra member representing None.
        /// </summary>
        /// <returns>The extended list which should be used for driving dialogs.</returns>
        private static List<EnumDisplayHelper.EnumDisplay> BuildupEnumDataListWithExtraNone()
        {
            // The list from the shared helper is extended in place, so this adds None to that same
            // list object, not to a copy. ListOfBuildingTypeEnumData and the list returned here
            // may then be the same list, and each new BuildingType can add one more None entry.
            List<EnumDisplayHelper.EnumDisplay> tmpList = EnumDisplayHelper.Instance.ListOfBuildingType;
            tmpList.Add(None_EnumData);
            return tmpList;
        }

        /// <summary>
        /// Converts the gbXMLTypeEnum to a User Displayable string.
        /// </summary>
        /// <param name="bt">The enumeration of the active document.</param>
        /// <returns>A User readable backing of this document</returns>
        private string ParseBuildingType(gbXMLBuildingType bt)
        {
            return LabelUtils.GetLabelFor(bt, SessionManager.GetInstance().CurrentModel.GetRevitDoc());
        }

        /// <summary>
        /// ES Method to create a gbXMLBuildingType enum from a String.
        /// </summary>
        /// <param name="item">A valid enum string present in the gbXMLBuildingType Enumeration.</param>
        /// <returns>A gbXMLBuildingType enum representing the input string.</returns>
        private gbXMLBuildingType FromString2Enum(String item)
        {
            // Name matching is case-sensitive, and this throws on any name that is not a member.
            return (gbXMLBuildingType)Enum.Parse(typeof(gbXMLBuildingType), item);
        }

        #endregion

        #region PublicClasses
        
        /// <summary>
        /// A wrapper class to make it easier to serialise and deserialise the settings required 
        /// by this check...
        /// </summary>
        public class Settings
        {
            /// <summary>
            /// A null list after reading from XML would make Run throw when it loops over
            /// ChosenItems.
            /// </summary>
            private List<String> mChosenItems;

            private String mForceTypeItem;

            /// <summary>
            /// Dummy Constructor required for Reflection
            /// </summary>
            public Settings()
            {

            }
            
            /// <summary>
            /// The building types that pass the check.
            /// </summary>
            public List<String> ChosenItems
            {
                get { return mChosenItems; }
                set { mChosenItems = value; }
            }
            
            /// <summary>
            /// The building type set when correcting.
            /// </summary>
            public String ForceTypeItem
            {
                get { return mForceTypeItem; }
                set { mForceTypeItem = value; }
            }
        }
        #endregion
    }
}
