/*
 * Finds elements in family documents whose family-element visibility (detail levels, view
 * directions, shown-only-when-cut) differs from configured True/False/Ignore targets, and can
 * rewrite those settings. Run takes elements from the filter and passes each to test. test reads
 * the element's visibility, compares it with CheckBadStatus, and records mismatches through
 * AddBadElement into the result's BadElements list. ParseReport and BuildItemTree render that
 * list. Correct reopens each listed element by id inside one transaction and applies every
 * non-Ignore target. The seven target fields are shared by test, AddBadElement, Correct and the
 * XML round trip, and Correct relies on BadElements already filled by Run.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Xml;

using Autodesk.Revit.DB;


using BIMStandardsManager.Windows.CheckDetailControls;

using OurResManager;

namespace BIMStandardsManager.Checks
{
	[Check("Family Element Visibility", "Content")]
	class FamilyElementVisibilityCheck : Check
	{
		/// <summary>
		/// True and False are required states and Ignore means the setting is neither compared nor
		/// changed. CheckBadStatus lowercases the True/False names and parses them with
		/// Convert.ToBoolean, so renaming these members would break comparison.
		/// </summary>
		public enum VisibilitySelectionEnum { True, False, Ignore };

		/// <summary>
		/// Filled once per instance in the constructor by reflection and sorted alphabetically; the
		/// getter hands out the live list, not a copy.
		/// </summary>
		List<string> _familyViewElementNames;

		/// <summary>
		/// None of the seven targets is initialised, so each starts at the enum's first member,
		/// True, until a setter or FromXml changes it.
		/// </summary>
		private VisibilitySelectionEnum _viewDispPlanRCP;
		private VisibilitySelectionEnum _viewDispFrontBack;
		private VisibilitySelectionEnum _viewDispLeftRight;
		/// <summary>
		/// test compares this target only for ViewSpecific elements, while Correct writes it for
		/// any element whose type is not Model.
		/// </summary>
		private VisibilitySelectionEnum _viewDispWhenCutPlanRCP;

		private VisibilitySelectionEnum _detLevelCoarse;
		private VisibilitySelectionEnum _detLevelMedium;
		private VisibilitySelectionEnum _detLevelFine;

		public VisibilitySelectionEnum ViewDispPlanRCP
		{
			get { return _viewDispPlanRCP; }
			set { _viewDispPlanRCP = value; }
		}

		public VisibilitySelectionEnum ViewDispFrontBack
		{
			get { return _viewDispFrontBack; }
			set { _viewDispFrontBack = value; }
		}

		public VisibilitySelectionEnum ViewDispLeftRight
		{
			get { return _viewDispLeftRight; }
			set { _viewDispLeftRight = value; }
		}

		public VisibilitySelectionEnum ViewDispWhenCutPlanRCP
		{
			get { return _viewDispWhenCutPlanRCP; }
			set { _viewDispWhenCutPlanRCP = value; }
		}

		public VisibilitySelectionEnum DetailLevelCoarse
		{
			get { return _detLevelCoarse; }
			set { _detLevelCoarse = value; }
		}

		public VisibilitySelectionEnum DetailLevelMedium
		{
			get { return _detLevelMedium; }
			set { _detLevelMedium = value; }
		}

		public VisibilitySelectionEnum DetailLevelFine
		{
			get { return _detLevelFine; }
			set { _detLevelFine = value; }
		}

		public List<string> FamilyViewElementNames
		{
			get { return _familyViewElementNames; }
		}

		/// <summary>
		/// The message templates keep %CheckName%, %CheckResult% and %ElementTableFull% as
		/// placeholders for later substitution, and only the fail text includes the full element
		/// table. The constructor also scans the Revit API assembly to build the name list, so each
		/// new instance pays for that reflection.
		/// </summary>
		public FamilyElementVisibilityCheck(string name, bool isCondition): base(name, isCondition)
		{
			_outputMessageFail = string.Format("<B>%CheckName%: %CheckResult%</B><BR/><BR/>" +
				"<P>{0}</P><BR/>%ElementTableFull%",
				Resources.CheckResources.String_FamilyElemVisibility_FailMsg);

			_outputMessagePass = string.Format("<B>%CheckName%: %CheckResult%</B><BR/><BR/>" +
				"<P>{0}</P><BR/>",
				Resources.CheckResources.String_FamilyElemVisibility_PassMsg);

			_filter = new RevitElementFilter();

			_detailWindowControl = typeof(FamilyElementVisibilityDetails);
			_resultsType = typeof(FamilyElementVisibilityResults);

			_correctable = true;

			SupportsProjects = false;
			SupportsFamilyDocuments = true;
			SupportsEmbeddedFamilies = true;

			GenerateFamilyViewElementNamesList();
		}

		/// <summary>
		/// The result must be a FamilyElementVisibilityResults, because its BadElements list is
		/// dereferenced without a null check.
		/// </summary>
		public override void Run(CheckResult result)
		{
			FamilyElementVisibilityResults res = result as FamilyElementVisibilityResults;
			// A fresh list per run keeps mismatches from an earlier run from piling up in the same
			// result.
			res.BadElements = new List<FEVresult>();

			RevitElementFilter filter = _filter as RevitElementFilter;
			List<Element> elements = filter.GetElements();

			foreach (var elm in elements)
			{
				if (elm != null)
				{
					test(res.BadElements, elm);
				}
			}

			// The check passes only when no element was recorded, including when the filter
			// returned no elements at all.
			if (res.BadElements.Count == 0)
			{
				result.Status = CheckResult.StatusEnum.Passed;
			}
			else
			{
				result.Status = CheckResult.StatusEnum.Failed;
			}

			_filter.Invalidate();
		}

		public override List<ReportVariable> GetReportVariables()
		{
			List<ReportVariable> vars = base.GetReportVariables();
			vars.Add(new ReportVariable(ReportVariable.VariableTypeEnum.Value,
				Resources.CheckResources.String_NumberOfBadElements, "%NumBadElements%"));

			vars.Add(new ReportVariable(ReportVariable.VariableTypeEnum.Table,
				Resources.CheckResources.String_ElementTable, "%ElementTable%"));

			vars.Add(new ReportVariable(ReportVariable.VariableTypeEnum.Table,
				Resources.CheckResources.String_ElementTableFull, "%ElementTableFull%"));

			return vars;
		}

		/// <summary>
		/// Each placeholder is replaced only if present. %ElementTable% is not a substring of
		/// %ElementTableFull%, because the short token closes with % right after Table, so the two
		/// replacements cannot collide.
		/// </summary>
		public override void ParseReport(CheckResult result, ref string report)
		{
			FamilyElementVisibilityResults res = result as FamilyElementVisibilityResults;

			if (report.Contains("%NumBadElements%"))
			{
				report = report.Replace("%NumBadElements%", res.BadElements.Count.ToString());
			}

			if (report.Contains("%ElementTable%"))
			{
				report = report.Replace("%ElementTable%", buildElementTable(res.BadElements));
			}

			if (report.Contains("%ElementTableFull%"))
			{
				report = report.Replace("%ElementTableFull%", buildFullElementTable(res.BadElements));
			}
		}

		/// <summary>
		/// Adds one child node per recorded element, labelled with name, type name and id; a null
		/// BadElements list adds nothing.
		/// </summary>
		public override void BuildItemTree(CheckResult result, TreeNode node)
		{
			FamilyElementVisibilityResults res =
				result as FamilyElementVisibilityResults;

			if (res.BadElements != null)
			{
				foreach (FEVresult fev in res.BadElements)
				{
					TreeNode newNode = new TreeNode();

					newNode.Text = string.Format(Resources.CheckResources.String_NameTypeIdFormat,
						fev.Name, fev.TypeName, fev.Id);

					node.Nodes.Add(newNode);
				}
			}
		}

		/// <summary>
		/// All edits share one transaction. An exception from reading or changing any element,
		/// outside the inner per-element catch, skips Commit and rolls back every change, including
		/// those made to earlier elements.
		/// </summary>
		public override void Correct(CheckResult res)
		{
			FamilyElementVisibilityResults results = res as FamilyElementVisibilityResults;
			Autodesk.Revit.DB.Document Doc = res.Document.GetRevitDoc();

			Transaction trans = new Transaction(Doc, Name);
			try
			{

				trans.Start();

				foreach (FEVresult fev in results.BadElements)
				{

					// Elements are found again from the integer id stored by AddBadElement, so
					// Correct must run against the document that Run examined.
					ElementId id = new ElementId(fev.Id);
					Element elm = Doc.GetElement(id);
					FamilyElementVisibility feVis = GetFamilyElementVisibility(elm);

					// These locals predict the detail flags after applying the targets, so the
					// code can tell whether at least one level would stay shown before writing
					// anything.
					bool bFine = feVis.IsShownInFine;
					bool bMedium = feVis.IsShownInMedium;
					bool bCoarse = feVis.IsShownInCoarse;

					if (_detLevelFine != VisibilitySelectionEnum.Ignore)
						bFine = (_detLevelFine == VisibilitySelectionEnum.True) ? true : false;

					if (_detLevelMedium != VisibilitySelectionEnum.Ignore)
						bMedium = (_detLevelMedium == VisibilitySelectionEnum.True) ? true : false;

					if (_detLevelCoarse != VisibilitySelectionEnum.Ignore)
						bCoarse = (_detLevelCoarse == VisibilitySelectionEnum.True) ? true : false;

					// Detail flags are written only if a level stays on. Example: Fine=False,
					// Medium=False, Coarse=Ignore on an element already hidden in Coarse gives all
					// three false, so the detail flags stay unchanged while the direction and
					// when-cut flags below are still applied.
					if (bFine || bMedium || bCoarse)
					{
						if (_detLevelFine != VisibilitySelectionEnum.Ignore)
							feVis.IsShownInFine = (_detLevelFine == VisibilitySelectionEnum.True) ? true : false;

						if (_detLevelMedium != VisibilitySelectionEnum.Ignore)
							feVis.IsShownInMedium = (_detLevelMedium == VisibilitySelectionEnum.True) ? true : false;

						if (_detLevelCoarse != VisibilitySelectionEnum.Ignore)
							feVis.IsShownInCoarse = (_detLevelCoarse == VisibilitySelectionEnum.True) ? true : false;
					}

					// Direction flags are written for any type other than ViewSpecific, and the
					// plan/RCP target maps to IsShownInTopBottom.
					if (feVis.VisibilityType != FamilyElementVisibilityType.ViewSpecific)
					{
						if (_viewDispFrontBack != VisibilitySelectionEnum.Ignore)
							feVis.IsShownInFrontBack = (_viewDispFrontBack == VisibilitySelectionEnum.True) ? true : false;
						if (_viewDispLeftRight != VisibilitySelectionEnum.Ignore)
							feVis.IsShownInLeftRight = (_viewDispLeftRight == VisibilitySelectionEnum.True) ? true : false;
						if (_viewDispPlanRCP != VisibilitySelectionEnum.Ignore)
							feVis.IsShownInTopBottom = (_viewDispPlanRCP == VisibilitySelectionEnum.True) ? true : false;
					}

					if (feVis.VisibilityType != FamilyElementVisibilityType.Model)
					{
						if (_viewDispWhenCutPlanRCP != VisibilitySelectionEnum.Ignore)
							feVis.IsShownOnlyWhenCut = (_viewDispWhenCutPlanRCP == VisibilitySelectionEnum.True) ? true : false;
					}

					// A failing SetVisibility leaves that element unchanged and does not stop the
					// loop or the commit for the other elements.
					try
					{
						SetFamilyElementVisibility(elm, feVis);
					}
					catch
					{
						//don't really care. It isn't available on all elements just a few specific ones
					}
				}

				// Reached only when the whole loop finishes without an escaping exception.
				trans.Commit();
			}
			catch
			{
				trans.RollBack();
			}
		}

		/// <summary>
		/// Writes a Details child holding the seven targets as enum names. The element names,
		/// including the spelling DetailCourse, must match the paths FromXml reads, or saved
		/// settings will not load back.
		/// </summary>
		public override void ToXml(XmlElement parent)
		{
			base.ToXml(parent);

			XmlElement subNode = parent.OwnerDocument.CreateElement("Details");
			parent.AppendChild(subNode);

			XmlElement vPlanRCP = parent.OwnerDocument.CreateElement("ViewPlanRCP");
			subNode.AppendChild(vPlanRCP);
			vPlanRCP.InnerText = _viewDispPlanRCP.ToString();

			XmlElement vFrontBack = parent.OwnerDocument.CreateElement("ViewFrontBack");
			subNode.AppendChild(vFrontBack);
			vFrontBack.InnerText = _viewDispFrontBack.ToString();

			XmlElement vLeftRight = parent.OwnerDocument.CreateElement("ViewLeftRight");
			subNode.AppendChild(vLeftRight);
			vLeftRight.InnerText = _viewDispLeftRight.ToString();

			XmlElement vWhenCut = parent.OwnerDocument.CreateElement("ViewWhenCut");
			subNode.AppendChild(vWhenCut);
			vWhenCut.InnerText = _viewDispWhenCutPlanRCP.ToString();

			XmlElement dCoarse = parent.OwnerDocument.CreateElement("DetailCourse");
			subNode.AppendChild(dCoarse);
			dCoarse.InnerText = _detLevelCoarse.ToString();

			XmlElement dMedium = parent.OwnerDocument.CreateElement("DetailMedium");
			subNode.AppendChild(dMedium);
			dMedium.InnerText = _detLevelMedium.ToString();

			XmlElement dFine = parent.OwnerDocument.CreateElement("DetailFine");
			subNode.AppendChild(dFine);
			dFine.InnerText = _detLevelFine.ToString();
		}

		/// <summary>
		/// A missing node leaves the current target as it is. Enum.Parse is case-sensitive here and
		/// throws on text that is not one of the three member names.
		/// </summary>
		public override void FromXml(XmlNode checkNode)
		{
			base.FromXml(checkNode);

			XmlNode node = checkNode.SelectSingleNode("./Details/ViewPlanRCP");
			if (node != null)
			{
				_viewDispPlanRCP = (VisibilitySelectionEnum)Enum.Parse(
					typeof(VisibilitySelectionEnum), node.InnerText);
			}

			node = checkNode.SelectSingleNode("./Details/ViewFrontBack");
			if (node != null)
			{
				_viewDispFrontBack = (VisibilitySelectionEnum)Enum.Parse(
					typeof(VisibilitySelectionEnum), node.InnerText);
			}

			node = checkNode.SelectSingleNode("./Details/ViewLeftRight");
			if (node != null)
			{
				_viewDispLeftRight = (VisibilitySelectionEnum)Enum.Parse(
					typeof(VisibilitySelectionEnum), node.InnerText);
			}

			node = checkNode.SelectSingleNode("./Details/ViewWhenCut");
			if (node != null)
			{
				_viewDispWhenCutPlanRCP = (VisibilitySelectionEnum)Enum.Parse(
					typeof(VisibilitySelectionEnum), node.InnerText);
			}

			node = checkNode.SelectSingleNode("./Details/DetailCourse");
			if (node != null)
			{
				_detLevelCoarse = (VisibilitySelectionEnum)Enum.Parse(
					typeof(VisibilitySelectionEnum), node.InnerText);
			}

			node = checkNode.SelectSingleNode("./Details/DetailMedium");
			if (node != null)
			{
				_detLevelMedium = (VisibilitySelectionEnum)Enum.Parse(
					typeof(VisibilitySelectionEnum), node.InnerText);
			}

			node = checkNode.SelectSingleNode("./Details/DetailFine");
			if (node != null)
			{
				_detLevelFine = (VisibilitySelectionEnum)Enum.Parse(
					typeof(VisibilitySelectionEnum), node.InnerText);
			}
		}

		/// <summary>
		/// Returns the names in declaration order True, False, Ignore, which matches the enum's
		/// numeric values.
		/// </summary>
		public string[] GetVisibilitySelectionTypes()
		{
			List<string> types = new List<string>();

			types.Add(VisibilitySelectionEnum.True.ToString());
			types.Add(VisibilitySelectionEnum.False.ToString());
			types.Add(VisibilitySelectionEnum.Ignore.ToString());

			return types.ToArray();
		}

		/// <summary>
		/// Elements of types outside the seven supported ones yield null and are never recorded.
		/// Detail levels are compared for every element, direction flags only for Model visibility,
		/// and the when-cut flag only for ViewSpecific. The first mismatch records the element and
		/// returns, so each element is listed at most once. Example: Fine target True with
		/// IsShownInFine false makes CheckBadStatus return true, so the element is added.
		/// </summary>
		void test(List<FEVresult> results, Element elm)
		{
			FamilyElementVisibility feVis = GetFamilyElementVisibility(elm);

			if (feVis != null)
			{
				if (CheckBadStatus(feVis.IsShownInFine, _detLevelFine) ||
					CheckBadStatus(feVis.IsShownInMedium, _detLevelMedium) ||
					CheckBadStatus(feVis.IsShownInCoarse, _detLevelCoarse)
					)
				{
					AddBadElement(results, elm, feVis);
					return;
				}

				if (feVis.VisibilityType == FamilyElementVisibilityType.Model)
				{
					if (CheckBadStatus(feVis.IsShownInFrontBack, _viewDispFrontBack) ||
						CheckBadStatus(feVis.IsShownInLeftRight, _viewDispLeftRight) ||
						CheckBadStatus(feVis.IsShownInTopBottom, _viewDispPlanRCP)
						)
					{
						AddBadElement(results, elm, feVis);
						return;
					}
				}

				if (feVis.VisibilityType == FamilyElementVisibilityType.ViewSpecific)
				{
					if (CheckBadStatus(feVis.IsShownOnlyWhenCut, _viewDispWhenCutPlanRCP))
					{
						AddBadElement(results, elm, feVis);
						return;
					}
				}
			}



		}

		/// <summary>
		/// Stores a snapshot of the element's actual flags. A column whose target is Ignore is
		/// stored as Ignore instead, so the full table only shows values that were compared.
		/// </summary>
		void AddBadElement(List<FEVresult> badElements, Element bad,
			FamilyElementVisibility vis)
		{
			FEVresult v = new FEVresult();

			v.TypeName = bad.GetType().Name;

			// Name is read inside a try because reading it can throw for some elements; "???" then
			// stands in so the row is still recorded.
			try
			{
				v.Name = bad.Name;
			}
			catch
			{
				v.Name = "???";
			}

			try
			{
				v.TypeName = bad.GetType().Name;
			}
			catch
			{
				v.TypeName = "???";
			}

			// Correct rebuilds the ElementId from this integer.
			v.Id = bad.Id.IntegerValue;
			v.VisibilityTypeName = vis.VisibilityType.ToString();

			if (_detLevelFine == VisibilitySelectionEnum.Ignore)
				v.Fine = VisibilitySelectionEnum.Ignore;
			else
				v.Fine = vis.IsShownInFine ? VisibilitySelectionEnum.True : VisibilitySelectionEnum.False;

			if (_detLevelMedium == VisibilitySelectionEnum.Ignore)
				v.Medium = VisibilitySelectionEnum.Ignore;
			else
				v.Medium = vis.IsShownInMedium ? VisibilitySelectionEnum.True : VisibilitySelectionEnum.False;

			if (_detLevelCoarse == VisibilitySelectionEnum.Ignore)
				v.Coarse = VisibilitySelectionEnum.Ignore;
			else
				v.Coarse = vis.IsShownInCoarse ? VisibilitySelectionEnum.True : VisibilitySelectionEnum.False;

			if (_viewDispPlanRCP == VisibilitySelectionEnum.Ignore)
				v.PlanRCP = VisibilitySelectionEnum.Ignore;
			else
				v.PlanRCP = vis.IsShownInTopBottom ? VisibilitySelectionEnum.True : VisibilitySelectionEnum.False;

			if (_viewDispFrontBack == VisibilitySelectionEnum.Ignore)
				v.FrontBack = VisibilitySelectionEnum.Ignore;
			else
				v.FrontBack = vis.IsShownInFrontBack ? VisibilitySelectionEnum.True : VisibilitySelectionEnum.False;

			if (_viewDispLeftRight == VisibilitySelectionEnum.Ignore)
				v.LeftRight = VisibilitySelectionEnum.Ignore;
			else
				v.LeftRight = vis.IsShownInLeftRight ? VisibilitySelectionEnum.True : VisibilitySelectionEnum.False;

			if (_viewDispWhenCutPlanRCP == VisibilitySelectionEnum.Ignore)
				v.OnlyWhenCut = VisibilitySelectionEnum.Ignore;
			else
				v.OnlyWhenCut = vis.IsShownOnlyWhenCut ? VisibilitySelectionEnum.True : VisibilitySelectionEnum.False;

			badElements.Add(v);
		}



		/// <summary>
		/// Tests seven Revit element types in turn and returns null for anything else.
		/// SetFamilyElementVisibility and TestFamilyElementVisibility must list the same types for
		/// reading, writing and the name list to agree.
		/// </summary>
		FamilyElementVisibility GetFamilyElementVisibility(Element elm)
		{
			if (elm is GenericForm)
			{
				return (elm as GenericForm).GetVisibility();
			}
			else if (elm is ImportInstance)
			{
				return (elm as ImportInstance).GetVisibility();
			}
			else if (elm is ModelCurve)
			{
				return (elm as ModelCurve).GetVisibility();
			}
			else if (elm is CurveByPoints)
			{
				return (elm as CurveByPoints).GetVisibility();
			}
			else if (elm is SymbolicCurve)
			{
				return (elm as SymbolicCurve).GetVisibility();
			}
			else if (elm is ModelText)
			{
				return (elm as ModelText).GetVisibility();
			}
			else if (elm is ReferencePoint)
			{
				return (elm as ReferencePoint).GetVisibility();
			}

			return null;
		}

		void SetFamilyElementVisibility(Element elm, FamilyElementVisibility famElemVis)
		{
			if (elm is GenericForm)
			{
				(elm as GenericForm).SetVisibility(famElemVis);
			}
			else if (elm is ImportInstance)
			{
				(elm as ImportInstance).SetVisibility(famElemVis);
			}
			else if (elm is ModelCurve)
			{
				(elm as ModelCurve).SetVisibility(famElemVis);
			}
			else if (elm is CurveByPoints)
			{
				(elm as CurveByPoints).SetVisibility(famElemVis);
			}
			else if (elm is SymbolicCurve)
			{
				(elm as SymbolicCurve).SetVisibility(famElemVis);
			}
			else if (elm is ModelText)
			{
				(elm as ModelText).SetVisibility(famElemVis);
			}
			else if (elm is ReferencePoint)
			{
				(elm as ReferencePoint).SetVisibility(famElemVis);
			}
		}

		/// <summary>
		/// A type counts if it derives from one of the seven supported types or shares its simple
		/// name. The name comparison ignores namespaces, so a same-named type in another namespace
		/// also matches.
		/// </summary>
		bool TestFamilyElementVisibility(Type t)
		{
			if (t.IsSubclassOf(typeof(GenericForm)) ||
				t.Name == (typeof(GenericForm)).Name)
				return true;
			else if (t.IsSubclassOf(typeof(ImportInstance)) ||
				t.Name == (typeof(ImportInstance)).Name)
				return true;
			else if (t.IsSubclassOf(typeof(ModelCurve)) ||
				t.Name == (typeof(ModelCurve)).Name)
				return true;
			else if (t.IsSubclassOf(typeof(CurveByPoints)) ||
				t.Name == (typeof(CurveByPoints)).Name)
				return true;
			else if (t.IsSubclassOf(typeof(SymbolicCurve)) ||
				t.Name == (typeof(SymbolicCurve)).Name)
				return true;
			else if (t.IsSubclassOf(typeof(ModelText)) ||
				t.Name == (typeof(ModelText)).Name)
				return true;
			else if (t.IsSubclassOf(typeof(ReferencePoint)) ||
				t.Name == (typeof(ReferencePoint)).Name)
				return true;

			return false;
		}

		/// <summary>
		/// Scans every type in the assembly that defines Element and keeps the classes deriving
		/// from Element that pass TestFamilyElementVisibility, then sorts the names.
		/// </summary>
		private void GenerateFamilyViewElementNamesList()
		{
			_familyViewElementNames = new List<string>();

			Type[] ts = Assembly.GetAssembly(typeof(Element)).GetTypes();
			foreach (var t in ts)
			{
				if (t.IsClass)
				{
					if (t.IsSubclassOf(typeof(Element)))
					{
						if (TestFamilyElementVisibility(t))
						{
							_familyViewElementNames.Add(t.Name);
						}
					}
				}
			}

			this._familyViewElementNames.Sort();
		}

		/// <summary>
		/// Short table with name, type name and id columns; an empty list still produces the header
		/// row.
		/// </summary>
		private static string buildElementTable(List<FEVresult> results)
		{
			StringBuilder sb = new StringBuilder();

			sb.Append(string.Format("<TABLE border=1>" +
				"<TR><TH>{0}</TH><TH>{1}</TH><TH>{2}</TH></TR>",
				Resources.CheckResources.String_Element,
				Resources.CheckResources.String_TypeName,
				Resources.CommonResources.String_ID));

			foreach (var result in results)
			{
				sb.AppendFormat("<TR><TD>{0}</TD><TD>{1}</TD><TD>{2}</TD></TR>",
					result.Name,
					result.TypeName,
					result.Id);
			}
			sb.Append("</TABLE>");

			return sb.ToString();
		}

		/// <summary>
		/// Eleven columns. The header order (plan/RCP, front/back, left/right, when cut, coarse,
		/// medium, fine) must stay aligned with the argument order of the row format below.
		/// </summary>
		private static string buildFullElementTable(List<FEVresult> results)
		{
			StringBuilder sb = new StringBuilder();

			sb.Append(string.Format("<TABLE border=1>" +
				"<TR><TH>{0}</TH><TH>{1}</TH><TH>{2}</TH><TH>{3}</TH><TH>{4}</TH>" +
				"<TH>{5}</TH><TH>{6}</TH><TH>{7}</TH><TH>{8}</TH><TH>{9}</TH>" +
				"<TH>{10}</TH></TR>",
				Resources.CheckResources.String_Element,
				Resources.CheckResources.String_TypeName,
				Resources.CommonResources.String_ID,
				Resources.CheckResources.String_Visibility,
				Resources.CheckResources.String_PlanRCP,
				Resources.CheckResources.String_FrontBack,
				Resources.CheckResources.String_LeftRight,
				Resources.CheckResources.String_WhenCutInPlanRCP,
				Resources.CheckResources.String_Coarse,
				Resources.CheckResources.String_Medium,
				Resources.CheckResources.String_Fine));

			foreach (var result in results)
			{
				sb.AppendFormat("<TR><TD>{0}</TD><TD>{1}</TD><TD>{2}</TD><TD>{3}</TD><TD><CENTER>{4}</CENTER></TD>" +
					"<TD><CENTER>{5}</CENTER></TD><TD><CENTER>{6}</CENTER></TD><TD><CENTER>{7}</CENTER></TD>" +
					"<TD><CENTER>{8}</CENTER></TD><TD><CENTER>{9}</CENTER></TD><TD><CENTER>{10}</CENTER></TD></TR>",
					result.Name,
					result.TypeName,
					result.Id,
					result.VisibilityTypeName,
					GetTableSymbol(result.PlanRCP),
					GetTableSymbol(result.FrontBack),
					GetTableSymbol(result.LeftRight),
					GetTableSymbol(result.OnlyWhenCut),
					GetTableSymbol(result.Coarse),
					GetTableSymbol(result.Medium),
					GetTableSymbol(result.Fine)
					);
			}
			sb.Append("</TABLE>");

			return sb.ToString();
		}

		/// <summary>
		/// Passes the enum name to OurResManager, together with the "ModelReview" argument, to get
		/// the text shown in each table cell.
		/// </summary>
		private static string GetTableSymbol(VisibilitySelectionEnum vse)
		{
			return OurResManager.OurResManager.ReadEnumLocalizableString<VisibilitySelectionEnum>(
				vse.ToString(), "ModelReview");
		}

		/// <summary>
		/// Returns true when the target is not Ignore and the actual flag differs from it. Example:
		/// with vse False, ToString and ToLower give "false", which converts to false; an actual
		/// status of true then differs, so the element is reported as bad.
		/// </summary>
		private bool CheckBadStatus(bool boolStatus, VisibilitySelectionEnum vse)
		{
			if (vse == VisibilitySelectionEnum.Ignore)
				return false;
			else if (boolStatus == Convert.ToBoolean(vse.ToString().ToLower()))
				return false;

			return true;
		}
	}
}
