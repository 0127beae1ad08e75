/*
 * A menu item that carries a check class and its category and, for checks from a plugin, the
 * plugin the check belongs to, so a click handler can tell which check it stands for.
 */
using System;

namespace BIMStandardsManager.Windows
{
    class CheckClassMenuItem : System.Windows.Forms.ToolStripMenuItem
    {
        private Type _checkType;
        private string _category;
        private Plugin _plugin;

        public CheckClassMenuItem(string text, Type check, string category)
            :base(text)
        {
            _checkType = check;
            _category = category;
            _plugin = null;
        }

        public CheckClassMenuItem(string text, Type check, string category, Plugin plugin)
            : base(text)
        {
            _checkType = check;
            _category = category;
            _plugin = plugin;
        }

        public Type CheckType
        {
            get { return _checkType; }
        }

        public string Category
        {
            get { return _category; }
        }

        public bool IsPlugin
        {
            // An item counts as a plugin item only when it was built with the four-argument
            // constructor and a non-null plugin.
            get { return _plugin!= null; }
        }

        public Plugin PluginType
        {
            get { return _plugin; }
        }
    }
}
