/*
 * Checks that each view's name matches a configurable string convention and reports the views that
 * fail. Run tests every non-null view from the filter against the StringRELC convention and
 * collects the failures in BadViews. ParseReport and BuildItemTree show those failures as a count,
 * an HTML table and tree nodes. The convention is saved as an Operator element with a type name,
 * and only StringRELC is read back.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using Autodesk.Revit.DB;
using View = Autodesk.Revit.DB.View;
using System.Windows.Forms;
using BIMStandardsManager.Resources;
using BIMStandardsManager.Windows.CheckDetailControls;

namespace BIMStandardsManager.Checks
{
  [Check("View Name", "Standards")]
  class ViewName : Check
  {
    /// <summary>
    /// The naming convention that view names are matched against. The constructor starts it with
    /// one placeholder value, and FromXml can replace it.
    /// </summary>
    private StringRELC _relc;
    private List<string> _viewElementNames;
    
    public ViewName(string name, bool isCondition)
      : base(name, isCondition)
    {
      _filter = new ViewFilter();
      _detailWindowControl = typeof(ViewNameDetails);
      _resultsType = typeof(ViewElementResult);
      _outputMessageFail =
          string.Format("<B>%CheckName%: %CheckResult%</B><BR/><BR/>" +
          "<P>{0} %NumBadViews% {1} %FilterSize% {2}</P><BR/>" +
          "%ViewTable%",
          CheckResources.String_ThereWere,
          CheckResources.String_OutOf,
          CheckResources.String_ElementsWhichDidNotMatchTheRequirements);
      _outputMessagePass = 
          string.Format("<B>%CheckName%: %CheckResult%</B><BR/><BR/><P>{0} %FilterSize% checked) which matched the requirements.</P><BR/>", 
          CheckResources.String_ThereWereNoElements, CheckResources.String_CheckedWhichMatchedTheRequirements);
      // The default convention holds only the placeholder string, so real values have to be set
      // through Convention or loaded from XML.
      List<string> stringList = new List<string>();
      stringList.Add(CheckResources.String_PutValuesHere);
      _relc = new StringRELC(stringList, false);
      // The check is enabled for projects, family documents and embedded families.
      SupportsProjects = true;
      SupportsFamilyDocuments = true;
      SupportsEmbeddedFamilies =
          true;
    }

    public StringRELC Convention
    {
      get
      {
        return _relc;
      }
      set
      {
        _relc = value;
      }
    }

    public List<string> ViewElementNames
    {
      get { return _viewElementNames; }
      set { _viewElementNames = value; }
    }

    public override void Run(CheckResult result)
    {
      ViewElementResult resultTyped = result as ViewElementResult;
      // Replaced on each Run, so only the current run's failures are reported.
      resultTyped.BadViews = new List<View>();
      ViewFilter viewFilter = _filter as ViewFilter;
      List<View> views = viewFilter.GetElements();
      foreach (View view in views)
      {
        if (view != null)
        {
          test(resultTyped.BadViews, view);
        }
      }
      if (resultTyped.BadViews.Count == 0)
      {
        result.Status = CheckResult.StatusEnum.Passed;
      }
      else
      {
        result.Status = CheckResult.StatusEnum.Failed;
      }
    }

    public override List<ReportVariable> GetReportVariables()
    {
      List<ReportVariable> variables = base.GetReportVariables();
      variables.Add(new ReportVariable(ReportVariable.VariableTypeEnum.Value,
          CheckResources.String_NumberOfBadViews, "%NumBadViews%"));
      variables.Add(new ReportVariable(ReportVariable.VariableTypeEnum.Table,
          CheckResources.String_ViewTable,"%ViewTable%"));
      return variables;
    }

    public override void ParseReport(CheckResult result, ref string report)
    {
      ViewElementResult resultTyped = result as ViewElementResult;

      if (report.Contains("%NumBadViews%"))
      {
        // Each token is replaced only when the report template contains it, so the table HTML is
        // built only when it is needed.
        report = report.Replace("%NumBadViews%", resultTyped.BadViews.Count.ToString());
      }
      if (report.Contains("%ViewTable%"))
      {
        report = report.Replace("%ViewTable%", buildElementTable(resultTyped.BadViews));
      }
    }

    public override void BuildItemTree(CheckResult result, TreeNode node)
    {
      ViewElementResult resultTyped = result as ViewElementResult;
      if (resultTyped.BadViews != null)
      {
        foreach (View ele in resultTyped.BadViews)
        {
          TreeNode tn = new TreeNode();
          tn.Text = ele.ViewType.ToString() + @": " + CommonResources.String_Name + @"= (" +
              ele.Name + @", " + CommonResources.String_ID + @"=" +ele.Id.IntegerValue + @")";
          // The integer element id is used as the tag, the same as for other checks' tree nodes.
          tn.Tag = ele.Id.IntegerValue;
          node.Nodes.Add(tn);
        }
      }
    }

    public override void Correct(CheckResult res)
    {
    }

    public override void ToXml(XmlElement parent)
    {
      base.ToXml(parent);
      XmlElement detailsNode =
          parent.OwnerDocument.CreateElement(@"Details");
      parent.AppendChild(detailsNode);
      XmlElement operatorNode =
          parent.OwnerDocument.CreateElement(@"Operator");
      detailsNode.AppendChild(operatorNode);
      XmlAttribute opTypeAttrib =
          parent.OwnerDocument.CreateAttribute(@"Type");
      operatorNode.Attributes.Append(opTypeAttrib);
      // The class name is stored in the Type attribute so that FromXml can choose how to rebuild
      // the convention. The convention then writes its own content under the Operator node.
      opTypeAttrib.InnerText = _relc.GetType().Name;
      _relc.ToXml(parent.OwnerDocument, operatorNode);
    }

    public override void FromXml(XmlNode checkNode)
    {
      base.FromXml(checkNode);
      XmlNode detailsNode =
          checkNode.SelectSingleNode(@"./Details");
      // A missing Details node leaves the current convention unchanged.
      if (detailsNode != null)
      {
        XmlNode opNode =
            detailsNode.SelectSingleNode(@"Operator");
        string opType =
            opNode.Attributes[@"Type"].InnerText;
        // StringRELC is the only operator type that can be read. Any other type name throws, which
        // names the type in the message.
        if (opType == @"StringRELC")
        {
          _relc = StringRELC.CreateFromXML(opNode);
        }
        else
        {
          throw new Exception(ExceptionResources.String_OperatorClassNotRecognized + 
              @" " + opNode.Attributes[@"Type"].InnerText);
        }
      }
    }

    private void test(List<View> results, View vw)
    {
      // The name is upper-cased before it is matched, so the convention sees only upper-case
      // names.
      string name = vw.Name.ToUpper();
      if (!_relc.IsMatch(name))
      {
        results.Add(vw);
      }
    }

    private static string buildElementTable(List<View> results)
    {
      StringBuilder strBuilder = new StringBuilder();
      strBuilder.Append(
          string.Format("<TABLE border=1><TR><TH>{0}</TH><TH>{1}</TH><TH>{2}</TH></TR>",
          CommonResources.String_ID, CommonResources.String_Type, CommonResources.String_Name));
      // Names are put into the HTML as they are, one row per failing view, under a header row of
      // ID, Type and Name.
      foreach (Autodesk.Revit.DB.View ele in results)
      {
        strBuilder.AppendFormat(
            @"<TR><TD>{0}</TD><TD>{1}</TD><TD>{2}</TD></TR>",
            ele.Id.IntegerValue, ele.ViewType, ele.Name);
      }
      strBuilder.Append(
          @"</TABLE>");
      return strBuilder.ToString();
    }
  }
}
