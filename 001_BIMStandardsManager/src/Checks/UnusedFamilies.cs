/*
 * Finds loaded families that are neither placed in the model nor referenced inside other families,
 * and can delete them. Run gets the families from FamilyElementFilter and every FamilyInstance in
 * the current model. checkFamilies skips in-place families and considers only families that have a
 * "Work Plane-Based" parameter. A family is unused when no instance's symbol belongs to it and its
 * name is absent from the names FindReferencedFamilies collects by opening each family for
 * editing. Correct deletes all flagged families in one transaction, and the report and tree read
 * the same BadElements list.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using System.Windows.Forms;

using BIMStandardsManager.Windows.CheckDetailControls;
using BIMStandardsManager.Helpers;

namespace BIMStandardsManager.Checks
{
  [Check("Unused Families", "Cleanup")]
  class UnusedFamilies: Check
  {
    /// <summary>
    /// Read once from the session configuration and shared by all instances. It limits only the
    /// HTML table rows; the item tree is not limited.
    /// </summary>
    private static int _maxReportedElements = SessionManager.GetInstance().ConfigFile.CheckOptions.MaxElementToReport;
    public UnusedFamilies(string name, bool isCondition) : base(name, isCondition)
    {
      _filter = new FamilyElementFilter();
      FamilyElementFilter filter = _filter as FamilyElementFilter;
      

      _outputMessageFail = string.Format(@"<B>%CheckName%: %CheckResult%</B><BR/><BR/><P>{0} '{1}' %NumUnusedFamilies% {2} %FilterSize% {3}</P>%UnusedFamilies%", 
        Resources.CheckResources.String_ThereWere, Resources.CheckResources.String_Standalone, Resources.CheckResources.String_OutOf, Resources.CheckResources.String_FamiliesWhichWereNotUsed);
      _outputMessagePass = string.Format(@"<B>%CheckName%: %CheckResult%</B><BR/><BR/><P>{0} %FilterSize% {1}</P>",
        Resources.CheckResources.String_ThereWereNoUnusedFamilies, Resources.CheckResources.String_FamiliesExamined);      
      
      _detailWindowControl = typeof(NoDetailsAvailable);
      _resultsType = typeof(GenericElementResults);
      _correctable = true;
    }

    /// <summary>
    /// BadElements is an empty list whenever checkFamilies returns early, so the check then passes.
    /// </summary>
    public override void Run(CheckResult result)
    {
      List<Element> badFamilies = new List<Element>();
      
      //get all families in this revit doc
      FamilyElementFilter filter = _filter as FamilyElementFilter;
      List<Element> families = filter.GetElements();

      //get all family instances in this revit doc
      List<Element> instances = SessionManager.GetInstance().CurrentModel.GetElementsByType(typeof(FamilyInstance));

      //iterate list of families to see if they are used somewhere
      checkFamilies(families, instances, badFamilies);

      if (badFamilies.Count == 0)
        result.Status = CheckResult.StatusEnum.Passed;
      else
        result.Status = CheckResult.StatusEnum.Failed;

      GenericElementResults current = result as GenericElementResults;
      current.BadElements = badFamilies;
      
    }

    public override List<ReportVariable> GetReportVariables()
    {
        List<ReportVariable> variables = base.GetReportVariables();

        variables.Add(new ReportVariable(ReportVariable.VariableTypeEnum.Value, Resources.CheckResources.String_NumberOfUnusedFamilies, "%NumUnusedFamilies%"));
        variables.Add(new ReportVariable(ReportVariable.VariableTypeEnum.Table, Resources.CheckResources.String_UnusedFamilyTable, "%UnusedFamilies%"));
        variables.Add(new ReportVariable(ReportVariable.VariableTypeEnum.Table, Resources.CheckResources.String_UnusedFamilyTableWithCategories, "%UnusedFamiliesWithCats%"));

        return variables;
    }

    /// <summary>
    /// The two table placeholders produce the same rows, with or without a category column.
    /// </summary>
    public override void ParseReport(CheckResult result, ref string report)
    {
        GenericElementResults current = result as GenericElementResults;

        if (report.Contains("%NumUnusedFamilies%"))
            report = report.Replace("%NumUnusedFamilies%", current.BadElements.Count.ToString());

        if (report.Contains("%UnusedFamilies%"))
            report = report.Replace("%UnusedFamilies%", buildFamilyTable(current, false));

        if (report.Contains("%UnusedFamiliesWithCats%"))
            report = report.Replace("%UnusedFamiliesWithCats%", buildFamilyTable(current, true));
    }

    /// <summary>
    /// Lists every flagged family, skipping any element that is not a Family. Each node's tag holds
    /// the family's integer element id.
    /// </summary>
    public override void BuildItemTree(CheckResult result, TreeNode node)
    {
      GenericElementResults current = result as GenericElementResults;

      if (current.BadElements != null)
      {
        foreach (Element fam in current.BadElements)
        {
          Family family = fam as Family;
          if (family != null)
          {
            TreeNode newNode = new TreeNode();
            newNode.Text = family.Name;
            newNode.Tag = family.Id.IntegerValue;
            node.Nodes.Add(newNode);
          }
        }
      }

    }

    /// <summary>
    /// All deletions share one transaction, so any failure rolls back every deletion. The filter is
    /// invalidated only after a successful commit.
    /// </summary>
    public override void Correct(CheckResult res)
    {
      Document doc = res.Document.GetRevitDoc();
      GenericElementResults result = res as GenericElementResults;
      Transaction trans = new Transaction(doc, Name);
      try
      {
        trans.Start();
        foreach (Element e in result.BadElements)
          doc.Delete(e.Id);
        trans.Commit();
        _filter.Invalidate();
      }
      catch
      {
        trans.RollBack();
      }
    }
    #region Helper Methods

    // Finds the category of the given family
    private static string getFamilyCategory(Family fam)
    {

      // Returns the family's category name, or the question-marks resource when the family has no
      // category.
      Category cat = null;
      cat = fam.FamilyCategory;

      if (cat != null)
        return cat.Name;
      else
        return Resources.CheckResources.String_QuestionMarks;
    }

    // Checks all the families against all the instances to see if a family instance
    // is placed somewhere.  if not its added to this collector
    private void checkFamilies(List<Element> families, List<Element> instances, List<Element> badElements)
    {
      // Returns without flagging anything when the model has no families or no placed instances.
      if (families == null || families.Count == 0)
        return;

      if (instances == null || instances.Count == 0)
        return;

        //have to test each family object in each family project in the model, slllllllllooooooowwwwwww
        List<string> referencedFamilyNames = FindReferencedFamilies(families);

      
      //iterate through the list of given families
      foreach (Element elem in families)
      {
        //get the current family
        Family fam = elem as Family;

        //we are going to ignore families with editable shapes
        if (fam.IsInPlace)
          continue;

        //we are going to ignore families that aren't standalone
        if (isStandaloneFamily(fam))
        {
          // Matches by comparing the integer family id of each instance's symbol with this
          // family's id. The first match stops the scan.
          bool familyIsUsed = false;

          //compare it to each family instance placed in the model
          foreach (Element fi in instances)
          {
            // A hard cast is used because the list was collected by FamilyInstance type.
            FamilyInstance inst = (FamilyInstance)fi;

            //if the family instances symbol 
            if (inst.Symbol != null && elem.Id.IntegerValue == inst.Symbol.Family.Id.IntegerValue )            
            {
              familyIsUsed = true;
              break;
            }
          }

          if (!familyIsUsed)
          {
            // Used only when no instance was found: a family counts as used if its name appears
            // among the names gathered from other families' documents.
            bool usedInAnotherFamily = isUsedInAnotherFamily(fam, referencedFamilyNames);
            if (usedInAnotherFamily)
              familyIsUsed = true;
          }

          if (!familyIsUsed)
          {
            //not used so add to the bad elements
            badElements.Add(elem);
          }
        }

      }
    }

    /// <summary>
    /// For each family, opens an editable family document with EditFamily. It collects the family
    /// names of instances placed inside that document and of families loaded into it, then closes
    /// the document without saving. Names are collected rather than ids because element ids are
    /// specific to each document. Families with a null Document, or that EditFamily rejects, are
    /// skipped. Each name appears in the result only once.
    /// </summary>
    private static List<string> FindReferencedFamilies(List<Element> families)
    {
        List<string> results = new List<string>();
        Document doc = SessionManager.GetInstance().CurrentModel.GetRevitDoc();
        // Declared outside the loop so that the catch block can close whichever document was
        // opened.
        Document tmpDoc = null;

    foreach (Element fam in families)
    {
        try
        {
            Family current = fam as Family;

            if (current.Document == null)
                continue;

            try
            {
                tmpDoc = doc.EditFamily(current);
            }
            catch (Exception)
            {
                continue;
            }

            // A document that is not a family document is closed unsaved and skipped.
            if (tmpDoc.IsFamilyDocument == false)
            {
                tmpDoc.Close(false);
                continue;
            }


            List<FamilyInstance> insts = FilterHelper.FilterOut<FamilyInstance>(tmpDoc);
            foreach (FamilyInstance i in insts)
            {
                if (results.Contains(i.Symbol.Family.Name) == false)
                    results.Add(i.Symbol.Family.Name);
            }

            List<Family> fams = FilterHelper.FilterOut<Family>(tmpDoc);
            foreach (Family f in fams)
            {
                // The family document's own family is no use of that family.
                if (results.Contains(f.Name) == false && f.Id != tmpDoc.OwnerFamily.Id)
                    results.Add(f.Name);
            }

            tmpDoc.Close(false);
        }
        catch
        {
            if (tmpDoc != null)
                tmpDoc.Close(false);
        }
    }

        return results;
    }


    /// <summary>
    /// Matches by name only, so any family whose name matches a nested family counts as used.
    /// </summary>
    private static bool isUsedInAnotherFamily(Family family, List<string> familyNames )
    {
      if (familyNames.Contains(family.Name))
        return true;

      return false;
    }

    // helper function that checks the given family against all other families
    // to see if its used in another family
    private static bool isUsedInAnotherFamily(Family family, List<Element> otherFamilies )
    {
      foreach (Element elem in otherFamilies)
      {
        try
        {
          if (elem is FamilyInstance)
          {
            FamilyInstance FI = elem as FamilyInstance;
            if (FI.Symbol.Family.Name == family.Name)            
              return true;
          }


          if (elem is Family)
          {
            Family fam = elem as Family;
            if (fam.Name == family.Name)
              return true;
          }
        }
        catch
        { }
                
      }

      return false;
    }

    // checks to see if the passed in family is a "standalone" family
    // which can be determined by the work plane based parameter
    // there are possibly better ways to determine a standalone family
    private static bool isStandaloneFamily(Family fam)
    {
      // Returns true as soon as any parameter named exactly "Work Plane-Based" exists, whatever
      // its value. The English literal is compared against the definition name.
      ParameterSetIterator iterator = fam.Parameters.ForwardIterator();
      while (iterator.MoveNext())
      {
        Parameter param = iterator.Current as Parameter;
        if (param != null)
        {
          if (param.Definition.Name == "Work Plane-Based")
            return true;
        }
      }

      return false;

    }

    // Creates a formatted HTML table of the entire results stored in the passed in check result
    private static string buildFamilyTable(GenericElementResults result, bool includeCats)
    {
      // Writes two columns (id, name) or three columns (category, id, name).
      System.Text.StringBuilder buffer = new System.Text.StringBuilder();
      
      if (includeCats)
        buffer.Append(string.Format("<TABLE border=1><TR><TH>{0}</TH><TH>{1}</TH><TH>{2}</TH></TR>",
          Resources.CommonResources.String_Category, Resources.CommonResources.String_ID, Resources.CommonResources.String_FamilyName));
      else
        buffer.Append(string.Format("<TABLE border=1><TR><TH>{0}</TH><TH>{1}</TH></TR>",
          Resources.CommonResources.String_ID, Resources.CommonResources.String_FamilyName));

      int reported = 0;
      foreach (Element e in result.BadElements)
      {
          Family fam = e as Family;
        reported ++;
        if (reported < _maxReportedElements)
        {
          if (includeCats)
          {
              string cat = getFamilyCategory(fam);
              buffer.AppendFormat("<TR><TD>{0}</TD><TD>{1}</TD><TD>{2}</TD></TR>",cat, e.Id.IntegerValue, e.Name);
          }
          else
          {
            buffer.AppendFormat("<TR><TD>{0}</TD><TD>{1}</TD></TR>", e.Id.IntegerValue, e.Name);
          }
        }
        else
        {
          // The remainder includes the current family. With a limit of 5 and 8 families, 4 rows
          // are written followed by "and 4 more". The colspan matches the column count.
          int remainder = result.BadElements.Count - reported + 1;
          int cols = 2;
          if (includeCats)
            cols = 3;
          buffer.Append(string.Format("<TR><TD colspan=\"{0}\">{1} {2} {3}</TD></TR>",
            cols.ToString(), Resources.CheckResources.String_And, remainder.ToString(), Resources.CheckResources.String_MoreNotReported));
          break;
        }
      }
      buffer.Append("</TABLE>");
      return buffer.ToString();
    }
        
    #endregion

  }
}
