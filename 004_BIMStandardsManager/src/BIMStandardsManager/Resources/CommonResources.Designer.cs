namespace BIMStandardsManager.Resources {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class CommonResources {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal CommonResources() {
        }

        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BIMStandardsManager.Resources.CommonResources", typeof(CommonResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string Filter_ModelReviewCheckFiles {
            get {
                return ResourceManager.GetString("Filter_ModelReviewCheckFiles", resourceCulture);
            }
        }
        
        internal static System.Drawing.Icon RVT_MR_launch {
            get {
                object obj = ResourceManager.GetObject("RVT_MR_launch", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        internal static string String_About {
            get {
                return ResourceManager.GetString("String_About", resourceCulture);
            }
        }
        
        internal static string String_AboutCommandName {
            get {
                return ResourceManager.GetString("String_AboutCommandName", resourceCulture);
            }
        }
        
        internal static string String_AboutModelReview {
            get {
                return ResourceManager.GetString("String_AboutModelReview", resourceCulture);
            }
        }
        
        internal static string String_ActualHeight {
            get {
                return ResourceManager.GetString("String_ActualHeight", resourceCulture);
            }
        }
        
        internal static string String_All {
            get {
                return ResourceManager.GetString("String_All", resourceCulture);
            }
        }
        
        internal static string String_AnErrorOccurredSettingUpModelReview {
            get {
                return ResourceManager.GetString("String_AnErrorOccurredSettingUpModelReview", resourceCulture);
            }
        }
        
        internal static string String_ApplyTo {
            get {
                return ResourceManager.GetString("String_ApplyTo", resourceCulture);
            }
        }
        
        internal static string String_AreasAndVolumes {
            get {
                return ResourceManager.GetString("String_AreasAndVolumes", resourceCulture);
            }
        }
        
        internal static string String_AreasOnly {
            get {
                return ResourceManager.GetString("String_AreasOnly", resourceCulture);
            }
        }
        
        internal static string String_AutodeskRevit {
            get {
                return ResourceManager.GetString("String_AutodeskRevit", resourceCulture);
            }
        }
        
        internal static string String_AutodeskRevitModelReview {
            get {
                return ResourceManager.GetString("String_AutodeskRevitModelReview", resourceCulture);
            }
        }
        
        internal static string String_AutodeskRevitModelReviewCheckingStandards {
            get {
                return ResourceManager.GetString("String_AutodeskRevitModelReviewCheckingStandards", resourceCulture);
            }
        }
        
        internal static string String_BIMreviewReport {
            get {
                return ResourceManager.GetString("String_BIMreviewReport", resourceCulture);
            }
        }
        
        internal static string String_Build {
            get {
                return ResourceManager.GetString("String_Build", resourceCulture);
            }
        }
        
        internal static string String_Case {
            get {
                return ResourceManager.GetString("String_Case", resourceCulture);
            }
        }
        
        internal static string String_Category {
            get {
                return ResourceManager.GetString("String_Category", resourceCulture);
            }
        }
        
        internal static string String_Cell {
            get {
                return ResourceManager.GetString("String_Cell", resourceCulture);
            }
        }
        
        internal static string String_Check {
            get {
                return ResourceManager.GetString("String_Check", resourceCulture);
            }
        }
        
        internal static string String_Checked {
            get {
                return ResourceManager.GetString("String_Checked", resourceCulture);
            }
        }
        
        internal static string String_CheckFileColon {
            get {
                return ResourceManager.GetString("String_CheckFileColon", resourceCulture);
            }
        }
        
        internal static string String_CheckFilePath {
            get {
                return ResourceManager.GetString("String_CheckFilePath", resourceCulture);
            }
        }
        
        internal static string String_CheckX {
            get {
                return ResourceManager.GetString("String_CheckX", resourceCulture);
            }
        }
        
        internal static string String_ChooseACheckFileUsingTheButton {
            get {
                return ResourceManager.GetString("String_ChooseACheckFileUsingTheButton", resourceCulture);
            }
        }
        
        internal static string String_ConditionName {
            get {
                return ResourceManager.GetString("String_ConditionName", resourceCulture);
            }
        }
        
        internal static string String_ConditionsDoNotMeet {
            get {
                return ResourceManager.GetString("String_ConditionsDoNotMeet", resourceCulture);
            }
        }
        
        internal static string String_ConditionType {
            get {
                return ResourceManager.GetString("String_ConditionType", resourceCulture);
            }
        }
        
        internal static string String_ConfirmExit {
            get {
                return ResourceManager.GetString("String_ConfirmExit", resourceCulture);
            }
        }
        
        internal static string String_Connected {
            get {
                return ResourceManager.GetString("String_Connected", resourceCulture);
            }
        }
        
        internal static string String_Copy {
            get {
                return ResourceManager.GetString("String_Copy", resourceCulture);
            }
        }
        
        internal static string String_CopyOfSth {
            get {
                return ResourceManager.GetString("String_CopyOfSth", resourceCulture);
            }
        }
        
        internal static string String_Correcting {
            get {
                return ResourceManager.GetString("String_Correcting", resourceCulture);
            }
        }
        
        internal static string String_CurrentModel {
            get {
                return ResourceManager.GetString("String_CurrentModel", resourceCulture);
            }
        }
        
        internal static string String_CurrentSetting {
            get {
                return ResourceManager.GetString("String_CurrentSetting", resourceCulture);
            }
        }
        
        internal static string String_CustomControl_SelectedComboBoxItem {
            get {
                return ResourceManager.GetString("String_CustomControl_SelectedComboBoxItem", resourceCulture);
            }
        }
        
        internal static string String_CustomControl_TextItem {
            get {
                return ResourceManager.GetString("String_CustomControl_TextItem", resourceCulture);
            }
        }
        
        internal static string String_Cut {
            get {
                return ResourceManager.GetString("String_Cut", resourceCulture);
            }
        }
        
        internal static string String_DataValidation {
            get {
                return ResourceManager.GetString("String_DataValidation", resourceCulture);
            }
        }
        
        internal static string String_Definition {
            get {
                return ResourceManager.GetString("String_Definition", resourceCulture);
            }
        }
        
        internal static string String_DegreeAngleUnits {
            get {
                return ResourceManager.GetString("String_DegreeAngleUnits", resourceCulture);
            }
        }
        
        internal static string String_Description {
            get {
                return ResourceManager.GetString("String_Description", resourceCulture);
            }
        }
        
        internal static string String_Desctiption {
            get {
                return ResourceManager.GetString("String_Desctiption", resourceCulture);
            }
        }
        
        internal static string String_DetailLevel {
            get {
                return ResourceManager.GetString("String_DetailLevel", resourceCulture);
            }
        }
        
        internal static string String_Distance {
            get {
                return ResourceManager.GetString("String_Distance", resourceCulture);
            }
        }
        
        internal static string String_DoorFrame {
            get {
                return ResourceManager.GetString("String_DoorFrame", resourceCulture);
            }
        }
        
        internal static string String_Double {
            get {
                return ResourceManager.GetString("String_Double", resourceCulture);
            }
        }
        
        internal static string String_ElapsedTime {
            get {
                return ResourceManager.GetString("String_ElapsedTime", resourceCulture);
            }
        }
        
        internal static string String_Element {
            get {
                return ResourceManager.GetString("String_Element", resourceCulture);
            }
        }
        
        internal static string String_ElementCat {
            get {
                return ResourceManager.GetString("String_ElementCat", resourceCulture);
            }
        }
        
        internal static string String_ElementID {
            get {
                return ResourceManager.GetString("String_ElementID", resourceCulture);
            }
        }
        
        internal static string String_ElementInfo {
            get {
                return ResourceManager.GetString("String_ElementInfo", resourceCulture);
            }
        }
        
        internal static string String_ElementName {
            get {
                return ResourceManager.GetString("String_ElementName", resourceCulture);
            }
        }
        
        internal static string String_ElementType {
            get {
                return ResourceManager.GetString("String_ElementType", resourceCulture);
            }
        }
        
        internal static string String_ElementVsHostTitle {
            get {
                return ResourceManager.GetString("String_ElementVsHostTitle", resourceCulture);
            }
        }
        
        internal static string String_EndTime {
            get {
                return ResourceManager.GetString("String_EndTime", resourceCulture);
            }
        }
        
        internal static string String_ExpressionUI {
            get {
                return ResourceManager.GetString("String_ExpressionUI", resourceCulture);
            }
        }
        
        internal static string String_False {
            get {
                return ResourceManager.GetString("String_False", resourceCulture);
            }
        }
        
        internal static string String_Family {
            get {
                return ResourceManager.GetString("String_Family", resourceCulture);
            }
        }
        
        internal static string String_FamilyInstance {
            get {
                return ResourceManager.GetString("String_FamilyInstance", resourceCulture);
            }
        }
        
        internal static string String_FamilyName {
            get {
                return ResourceManager.GetString("String_FamilyName", resourceCulture);
            }
        }
        
        internal static string String_FamilyRFA {
            get {
                return ResourceManager.GetString("String_FamilyRFA", resourceCulture);
            }
        }
        
        internal static string String_FileName {
            get {
                return ResourceManager.GetString("String_FileName", resourceCulture);
            }
        }
        
        internal static string String_FilePath {
            get {
                return ResourceManager.GetString("String_FilePath", resourceCulture);
            }
        }
        
        internal static string String_FinishedChecking {
            get {
                return ResourceManager.GetString("String_FinishedChecking", resourceCulture);
            }
        }
        
        internal static string String_Fix {
            get {
                return ResourceManager.GetString("String_Fix", resourceCulture);
            }
        }
        
        internal static string String_From {
            get {
                return ResourceManager.GetString("String_From", resourceCulture);
            }
        }
        
        internal static string String_Group {
            get {
                return ResourceManager.GetString("String_Group", resourceCulture);
            }
        }
        
        internal static string String_ID {
            get {
                return ResourceManager.GetString("String_ID", resourceCulture);
            }
        }
        
        internal static string String_Image {
            get {
                return ResourceManager.GetString("String_Image", resourceCulture);
            }
        }
        
        internal static string String_IndividualElapsed {
            get {
                return ResourceManager.GetString("String_IndividualElapsed", resourceCulture);
            }
        }
        
        internal static string String_InputIsNotAValidDecimalValue {
            get {
                return ResourceManager.GetString("String_InputIsNotAValidDecimalValue", resourceCulture);
            }
        }
        
        internal static string String_Instance {
            get {
                return ResourceManager.GetString("String_Instance", resourceCulture);
            }
        }
        
        internal static string String_Integer {
            get {
                return ResourceManager.GetString("String_Integer", resourceCulture);
            }
        }
        
        internal static string String_InternalName {
            get {
                return ResourceManager.GetString("String_InternalName", resourceCulture);
            }
        }
        
        internal static string String_IntRangeList {
            get {
                return ResourceManager.GetString("String_IntRangeList", resourceCulture);
            }
        }
        
        internal static string String_ItDoesExistInView {
            get {
                return ResourceManager.GetString("String_ItDoesExistInView", resourceCulture);
            }
        }
        
        internal static string String_Level {
            get {
                return ResourceManager.GetString("String_Level", resourceCulture);
            }
        }
        
        internal static string String_Link {
            get {
                return ResourceManager.GetString("String_Link", resourceCulture);
            }
        }
        
        internal static string String_LoadCheckFile {
            get {
                return ResourceManager.GetString("String_LoadCheckFile", resourceCulture);
            }
        }
        
        internal static string String_Loading {
            get {
                return ResourceManager.GetString("String_Loading", resourceCulture);
            }
        }
        
        internal static string String_LoadingChecks {
            get {
                return ResourceManager.GetString("String_LoadingChecks", resourceCulture);
            }
        }
        
        internal static string String_LoadingChecksComplete {
            get {
                return ResourceManager.GetString("String_LoadingChecksComplete", resourceCulture);
            }
        }
        
        internal static string String_LoadingProject {
            get {
                return ResourceManager.GetString("String_LoadingProject", resourceCulture);
            }
        }
        
        internal static string String_Location {
            get {
                return ResourceManager.GetString("String_Location", resourceCulture);
            }
        }
        
        internal static string String_Manage {
            get {
                return ResourceManager.GetString("String_Manage", resourceCulture);
            }
        }
        
        internal static string String_ManageModelReviewChecksAndBehavior {
            get {
                return ResourceManager.GetString("String_ManageModelReviewChecksAndBehavior", resourceCulture);
            }
        }
        
        internal static string String_MatchedOnLine {
            get {
                return ResourceManager.GetString("String_MatchedOnLine", resourceCulture);
            }
        }
        
        internal static string String_Material {
            get {
                return ResourceManager.GetString("String_Material", resourceCulture);
            }
        }
        
        internal static string String_Members {
            get {
                return ResourceManager.GetString("String_Members", resourceCulture);
            }
        }
        
        internal static string String_Message {
            get {
                return ResourceManager.GetString("String_Message", resourceCulture);
            }
        }
        
        internal static string String_Model {
            get {
                return ResourceManager.GetString("String_Model", resourceCulture);
            }
        }
        
        internal static string String_ModelGroup {
            get {
                return ResourceManager.GetString("String_ModelGroup", resourceCulture);
            }
        }
        
        internal static string String_ModelReveiwCheckFiles {
            get {
                return ResourceManager.GetString("String_ModelReveiwCheckFiles", resourceCulture);
            }
        }
        
        internal static string String_ModelReview {
            get {
                return ResourceManager.GetString("String_ModelReview", resourceCulture);
            }
        }
        
        internal static string String_ModelReviewReport {
            get {
                return ResourceManager.GetString("String_ModelReviewReport", resourceCulture);
            }
        }
        
        internal static string String_ModelReviewResults {
            get {
                return ResourceManager.GetString("String_ModelReviewResults", resourceCulture);
            }
        }
        
        internal static string String_ModelReviewSesssionResults {
            get {
                return ResourceManager.GetString("String_ModelReviewSesssionResults", resourceCulture);
            }
        }
        
        internal static string String_ModelReviewVersionColon {
            get {
                return ResourceManager.GetString("String_ModelReviewVersionColon", resourceCulture);
            }
        }
        
        internal static string String_ModelsToRun {
            get {
                return ResourceManager.GetString("String_ModelsToRun", resourceCulture);
            }
        }
        
        internal static string String_MS {
            get {
                return ResourceManager.GetString("String_MS", resourceCulture);
            }
        }
        
        internal static string String_MustBeSet {
            get {
                return ResourceManager.GetString("String_MustBeSet", resourceCulture);
            }
        }
        
        internal static string String_MustMatch {
            get {
                return ResourceManager.GetString("String_MustMatch", resourceCulture);
            }
        }
        
        internal static string String_MustNotBeSet {
            get {
                return ResourceManager.GetString("String_MustNotBeSet", resourceCulture);
            }
        }
        
        internal static string String_MustNotMatch {
            get {
                return ResourceManager.GetString("String_MustNotMatch", resourceCulture);
            }
        }
        
        internal static string String_NA {
            get {
                return ResourceManager.GetString("String_NA", resourceCulture);
            }
        }
        
        internal static string String_Name {
            get {
                return ResourceManager.GetString("String_Name", resourceCulture);
            }
        }
        
        internal static string String_NoRevitModelsAreInTheSelectedDirectory {
            get {
                return ResourceManager.GetString("String_NoRevitModelsAreInTheSelectedDirectory", resourceCulture);
            }
        }
        
        internal static string String_Notes {
            get {
                return ResourceManager.GetString("String_Notes", resourceCulture);
            }
        }
        
        internal static string String_Number {
            get {
                return ResourceManager.GetString("String_Number", resourceCulture);
            }
        }
        
        internal static string String_Numeric {
            get {
                return ResourceManager.GetString("String_Numeric", resourceCulture);
            }
        }
        
        internal static string String_NumOfFailed {
            get {
                return ResourceManager.GetString("String_NumOfFailed", resourceCulture);
            }
        }
        
        internal static string String_NumOfPassed {
            get {
                return ResourceManager.GetString("String_NumOfPassed", resourceCulture);
            }
        }
        
        internal static string String_NumOfSkipped {
            get {
                return ResourceManager.GetString("String_NumOfSkipped", resourceCulture);
            }
        }
        
        internal static string String_Offline {
            get {
                return ResourceManager.GetString("String_Offline", resourceCulture);
            }
        }
        
        internal static string String_Opening {
            get {
                return ResourceManager.GetString("String_Opening", resourceCulture);
            }
        }
        
        internal static string String_OperatorType {
            get {
                return ResourceManager.GetString("String_OperatorType", resourceCulture);
            }
        }
        
        internal static string String_OutputPath {
            get {
                return ResourceManager.GetString("String_OutputPath", resourceCulture);
            }
        }
        
        internal static string String_Panel {
            get {
                return ResourceManager.GetString("String_Panel", resourceCulture);
            }
        }
        
        internal static string String_ParameterGroup {
            get {
                return ResourceManager.GetString("String_ParameterGroup", resourceCulture);
            }
        }
        
        internal static string String_ParameterName {
            get {
                return ResourceManager.GetString("String_ParameterName", resourceCulture);
            }
        }
        
        internal static string String_ParameterType {
            get {
                return ResourceManager.GetString("String_ParameterType", resourceCulture);
            }
        }
        
        internal static string String_Paste {
            get {
                return ResourceManager.GetString("String_Paste", resourceCulture);
            }
        }
        
        internal static string String_PerformingBatchRun {
            get {
                return ResourceManager.GetString("String_PerformingBatchRun", resourceCulture);
            }
        }
        
        internal static string String_PickAnElementToRetrieveItsTypeAndParameters {
            get {
                return ResourceManager.GetString("String_PickAnElementToRetrieveItsTypeAndParameters", resourceCulture);
            }
        }
        
        internal static string String_PleaseSelectCheckToRemove {
            get {
                return ResourceManager.GetString("String_PleaseSelectCheckToRemove", resourceCulture);
            }
        }
        
        internal static string String_Plugin {
            get {
                return ResourceManager.GetString("String_Plugin", resourceCulture);
            }
        }
        
        internal static string String_Plugins {
            get {
                return ResourceManager.GetString("String_Plugins", resourceCulture);
            }
        }
        
        internal static string String_Problem {
            get {
                return ResourceManager.GetString("String_Problem", resourceCulture);
            }
        }
        
        internal static string String_Profiles {
            get {
                return ResourceManager.GetString("String_Profiles", resourceCulture);
            }
        }
        
        internal static string String_ProjectRVT {
            get {
                return ResourceManager.GetString("String_ProjectRVT", resourceCulture);
            }
        }
        
        internal static string String_ReadOnly {
            get {
                return ResourceManager.GetString("String_ReadOnly", resourceCulture);
            }
        }
        
        internal static string String_RealRangeList {
            get {
                return ResourceManager.GetString("String_RealRangeList", resourceCulture);
            }
        }
        
        internal static string String_Rebar {
            get {
                return ResourceManager.GetString("String_Rebar", resourceCulture);
            }
        }
        
        internal static string String_Replace {
            get {
                return ResourceManager.GetString("String_Replace", resourceCulture);
            }
        }
        
        internal static string String_ReplacementText {
            get {
                return ResourceManager.GetString("String_ReplacementText", resourceCulture);
            }
        }
        
        internal static string String_RequiredValues {
            get {
                return ResourceManager.GetString("String_RequiredValues", resourceCulture);
            }
        }
        
        internal static string String_Result {
            get {
                return ResourceManager.GetString("String_Result", resourceCulture);
            }
        }
        
        internal static string String_Results_PassedFailedSkipped {
            get {
                return ResourceManager.GetString("String_Results_PassedFailedSkipped", resourceCulture);
            }
        }
        
        internal static string String_RetrievingFirstModel {
            get {
                return ResourceManager.GetString("String_RetrievingFirstModel", resourceCulture);
            }
        }
        
        internal static string String_RetrievingModels {
            get {
                return ResourceManager.GetString("String_RetrievingModels", resourceCulture);
            }
        }
        
        internal static string String_RevitVersionColon {
            get {
                return ResourceManager.GetString("String_RevitVersionColon", resourceCulture);
            }
        }
        
        internal static string String_Room {
            get {
                return ResourceManager.GetString("String_Room", resourceCulture);
            }
        }
        
        internal static string String_RoomID {
            get {
                return ResourceManager.GetString("String_RoomID", resourceCulture);
            }
        }
        
        internal static string String_RoomName {
            get {
                return ResourceManager.GetString("String_RoomName", resourceCulture);
            }
        }
        
        internal static string String_RoomNumber {
            get {
                return ResourceManager.GetString("String_RoomNumber", resourceCulture);
            }
        }
        
        internal static string String_Rotation {
            get {
                return ResourceManager.GetString("String_Rotation", resourceCulture);
            }
        }
        
        internal static string String_Rounding {
            get {
                return ResourceManager.GetString("String_Rounding", resourceCulture);
            }
        }
        
        internal static string String_RunDate {
            get {
                return ResourceManager.GetString("String_RunDate", resourceCulture);
            }
        }
        
        internal static string String_Running {
            get {
                return ResourceManager.GetString("String_Running", resourceCulture);
            }
        }
        
        internal static string String_RunningChecks {
            get {
                return ResourceManager.GetString("String_RunningChecks", resourceCulture);
            }
        }
        
        internal static string String_SaveCheckFile {
            get {
                return ResourceManager.GetString("String_SaveCheckFile", resourceCulture);
            }
        }
        
        internal static string String_SavingToHTML {
            get {
                return ResourceManager.GetString("String_SavingToHTML", resourceCulture);
            }
        }
        
        internal static string String_SelectAll {
            get {
                return ResourceManager.GetString("String_SelectAll", resourceCulture);
            }
        }
        
        internal static string String_SelectOne {
            get {
                return ResourceManager.GetString("String_SelectOne", resourceCulture);
            }
        }
        
        internal static string String_SelectOutputFolder {
            get {
                return ResourceManager.GetString("String_SelectOutputFolder", resourceCulture);
            }
        }
        
        internal static string String_Setting {
            get {
                return ResourceManager.GetString("String_Setting", resourceCulture);
            }
        }
        
        internal static string String_ShouldBe {
            get {
                return ResourceManager.GetString("String_ShouldBe", resourceCulture);
            }
        }
        
        internal static string String_SkippingCheck {
            get {
                return ResourceManager.GetString("String_SkippingCheck", resourceCulture);
            }
        }
        
        internal static string String_SmallGeometry {
            get {
                return ResourceManager.GetString("String_SmallGeometry", resourceCulture);
            }
        }
        
        internal static string String_Space {
            get {
                return ResourceManager.GetString("String_Space", resourceCulture);
            }
        }
        
        internal static string String_SpaceName {
            get {
                return ResourceManager.GetString("String_SpaceName", resourceCulture);
            }
        }
        
        internal static string String_SpaceNumber {
            get {
                return ResourceManager.GetString("String_SpaceNumber", resourceCulture);
            }
        }
        
        internal static string String_SupportCopyright {
            get {
                return ResourceManager.GetString("String_SupportCopyright", resourceCulture);
            }
        }
        
        internal static string String_SupportEmail {
            get {
                return ResourceManager.GetString("String_SupportEmail", resourceCulture);
            }
        }
        
        internal static string String_SupportForumsAspx {
            get {
                return ResourceManager.GetString("String_SupportForumsAspx", resourceCulture);
            }
        }
        
        internal static string String_SupportTelephone {
            get {
                return ResourceManager.GetString("String_SupportTelephone", resourceCulture);
            }
        }
        
        internal static string String_SupportTrademark {
            get {
                return ResourceManager.GetString("String_SupportTrademark", resourceCulture);
            }
        }
        
        internal static string String_Table {
            get {
                return ResourceManager.GetString("String_Table", resourceCulture);
            }
        }
        
        internal static string String_TargetHeight {
            get {
                return ResourceManager.GetString("String_TargetHeight", resourceCulture);
            }
        }
        
        internal static string String_TechnicalSupport {
            get {
                return ResourceManager.GetString("String_TechnicalSupport", resourceCulture);
            }
        }
        
        internal static string String_Text {
            get {
                return ResourceManager.GetString("String_Text", resourceCulture);
            }
        }
        
        internal static string String_TextNoteZoomIssue {
            get {
                return ResourceManager.GetString("String_TextNoteZoomIssue", resourceCulture);
            }
        }
        
        internal static string String_TextToSeachFor {
            get {
                return ResourceManager.GetString("String_TextToSeachFor", resourceCulture);
            }
        }
        
        internal static string String_TextValue {
            get {
                return ResourceManager.GetString("String_TextValue", resourceCulture);
            }
        }
        
        internal static string String_TheCoordinatesAreFromTheModelOrigin {
            get {
                return ResourceManager.GetString("String_TheCoordinatesAreFromTheModelOrigin", resourceCulture);
            }
        }
        
        internal static string String_TheExpressionsMatch {
            get {
                return ResourceManager.GetString("String_TheExpressionsMatch", resourceCulture);
            }
        }
        
        internal static string String_TheModeReviewDLLIsMissing {
            get {
                return ResourceManager.GetString("String_TheModeReviewDLLIsMissing", resourceCulture);
            }
        }
        
        internal static string String_TheTextNoteCannotBeZoomedBecauseOfRevitAPILimitations {
            get {
                return ResourceManager.GetString("String_TheTextNoteCannotBeZoomedBecauseOfRevitAPILimitations", resourceCulture);
            }
        }
        
        internal static string String_ThisCheckWasSKIPPEDBecauseBlahBlah {
            get {
                return ResourceManager.GetString("String_ThisCheckWasSKIPPEDBecauseBlahBlah", resourceCulture);
            }
        }
        
        internal static string String_ThisCheckWasSkippedBecauseOfWrongFileType {
            get {
                return ResourceManager.GetString("String_ThisCheckWasSkippedBecauseOfWrongFileType", resourceCulture);
            }
        }
        
        internal static string String_ThisSoftwareProductAndDocumentation {
            get {
                return ResourceManager.GetString("String_ThisSoftwareProductAndDocumentation", resourceCulture);
            }
        }
        
        internal static string String_Tooltip4AboutCommand {
            get {
                return ResourceManager.GetString("String_Tooltip4AboutCommand", resourceCulture);
            }
        }
        
        internal static string String_Tooltip4CheckCommand {
            get {
                return ResourceManager.GetString("String_Tooltip4CheckCommand", resourceCulture);
            }
        }
        
        internal static string String_Tooltip4ManageCommand {
            get {
                return ResourceManager.GetString("String_Tooltip4ManageCommand", resourceCulture);
            }
        }
        
        internal static string String_Tooltip4ViewCommmand {
            get {
                return ResourceManager.GetString("String_Tooltip4ViewCommmand", resourceCulture);
            }
        }
        
        internal static string String_TotalElapsed {
            get {
                return ResourceManager.GetString("String_TotalElapsed", resourceCulture);
            }
        }
        
        internal static string String_True {
            get {
                return ResourceManager.GetString("String_True", resourceCulture);
            }
        }
        
        internal static string String_Type {
            get {
                return ResourceManager.GetString("String_Type", resourceCulture);
            }
        }
        
        internal static string String_TypeCategoryNameId {
            get {
                return ResourceManager.GetString("String_TypeCategoryNameId", resourceCulture);
            }
        }
        
        internal static string String_UnitsCentimetersAbbrev {
            get {
                return ResourceManager.GetString("String_UnitsCentimetersAbbrev", resourceCulture);
            }
        }
        
        internal static string String_UnitsFeetAbbrev {
            get {
                return ResourceManager.GetString("String_UnitsFeetAbbrev", resourceCulture);
            }
        }
        
        internal static string String_UnitsInchesAbbrev {
            get {
                return ResourceManager.GetString("String_UnitsInchesAbbrev", resourceCulture);
            }
        }
        
        internal static string String_Unknown {
            get {
                return ResourceManager.GetString("String_Unknown", resourceCulture);
            }
        }
        
        internal static string String_UseColon {
            get {
                return ResourceManager.GetString("String_UseColon", resourceCulture);
            }
        }
        
        internal static string String_USGovernmentRestrictedRights {
            get {
                return ResourceManager.GetString("String_USGovernmentRestrictedRights", resourceCulture);
            }
        }
        
        internal static string String_V {
            get {
                return ResourceManager.GetString("String_V", resourceCulture);
            }
        }
        
        internal static string String_ValidatingLicense {
            get {
                return ResourceManager.GetString("String_ValidatingLicense", resourceCulture);
            }
        }
        
        internal static string String_Value {
            get {
                return ResourceManager.GetString("String_Value", resourceCulture);
            }
        }
        
        internal static string String_Version {
            get {
                return ResourceManager.GetString("String_Version", resourceCulture);
            }
        }
        
        internal static string String_View {
            get {
                return ResourceManager.GetString("String_View", resourceCulture);
            }
        }
        
        internal static string String_ViewExistingResults {
            get {
                return ResourceManager.GetString("String_ViewExistingResults", resourceCulture);
            }
        }
        
        internal static string String_ViewName {
            get {
                return ResourceManager.GetString("String_ViewName", resourceCulture);
            }
        }
        
        internal static string String_ViewType {
            get {
                return ResourceManager.GetString("String_ViewType", resourceCulture);
            }
        }
        
        internal static string String_Window {
            get {
                return ResourceManager.GetString("String_Window", resourceCulture);
            }
        }
    }
}
