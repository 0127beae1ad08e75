/*
 * Checks a family's shared parameters against the shared parameter file that is open in the Revit
 * session. Run opens that file and indexes its external definitions by name. It also indexes the
 * family's parameters by name or built-in parameter name. For each family parameter whose
 * underlying Parameter is shared, it records an FSPresult when the name is missing from the file
 * or when test finds a different GUID. The collected BadElements set the status, and ParseReport
 * (as an HTML table) and BuildItemTree (as tree nodes) render them later, so Run must fill the
 * result before either is called.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Autodesk.Revit.DB;
using System.Xml;
using BIMStandardsManager.Resources;
using System.Reflection;
using System.Windows.Forms;

namespace BIMStandardsManager.Checks
{
    [CheckAttribute("Family Shared Parameters", "Content")]
    class FamilySharedParameters : Check
    {
		/// <summary>
		/// Applies to family documents and to families embedded in projects, but not to projects
		/// themselves. Only the fail template carries the %ElementTable% placeholder, so the table
		/// appears only when the check fails.
		/// </summary>
		public FamilySharedParameters(string name, bool isCondition)
			: base(name, isCondition)
		{
            _filter = new NoFilter();
            SupportsEmbeddedFamilies = true;
            SupportsFamilyDocuments  = true;
            SupportsProjects = false;
			_outputMessageFail = string.Format("<B>%CheckName%: %CheckResult%</B><BR/><BR/><P>{0}</P><BR/>%ElementTable%",
                CheckResources.String_FamilySharedParametersCheckFailMessage);
            _outputMessagePass = string.Format("<B>%CheckName%: %CheckResult%</B><BR/><BR/><P>{0}</P><BR/>",
                CheckResources.String_FamilySharedParametersCheckPassMessage);
            _detailWindowControl = typeof(BIMStandardsManager.Windows.CheckDetailControls.FamilySharedParametersDetails);
            // Run, ParseReport and BuildItemTree all cast their CheckResult to this type and use
            // its BadElements list.
            _resultsType =(typeof(FamilySharedParamResult));
            _correctable = false;
		}

        public override void Run(CheckResult result)
        {
            FamilySharedParamResult fspResults = result as FamilySharedParamResult;
            // A new list on every run keeps entries from an earlier run out of this one.
            fspResults.BadElements = new List<FSPresult>();
            bool isError = false;
            
            string errMsg = string.Empty;
            var app = SessionManager.GetInstance().Application;
            Autodesk.Revit.DB.DefinitionFile dfile= null;

            try
            {
                // A null return and an exception lead to the same skip with the same message.
                // dfile is read only while isError stays false.
                dfile = app.Application.OpenSharedParameterFile();
                if(null == dfile )
                {
                    isError = true;
                    errMsg = ExceptionResources.String_UnableToOpenTheSharedParametersFile;
                }
            }
            catch
            {
                isError = true;
                errMsg = ExceptionResources.String_UnableToOpenTheSharedParametersFile;
            }

            if(!isError)
            {
                // Keyed by definition name across all groups; when the same name appears in two
                // groups, only the first definition is kept.
                Dictionary<string, ExternalDefinition> stDic = new Dictionary<string, ExternalDefinition>();

                FamilyManager fMgr = result.Document.GetRevitDoc().FamilyManager;
                FamilyParameterSet fps = fMgr.Parameters;
                List<FamilyParameter> familyPars = ConvertToList(fps);
                Dictionary<string, FamilyParameter> fpDic =
                   BuildStrParamToFamParamDict(result.Document.GetRevitDoc(), fps);

                foreach (DefinitionGroup dg in dfile.Groups)
                {
                    foreach (Definition d in dg.Definitions)
                    {
                        // Only ExternalDefinition entries are indexed; any other kind of
                        // Definition in a group is ignored.
                        ExternalDefinition ed = d as ExternalDefinition;
                        if (null != ed)
                        {
                            if (!stDic.ContainsKey(ed.Name))
                            {
                                stDic.Add(ed.Name, ed);
                            }
                        }
                    }
                }

                // now go through dictionary that has all family lines and match names with shared paramaters
                foreach (KeyValuePair<string, FamilyParameter> fkpv in fpDic)
                {
                    Type fpType = fkpv.Value.GetType();
                    // The underlying Parameter is read from the FamilyParameter's non-public
                    // instance field m_Parameter through reflection.
                    FieldInfo fi = fpType.GetField("m_Parameter", BindingFlags.Instance | BindingFlags.NonPublic);

                    // When the field's value is not a Parameter, the cast gives null and this
                    // family parameter is passed over.
                    Parameter fp = fi.GetValue(fkpv.Value) as Parameter;
                    // we only case about shared parameters
                    if (null != fp)
                    {
                        if (fp.IsShared)
                        {
                            // Keys come from BuildStrParamToFamParamDict, so a built-in parameter
                            // is looked up by its enum name and any other parameter by its
                            // definition name.
                            if (stDic.ContainsKey(fkpv.Key))
                            {
                                ExternalDefinition extDef = null;
                                // The lookup always succeeds here because ContainsKey has just
                                // returned true.
                                stDic.TryGetValue(fkpv.Key, out extDef);
                                // Example: a family parameter "Width" shared under one GUID, while
                                // the file's "Width" has another GUID, adds one "not the same
                                // shared parameter" entry. Matching GUIDs add nothing.
                                test(fspResults.BadElements, extDef, fkpv.Value);
							}
							else
							{
								// add it to the list with a message denoting it's not a shared param 
								FSPresult fspResult;
								// A shared parameter whose name is not in the file is recorded
								// without an ExternalDef.
								fspResult = new FSPresult();
								fspResult.FamilyParam = fkpv.Value;
								fspResult.Problem = CheckResources.String_NotASharedParameter;
								fspResults.BadElements.Add(fspResult);
							}
                        }
                    }
                }
            }

            // A skip takes precedence; otherwise an empty list passes and any entry at all fails
            // the check.
            if (isError)
            {
                result.SkipCheck(errMsg);
            }
            else if (fspResults.BadElements.Count == 0)
            {
                result.Status = CheckResult.StatusEnum.Passed;
            }
            else
            {
                result.Status = CheckResult.StatusEnum.Failed;
            }
            _filter.Invalidate();
        }

        /// <summary>
        /// Adds the two placeholders that ParseReport fills to the variables the base class offers.
        /// </summary>
        public override List<ReportVariable> GetReportVariables()
        {
            List<ReportVariable> reportVars = base.GetReportVariables();
            reportVars.Add(new ReportVariable(ReportVariable.VariableTypeEnum.Value, CheckResources.String_NumberOfBadElements, "%NumBadElements%"));
            reportVars.Add(new ReportVariable(ReportVariable.VariableTypeEnum.Table, CheckResources.String_ElementTable, "%ElementTable%"));
            return reportVars;
        }

        /// <summary>
        /// Each placeholder is replaced only when the template contains it. %NumBadElements%
        /// becomes the list count, so three entries give "3".
        /// </summary>
        public override void ParseReport(CheckResult result, ref string report)
        {
            FamilySharedParamResult fspResults = result as FamilySharedParamResult;
            if (report.Contains("%NumBadElements%"))
            {
                report = report.Replace("%NumBadElements%", fspResults.BadElements.Count.ToString());
            }
            if (report.Contains("%ElementTable%"))
            {
                report = report.Replace("%ElementTable%", buildElementTable(fspResults.BadElements));
            }
        }

        public override void BuildItemTree(CheckResult result, System.Windows.Forms.TreeNode node)
        {
            FamilySharedParamResult fspResults = result as FamilySharedParamResult;
            // Adds one child per recorded entry, labelled with the family parameter's definition
            // name. The nodes carry no Tag.
            if (null != fspResults.BadElements)
            {
                foreach (FSPresult fsp in fspResults.BadElements)
                {
                    TreeNode child = new TreeNode();
                    child.Text = fsp.FamilyParam.Definition.Name;
                    node.Nodes.Add(child);
                }
            }
        }

        /// <summary>
        /// Writes an empty Details element, because this check has no settings of its own to store.
        /// </summary>
        public override void ToXml(XmlElement parent)
        {
            base.ToXml(parent);

            XmlElement detailsNode = parent.OwnerDocument.CreateElement("Details");
            parent.AppendChild(detailsNode);

        }

        public override void FromXml(XmlNode checkNode)
        {
            base.FromXml(checkNode);
            XmlNode detailsNode = checkNode.SelectSingleNode("./Details");
        }

        /// <summary>
        /// Builds a header row plus one row per entry, with no cap on the number of rows.
        /// </summary>
        private static string buildElementTable(List<FSPresult> results)
        {
            StringBuilder text = new System.Text.StringBuilder();
            text.Append(string.Format("<TABLE border=1><TR><TH>{0}</TH><TH>{1}</TH><TH>{2}</TH></TR>",
                CheckResources.String_FamilyParameter, 
                CheckResources.String_ParameterType, 
                CheckResources.String_Problem));
            foreach (FSPresult fsp in results)
            {
                // The middle column shows the runtime type name of the FamilyParameter object, not
                // the parameter's data type.
                text.AppendFormat("<TR><TD>{0}</TD><TD>{1}</TD><TD>{2}</TD></TR>",                    
                    fsp.FamilyParam.Definition.Name,
                    fsp.FamilyParam.GetType().ToString(),
                    fsp.Problem);
            }

            text.Append("</TABLE>");
            return text.ToString();
        }

        /// <summary>
        /// Compares the GUID of the family parameter's underlying Parameter with the GUID of the
        /// file's definition of the same name. When they differ, it appends an entry holding both.
        /// The Parameter is read through the same non-public field as in Run.
        /// </summary>
        private void test(List<FSPresult> results, ExternalDefinition extDef, FamilyParameter famParam)
        {
            Type fpType = famParam.GetType();
            FieldInfo fi = fpType.GetField("m_Parameter", BindingFlags.Instance | BindingFlags.NonPublic);

            Parameter fp = fi.GetValue(famParam) as Parameter;
            if (null == fp)
            {
                // can't do a thing
                return;
            }

			if (extDef.GUID != fp.GUID)
			{
				FSPresult fspResult;
				fspResult = new FSPresult();
				fspResult.ExternalDef = extDef;
				fspResult.FamilyParam = famParam;
				fspResult.Problem = CheckResources.String_NotTheSameSharedParameter;
				results.Add(fspResult);
			}
        }

        /// <summary>
        /// Copies the set into a list through its forward iterator and leaves out items that are
        /// not FamilyParameter.
        /// </summary>
        private List<FamilyParameter> ConvertToList(FamilyParameterSet fpSet)
        {
            List<FamilyParameter> famParams = new List<FamilyParameter>();
            FamilyParameterSetIterator fpsi = fpSet.ForwardIterator();
            fpsi.Reset();
            while (fpsi.MoveNext())
            {
                FamilyParameter fp = fpsi.Current as FamilyParameter;
                if (null != fp)
                {
                    famParams.Add(fp);
                }
            }
            return famParams;
        }

        /// <summary>
        /// Keys each family parameter by its BuiltInParameter enum name when it has one, and by its
        /// definition name otherwise. Parameters whose definition is not an InternalDefinition are
        /// left out.
        /// </summary>
        private Dictionary<string, FamilyParameter> BuildStrParamToFamParamDict(Document doc, FamilyParameterSet fpSet)
        {
            Dictionary<string, FamilyParameter> sToFp = new Dictionary<string, FamilyParameter>();
            FamilyParameterSetIterator fpsi = fpSet.ForwardIterator();
            fpsi.Reset();
            while (fpsi.MoveNext())
            {
                FamilyParameter fp = fpsi.Current as FamilyParameter;
                if (null != fp)
                {
                    InternalDefinition id = fp.Definition as InternalDefinition;
                    // we don't want property parameters since they can't be shared
                    if (null != id)
                    {
                        if(id.BuiltInParameter != BuiltInParameter.INVALID)
                        {
                            // When two parameters give the same key, only the first one in
                            // iteration order is kept.
                            if (!sToFp.ContainsKey(id.BuiltInParameter.ToString()))
                            { 
                                sToFp.Add(id.BuiltInParameter.ToString(), fp);
                            }
                        }
                        else
                        {
                            if (!sToFp.ContainsKey(id.Name))
                            {
                                sToFp.Add(id.Name, fp);
						    }
						}
                    }
                }
            }
            return sToFp;
        }
    }
}
