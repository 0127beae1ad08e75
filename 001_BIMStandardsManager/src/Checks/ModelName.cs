/*
 * Defines two standards checks that run against the current Revit model. One compares the model's
 * file name with a configured string convention, and the other counts the model's views and
 * compares that count with a target number. Each constructor sets the element filter, the
 * detail-control type, the result type and the pass/fail HTML templates. Run sets the result
 * status, and ParseReport later replaces the %...% placeholders that GetReportVariables
 * advertises. ToXml and FromXml save and restore each check's settings under a Details element.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;

using Autodesk.Revit.DB;

namespace BIMStandardsManager.Checks
{
  /// <summary>
  /// Checks to see if the model name matches the given convention
  /// </summary>
  [CheckAttribute("Model Name", "Standards")]
  class ModelName : Check
  {
    /// <summary>
    /// Uses NoFilter because the test reads the document name rather than any elements. Family
    /// documents and embedded families are both enabled.
    /// </summary>
    public ModelName(string name, bool isCondition)
      : base(name, isCondition)
    {
      _filter = new NoFilter();

      _detailWindowControl = typeof(Windows.CheckDetailControls.ModelNameDetails);

      SupportsFamilyDocuments = true;
      SupportsEmbeddedFamilies = true;
      _familyFilter = new FamilyElementFilter();

      // string.Format fills only {0} and {1} with localized text. The %CheckName%, %CheckResult%
      // and %ModelName% tokens pass through unchanged so that report parsing can replace them
      // later.
      _outputMessageFail = string.Format(@"<B>%CheckName%: %CheckResult%</B><BR/><BR/><P>{0}</P><P>{1} %ModelName% </P>",
        Resources.CheckResources.String_TheModelNameDoesNotFollowTheConvention, Resources.CheckResources.String_ModelName);
      _outputMessagePass = string.Format(@"<B>%CheckName%: %CheckResult%</B><BR/><BR/><P>{0} (%ModelName%) {1}</P>",
        Resources.CheckResources.String_TheModelName, Resources.CheckResources.String_MatchesTheConventions);

      // The starting convention holds a single placeholder entry from the resources. It is used
      // until the user edits it or FromXml replaces it.
      List<string> values = new List<string>();
      values.Add(Resources.CheckResources.String_EnterValuesHere);
      _relc = new StringRELC(values, false);
    }

    /// <summary>
    /// The matching rule for the name. Both the Convention setter and FromXml replace the whole
    /// object rather than editing it.
    /// </summary>
    private StringRELC _relc;
    public StringRELC Convention
    {
      get
      { return _relc; }
      set
      { _relc = value; }
    }

    /// <summary>
    /// Takes the name from the session's current model, uppercases it and strips a trailing ".RVT".
    /// Uppercasing first makes the extension test case-insensitive, so the convention is always
    /// matched against uppercase text. Example: "Tower_A.rvt" becomes "TOWER_A.RVT" and then
    /// "TOWER_A".
    /// </summary>
    public override void Run(CheckResult result)
    {
      _modelName = SessionManager.GetInstance().CurrentModel.Name;

      _modelName = _modelName.ToUpper();
      if (_modelName.EndsWith(".RVT"))
        _modelName = _modelName.Substring(0, _modelName.Length - 4);

      // Exactly one of the two following branches runs, so Run always leaves the status as Passed
      // or Failed.
      bool isMatch = _relc.IsMatch(_modelName);
      if (isMatch)
      {
        result.Status = CheckResult.StatusEnum.Passed;
      }
     
      if (!isMatch)
       {
        result.Status = CheckResult.StatusEnum.Failed;
      }
    }

    /// <summary>
    /// Adds %ModelName% to the base variables so that report templates can refer to the checked
    /// name.
    /// </summary>
    public override List<ReportVariable> GetReportVariables()
    {
      List<ReportVariable> variables = base.GetReportVariables();

      variables.Add(new ReportVariable(ReportVariable.VariableTypeEnum.Value, Resources.CheckResources.String_ModelName, "%ModelName%"));

      return variables;
    }
    /// <summary>
    /// Stays empty until Run stores the normalized name. If ParseReport runs before Run, it inserts
    /// an empty string.
    /// </summary>
    string _modelName = string.Empty;
    /// <summary>
    /// Ignores the result argument and takes the name from this instance's field, so it must run
    /// after Run on the same object.
    /// </summary>
    public override void ParseReport(CheckResult result, ref string report)
    {
      if (report.Contains("%ModelName%"))
        report = report.Replace("%ModelName%", _modelName);
    }

    public override void BuildItemTree(CheckResult result, System.Windows.Forms.TreeNode node)
    {
      //this check has no bad items
    }

    public override void Correct(CheckResult res)
    {
      //this check has no correction
    }


    /// <summary>
    /// Writes Details/Operator, records the runtime class name of the rule in the Type attribute,
    /// and then lets the rule write its own content inside Operator. FromXml relies on that Type
    /// value to choose how to read the rule back.
    /// </summary>
    public override void ToXml(System.Xml.XmlElement parent)
    {
      base.ToXml(parent);

      XmlElement details = parent.OwnerDocument.CreateElement("Details");
      parent.AppendChild(details);

      XmlElement oper = parent.OwnerDocument.CreateElement("Operator");
      details.AppendChild(oper);
      XmlAttribute att = parent.OwnerDocument.CreateAttribute("Type");
      oper.Attributes.Append(att);
      att.InnerText = _relc.GetType().Name;
      _relc.ToXml(parent.OwnerDocument, oper);
    }

    /// <summary>
    /// When there is no Details node, the constructor's default convention is kept. Only the Type
    /// value "StringRELC" is accepted; any other value throws with the unrecognized name appended.
    /// </summary>
    public override void FromXml(System.Xml.XmlNode checkNode)
    {
      base.FromXml(checkNode);

      System.Xml.XmlNode details = checkNode.SelectSingleNode("./Details");

      if (details != null)
      {
        XmlNode oper = details.SelectSingleNode("Operator");
        string opType = oper.Attributes["Type"].InnerText;
        if( opType == "StringRELC")
        {
          _relc = StringRELC.CreateFromXML(oper);
        }
        else
          throw new Exception(Resources.ExceptionResources.String_OperatorClassNotRecognized + " " + oper.Attributes["Type"].InnerText);
      }
    }
  }

  /// <summary>
  /// Compares the number of views returned by ViewFilter with NumTarget, using the chosen operator.
  /// </summary>
  [CheckAttribute("Number of Views", "Standards")]
  class NumberOfViews : Check
  {
    /// <summary>
    /// Read once from the session configuration when the class is first used, and shared by all
    /// instances. It caps the rows written to the item tree and to the view table.
    /// </summary>
    private static int _maxReportedElements = SessionManager.GetInstance().ConfigFile.CheckOptions.MaxElementToReport;

    /// <summary>
    /// Applied as "actual &lt;operator&gt; target" in test. Members are saved by name in XML, so
    /// renaming one stops saved settings from loading.
    /// </summary>
    public enum OperatorEnum
    {
      Equals,
      GreaterThan,
      GreaterThanOrEqual,
      LessThan,
      LessThanOrEqual,
      IsNot
    }

    private int _numTarget;
    public int NumTarget
    {
      get { return _numTarget; }
      set { _numTarget = value; }
    }

    private OperatorEnum _operator;
    public OperatorEnum Operator
    {
      get { return _operator; }
      set { _operator = value; }
    }

    /// <summary>
    /// _resultsType is ViewElementResult so that Run and ParseReport can cast the result they
    /// receive to that type.
    /// </summary>
    public NumberOfViews(string name, bool isCondition)
      : base(name, isCondition)
    {
      _filter = new ViewFilter();

      SupportsFamilyDocuments = true;
      SupportsEmbeddedFamilies = true;
      SupportsProjects = true;

      _detailWindowControl = typeof(Windows.CheckDetailControls.NumberOfViewsDetails);
      _resultsType = typeof(ViewElementResult);

      // Only the pass template contains %ViewTable%, so the view list appears in the report only
      // when the check passes.
      _outputMessageFail = string.Format(@"<B>%CheckName%: %CheckResult%</B><BR/><BR/><P>{0} %NumViews% {1}</P>",
        Resources.CheckResources.String_ThereWere, Resources.CheckResources.String_WhichDidNotMeetTheCriteriaofThisCheck);
      _outputMessagePass = string.Format(@"<B>%CheckName%: %CheckResult%</B><BR/><BR/><P>{0} %NumViews% {1}</P>%ViewTable%",
        Resources.CheckResources.String_ThereWere, Resources.CheckResources.String_WhichMetTheCriteriaofThisCheck);
      SupportsFamilyDocuments = true;
      SupportsEmbeddedFamilies = true;
      SupportsProjects = true;
    }

    /// <summary>
    /// A null list from the filter counts as zero views. Example: 12 views with GreaterThan and a
    /// target of 10 passes; the same count with LessThan fails.
    /// </summary>
    public override void Run(CheckResult result)
    {
      ViewElementResult res = result as ViewElementResult;

      ViewFilter filter = _filter as ViewFilter;
      List<View> elements = filter.GetElements();

      int actual = 0;
      if(elements != null)
        actual = elements.Count;

      bool isMatch = test(actual);

      if (isMatch)
        result.Status = CheckResult.StatusEnum.Passed;
      else
        result.Status = CheckResult.StatusEnum.Failed;

      // Stores the full filtered list whether the check passed or failed. BuildItemTree and the
      // report table read their rows from this list.
      res.BadViews = elements;
    }

    public override List<ReportVariable> GetReportVariables()
    {
      List<ReportVariable> variables = base.GetReportVariables();

      variables.Add(new ReportVariable(ReportVariable.VariableTypeEnum.Value, Resources.CheckResources.String_NumberofViews, "%NumViews%"));
      variables.Add(new ReportVariable(ReportVariable.VariableTypeEnum.Value, Resources.CheckResources.String_TargetNumberofViews, "%NumTarget%"));
      variables.Add(new ReportVariable(ReportVariable.VariableTypeEnum.Table, Resources.CheckResources.String_ViewTable, "%ViewTable%"));

      return variables;
    }

    /// <summary>
    /// %NumViews% becomes the stored view count, or "0" if no list was stored. %ViewTable% is built
    /// from the same list.
    /// </summary>
    public override void ParseReport(CheckResult result, ref string report)
    {
      ViewElementResult res = result as ViewElementResult;

      if (report.Contains("%NumViews%"))
        report = report.Replace("%NumViews%",( res.BadViews != null ? res.BadViews.Count.ToString() : "0" ));
      if (report.Contains("%NumTarget%"))
        report = report.Replace("%NumTarget%", _numTarget.ToString());

      if (report.Contains("%ViewTable%"))
          report = report.Replace("%ViewTable%", buildElementTable(res));
    }

    /// <summary>
    /// Counting starts before the limit test. With a limit of N, the first N-1 views each get a
    /// node tagged with their integer element id. On the Nth view, the method adds one summary node
    /// showing Count minus N and stops.
    /// </summary>
    public override void BuildItemTree(CheckResult result, System.Windows.Forms.TreeNode node)
    {
      ViewElementResult res = result as ViewElementResult;

      if (res != null && res.BadViews != null)
      {
        int reported = 0;
        foreach (Element e in res.BadViews)
        {

          reported++;
          if (reported < _maxReportedElements)
          {
            System.Windows.Forms.TreeNode newNode = new System.Windows.Forms.TreeNode();
            // Node text is the CLR type name, followed by the view type and view name when the
            // element is a View.
            string text = e.GetType().Name;

            View viewCast = e as View;
            if (viewCast != null)
              text = text + " " + viewCast.ViewType.ToString() + " " + viewCast.Name;

            newNode.Text = text;            
            newNode.Tag = e.Id.IntegerValue;
            node.Nodes.Add(newNode);
          }
          else
          {
            System.Windows.Forms.TreeNode newNode = new System.Windows.Forms.TreeNode();
            int remainder = res.BadViews.Count - reported;
            newNode.Text = string.Format("{0} {1} {2}",Resources.CheckResources.String_And, remainder, Resources.CheckResources.String_MoreViewsNotReported);            
            node.Nodes.Add(newNode);
            break;
          }
        }
      }
    }

    #region Helper Methods
    /// <summary>
    /// Builds a four-column HTML table of type, id, name and level. A view with no generating level
    /// shows a non-breaking space in the level column. The remainder counts the current view: with
    /// a limit of 5 and 8 views, 4 rows are written, followed by "and 4 more".
    /// </summary>
    private static string buildElementTable(ViewElementResult result)
    {
      System.Text.StringBuilder buffer = new System.Text.StringBuilder();
      buffer.Append(string.Format("<TABLE border=1><TR><TH>{0}</TH><TH>{1}</TH><TH>{2}</TH><TH>{3}</TH></TR>",
        Resources.CommonResources.String_ViewType, Resources.CommonResources.String_ID, Resources.CommonResources.String_ViewName, Resources.CommonResources.String_Level));
      int reported = 0;
      foreach (Element e in result.BadViews)
      {
        View view = e as View;

          reported++;
          if (reported < _maxReportedElements)
          {
              string level = "&nbsp;";
              if (view.GenLevel != null)
                  level = view.GenLevel.Name;
              buffer.AppendFormat("<TR><TD>{0}</TD><TD>{1}</TD><TD>{2}</TD><TD>{3}</TD></TR>",
                  view.ViewType, e.Id.IntegerValue, view.Name, level);
          }
          else
          {
              int remainder = result.BadViews.Count - reported + 1;
              buffer.Append(string.Format("<TR><TD colspan=\"4\">{0} {1} {2}</TD></TR>", 
                Resources.CheckResources.String_And, remainder.ToString(), Resources.CheckResources.String_MoreNotReported));
              break;
          }
      }
      buffer.Append("</TABLE>");
      return buffer.ToString();
    }
    #endregion

    public override void Correct(CheckResult res)
    {
      throw new Exception(Resources.ExceptionResources.String_TheMethodOrOperationIsNotImplemented);
    }

    /// <summary>
    /// The target is written with the invariant culture so that it reads back the same way on any
    /// locale.
    /// </summary>
    public override void ToXml(System.Xml.XmlElement parent)
    {
      base.ToXml(parent);

      XmlElement details = parent.OwnerDocument.CreateElement("Details");
      parent.AppendChild(details);

      XmlNode oper = parent.OwnerDocument.CreateElement("Operator");
      details.AppendChild(oper);
      oper.InnerText = _operator.ToString();

      XmlNode target = parent.OwnerDocument.CreateElement("Target");
      details.AppendChild(target);
      target.InnerText = _numTarget.ToString(System.Globalization.CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// A missing Operator or Target node keeps the current value. Enum.Parse is case-sensitive and
    /// throws on a name that is not an OperatorEnum member.
    /// </summary>
    public override void FromXml(System.Xml.XmlNode checkNode)
    {
      base.FromXml(checkNode);

      XmlNode oper = checkNode.SelectSingleNode("./Details/Operator");
      if (oper != null)
        _operator = (OperatorEnum)Enum.Parse(typeof(OperatorEnum), oper.InnerText);

      XmlNode target = checkNode.SelectSingleNode("./Details/Target");
      if (target != null)
        _numTarget = Convert.ToInt32(target.InnerText, System.Globalization.CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Example: Equals with a target of 0 passes only when there are no views. The default branch
    /// is reached only for a value outside the declared members.
    /// </summary>
    private bool test(int actual)
    {
      switch (_operator)
      {
        case OperatorEnum.Equals:
          return actual == _numTarget;

        case OperatorEnum.GreaterThan:
          return actual > _numTarget;

        case OperatorEnum.GreaterThanOrEqual:
          return actual >= _numTarget;

        case OperatorEnum.IsNot:
          return actual != _numTarget;

        case OperatorEnum.LessThan:
          return actual < _numTarget;

        case OperatorEnum.LessThanOrEqual:
          return actual <= _numTarget;

        default:
          throw new Exception(Resources.ExceptionResources.String_UnknownOperator + " " + _operator.ToString());
      }
    }

  }
}
