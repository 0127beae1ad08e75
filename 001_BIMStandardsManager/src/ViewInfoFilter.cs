using Autodesk.Revit.DB;
using BIMStandardsManager.Helpers;
using BIMStandardsManager.Resources;
using System;

namespace BIMStandardsManager
{
    /// <summary>
    /// Filter expression that tests whether a view can be printed, whether it has an associated
    /// level, the name of that level, or the view scale, comparing against a value kept as text.
    /// </summary>
    public class ViewInfoFilter : ElementInfoFilterExpression
    {
        /// <summary>
        /// The expression type must be one of the ViewFilter option keys, or Evaluate throws.
        /// </summary>
        public ViewInfoFilter(string expressionType, FilterExpression.Operator op, string value)
            : base(expressionType, op, value)
        {
        }

        public ViewInfoFilter() { }

        /// <summary>
        /// An element that is not a View never passes, and a view without a level never matches a
        /// level name.
        /// </summary>
        public override bool Evaluate(Element e)
        {
            View view = e as View;
            if (view == null)
            {
                return false;
            }
            switch (_parameterName)
            {
                case ViewFilter.ID_CanBePrinted:
                    return compareStrings(view.CanBePrinted ? FilterHelper.ID_TRUE : FilterHelper.ID_FALSE, _value);
                case ViewFilter.ID_HasAssociatedLevel:
                    return compareStrings(view.GenLevel != null ? FilterHelper.ID_TRUE : FilterHelper.ID_FALSE, _value);
                case ViewFilter.ID_AssociatedLevel:
                    return compareStrings(view.GenLevel != null ? view.GenLevel.Name : null, _value);
                case ViewFilter.ID_Scale:
                    return compareInt(view.Scale, _value);
                default:
                    throw new Exception(ExceptionResources.String_OptionNotFound + _parameterName);
            }
        }

        protected override string DisplayParameterName
        {
            get
            {
                switch (_parameterName)
                {
                    case ViewFilter.ID_CanBePrinted:
                        return FilterResources.CanBePrinted;
                    case ViewFilter.ID_HasAssociatedLevel:
                        return FilterResources.HasAssociatedLevel;
                    case ViewFilter.ID_AssociatedLevel:
                        return FilterResources.AssociatedLevel;
                    case ViewFilter.ID_Scale:
                        return FilterResources.Scale;
                    default:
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
                    case ViewFilter.ID_CanBePrinted:
                    case ViewFilter.ID_HasAssociatedLevel:
                        return (FilterHelper.DisplayNameFor(Boolean.Parse(_value)));
                    default:
                        return _value;
                }
            }
        }
    }
}
