/*
 * Lets the user choose one parameter from the element currently selected in Revit.
 * ShowPickElementInfo checks the session's pick flag and the selection, then describes the first
 * selected element with GetElementString. It gathers that element's instance parameters and its
 * type's parameters with getValuesFromElement, stamps them with updateParamElements and lists them
 * in a modal PickParameterWindow. The window's SelectedParameter is returned on OK, and every
 * other outcome yields null.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System.Windows.Forms;
using BIMStandardsManager.Resources;


namespace BIMStandardsManager.Helpers
{
    public static class ElementInfoHelper
    {
        
        public static ParameterValue ShowPickElementInfo()
        {
            SessionManager ssMgr = SessionManager.GetInstance();
            Document doc = SessionManager.GetInstance().CurrentModel.GetRevitDoc();
            UIDocument uiDoc = new UIDocument(doc);
            // Any exception raised from here to the dialog is caught below, and the method then
            // returns null, so callers cannot tell a failure from a cancel.
            try
            {
                bool isPicked = SessionManager.GetInstance().SelectionHelper.IsPicked;
                
                // check if nothing was selected 
                if (!isPicked || 0 == uiDoc.Selection.GetElementIds().Count)
                {
                    return null;
                }

                // get element
                System.Collections.IEnumerator enumer = uiDoc.Selection.GetElementIds().GetEnumerator();
                // Only the first id the selection enumerates is used; when several elements are
                // selected, the rest are ignored.
                enumer.MoveNext();
                Element element = doc.GetElement((ElementId)enumer.Current);

                string infoElement = GetElementString(element);

                // context info for parameters section
                List<ParameterValue> paramValues = getValuesFromElement(element, false);
                

                // display the parameters from selection
                
                updateParamElements(paramValues, element);
                // The dialog receives the header text and the combined instance and type values;
                // it is modal, so the method blocks until the window closes.
                BIMStandardsManager.Windows.PickParameterWindow window = new BIMStandardsManager.Windows.PickParameterWindow(infoElement, paramValues);

                // Any result other than OK, such as Cancel, falls through to the final null.
                if (window.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    return window.SelectedParameter;
                }
            }
            catch (System.Exception ex)
            {
                string msg = ex.ToString();
            }

            return null;
        }

        /// <summary>
        /// Fills the CommonResources format string with the element's .NET class name, its category
        /// name, its element name and its integer id; the category falls back to
        /// CheckResources.String_None.
        /// </summary>
        public static string GetElementString(Element e)
        {
            // get the parameters for current element
            string categoryName = CheckResources.String_None;
            if (e.Category != null)
            {
                categoryName = e.Category.Name;
            }

            // For a Family element, FamilyCategory replaces the name taken from Category whenever
            // FamilyCategory is set.
            if (e is Family)
            {
                Family f = e as Family;
                if (f.FamilyCategory != null)
                {
                    categoryName = f.FamilyCategory.Name;
                }
            }

            string infoElement = String.Format(BIMStandardsManager.Resources.CommonResources.String_TypeCategoryNameId, 
                                e.GetType().Name, categoryName, e.Name, e.Id.IntegerValue);

            return infoElement;
        }

        /// <summary>
        /// Sets ElementType on every value to the runtime class name of e; this includes values
        /// that came from its type element, because the caller passes the picked instance.
        /// </summary>
        public static void updateParamElements(List<ParameterValue> values, Element e)
        {
            string typeName = e.GetType().Name;
            foreach (ParameterValue p in values)
            {
                p.ElementType = typeName;
            }
        }

        /// <summary>
        /// Collects values in three passes: first the built-in parameters, found by probing every
        /// BuiltInParameter enum value; then the remaining entries of e.Parameters; then, for an
        /// instance with a valid type id, its type element's values. isType only sets Location, and
        /// it also stops the recursion after one level.
        /// </summary>
        public static List<ParameterValue> getValuesFromElement(Element e, bool isType)
        {
            ParameterValue.ParamLocationEnum location = ParameterValue.ParamLocationEnum.Instance;
            if (isType)
            {
                location = ParameterValue.ParamLocationEnum.Type;
            }

            List<string> internalNames = new List<string>();
            List<ParameterValue> values = new List<ParameterValue>();

            // Iterate especially for BIP
            // in order to store the BIPs names
            foreach (BuiltInParameter bip in Enum.GetValues(typeof(BuiltInParameter)))
            {
                Autodesk.Revit.DB.Parameter par = e.get_Parameter(bip);

                if (null != par)
                {
                    // avoid parameter repetition
                    if(null == values.Find( arg => arg.InternalName == bip.ToString() && arg.Location == location) )
                    {
                        values.Add(new ParameterValue(par, bip.ToString(), location));
                        // The display name is recorded so that the second pass can skip the same
                        // parameter when it meets it again in e.Parameters.
                        internalNames.Add(par.Definition.Name);
                    }
                } 
            }

            // List each parameters for this element
            System.Collections.IEnumerator enumer = e.Parameters.GetEnumerator();
            try
            {
                while (enumer.MoveNext())
                {
                    Autodesk.Revit.DB.Parameter par = (Autodesk.Revit.DB.Parameter)enumer.Current;

                    // A parameter is added when it is shared (ExternalDefinition) or its name was
                    // not recorded in the first pass. Any non-shared parameter whose name matches
                    // a recorded built-in name is skipped. The empty internal name makes
                    // ParameterValue mark the value as Other.
                    if (par.Definition is ExternalDefinition || !internalNames.Contains(par.Definition.Name))
                    {
                        values.Add(new ParameterValue(par, String.Empty, location));
                    }
                }
            }
            finally
            {
                // The enumerator is disposed only if it implements IDisposable, which matches what
                // foreach does.
                IDisposable temp = enumer as System.IDisposable; if (temp != null) { temp.Dispose(); }
            }

            /// If current element is not type, iterate over values provided by type
            if (false == isType && Autodesk.Revit.DB.ElementId.InvalidElementId != e.GetTypeId())
            {
                // The type element's values are gathered with isType true, so they carry Location
                // Type and are appended after all of the instance's values.
                List<ParameterValue> typeValues = getValuesFromElement(e.Document.GetElement(e.GetTypeId()), true);
                if (null != typeValues)
                {
                    values.AddRange(typeValues);
                }
            }

            return values;
        }

    }
}
