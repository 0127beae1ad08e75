/*
 * Reads localized strings from resources embedded in this assembly, whose base names are
 * "OurResManager.Resources." followed by a resource file name, with keys of the form "<enum full
 * name>.<member name>". PopulateEnumData turns an enum type into a list of EnumData, filling each
 * Display from those resources. The BindEnum methods wrap that list in a BindingList and attach it
 * to a ListBox, ComboBox or DataGridViewComboBoxColumn. Each call builds a new ResourceManager, so
 * no state is shared between calls.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using System.ComponentModel;

namespace OurResManager
{
    public class OurResManager
    {
        /// <summary>
        /// Names of resource files in this assembly, meant to be passed as resFileName.
        /// </summary>
        public const string Res_ModelReview = "ModelReview";
        public const string Res_ModelReviewBatch = "ModelReviewBatch";
        public const string Res_ModelReviewPlugins = "ModelReviewPlugins";
        public const string Res_ResultBrowser = "ResultBrowser";

        public const string Res_ContextId = "ContextId";

        /// <summary>
        /// GetString without a culture uses the current UI culture and returns null when the key is
        /// missing.
        /// </summary>
        public static string ReadContextIdURL(string contextId)
        {
            string reSourcePath = string.Format("OurResManager.Resources.{0}", Res_ContextId);
            ResourceManager resources = new ResourceManager(reSourcePath, System.Reflection.Assembly.GetExecutingAssembly());
            return resources.GetString(contextId);
        }
       

        /// <summary>
        /// The resource file is named after the enum's short name, while the key uses its full
        /// name: for T = A.Color and enumName "Red" the key is "A.Color.Red" in
        /// "OurResManager.Resources.Color".
        /// </summary>
        public static string ReadEnumLocalizableString<T>(string enumName)
        {
            string enumType = typeof(T).FullName;
            string reSourcePath = string.Format("OurResManager.Resources.{0}", typeof(T).Name);
            string key = string.Format("{0}.{1}", enumType, enumName);

            ResourceManager resources = new ResourceManager(reSourcePath, System.Reflection.Assembly.GetExecutingAssembly());
            return resources.GetString(key);
        }

        /// <summary>
        /// This overload lets several enums share one resource file, because the key still carries
        /// each enum's full name.
        /// </summary>
        public static string ReadEnumLocalizableString<T>(string enumName, string resFileName)
        {
            string enumType = typeof(T).FullName;
            string reSourcePath = string.Format("OurResManager.Resources.{0}", resFileName);
            string key = string.Format("{0}.{1}", enumType, enumName);

            ResourceManager resources = new ResourceManager(reSourcePath, System.Reflection.Assembly.GetExecutingAssembly());
            return resources.GetString(key);
        }

        public static List<EnumData> PopulateEnumData(Type enumType)
        {
            //获得资源文件路径
            string reSourcePath = string.Format("OurResManager.Resources.{0}", enumType.Name);
            ResourceManager resources = new ResourceManager(reSourcePath, System.Reflection.Assembly.GetExecutingAssembly());

            List<EnumData> items = new List<EnumData>();
            foreach (string name in Enum.GetNames(enumType))
            {
                EnumData item = new EnumData(enumType, name);
                // When the resource has no entry for this key, Display ends up null.
                item.Display = resources.GetString(item.Key);
                items.Add(item);
            }
            // The list is sorted by Display through EnumData.CompareTo, so items follow the
            // localized text rather than the enum declaration.
            items.Sort();
            return items;
        }

        public static List<EnumData> PopulateEnumData(Type enumType, string resFileName)
        {
            //获得资源文件路径
            string reSourcePath = string.Format("OurResManager.Resources.{0}", resFileName);
            ResourceManager resources = new ResourceManager(reSourcePath, System.Reflection.Assembly.GetExecutingAssembly());

            List<EnumData> items = new List<EnumData>();
            foreach (string name in Enum.GetNames(enumType))
            {
                EnumData item = new EnumData(enumType, name);
                item.Display = resources.GetString(item.Key);
                items.Add(item);
            }
            // Unlike the overload above, this list is not sorted and keeps the order that
            // Enum.GetNames returns.
            return items;
        }

        public static void BindEnumToControl(Type enumType, ListBox listBox1)
        {
            BindingList<EnumData> bindingList = new BindingList<EnumData>(PopulateEnumData(enumType));
            listBox1.DisplayMember = "Display";
            // ValueMember "Object" makes SelectedValue the parsed enum value, or null if the parse
            // fails.
            listBox1.ValueMember = "Object";
            listBox1.DataSource = bindingList;
        }

        public static void BindEnumToControl(Type enumType, string resFileName, ListBox listBox1)
        {
            BindingList<EnumData> bindingList = new BindingList<EnumData>(PopulateEnumData(enumType, resFileName));
            listBox1.DisplayMember = "Display";
            listBox1.ValueMember = "Object";
            listBox1.DataSource = bindingList;
        }

        public static void BindEnumToControl(Type enumType, ComboBox comboBox1)
        {
            BindingList<EnumData> bindingList = new BindingList<EnumData>(PopulateEnumData(enumType));
            comboBox1.DisplayMember = "Display";
            comboBox1.ValueMember = "Object";
            comboBox1.DataSource = bindingList;
        }
        public static void BindEnumToControl(Type enumType, string resFileName, ComboBox comboBox1)
        {
            BindingList<EnumData> bindingList = new BindingList<EnumData>(PopulateEnumData(enumType, resFileName));
            comboBox1.DisplayMember = "Display";
            comboBox1.ValueMember = "Object";
            comboBox1.DataSource = bindingList;
        }
        /// <summary>
        /// For a grid column, cell values have to match these enum values so that the column can
        /// show their localized Display text.
        /// </summary>
        public static void BindEnumToControl(Type enumType, DataGridViewComboBoxColumn comboBox1)
        {
            BindingList<EnumData> bindingList = new BindingList<EnumData>(PopulateEnumData(enumType));
            comboBox1.DisplayMember = "Display";
            comboBox1.ValueMember = "Object";
            comboBox1.DataSource = bindingList;
        }
        public static void BindEnumToControl(Type enumType, string resFileName, DataGridViewComboBoxColumn comboBox1)
        {
            BindingList<EnumData> bindingList = new BindingList<EnumData>(PopulateEnumData(enumType, resFileName));
            comboBox1.DisplayMember = "Display";
            comboBox1.ValueMember = "Object";
            comboBox1.DataSource = bindingList;
        }

        public static void BindEnumNameToControl(Type enumType, ListBox listBox1)
        {
            // The BindEnumName variants differ only in ValueMember: SelectedValue becomes the
            // member name string instead of the enum value.
            BindingList<EnumData> bindingList = new BindingList<EnumData>(PopulateEnumData(enumType));
            listBox1.DisplayMember = "Display";
            listBox1.ValueMember = "Name";
            listBox1.DataSource = bindingList;
        }

        public static void BindEnumNameToControl(Type enumType, string resFileName, ListBox listBox1)
        {
            BindingList<EnumData> bindingList = new BindingList<EnumData>(PopulateEnumData(enumType, resFileName));
            listBox1.DisplayMember = "Display";
            listBox1.ValueMember = "Name";
            listBox1.DataSource = bindingList;
        }

        public static void BindEnumNameToControl(Type enumType, ComboBox comboBox1)
        {
            BindingList<EnumData> bindingList = new BindingList<EnumData>(PopulateEnumData(enumType));
            comboBox1.DisplayMember = "Display";
            comboBox1.ValueMember = "Name";
            comboBox1.DataSource = bindingList;
        }

        /// <summary>
        /// With the resFileName overload the items appear in the order Enum.GetNames returns, not
        /// sorted by Display.
        /// </summary>
        public static void BindEnumNameToControl(Type enumType, string resFileName, ComboBox comboBox1)
        {
            BindingList<EnumData> bindingList = new BindingList<EnumData>(PopulateEnumData(enumType, resFileName));
            comboBox1.DisplayMember = "Display";
            comboBox1.ValueMember = "Name";
            comboBox1.DataSource = bindingList;
        }

    }
}
