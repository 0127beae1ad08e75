/*
 * Sets up the expression-list filter for Revit Family elements: the candidates are the document's
 * families, gathered through FilterHelper. The five option keys are what the filter editor offers,
 * each with a label taken from the filter resources. CreateFromGUI turns a chosen key, operator
 * and value into a name expression or a family info expression, and GetUIControl names the editor
 * control type.
 */
using Autodesk.Revit.DB;
using BIMStandardsManager.Helpers;
using BIMStandardsManager.Resources;
using BIMStandardsManager.Windows.FilterControls;
using System;
using System.Collections.Generic;

namespace BIMStandardsManager
{
    /// <summary>
    /// Filter that collects the families loaded in a document and keeps those passing every
    /// expression.
    /// </summary>
    public class FamilyElementFilter : ExpressionListFilter
    {
        /// <summary>
        /// These strings are saved as the option text of expressions and compared again in
        /// CreateFromGUI, so changing one stops it from matching expressions that were already
        /// written.
        /// </summary>
        public const string ID_Name = "Name";
        public const string ID_FamilyCategory = "FamilyCategory";
        public const string ID_IsInPlace = "IsInPlace";
        public const string ID_IsParametric = "IsParametric";
        public const string ID_NumberOfTypes = "NumberOfTypes";

        protected override List<Element> collectElements(Document doc)
        {
            return FilterHelper.FilterOut(doc, typeof(Family));
        }

        public override Dictionary<string, string> GetExpressionTypes()
        {
            // The keys are the option IDs and the values are the labels shown to the user.
            Dictionary<string, string> expressionTypes = new Dictionary<string, string>();
            expressionTypes.Add(ID_Name, FilterHelper.GetStringFromFilterResources(ID_Name));
            expressionTypes.Add(ID_FamilyCategory, FilterHelper.GetStringFromFilterResources(ID_FamilyCategory));
            expressionTypes.Add(ID_IsInPlace, FilterHelper.GetStringFromFilterResources(ID_IsInPlace));
            expressionTypes.Add(ID_IsParametric, FilterHelper.GetStringFromFilterResources(ID_IsParametric));
            expressionTypes.Add(ID_NumberOfTypes, FilterHelper.GetStringFromFilterResources(ID_NumberOfTypes));
            return expressionTypes;
        }

        /// <summary>
        /// The category and the two yes/no options offer fixed choices; null means free text.
        /// </summary>
        public override Dictionary<string, string> GetExpressionValues(string expressionType)
        {
            if (expressionType == ID_FamilyCategory)
            {
                // Category choices come from CategoryHelper, keyed for the editor's pick list.
                return CategoryHelper.GetCategoryDictionary(false, true);
            }
            else if (expressionType == ID_IsInPlace || expressionType == ID_IsParametric)
            {
                // IsInPlace and IsParametric share one true/false choice list.
                return FilterHelper.BuildupTrueFalseDict();
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Name gets a name filter, the other family options a family info filter.
        /// </summary>
        public override FilterExpression CreateFromGUI(string expression, FilterExpression.Operator op, string value)
        {
            if (expression == ID_Name)
            {
                return new RevitElementNameFilter(op, value);
            }
            else if (expression == ID_FamilyCategory || expression == ID_IsInPlace || expression == ID_IsParametric || expression == ID_NumberOfTypes)
            {
                // NumberOfTypes has no fixed choice list, so its value is typed as free text and
                // passed on as it stands.
                return new FamilyElementInfoFilter(expression, op, value);
            }
            else
            {
                // Any other key throws, with the key placed in the message; for example, "Level"
                // is not one of the five.
                throw new Exception(string.Format(ExceptionResources.String_ExpressionTypeNOTHANDLED, expression));
            }
        }

        public override Type GetUIControl()
        {
            return typeof(FamilyElementFilterControl);
        }
    }
}
