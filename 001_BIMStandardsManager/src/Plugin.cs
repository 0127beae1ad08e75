/*
 * Pairs a discovered plugin type with the assembly it was loaded from and the type's short name,
 * and creates instances of it on demand.
 */
using System;
using System.Reflection;
using System.Resources;

using BIMreviewPlugins;

namespace BIMStandardsManager
{
    public class Plugin
    {
        private Assembly _asm;
        private Type _type;
        private string _name;

        public Plugin(Assembly asm, Type t)
        {
            _asm = asm;
            _type = t;
            _name = t.Name;
        }

        public Assembly Assembly
        {
            get
            {
                return _asm;
            }
        }

        public Type TypeClass
        {
            get
            {
                return _type;
            }
        }

        public string Name
        {
            get
            {
                return _name;
            }
        }

        /// <summary>
        /// Returns an IPluginCheck interface. The caller must take care to catch exceptions. 
        /// </summary>
        /// <returns></returns>
        public IPluginCheck Activate()
        {
            // Each call builds a new instance through the type's public parameterless constructor;
            // the cast fails if the type does not implement IPluginCheck.
            return (IPluginCheck)Activator.CreateInstance(_type);
        }
    }
}
