using System;
using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.DB;

using BIMStandardsManager.Resources;

namespace BIMStandardsManager.Helpers
{
  #region CategoryHelper object

  /// <summary>
  /// CategoryHelper handles the translation between category names and category ids of the current document.
  /// Built-in categories and their sub categories are cached in a dictionary keyed by category id.
  /// </summary>
  internal static class CategoryHelper
  {
    #region Class variables

    /// <summary>
    /// The cache is filled from the current model on first use and nothing here rebuilds it. All
    /// lookups reflect the document that was open at that first call.
    /// </summary>
    private static Dictionary<int, CategoryReference> _CategoryDictionary;

    #endregion Class variables

    #region Public methods

    /// <summary>
    /// Returns an array containing all category names in the document
    /// </summary>
    public static string[] GetCategoryNames()
    {
      if (_CategoryDictionary == null)
      {
        buildDictionary();
      }

      List<CategoryReference> CategoryList = _CategoryDictionary.Values.ToList();

      List<string> CategoryNameList = new List<string>();

      foreach (CategoryReference catRef in CategoryList)
      {
        CategoryNameList.Add(catRef.FullName);
      }
      CategoryNameList.Sort();

      return CategoryNameList.ToArray();
    }



    /// <summary>
    /// Returns an array containing category names based on the parameters passed in to the function. 
    /// </summary>
    /// <param name="includeSubCategories">Whether or not categories that are sub categories should be included.</param>
    /// <param name="includeParentCategories">Whether or not categories that are parent categories should be included.</param>
    /// <returns>An array of category names that match the parameters</returns>
    /// <remarks>Generally, at least either sub categories or parent categories need to be included.  This function will throw an exception if neither is true.</remarks>
    public static string[] GetCategoryNames(bool includeSubCategories, bool includeParentCategories)
    {
      if (_CategoryDictionary == null)
      {
        buildDictionary();
      }

      // The dictionary is built before the arguments are checked, so a call that throws still
      // fills the cache.
      if (!includeParentCategories && !includeSubCategories)
      {
        // Need at least Sub or Parent Categories.
        throw new ArgumentException(ExceptionResources.String_InvalidOptionsMustSelectOneOrTheOther);
      }

      List<CategoryReference> CategoryList = _CategoryDictionary.Values.ToList();

      List<string> CategoryNameList = new List<string>();

      foreach (CategoryReference catRef in CategoryList)
      {
        // The two conditions are mutually exclusive, so each entry is added at most once.
        if (catRef.IsSubCategory & includeSubCategories)
        {
          CategoryNameList.Add(catRef.FullName);
        }
        if (!catRef.IsSubCategory & includeParentCategories)
        {
          CategoryNameList.Add(catRef.FullName);
        }
      }
      CategoryNameList.Sort();
      return CategoryNameList.ToArray();
    }

    public static List<CategoryReference> GetCategoryReferences(bool includeSubCategories, bool includeParentCategories)
    {
      if (_CategoryDictionary == null)
      {
        buildDictionary();
      }

      if (!includeParentCategories && !includeSubCategories)
      {
        // Need at least Sub or Parent Categories.
        throw new ArgumentException(ExceptionResources.String_InvalidOptionsMustSelectOneOrTheOther);
      }

      List<CategoryReference> categoryList = _CategoryDictionary.Values.ToList();

      List<CategoryReference> returnList = new List<CategoryReference>();

      foreach (CategoryReference catRef in categoryList)
      {
        if (catRef.IsSubCategory & includeSubCategories)
        {
          returnList.Add(catRef);
        }
        if (!catRef.IsSubCategory & includeParentCategories)
        {
          returnList.Add(catRef);
        }
      }

      // This sorts by Name, not FullName, unlike GetCategoryNames. Subcategories sharing a short
      // name end up next to each other whatever their parent is.
      returnList.Sort(compareCategoriesByName);
      return returnList;
    }



    /// <summary>
    /// returns the database category name based on BuiltInCategory enum name
    /// </summary>
    /// <param name="bic">The built-in category to look up.</param>
    public static string GetCategoryName(BuiltInCategory bic)
    {
      if (_CategoryDictionary == null)
      {
        buildDictionary();
      }

      int CategoryInt = (int)bic;

      if (!_CategoryDictionary.ContainsKey(CategoryInt))
      {
        throw new ApplicationException(string.Format(ExceptionResources.String_AnUnknownCategoryWasFound, bic));
      }
      else
      {
        return _CategoryDictionary[CategoryInt].FullName;
      }
    }

    /// <summary>
    /// This reads the current document on every call and does not use the cache.
    /// </summary>
    public static Category GetCategory(BuiltInCategory bic)
    {
      Document doc = SessionManager.GetInstance().CurrentModel.GetRevitDoc();
      Autodesk.Revit.DB.Category cat = doc.Settings.Categories.get_Item(bic);
      return cat;
    }

    /// <summary>
    /// return the BuiltInCategory enum based on the localized name of the category.
    /// </summary>
    /// <param name="CategoryName">The full localized name of the category.</param>
    public static BuiltInCategory GetCategoryEnumByName(string CategoryName)
    {
      if (_CategoryDictionary == null)
      {
        buildDictionary();
      }

      foreach (KeyValuePair<int, CategoryReference> KeyValuePair in _CategoryDictionary)
      {
        if (KeyValuePair.Value.FullName == CategoryName)
        {
          // Only ids of zero or below are stored, so a match maps straight to its BuiltInCategory.
          // Keys above zero would return INVALID.
          if (KeyValuePair.Key > 0)
          {
            // it's not build in
            return BuiltInCategory.INVALID;
          }
          else
          {
            return (BuiltInCategory)KeyValuePair.Key;
          }
        }
      }

      // Matching is an exact, case-sensitive compare on FullName. A name that had a duplicate
      // suffix appended must be passed with that suffix.
      throw new ApplicationException(string.Format(ExceptionResources.String_UnexpectedUnableToLookupCategoryName, CategoryName));
    }


    /// <summary>
    /// Returns a Dictionary containing the built-in categories specified by the function call.
    /// </summary>
    /// <param name="includeSubCategories">Whether or not to include SubCategories</param>
    /// <param name="includeParentCategories">Whether or not to include ParentCategories</param>
    /// <returns>Dictionary of BuiltInCategory name, Category Name, ordered by Category Name</returns>
    public static Dictionary<string, string> GetCategoryDictionary(bool includeSubCategories, bool includeParentCategories)
    {
      if (_CategoryDictionary == null)
      {
        buildDictionary();
      }
      Dictionary<string, string> dict = new Dictionary<string, string>();
      foreach (KeyValuePair<int, CategoryReference> KeyValuePair in _CategoryDictionary)
      {
        if (KeyValuePair.Value.IsBuiltIn)
        {
          if (includeParentCategories && !KeyValuePair.Value.IsSubCategory)
          {
            // Add throws if two entries give the same Bic string.
            dict.Add(KeyValuePair.Value.Bic.ToString(), KeyValuePair.Value.FullName);
          }
          if (includeSubCategories && KeyValuePair.Value.IsSubCategory)
          {
            dict.Add(KeyValuePair.Value.Bic.ToString(), KeyValuePair.Value.FullName);
          }
        }
      }
      // The result is a fresh Dictionary that relies on insertion order to keep the ordering by
      // localized name. Removing entries from it can break that order.
      return dict.OrderBy(e => e.Value).ToDictionary(pair => pair.Key, pair => pair.Value);
    }

    #endregion Public methods

      #region Private methods

      /// <summary>
      /// Builds the internal static dictionary of built-in categories and sub categories, keyed by category id
      /// </summary>
    private static void buildDictionary()
    {
      _CategoryDictionary = new Dictionary<int, CategoryReference>();

      Document doc = SessionManager.GetInstance().CurrentModel.GetRevitDoc();

      int j = 0;

      foreach (Category cat in doc.Settings.Categories)
      {
        // Only ids of zero or below are kept, since those are built-in categories. Positive ids
        // are project-defined, and every lookup here assumes a key of zero or below.
        if (cat.Id.IntegerValue <= 0)
        {
          try
          {
            // Dictionary.Add throws on a repeated id. The catch then drops the rest of that
            // parent's subcategories, and j only counts how many times that happened.
            _CategoryDictionary.Add(cat.Id.IntegerValue, new CategoryReference(cat));
            foreach (Category subCat in cat.SubCategories)
            {
              if (subCat.Id.IntegerValue <= 0)
              {
                _CategoryDictionary.Add(subCat.Id.IntegerValue, new CategoryReference(subCat));
                // This runs after every subcategory add, so a name clash is settled as soon as it
                // appears. Each entry in a clashing group gets its Bic appended. For example, two
                // entries both named "Doors.Frame" become "Doors.Frame (A)" and "Doors.Frame (B)",
                // where A and B are their own Bic values. Once suffixed, they no longer clash on
                // later passes.
                ResolveDuplicateNames(_CategoryDictionary);
              }
            }
          }
          catch
          {
            j++;
          }

        }
      }
      // except for a few instances, that need special handling.
      try
      {
        //Model Group
        CategoryReference ModelGroup = new CategoryReference((BuiltInCategory)(-2000095), CommonResources.String_ModelGroup);
        _CategoryDictionary.Add(ModelGroup.Id, ModelGroup);
        //Profiles
        CategoryReference Profiles = new CategoryReference((BuiltInCategory)(-2003000), CommonResources.String_Profiles);
        _CategoryDictionary.Add(Profiles.Id, Profiles);
      }
      catch
      {
        j++;
      }
    }

    private static void ResolveDuplicateNames(Dictionary<int, CategoryReference> catDict)
    {
      IEnumerable<IGrouping<string, CategoryReference>> duplicates = from cr in catDict.Values
                                                                     group cr by cr.FullName into g
                                                                     where g.Count() > 1
                                                                     select g;

      foreach (IGrouping<string, CategoryReference> g in duplicates)
      {
        foreach (CategoryReference cr in g)
        {
          cr.FullName += string.Format(" ({0})", cr.Bic);
        }
      }
    }

    /// <summary>
    /// Nulls sort first. Two nulls compare equal.
    /// </summary>
    private static int compareCategoriesByName(CategoryReference c1, CategoryReference c2)
    {
      if (c1 == null && c2 == null)
      {
        // We're both null so by definition we're equal.
        return 0;
      }
      else if (c1 != null && c2 == null)
      {
        // if comparing to something null
        // then anything is greater than null
        return 1;
      }
      else if (c1 == null && c2 != null)
      {
        // if comparing to something null
        // then anything is greater than null
        return -1;
      }

      // string.Compare without options is culture-sensitive, so the order follows the current
      // culture.
      return string.Compare(c1.Name, c2.Name);
    }

    #endregion Private methods

  }

  #endregion CategoryHelper object


  #region helper classes for category handling

  /// <summary>
  /// Category reference object
  /// </summary>
  public class CategoryReference
  {
    private string _name;
    private string _fullName;
    private int _id;
    private BuiltInCategory _bic;
    private bool _isSubCategory;
    private bool _isBuiltIn;

    /// <summary>
    /// Construct CategoryReference from a Category
    /// </summary>
    /// <param name="c">The category to reference.</param>
    public CategoryReference(Category c)
    {
      _name = c.Name;
      _id = c.Id.IntegerValue;
      // Ids of zero or below are built-in. For positive ids, _bic keeps its default value.
      if (Id <= 0)
      {
        _bic = (BuiltInCategory)c.Id.IntegerValue;
        _isBuiltIn = true;
      }
      else
      {
        _isBuiltIn = false;
      }

      // set parent, if it's a sub category, and add it's name with period in between
      if (c.Parent != null)
      {
        _isSubCategory = true;
        // A subcategory's full name joins the parent and child with a period, as in "Doors" and
        // "Frame" giving "Doors.Frame".
        this._fullName = c.Parent.Name + "." + c.Name;
      }
      else
      {
        _isSubCategory = false;
        // A top-level category's full name is just its own name, so FullName and Name only differ
        // for subcategories or after duplicate suffixing.
        this._fullName = this.Name;
      }

    }

    /// <summary>
    /// Construct CategoryReference from BuiltInCategory and localized name
    /// </summary>
    /// <param name="bic">The built-in category.</param>
    /// <param name="localizedName">The localized name of the category.</param>
    public CategoryReference(BuiltInCategory bic, string localizedName)
    {
      _name = localizedName;
      // The id is the enum's integer value, which keeps it consistent with the ids used by the
      // Category constructor.
      _id = (int)bic;
      _bic = bic;
      _isBuiltIn = true;
      _isSubCategory = false;
      _fullName = localizedName;
    }

    #region Public properties

    /// <summary>
    /// Name of the category
    /// </summary>
    public string Name
    {
      get
      {
        return _name;
      }
    }

    /// <summary>
    /// full name, including any parent categorys, if any
    /// </summary>
    public string FullName
    {
      get
      {
        return _fullName;
      }
      // ResolveDuplicateNames writes through this setter. Name stays unchanged, so sorting by Name
      // ignores the suffix.
      set
      {
        _fullName = value;
      }
    }

    /// <summary>
    /// the category id the category reference refers to
    /// </summary>
    public int Id
    {
      get
      {
        return _id;
      }
    }

    public BuiltInCategory Bic
    {
      get
      {
        return _bic;
      }
    }

    /// <summary>
    /// Returns true if the category is a sub category
    /// </summary>
    public bool IsSubCategory
    {
      get
      {
        return _isSubCategory;
      }
    }

    /// <summary>
    /// Returns true if the category is a build in category
    /// </summary>
    public bool IsBuiltIn
    {
      get
      {
        return _isBuiltIn;
      }
    }

    /// <summary>
    /// override the ToString() function to return the fullname when categoryReference is converted to a string
    /// </summary>
    public override string ToString()
    {
      return _fullName;
    }
    #endregion Public properties
  }

  #endregion helper classes for category handling
}
