/*
 * Translates the fixed English names of check categories and checks into localized text, and
 * builds a sorted lookup of category display names. Both GetResource methods first fill two shared
 * static dictionaries on demand. constDict maps each constant's identifier, as a string, to its
 * English text. resourceDict maps the same identifier to the matching text from
 * Resources.CheckResources. A lookup scans constDict for the English text, takes the identifier it
 * finds and reads the localized text from resourceDict with it, so the two dictionaries must use
 * exactly the same keys. BuildupCheckCategoryNameDisplayDict works on its own: it reads the
 * session's checks and returns their categories ordered by display text.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BIMStandardsManager.Helpers
{
    /// <summary>
    /// Static only, with no instances: the dictionaries below are shared by every caller for the
    /// life of the process and are filled at most once each.
    /// </summary>
    public static class CheckAttributeHelper
    {
        /// <summary>
        /// These English strings are the values callers pass to the GetResource methods, and they
        /// are matched exactly and case-sensitively. Passing "mep" instead of "MEP" finds nothing
        /// and yields an empty string.
        /// </summary>
        public const string ID_CheckAttribute_CategoryName_EnergyAnalysis = "Energy Analysis";
        public const string ID_CheckAttribute_CategoryName_Standards = "Standards";
        public const string ID_CheckAttribute_CategoryName_Cleanup = "Cleanup";
        public const string ID_CheckAttribute_CategoryName_Content = "Content";
        public const string ID_CheckAttribute_CategoryName_MEP = "MEP";
        public const string ID_CheckAttribute_CategoryName_VisibilityGraphics = "Visibility/Graphics";

        /// <summary>
        /// A new check name must also get an entry with the same identifier string in both
        /// SetResourceDict and SetConstDict. Without the constDict entry, its lookup returns an
        /// empty string. Without the resourceDict entry, the lookup throws KeyNotFoundException.
        /// </summary>
        public const string ID_CheckAttribute_CheckName_AllCircuitsHaveRooms = "All Circuits Have Rooms";
        /// <summary>
        /// Maps each constant's identifier to its localized text. The text is read from
        /// Resources.CheckResources once, on the first fill, and kept from then on.
        /// </summary>
        private static Dictionary<string, string> resourceDict = new Dictionary<string, string>();
        public const string ID_CheckAttribute_CheckName_BuildingType = "Building Type";
        public const string ID_CheckAttribute_CheckName_DocumentLocations = "Document Locations";
        public const string ID_CheckAttribute_CheckName_DuplicateElements = "Duplicate Elements";
        public const string ID_CheckAttribute_CheckName_ElementParameterCase = "Element Parameter Case";
        public const string ID_CheckAttribute_CheckName_ElementParameterVersusHost = "Element Parameter Versus Host";
        public const string ID_CheckAttribute_CheckName_FamilyCategory = "Family Category";
        public const string ID_CheckAttribute_CheckName_FamilyContentSize = "Family Content Size";
        public const string ID_CheckAttribute_CheckName_FamilyElementVisibility = "Family Element Visibility";
        public const string ID_CheckAttribute_CheckName_FamilyParameterRequirements = "Family Parameter Requirements";
        public const string ID_CheckAttribute_CheckName_FamilySharedParameters = "Family Shared Parameters";
        public const string ID_CheckAttribute_CheckName_GlassGlazingTransparency = "Glass/Glazing Transparency";
        public const string ID_CheckAttribute_CheckName_GroupContents = "Group Contents";
        public const string ID_CheckAttribute_CheckName_MirroredComponents = "Mirrored Components";
        public const string ID_CheckAttribute_CheckName_ModelFileSize = "Model File Size";
        public const string ID_CheckAttribute_CheckName_ModelName = "Model Name";
        public const string ID_CheckAttribute_CheckName_ModelType = "Model Type";
        public const string ID_CheckAttribute_CheckName_NumberofElements = "Number of Elements";
        public const string ID_CheckAttribute_CheckName_NumberofFamilies = "Number of Families";
        public const string ID_CheckAttribute_CheckName_NumberofGroups = "Number of Groups";
        public const string ID_CheckAttribute_CheckName_NumberofRooms = "Number of Rooms";
        public const string ID_CheckAttribute_CheckName_NumberofSpaces = "Number of Spaces";
        public const string ID_CheckAttribute_CheckName_NumberofViews = "Number of Views";
        public const string ID_CheckAttribute_CheckName_ParameterRequirements = "Parameter Requirements";
        public const string ID_CheckAttribute_CheckName_ProjectUnits = "Project Units";
        public const string ID_CheckAttribute_CheckName_RestrictedText = "Restricted Text";
        public const string ID_CheckAttribute_CheckName_RoomCalculationSettings = "Room Calculation Settings";
        public const string ID_CheckAttribute_CheckName_RoomEnclosingRoom = "Room Enclosing Room";
        public const string ID_CheckAttribute_CheckName_RoomHeightLevels = "Room Height Levels";
        public const string ID_CheckAttribute_CheckName_RoomInnerBoundaries = "Room Inner Boundaries";
        public const string ID_CheckAttribute_CheckName_SpaceMatchesRoom = "Space Matches Room";
        public const string ID_CheckAttribute_CheckName_UnenclosedRooms = "Unenclosed Rooms";
        public const string ID_CheckAttribute_CheckName_UnenclosedSpaces = "Unenclosed Spaces";
        public const string ID_CheckAttribute_CheckName_UnplacedRooms = "Unplaced Rooms";
        public const string ID_CheckAttribute_CheckName_UnplacedSpaces = "Unplaced Spaces";
        public const string ID_CheckAttribute_CheckName_UnusedFamilies = "Unused Families";
        public const string ID_CheckAttribute_CheckName_ViewName = "View Name";
        public const string ID_CheckAttribute_CheckName_ViewsWithHiddenElements = "Views With Hidden Elements";
        
        /// <summary>
        /// Maps each constant's identifier to its English value. It is searched by value, so the
        /// identifier it yields can be used as the key into resourceDict.
        /// </summary>
        static Dictionary<string, string> constDict = new Dictionary<string, string>();

        /// <summary>
        /// Looks up the localized text for an English category name. For "MEP", the scan finds the
        /// key "ID_CheckAttribute_CategoryName_MEP" and returns resourceDict's value for that key.
        /// constDict also holds the check names, so a check name passed here resolves too.
        /// </summary>
        public static string GetResourceCategoryName(string categoryConstName)
        {
            // Both dictionaries must be filled before the scan. Calling the two fills in either
            // order gives the same result.
            SetResourceDict();
            SetConstDict();

            // Stays empty when nothing matches, and also for a null argument, because == against
            // every value is then false.
            string resourceCategoryName = String.Empty;
            // The scan is linear because constDict is keyed by identifier, not by the English text
            // callers have.
            foreach (var pair in constDict)
            {
                if (categoryConstName == pair.Value)
                {
                    // The identifier found here must also be a key in resourceDict, or the indexer
                    // throws KeyNotFoundException.
                    resourceCategoryName = resourceDict[pair.Key].ToString();
                    // Stops at the first pair whose value matches, so only one translation is ever
                    // returned.
                    break;
                }
            }

            return resourceCategoryName;
        }

        /// <summary>
        /// Works the same way as GetResourceCategoryName over the same constDict, so a category
        /// name passed here also resolves. For "Unused Families", it returns resourceDict's value
        /// for "ID_CheckAttribute_CheckName_UnusedFamilies".
        /// </summary>
        public static string GetResourceCheckName(string checkConstName)
        {
            // Fills the shared dictionaries if no earlier call has done so.
            SetResourceDict();
            SetConstDict();

            // The result when the argument matches no constant's English text.
            string resourceCheckName = String.Empty;
            // Only values are compared; the key is used only to reach resourceDict.
            foreach (var pair in constDict)
            {
                if (checkConstName == pair.Value)
                {
                    // Reads the localized text with the matched identifier; that identifier must
                    // be present in resourceDict.
                    resourceCheckName = resourceDict[pair.Key].ToString();
                    // Ends the scan at the first match.
                    break;
                }
            }

            return resourceCheckName;
        }

        /// <summary>
        /// Fills resourceDict on the first call only. Each key is the identifier string that
        /// SetConstDict uses for the same constant.
        /// </summary>
        private static void SetResourceDict()
        {
            // A non-zero Count means an earlier call already filled the dictionary, so the adds
            // are skipped. Running them again would throw on the duplicate keys.
            if (resourceDict.Count == 0)
            {
                // Each key is written as a literal and is not derived from the constant, so a
                // renamed constant needs its string changed here and in SetConstDict alike.
                resourceDict.Add("ID_CheckAttribute_CategoryName_EnergyAnalysis", Resources.CheckResources.ID_CheckAttribute_CategoryName_EnergyAnalysis);
                resourceDict.Add("ID_CheckAttribute_CategoryName_Standards", Resources.CheckResources.ID_CheckAttribute_CategoryName_Standards);
                resourceDict.Add("ID_CheckAttribute_CategoryName_Cleanup", Resources.CheckResources.ID_CheckAttribute_CategoryName_Cleanup);
                resourceDict.Add("ID_CheckAttribute_CategoryName_Content", Resources.CheckResources.ID_CheckAttribute_CategoryName_Content);
                resourceDict.Add("ID_CheckAttribute_CategoryName_MEP", Resources.CheckResources.ID_CheckAttribute_CategoryName_MEP);
                resourceDict.Add("ID_CheckAttribute_CategoryName_VisibilityGraphics", Resources.CheckResources.ID_CheckAttribute_CategoryName_VisibilityGraphics);
                // Check-name entries follow the category entries; order has no effect on lookups,
                // which go by key.
                resourceDict.Add("ID_CheckAttribute_CheckName_AllCircuitsHaveRooms", Resources.CheckResources.ID_CheckAttribute_CheckName_AllCircuitsHaveRooms);
                resourceDict.Add("ID_CheckAttribute_CheckName_BuildingType", Resources.CheckResources.ID_CheckAttribute_CheckName_BuildingType);
                resourceDict.Add("ID_CheckAttribute_CheckName_DocumentLocations", Resources.CheckResources.ID_CheckAttribute_CheckName_DocumentLocations);
                resourceDict.Add("ID_CheckAttribute_CheckName_DuplicateElements", Resources.CheckResources.ID_CheckAttribute_CheckName_DuplicateElements);
                resourceDict.Add("ID_CheckAttribute_CheckName_ElementParameterCase", Resources.CheckResources.ID_CheckAttribute_CheckName_ElementParameterCase);
                resourceDict.Add("ID_CheckAttribute_CheckName_ElementParameterVersusHost", Resources.CheckResources.ID_CheckAttribute_CheckName_ElementParameterVersusHost);
                resourceDict.Add("ID_CheckAttribute_CheckName_FamilyCategory", Resources.CheckResources.ID_CheckAttribute_CheckName_FamilyCategory);
                resourceDict.Add("ID_CheckAttribute_CheckName_FamilyContentSize", Resources.CheckResources.ID_CheckAttribute_CheckName_FamilyContentSize);
                resourceDict.Add("ID_CheckAttribute_CheckName_FamilyElementVisibility", Resources.CheckResources.ID_CheckAttribute_CheckName_FamilyElementVisibility);
                resourceDict.Add("ID_CheckAttribute_CheckName_FamilyParameterRequirements", Resources.CheckResources.ID_CheckAttribute_CheckName_FamilyParameterRequirements);
                resourceDict.Add("ID_CheckAttribute_CheckName_FamilySharedParameters", Resources.CheckResources.ID_CheckAttribute_CheckName_FamilySharedParameters);
                resourceDict.Add("ID_CheckAttribute_CheckName_GlassGlazingTransparency", Resources.CheckResources.ID_CheckAttribute_CheckName_GlassGlazingTransparency);
                resourceDict.Add("ID_CheckAttribute_CheckName_GroupContents", Resources.CheckResources.ID_CheckAttribute_CheckName_GroupContents);
                resourceDict.Add("ID_CheckAttribute_CheckName_MirroredComponents", Resources.CheckResources.ID_CheckAttribute_CheckName_MirroredComponents);
                resourceDict.Add("ID_CheckAttribute_CheckName_ModelFileSize", Resources.CheckResources.ID_CheckAttribute_CheckName_ModelFileSize);
                resourceDict.Add("ID_CheckAttribute_CheckName_ModelName", Resources.CheckResources.ID_CheckAttribute_CheckName_ModelName);
                resourceDict.Add("ID_CheckAttribute_CheckName_ModelType", Resources.CheckResources.ID_CheckAttribute_CheckName_ModelType);
                resourceDict.Add("ID_CheckAttribute_CheckName_NumberofElements", Resources.CheckResources.ID_CheckAttribute_CheckName_NumberofElements);
                resourceDict.Add("ID_CheckAttribute_CheckName_NumberofFamilies", Resources.CheckResources.ID_CheckAttribute_CheckName_NumberofFamilies);
                resourceDict.Add("ID_CheckAttribute_CheckName_NumberofGroups", Resources.CheckResources.ID_CheckAttribute_CheckName_NumberofGroups);
                resourceDict.Add("ID_CheckAttribute_CheckName_NumberofRooms", Resources.CheckResources.ID_CheckAttribute_CheckName_NumberofRooms);
                resourceDict.Add("ID_CheckAttribute_CheckName_NumberofSpaces", Resources.CheckResources.ID_CheckAttribute_CheckName_NumberofSpaces);
                resourceDict.Add("ID_CheckAttribute_CheckName_NumberofViews", Resources.CheckResources.ID_CheckAttribute_CheckName_NumberofViews);
                resourceDict.Add("ID_CheckAttribute_CheckName_ParameterRequirements", Resources.CheckResources.ID_CheckAttribute_CheckName_ParameterRequirements);
                resourceDict.Add("ID_CheckAttribute_CheckName_ProjectUnits", Resources.CheckResources.ID_CheckAttribute_CheckName_ProjectUnits);
                resourceDict.Add("ID_CheckAttribute_CheckName_RestrictedText", Resources.CheckResources.ID_CheckAttribute_CheckName_RestrictedText);
                resourceDict.Add("ID_CheckAttribute_CheckName_RoomCalculationSettings", Resources.CheckResources.ID_CheckAttribute_CheckName_RoomCalculationSettings);
                resourceDict.Add("ID_CheckAttribute_CheckName_RoomEnclosingRoom", Resources.CheckResources.ID_CheckAttribute_CheckName_RoomEnclosingRoom);
                resourceDict.Add("ID_CheckAttribute_CheckName_RoomHeightLevels", Resources.CheckResources.ID_CheckAttribute_CheckName_RoomHeightLevels);
                resourceDict.Add("ID_CheckAttribute_CheckName_RoomInnerBoundaries", Resources.CheckResources.ID_CheckAttribute_CheckName_RoomInnerBoundaries);
                resourceDict.Add("ID_CheckAttribute_CheckName_SpaceMatchesRoom", Resources.CheckResources.ID_CheckAttribute_CheckName_SpaceMatchesRoom);
                resourceDict.Add("ID_CheckAttribute_CheckName_UnenclosedRooms", Resources.CheckResources.ID_CheckAttribute_CheckName_UnenclosedRooms);
                resourceDict.Add("ID_CheckAttribute_CheckName_UnenclosedSpaces", Resources.CheckResources.ID_CheckAttribute_CheckName_UnenclosedSpaces);
                resourceDict.Add("ID_CheckAttribute_CheckName_UnplacedRooms", Resources.CheckResources.ID_CheckAttribute_CheckName_UnplacedRooms);
                resourceDict.Add("ID_CheckAttribute_CheckName_UnplacedSpaces", Resources.CheckResources.ID_CheckAttribute_CheckName_UnplacedSpaces);
                resourceDict.Add("ID_CheckAttribute_CheckName_UnusedFamilies", Resources.CheckResources.ID_CheckAttribute_CheckName_UnusedFamilies);
                resourceDict.Add("ID_CheckAttribute_CheckName_ViewName", Resources.CheckResources.ID_CheckAttribute_CheckName_ViewName);
                // The last entry, which matches the last add in SetConstDict.
                resourceDict.Add("ID_CheckAttribute_CheckName_ViewsWithHiddenElements", Resources.CheckResources.ID_CheckAttribute_CheckName_ViewsWithHiddenElements);
            }
        }

        /// <summary>
        /// Fills constDict on the first call only. The value is the constant's English text, which
        /// is what the GetResource methods search for.
        /// </summary>
        private static void SetConstDict()
        {
            // The same one-time guard as in SetResourceDict; a second run of Add would throw
            // ArgumentException on the existing keys.
            if (constDict.Count == 0)
            {
                // The key must match the string used in SetResourceDict, and the value is the
                // constant itself, so the two cannot disagree.
                constDict.Add("ID_CheckAttribute_CategoryName_EnergyAnalysis", ID_CheckAttribute_CategoryName_EnergyAnalysis);
                constDict.Add("ID_CheckAttribute_CategoryName_Standards", ID_CheckAttribute_CategoryName_Standards);
                constDict.Add("ID_CheckAttribute_CategoryName_Cleanup", ID_CheckAttribute_CategoryName_Cleanup);
                constDict.Add("ID_CheckAttribute_CategoryName_Content", ID_CheckAttribute_CategoryName_Content);
                constDict.Add("ID_CheckAttribute_CategoryName_MEP", ID_CheckAttribute_CategoryName_MEP);
                constDict.Add("ID_CheckAttribute_CategoryName_VisibilityGraphics", ID_CheckAttribute_CategoryName_VisibilityGraphics);
                // The check-name constants are added after the category names; a GetResource call
                // can resolve either kind.
                constDict.Add("ID_CheckAttribute_CheckName_AllCircuitsHaveRooms", ID_CheckAttribute_CheckName_AllCircuitsHaveRooms);
                constDict.Add("ID_CheckAttribute_CheckName_BuildingType", ID_CheckAttribute_CheckName_BuildingType);
                constDict.Add("ID_CheckAttribute_CheckName_DocumentLocations", ID_CheckAttribute_CheckName_DocumentLocations);
                constDict.Add("ID_CheckAttribute_CheckName_DuplicateElements", ID_CheckAttribute_CheckName_DuplicateElements);
                constDict.Add("ID_CheckAttribute_CheckName_ElementParameterCase", ID_CheckAttribute_CheckName_ElementParameterCase);
                constDict.Add("ID_CheckAttribute_CheckName_ElementParameterVersusHost", ID_CheckAttribute_CheckName_ElementParameterVersusHost);
                constDict.Add("ID_CheckAttribute_CheckName_FamilyCategory", ID_CheckAttribute_CheckName_FamilyCategory);
                constDict.Add("ID_CheckAttribute_CheckName_FamilyContentSize", ID_CheckAttribute_CheckName_FamilyContentSize);
                constDict.Add("ID_CheckAttribute_CheckName_FamilyElementVisibility", ID_CheckAttribute_CheckName_FamilyElementVisibility);
                constDict.Add("ID_CheckAttribute_CheckName_FamilyParameterRequirements", ID_CheckAttribute_CheckName_FamilyParameterRequirements);
                constDict.Add("ID_CheckAttribute_CheckName_FamilySharedParameters", ID_CheckAttribute_CheckName_FamilySharedParameters);
                constDict.Add("ID_CheckAttribute_CheckName_GlassGlazingTransparency", ID_CheckAttribute_CheckName_GlassGlazingTransparency);
                constDict.Add("ID_CheckAttribute_CheckName_GroupContents", ID_CheckAttribute_CheckName_GroupContents);
                constDict.Add("ID_CheckAttribute_CheckName_MirroredComponents", ID_CheckAttribute_CheckName_MirroredComponents);
                constDict.Add("ID_CheckAttribute_CheckName_ModelFileSize", ID_CheckAttribute_CheckName_ModelFileSize);
                constDict.Add("ID_CheckAttribute_CheckName_ModelName", ID_CheckAttribute_CheckName_ModelName);
                constDict.Add("ID_CheckAttribute_CheckName_ModelType", ID_CheckAttribute_CheckName_ModelType);
                constDict.Add("ID_CheckAttribute_CheckName_NumberofElements", ID_CheckAttribute_CheckName_NumberofElements);
                constDict.Add("ID_CheckAttribute_CheckName_NumberofFamilies", ID_CheckAttribute_CheckName_NumberofFamilies);
                constDict.Add("ID_CheckAttribute_CheckName_NumberofGroups", ID_CheckAttribute_CheckName_NumberofGroups);
                constDict.Add("ID_CheckAttribute_CheckName_NumberofRooms", ID_CheckAttribute_CheckName_NumberofRooms);
                constDict.Add("ID_CheckAttribute_CheckName_NumberofSpaces", ID_CheckAttribute_CheckName_NumberofSpaces);
                constDict.Add("ID_CheckAttribute_CheckName_NumberofViews", ID_CheckAttribute_CheckName_NumberofViews);
                constDict.Add("ID_CheckAttribute_CheckName_ParameterRequirements", ID_CheckAttribute_CheckName_ParameterRequirements);
                constDict.Add("ID_CheckAttribute_CheckName_ProjectUnits", ID_CheckAttribute_CheckName_ProjectUnits);
                constDict.Add("ID_CheckAttribute_CheckName_RestrictedText", ID_CheckAttribute_CheckName_RestrictedText);
                constDict.Add("ID_CheckAttribute_CheckName_RoomCalculationSettings", ID_CheckAttribute_CheckName_RoomCalculationSettings);
                constDict.Add("ID_CheckAttribute_CheckName_RoomEnclosingRoom", ID_CheckAttribute_CheckName_RoomEnclosingRoom);
                constDict.Add("ID_CheckAttribute_CheckName_RoomHeightLevels", ID_CheckAttribute_CheckName_RoomHeightLevels);
                constDict.Add("ID_CheckAttribute_CheckName_RoomInnerBoundaries", ID_CheckAttribute_CheckName_RoomInnerBoundaries);
                constDict.Add("ID_CheckAttribute_CheckName_SpaceMatchesRoom", ID_CheckAttribute_CheckName_SpaceMatchesRoom);
                constDict.Add("ID_CheckAttribute_CheckName_UnenclosedRooms", ID_CheckAttribute_CheckName_UnenclosedRooms);
                constDict.Add("ID_CheckAttribute_CheckName_UnenclosedSpaces", ID_CheckAttribute_CheckName_UnenclosedSpaces);
                constDict.Add("ID_CheckAttribute_CheckName_UnplacedRooms", ID_CheckAttribute_CheckName_UnplacedRooms);
                constDict.Add("ID_CheckAttribute_CheckName_UnplacedSpaces", ID_CheckAttribute_CheckName_UnplacedSpaces);
                constDict.Add("ID_CheckAttribute_CheckName_UnusedFamilies", ID_CheckAttribute_CheckName_UnusedFamilies);
                constDict.Add("ID_CheckAttribute_CheckName_ViewName", ID_CheckAttribute_CheckName_ViewName);
                // Ends the list; each constant declared above has one entry here.
                constDict.Add("ID_CheckAttribute_CheckName_ViewsWithHiddenElements", ID_CheckAttribute_CheckName_ViewsWithHiddenElements);
            }
        }
        /// <summary>
        /// Holds the most recent result of BuildupCheckCategoryNameDisplayDict and is replaced on
        /// every call.
        /// </summary>
        static Dictionary<string, string> mCheckCategoryDict;
        /// <summary>
        /// Builds a map from each check's Category to its CategoryDisplay, covering every check in
        /// SessionManager's AllChecks, and returns it sorted by display text.
        /// </summary>
        public static Dictionary<string, string> BuildupCheckCategoryNameDisplayDict()
        {
            // Starts fresh on every call, so the result reflects the checks present at call time
            // rather than an earlier build.
            mCheckCategoryDict = new Dictionary<string, string>();
            // Each check contributes its category once; checks that share a category add nothing
            // more.
            foreach (var check in SessionManager.GetInstance().AllChecks)
            {
                // The first check seen for a category decides its display text. If two checks in
                // one category give different CategoryDisplay values, the later value is dropped.
                if (!mCheckCategoryDict.ContainsKey(check.Category))
                {
                    mCheckCategoryDict.Add(check.Category, check.CategoryDisplay);
                }
            }
            // Orders the pairs by display text and rebuilds the dictionary from that sequence, so
            // entries are inserted in ascending display order. For categories whose displays are
            // "Standards" and "Cleanup", "Cleanup" is inserted first.
            mCheckCategoryDict = mCheckCategoryDict.OrderBy(c => c.Value).ToDictionary(c => c.Key, c => c.Value);
            // Returns the same instance stored in mCheckCategoryDict, so a change made by a caller
            // shows in the field until the next call replaces it.
            return mCheckCategoryDict;
        }

    }
}
