using System;
using System.Collections.Generic;
using System.Windows.Forms;

using BIMStandardsManager.Resources;

namespace BIMStandardsManager.Windows.CheckDetailControls
{
    /// <summary>
    /// Fills, validates and publishes a multi-select list of the subtypes of a check's filter,
    /// whose index 0 is the localized ALL entry. RevitElementFilter and ViewFilter both have the
    /// subtype methods, but no common base that declares them, so they are bound by name.
    /// </summary>
    internal static class SubTypeList
    {
        public static void Fill(ListBox list, Filter filter)
        {
            list.Items.Clear();
            list.Items.AddRange(filterMethod<Func<string[]>>(filter, "GetAvailableSubTypes")());

            // Null means no saved choice, and ALL is then selected. Saved names no longer listed
            // are skipped.
            string[] selected = filterMethod<Func<string[]>>(filter, "GetSelectedSubTypes")();
            if (selected != null)
            {
                foreach (string s in selected)
                {
                    int index = list.Items.IndexOf(s);
                    if (index >= 0)
                        list.SetSelected(index, true);
                }
            }
            else
            {
                list.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Shows a message over the owner and selects the list when nothing, or ALL together with
        /// another entry, is chosen.
        /// </summary>
        public static bool Validate(ListBox list, Form owner)
        {
            if (list.SelectedIndices.Count == 0)
            {
                MessageBox.Show(owner, CheckResources.String_NoElementsHaveBeenSelected);
                list.Focus();
                return false;
            }

            // ALL may only be chosen on its own.
            if (list.SelectedIndices.Contains(0) && list.SelectedIndices.Count != 1)
            {
                MessageBox.Show(owner, ExceptionResources.String_AllAndOtherTypeCannotBeChosenAtTheSameTime);
                list.Focus();
                return false;
            }

            return true;
        }

        public static void Publish(ListBox list, Filter filter)
        {
            // The filter throws on save and run until it has subtypes, so they are always set.
            List<string> result = new List<string>();
            foreach (object o in list.SelectedItems)
            {
                result.Add(o.ToString());
            }
            filterMethod<Action<string[]>>(filter, "SetSubTypes")(result.ToArray());
        }

        private static T filterMethod<T>(Filter filter, string name) where T : class
        {
            return Delegate.CreateDelegate(typeof(T), filter, name) as T;
        }
    }
}
