/*
 * Offers the space filter's options to the filter editor and turns a chosen option into an
 * expression object. GetExpressionTypes joins five fixed space options with the parameter names
 * from FilterHelper into one static dictionary; GetExpressionValues gives a true/false choice for
 * the three yes/no options; CreateFromGUI maps the chosen key to a name, space info or parameter
 * expression. collectElements supplies the spaces that the base class evaluates against those
 * expressions.
 */
using Autodesk.Revit.DB;
using BIMStandardsManager.Helpers;
using BIMStandardsManager.Resources;
using BIMStandardsManager.Windows.FilterControls;
using System;
using System.Collections.Generic;
using System.Linq;

namespace BIMStandardsManager
{
    /// <summary>
    /// Filter that collects MEP spaces and keeps those passing every expression.
    /// </summary>
    public class SpaceElementFilter : ExpressionListFilter
    {
        /// <summary>
        /// Shared across all instances and built once, like the room filter's list.
        /// </summary>
        private static Dictionary<string, string> mExpressionTypes;

        /// <summary>
        /// Each key serves both as the option key and as the resource name whose text
        /// GetStringFromFilterResources shows.
        /// </summary>
        public const string ID_Name = "Name";
        public const string ID_Number = "Number";
        public const string ID_IsUnPlaced = "IsUnPlaced";
        public const string ID_IsUnEnclosed = "IsUnEnclosed";
        public const string ID_HasRoomAssociated = "HasRoomAssociated";

        protected override List<Element> collectElements(Document doc)
        {
            return FilterHelper.FilterOut(doc, BuiltInCategory.OST_MEPSpaces);
        }

        private Dictionary<string, string> CommonExpressionOptions
        {
            get
            {
                // A new dictionary is built on each read; GetExpressionTypes only reads it once,
                // while filling the cache.
                Dictionary<string, string> commonOption = new Dictionary<string, string>();
                commonOption.Add(ID_Name, FilterHelper.GetStringFromFilterResources(ID_Name));
                commonOption.Add(ID_Number, FilterHelper.GetStringFromFilterResources(ID_Number));
                commonOption.Add(ID_IsUnPlaced, FilterHelper.GetStringFromFilterResources(ID_IsUnPlaced));
                commonOption.Add(ID_IsUnEnclosed, FilterHelper.GetStringFromFilterResources(ID_IsUnEnclosed));
                commonOption.Add(ID_HasRoomAssociated, FilterHelper.GetStringFromFilterResources(ID_HasRoomAssociated));
                return commonOption;
            }
        }

        public override Dictionary<string, string> GetExpressionTypes()
        {
            if (mExpressionTypes == null)
            {
                // Built on the first call and cached, so later changes to ParameterNameDisplayDict
                // are not seen. Union drops only identical key-value pairs; a parameter name equal
                // to an option key but with other display text makes ToDictionary throw.
                mExpressionTypes = CommonExpressionOptions.Union(FilterHelper.ParameterNameDisplayDict).ToDictionary(pair => pair.Key, pair => pair.Value);
            }
            return mExpressionTypes;
        }

        /// <summary>
        /// Only the yes/no options offer fixed choices; null means free text.
        /// </summary>
        public override Dictionary<string, string> GetExpressionValues(string expressionType)
        {
            // Number is not among these, so it is entered as free text like a parameter value.
            if (expressionType == ID_IsUnPlaced || expressionType == ID_IsUnEnclosed || expressionType == ID_HasRoomAssociated)
            {
                return FilterHelper.BuildupTrueFalseDict();
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Name gets a name filter, the space options a space info filter, and any other key is
        /// taken as a parameter name.
        /// </summary>
        public override FilterExpression CreateFromGUI(string expression, FilterExpression.Operator op, string value)
        {
            if (expression == ID_Name)
            {
                RevitElementNameFilter rof = new RevitElementNameFilter(op, value);
                return rof;
            }
            else if (expression == ID_Number || expression == ID_IsUnPlaced || expression == ID_IsUnEnclosed || expression == ID_HasRoomAssociated)
            {
                // Number goes here together with the three yes/no options, and the info filter
                // receives the option key to tell them apart.
                SpaceElementInfoFilter elementInfoFilter = new SpaceElementInfoFilter(expression, op, value);
                return elementInfoFilter;
            }
            else
            {
                try
                {
                    // Any key that is not a fixed option is treated as a parameter name, e.g. one
                    // from ParameterNameDisplayDict.
                    string paramName = expression;
                    RevitElementParameterFilter paraFilter = new RevitElementParameterFilter(paramName, op, value);
                    return paraFilter;
                }
                catch
                {
                    // Any failure while building the parameter expression is reported as an
                    // unhandled expression type naming the key.
                    throw new Exception(string.Format(ExceptionResources.String_ExpressionTypeNOTHANDLED, expression));
                }
            }
        }

        public override Type GetUIControl()
        {
            // The editor control is given as a type, not an instance, so the caller creates it.
            return typeof(SpaceElementFilterControl);
        }
    }
}
