/*
 * Checks where the current model and its open linked models are stored by comparing each path with
 * a configurable string operator and reporting the paths that break the rule. Run gathers paths
 * according to DocRequirement. Each path goes through CheckString, which records failures, and
 * through AddCheckedModel, which records every path examined. Both lists live on the
 * DocumentLocatonResult passed in. ParseReport then fills the %…% tokens of the HTML templates set
 * in the constructor with counts and with tables from buildModelTable. The operator, document
 * scope and match requirement are saved under a Details element by ToXml and restored by FromXml;
 * the check offers no correction.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Windows.Forms;
using System.Xml;

using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using BIMStandardsManager.Helpers;
using BIMStandardsManager.Resources;
using BIMStandardsManager.Results;
using BIMStandardsManager.Windows.CheckDetailControls;


namespace BIMStandardsManager.Checks
{
    /// <summary>
    /// Checks a document locations for meeting or not meeting a string.
    /// </summary>
    [CheckAttribute("Document Locations", "Standards")]
    class DocumentLocations : Check
    {
        #region Requirement Enums

        /// <summary>
        /// Which documents Run examines. Both runs the current-document branch and then the
        /// linked-document branch, so the current model is listed before any links. CurrentDocument
        /// is the first member, so a new instance starts with it.
        /// </summary>
        public enum DocumentRequirement
        {
            CurrentDocument,
            LinkedDocument,
            Both
        }

        /// <summary>
        /// Decides whether an operator hit counts as passing (MustMatch) or failing (MustNotMatch);
        /// CheckString applies it. MustMatch is the value a new instance starts with.
        /// </summary>
        public enum Requirement
        {
            MustMatch,
            MustNotMatch
        }

        #endregion

        #region Private Members

        private DocumentRequirement _documentRequirement;
        private Requirement _requirement;
        /// <summary>
        /// Set only through UseRegex and by FromXml when a StringRELC operator is loaded.
        /// CheckString picks its comparison from the operator's runtime type, not from this flag.
        /// </summary>
        private bool _useRegex;
        /// <summary>
        /// CheckString and FromXml handle only StringRELC and StringLC; any other operator type
        /// makes CheckString throw.
        /// </summary>
        private Operations _operator;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="name">The name of the check.</param>
        /// <param name="isCondition">How does this feed into overall status of the Rule?</param>
        public DocumentLocations(string name, bool isCondition)
            : base(name, isCondition)
        {
            _filter = new NoFilter();       // no elements required for this check.

            // The positional slots {0} to {4} are filled here from resources. The %…% tokens stay
            // in the text for ParseReport to replace after a run.
            _outputMessageFail = string.Format(
                "<B>%CheckName%: %CheckResult%</B>" +
                "<BR/>" +
                "<BR/>" +
                "<P>{0} %NumBadModels% {1} %NumModels% {2}</P>" +
                "<BR/>" +
                "<P>{3}</P>" +      // Models with the above locations were:
                "%FailureModelTable%" +
                "<BR/>" +
                "<P>{4}</P>" +
                "%AllModelTable%", CheckResources.String_ThereWere, CheckResources.String_ModelsOutOf, CheckResources.String_WhichDidNotMatchTheRequirements,
                CheckResources.String_ModelsInLocationsNotAllowed, CheckResources.String_ModelsChecked);

            _outputMessagePass = string.Format(
                "<B>%CheckName%: %CheckResult%</B>" +
                "<BR/>" +
                "<BR/>" +
                "<P>{0} %NumModels% {1}</P>" +
                "<BR/>" +
                "<P>{2}</P>" +
                "%AllModelTable%", CheckResources.String_ThereAreNoModels, CheckResources.String_CheckedWhichDidNotMatchTheRequirements, CheckResources.String_ModelsChecked);

            _detailWindowControl = typeof(DocumentLocationsDetails);
            _resultsType = typeof(DocumentLocatonResult);

            // The default operator is a StringLC holding one placeholder value from resources, so
            // an unconfigured check still has an operator that CheckString accepts.
            _operator = new StringLC(new List<String>(new String[] { CheckResources.String_PutValuesHere }), false);

            // No correction is offered; Correct below does nothing.
            _correctable = false;
        }

        #endregion

        #region Properties

        public DocumentRequirement DocRequirement
        {
            get
            {
                return _documentRequirement;
            }
            set
            {
                _documentRequirement = value;
            }
        }
        public Requirement ValueRequirement
        {
            get
            {
                return _requirement;
            }
            set
            {
                _requirement = value;
            }
        }
        public bool UseRegex
        {
            get
            {
                return _useRegex;
            }
            set
            {
                _useRegex = value;
            }
        }
        public Operations Operator
        {
            get
            {
                return _operator;
            }
            set
            {
                _operator = value;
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
            DocumentLocatonResult currentResult = result as DocumentLocatonResult;

            // Both lists are replaced on each run, so entries from an earlier run on the same
            // result object are dropped.
            currentResult.BadModels = new List<DLRresult>();
            currentResult.AllModelsChecked = new List<DLRresult>();

            string location = SessionManager.GetInstance().CurrentModel.Location;

            // An unsaved model has no path, so a resource label is checked and listed in its
            // place. That label goes through CheckString and FileInfo just like a real path.
            if (location == null || location == string.Empty)
            {
                location = CheckResources.String_Unsaved;
            }

            if (_documentRequirement == DocumentRequirement.CurrentDocument || _documentRequirement == DocumentRequirement.Both)
            {
                CheckString(currentResult.BadModels, location, false);
                AddCheckedModel(currentResult.AllModelsChecked, location, false);
            }

            if (_documentRequirement == DocumentRequirement.LinkedDocument || _documentRequirement == DocumentRequirement.Both)
            {
                // getLinkedModels returns null rather than an empty list when no open document
                // matches a link, hence the null test below.
                List<Document> linkedModels = getLinkedModels();

                if (linkedModels != null)
                {
                    foreach (Document linkedModel in linkedModels)
                    {
                        // Linked documents are judged by their PathName. Passing isLink as true
                        // only changes the wording of the problem text and the Linked column.
                        string location2 = linkedModel.PathName;

                        if (location2 == null || location2 == string.Empty)
                        {
                            location2 = CheckResources.String_Unsaved;
                        }

                        CheckString(currentResult.BadModels, location2, true);
                        AddCheckedModel(currentResult.AllModelsChecked, location2, true);
                    }
                }
            }


            // set the status off the results
            if (currentResult.BadModels.Count == 0)
            {
                // A run passes only when no examined path was recorded as bad. With
                // CurrentDocument scope, that means the single current path.
                result.Status = CheckResult.StatusEnum.Passed;
            }
            else
            {
                result.Status = CheckResult.StatusEnum.Failed;
            }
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
            // Each token registered here is replaced in ParseReport, so keep the two lists in
            // step.
            retList.Add(new ReportVariable(ReportVariable.VariableTypeEnum.Value, CheckResources.String_NumberofBadModels, "%NumBadModels%"));
            retList.Add(new ReportVariable(ReportVariable.VariableTypeEnum.Value, CheckResources.String_NumberofModels, "%NumModels%"));
            retList.Add(new ReportVariable(ReportVariable.VariableTypeEnum.Table, CheckResources.String_FailureModelTable, "%FailureModelTable%"));
            retList.Add(new ReportVariable(ReportVariable.VariableTypeEnum.Table, CheckResources.String_AllModelTable, "%AllModelTable%"));
            return retList;
        }

        /// <summary>
        /// Parse the report variables for this check.
        /// </summary>
        /// <param name="result">The results of running this check.</param>
        /// <param name="report">The output report, before being modified by this method.</param>
        public override void ParseReport(CheckResult result, ref string report)
        {
            DocumentLocatonResult currentResult = result as DocumentLocatonResult;

            if (report.Contains("%NumBadModels%"))
            {
                report = report.Replace("%NumBadModels%", currentResult.BadModels.Count.ToString());
            }

            if (report.Contains("%NumModels%"))
            {
                report = report.Replace("%NumModels%", currentResult.AllModelsChecked.Count.ToString());
            }

            if (report.Contains("%FailureModelTable%"))
            {
                // The failure table has no Linked column, because rows added by AddBadModel never
                // set LinkedModel.
                report = report.Replace("%FailureModelTable%", buildModelTable(currentResult.BadModels, true));
            }

            if (report.Contains("%AllModelTable%"))
            {
                report = report.Replace("%AllModelTable%", buildModelTable(currentResult.AllModelsChecked, false));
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

            // Create tree structure in the XML
            XmlElement details = parent.OwnerDocument.CreateElement("Details");
            parent.AppendChild(details);

            XmlElement oper = parent.OwnerDocument.CreateElement("Operator");
            details.AppendChild(oper);

            XmlAttribute att = parent.OwnerDocument.CreateAttribute("Type");
            oper.Attributes.Append(att);
            // The operator's class name is stored as the Type attribute because FromXml switches
            // on it to choose which CreateFromXML to call. Renaming either operator class stops
            // saved settings from loading.
            att.InnerText = _operator.GetType().Name;

            XmlElement docReq = parent.OwnerDocument.CreateElement("DocRequirement");
            details.AppendChild(docReq);
            // Enums are stored by name, so reordering members leaves saved files readable, but
            // renaming a member does not, since FromXml reads it back with Enum.Parse.
            docReq.InnerText = Enum.GetName(typeof(DocumentRequirement), _documentRequirement);

            XmlElement matchReq = parent.OwnerDocument.CreateElement("MatchRequirement");
            details.AppendChild(matchReq);
            matchReq.InnerText = Enum.GetName(typeof(Requirement), _requirement);

            // The operator writes its own values inside the Operator element after the Type
            // attribute has been set.
            _operator.ToXml(parent.OwnerDocument, oper);
        }

        /// <summary>
        /// Reads information (parameters) from the given node and uses them to configure this instance.
        /// </summary>
        /// <param name="checkNode">The node holding information about this specific Check instance.</param>
        /// <remarks>Be sure to call the base class version of this method to make use of default behaviour.</remarks>
        public override void FromXml(System.Xml.XmlNode checkNode)
        {
            base.FromXml(checkNode);

            // If there is no Details element, the operator, scope and requirement keep their
            // constructor defaults.
            XmlNode details = checkNode.SelectSingleNode("./Details");
			if (details != null)
            {
                XmlNode op = details.SelectSingleNode("Operator");
				
				switch (op.Attributes["Type"].InnerText)
				{
					// Only a regex operator sets _useRegex. Loading a StringLC leaves the flag at
					// whatever value it already had.
					case "StringRELC":
						_operator = StringRELC.CreateFromXML(op);
                        _useRegex = true;
						break;

					case "StringLC":
						_operator = StringLC.CreateFromXML(op);
						break;

					default:
                        // An unrecognised Type stops the load with an exception instead of falling
                        // back to the default operator.
                        throw new Exception(ExceptionResources.String_OperatorClassNotRecognized + op.Attributes["Type"].InnerText);
				}
            }

            if (details != null)
            {
                XmlNode docReq = details.SelectSingleNode("./DocRequirement");
                // Enum.Parse throws if the saved text is not a member name of the target enum; the
                // same holds for MatchRequirement below.
                _documentRequirement = (DocumentRequirement)Enum.Parse(typeof(DocumentRequirement), docReq.InnerText);

                XmlNode matchReq = details.SelectSingleNode("./MatchRequirement");
                _requirement = (Requirement)Enum.Parse(typeof(Requirement), matchReq.InnerText);
            }
        }


        #endregion

        #region Private Methods

        private void CheckString(List<DLRresult> badResult, string fullPath, bool isLink)
        {
            // if you're matching not containing a string, things ae different!
            bool containsMatch = false;

            // containsMatch is the operator result that marks a path as bad. Under MustMatch a
            // path fails when the operator returns false; under MustNotMatch it fails when the
            // operator returns true. For example, MustNotMatch with IsMatch true gives true ==
            // true, so the path is added to badResult.
            if (_requirement == Requirement.MustNotMatch)
            {
                containsMatch = true;
            }

            FileInfo info = new FileInfo(fullPath);

            string nameOfDocument = info.Name;


            string type = string.Empty;

            if (isLink)
            {
                type = CheckResources.String_Link;
            }
            else
            {
                type = CheckResources.String_Model;
            }

            // The branch depends on the operator's runtime type. A StringRELC is tested with
            // IsMatch and a StringLC with StartsWith, each against the full path including the
            // file name.
            if (_operator is StringRELC)
            {
                StringRELC oper = _operator as StringRELC;

                if (oper.IsMatch(fullPath) == containsMatch)
                {
                    AddBadModel(badResult, fullPath, string.Format("{0} {1} {2}", CheckResources.String_This, type, CheckResources.String_DidNotMatch));
                }
            }
            else if (_operator is StringLC)
            {
                StringLC oper = _operator as StringLC;

                if (oper.StartsWith(fullPath) == containsMatch)
                {
                    AddBadModel(badResult, fullPath, string.Format("{0} {1} {2}", CheckResources.String_This, type, CheckResources.String_DidNotMatch));
                }
            }
            else
            {
                throw new ApplicationException(ExceptionResources.String_TypeNotSupportedYet + _operator.ToString());
            }
        }

        private static void AddBadModel(List<DLRresult> badResult, string modelLocation, string problem)
        {
            DLRresult mlr = new DLRresult();

            // DocumentFullName and DocumentName come from FileInfo; buildModelTable later gets the
            // folder by removing the name from the full name.
            FileInfo info = new FileInfo(modelLocation);

            mlr.DocumentFullName = info.FullName;
            mlr.DocumentName = info.Name;
            mlr.Problem = problem;

            badResult.Add(mlr);
        }

        private static void AddCheckedModel(List<DLRresult> allResults, string modelLocation, bool linkedModel)
        {
            DLRresult mlr = new DLRresult();

            FileInfo info = new FileInfo(modelLocation);

            mlr.DocumentFullName = info.FullName;
            mlr.DocumentName = info.Name;
            mlr.LinkedModel = linkedModel;

            allResults.Add(mlr);
        }

        private static List<Document> getLinkedModels()
        {
            Autodesk.Revit.ApplicationServices.Application app = SessionManager.GetInstance().Application.Application;

            List<Element> linkElements = FindLinkedModelElements();

            List<Document> linkedModels = new List<Document>();

            foreach (Element elem in linkElements)
            {
                // Only elements carrying IFC_LINK_FILE_NAME are used. Their value gets ".rvt"
                // appended before it is compared with document titles.
                Parameter param = elem.get_Parameter(BuiltInParameter.IFC_LINK_FILE_NAME);

                if (param != null)
                {
                    string name = param.AsString() + ".rvt";

                    // go through every document opened with this application
                    foreach (Document doc in app.Documents)
                    {
                        // Titles are compared case-insensitively by upper-casing both sides. Only
                        // documents already open in this application session can match, so a link
                        // whose file is not open adds nothing here.
                        if (doc.Title.ToUpper() == name.ToUpper())
                        {
                            linkedModels.Add(doc);
                        }
                    }
                }
            }

            // An empty result is turned into null, which Run tests for before looping.
            if (linkedModels.Count == 0) return null;
            
            return linkedModels;
        }

        private static string buildModelTable(List<DLRresult> results, bool failureTable)
        {
            StringBuilder tableStr = new StringBuilder();

            if (failureTable)
            {
                tableStr.Append(string.Format("<TABLE border=1><TR><TH>{0}</TH><TH>{1}</TH></TR>", CheckResources.String_DocumentName, 
                    CheckResources.String_Path));

                foreach (DLRresult result in results)
                {
                    // The folder is found by deleting the file name from the full name:
                    // DocumentFullName C:\Proj\A.rvt with DocumentName A.rvt gives C:\Proj\.
                    // Replace removes every occurrence of the name, not only the trailing one.
                    string path = result.DocumentFullName.Replace(result.DocumentName, "");

                    tableStr.AppendFormat("<TR><TD>{0}</TD><TD>{1}</TD></TR>", result.DocumentName, path);
                }
            }
            else
            {
                tableStr.Append(string.Format("<TABLE border=1><TR><TH>{0}</TH><TH>{1}</TH><TH>{2}</TH></TR>", CheckResources.String_DocumentName, 
                    CheckResources.String_Path, CheckResources.String_Linked));

                foreach (DLRresult result in results)
                {
                    string path = result.DocumentFullName.Replace(result.DocumentName, "");

                    // The Linked column shows the boolean as its True or False text.
                    tableStr.AppendFormat("<TR><TD>{0}</TD><TD>{1}</TD><TD>{2}</TD></TR>", result.DocumentName, path, result.LinkedModel.ToString());
                }
            }

            tableStr.Append("</TABLE>");

            return tableStr.ToString();
        }

        /// <summary>
        /// Finds the elements of the model considered as Revit models linked
        /// </summary>
        /// <returns>The list of unique elements </returns>
        private static List<Element> FindLinkedModelElements()
        {
            Document d = SessionManager.GetInstance().CurrentModel.GetRevitDoc();

            // Link-category elements and all FamilySymbol elements are gathered together.
            // getLinkedModels then keeps only those that have the link file name parameter.
            List<Element> links = FilterHelper.FilterOut(d, BuiltInCategory.OST_RvtLinks);
            links.AddRange(FilterHelper.FilterOut(d, typeof(FamilySymbol)));

            return links;
        }

        #endregion
    }
}
