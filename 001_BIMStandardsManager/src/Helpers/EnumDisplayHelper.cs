using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Analysis;

namespace BIMStandardsManager.Helpers
{
    /// <summary>
    /// Pairs the members of the host's enums with display text, for lists, combo boxes and
    /// reports. The entries of an enum are built once and kept; every ListOf* property returns a
    /// new list holding them, so callers may add to or remove from what they get.
    /// </summary>
    public class EnumDisplayHelper
    {
        /// <summary>
        /// One enum member: its name, its display text and (through Object) its value.
        /// </summary>
        public class EnumDisplay : OurResManager.EnumData
        {
            public EnumDisplay(Type enumType, string name, string display)
                : base(enumType, name, display)
            {
            }
        }

        private static EnumDisplayHelper _instance;

        public static EnumDisplayHelper Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new EnumDisplayHelper();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Entries per enum type, built on first use.
        /// </summary>
        private Dictionary<Type, List<EnumDisplay>> _cache = new Dictionary<Type, List<EnumDisplay>>();

        private EnumDisplayHelper()
        {
        }

        public List<EnumDisplay> ListOfBuiltInParameter
        {
            get { return getList(typeof(BuiltInParameter)); }
        }

        public List<EnumDisplay> ListOfBuiltInParameterGroup
        {
            get { return getList(typeof(BuiltInParameterGroup)); }
        }

        public List<EnumDisplay> ListOfUnitType
        {
            get { return getList(typeof(UnitType)); }
        }

        public List<EnumDisplay> ListOfDisplayUnitType
        {
            get { return getList(typeof(DisplayUnitType)); }
        }

        public List<EnumDisplay> ListOfBuildingType
        {
            get { return getList(typeof(gbXMLBuildingType)); }
        }

        /// <summary>
        /// Display text of an enum value; the member name when no text is known.
        /// </summary>
        public string FindDisplayName(Enum value)
        {
            if (value == null)
            {
                return string.Empty;
            }
            string name = value.ToString();
            EnumDisplay ed = getList(value.GetType()).Find(e => e.Name == name);
            if (ed == null || string.IsNullOrEmpty(ed.Display))
            {
                return name;
            }
            return ed.Display;
        }

        /// <summary>
        /// Binds the members of the enum to a list box or combo box: the display text is shown and
        /// SelectedValue is the enum value.
        /// </summary>
        public void BindEnumToControl(Type enumType, ListControl control)
        {
            BindingList<EnumDisplay> bindingList = new BindingList<EnumDisplay>(getList(enumType));
            control.DisplayMember = "Display";
            control.ValueMember = "Object";
            control.DataSource = bindingList;
        }

        /// <summary>
        /// Returns the item bound by BindEnumToControl whose name is the given value (an enum value
        /// or its name), or null when there is none.
        /// </summary>
        public object FindItemFromControl(ComboBox cb, object value)
        {
            BindingList<EnumDisplay> items = cb.DataSource as BindingList<EnumDisplay>;
            if (items == null || value == null)
            {
                return null;
            }
            string name = value.ToString();
            foreach (EnumDisplay ed in items)
            {
                if (ed.Name == name)
                {
                    return ed;
                }
            }
            return null;
        }

        /// <summary>
        /// A new list of the cached entries, sorted by display text. Building types are not
        /// cached, because their labels come from the current document.
        /// </summary>
        private List<EnumDisplay> getList(Type enumType)
        {
            List<EnumDisplay> entries;
            if (!_cache.TryGetValue(enumType, out entries))
            {
                entries = new List<EnumDisplay>();
                foreach (string name in Enum.GetNames(enumType))
                {
                    entries.Add(new EnumDisplay(enumType, name, getLabel(enumType, name)));
                }
                entries.Sort();
                if (enumType != typeof(gbXMLBuildingType))
                {
                    _cache.Add(enumType, entries);
                }
            }
            return new List<EnumDisplay>(entries);
        }

        /// <summary>
        /// Label from the host's LabelUtils where it has one for the enum; otherwise, or when it
        /// fails, the member name.
        /// </summary>
        private static string getLabel(Type enumType, string name)
        {
            try
            {
                object value = Enum.Parse(enumType, name);
                string label = null;
                if (enumType == typeof(BuiltInParameter))
                {
                    label = LabelUtils.GetLabelFor((BuiltInParameter)value);
                }
                else if (enumType == typeof(gbXMLBuildingType))
                {
                    RevitDocument model = SessionManager.GetInstance().CurrentModel;
                    if (model != null && model.GetRevitDoc() != null)
                    {
                        label = LabelUtils.GetLabelFor((gbXMLBuildingType)value, model.GetRevitDoc());
                    }
                }
                if (!string.IsNullOrEmpty(label))
                {
                    return label;
                }
            }
            catch
            {
            }
            return name;
        }
    }
}
