/*
 * Tests a Revit family against one stored criterion: its category, its in-place or parametric
 * flag, or how many types it has. Evaluate picks the family property named by _parameterName and
 * compares it with the stored text through _op. A category is compared by id, the flags as the
 * FilterHelper true/false tokens, and the type count through compareInt. DisplayParameterName and
 * DisplayValue turn the same key and value into text for the user.
 */
using Autodesk.Revit.DB;
using BIMStandardsManager.Helpers;
using BIMStandardsManager.Resources;
using System;

namespace BIMStandardsManager
{
    /// <summary>
    /// Filter expression that tests a family's category, in-place and parametric state or its
    /// number of types, comparing against a value kept as text.
    /// </summary>
    public class FamilyElementInfoFilter : ElementInfoFilterExpression
    {
        /// <summary>
        /// One of the FamilyElementFilter option keys.
        /// </summary>
        public string ParameterName
        {
            get
            {
                return _parameterName;
            }
            set
            {
                _parameterName = value;
            }
        }

        public FamilyElementInfoFilter(string name, FilterExpression.Operator op, string value)
            : base(name, op, value)
        {
        }

        public FamilyElementInfoFilter() { }

        /// <summary>
        /// An element that is not a Family never passes.
        /// </summary>
        public override bool Evaluate(Element e)
        {
            Family family = e as Family;
            if (family == null)
            {
                return false;
            }
            // A null or unknown key reaches the default branch and throws, so the key must be one
            // of the four option ids before Evaluate runs.
            switch (_parameterName)
            {
                case FamilyElementFilter.ID_FamilyCategory:
                    return compareCategory(family.FamilyCategory);
                case FamilyElementFilter.ID_IsInPlace:
                    // The flag becomes the FilterHelper true or false token, so it is compared as
                    // text against the stored value.
                    return compareStrings(family.IsInPlace ? FilterHelper.ID_TRUE : FilterHelper.ID_FALSE, _value);
                case FamilyElementFilter.ID_IsParametric:
                    return compareStrings(family.IsParametric ? FilterHelper.ID_TRUE : FilterHelper.ID_FALSE, _value);
                case FamilyElementFilter.ID_NumberOfTypes:
                    // The count is the number of FamilySymbol ids the family holds.
                    return compareInt(family.GetFamilySymbolIds().Count, _value);
                default:
                    throw new Exception(ExceptionResources.String_OptionNotFound + _parameterName);
            }
        }

        /// <summary>
        /// The value is a BuiltInCategory name; categories are compared by id, so only equality
        /// tests make sense.
        /// </summary>
        private bool compareCategory(Category cat)
        {
            BuiltInCategory bic;
            // Enum.TryParse is case-sensitive and also accepts numeric text. A value it cannot
            // parse returns false before the operator is looked at, so even NotEqualTo fails.
            if (!Enum.TryParse(_value, out bic))
            {
                return false;
            }
            // A family with no category is never "same", so NotEqualTo matches it. For example,
            // with the value OST_Doors and a wall family, same is false and NotEqualTo returns
            // true.
            bool same = (cat != null && cat.Id.IntegerValue == (int)bic);
            switch (_op)
            {
                case FilterExpression.Operator.EqualTo:
                // RegexMatch is treated as exact id equality; no pattern is applied.
                case FilterExpression.Operator.RegexMatch:
                    return same;
                case FilterExpression.Operator.NotEqualTo:
                    return !same;
                case FilterExpression.Operator.GreaterThan:
                case FilterExpression.Operator.LessThan:
                    return false;
                default:
                    throw new Exception(ExceptionResources.String_OperatorNotFound);
            }
        }

        protected override string DisplayParameterName
        {
            get
            {
                switch (_parameterName)
                {
                    case FamilyElementFilter.ID_FamilyCategory:
                        return FilterResources.FamilyCategory;
                    case FamilyElementFilter.ID_IsInPlace:
                        return FilterResources.IsInPlace;
                    case FamilyElementFilter.ID_IsParametric:
                        return FilterResources.IsParametric;
                    case FamilyElementFilter.ID_NumberOfTypes:
                        return FilterResources.NumberOfTypes;
                    default:
                        // An unknown key is shown as it stands instead of throwing.
                        return _parameterName;
                }
            }
        }

        protected override string DisplayValue
        {
            get
            {
                switch (_parameterName)
                {
                    case FamilyElementFilter.ID_FamilyCategory:
                        string s = _value;
                        // If the value is not a BuiltInCategory name, or the lookup fails, the
                        // catch keeps s as the raw stored text.
                        try
                        {
                            s = CategoryHelper.GetCategoryName((BuiltInCategory)Enum.Parse(typeof(BuiltInCategory), _value));
                        }
                        catch { }
                        return s;
                    case FamilyElementFilter.ID_IsInPlace:
                    case FamilyElementFilter.ID_IsParametric:
                        // Boolean.Parse throws FormatException when the stored value is not a
                        // true/false word; unlike the category case, there is no fallback.
                        return (FilterHelper.DisplayNameFor(Boolean.Parse(_value)));
                    default:
                        return _value;
                }
            }
        }
    }
}
