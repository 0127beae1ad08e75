/*
 * Finds plugin classes by loading every DLL in the given folders and keeping each exported class
 * that implements an interface named IPluginCheck. The first non-empty result is cached in
 * AllPlugins and returned on every later call, whatever the folders. GetPluginByTypeName searches
 * only that cache, so GetPlugins must run first. During the scan, an assembly-resolve handler
 * answers requests for the shared plugin interface assembly with one copy loaded from beside this
 * assembly, so plugins bind to the same interface type.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;

using BIMreviewPlugins;
using BIMStandardsManager.Helpers;
using BIMStandardsManager.Resources;

namespace BIMStandardsManager
{
    static class PluginController
    {
        static List<Plugin> AllPlugins; // inited once
        static Assembly BimPluginsAsm;  // needed to ensure we get the same object across plugin initialization calls

        /* This assumes that all dependencies are in the plugin folder. */
        public static List<Plugin> GetPlugins(string[] folders)
        {
            // Once a non-empty list has been cached, the folders argument is ignored.
            if (AllPlugins != null)
            {
                return AllPlugins;
            }
            if (folders == null)
            {
                return null;
            }
            // to make sure all dependencies are met
            ResolveEventHandler assemblyResolverHandler = new ResolveEventHandler(CurrentDomain_AssemblyResolve);
            // The handler is attached before any DLL is loaded, so references resolved while
            // loading can be answered by it.
            AppDomain.CurrentDomain.AssemblyResolve += assemblyResolverHandler;

            List<Plugin> results = new List<Plugin>();
            foreach (string folder in folders)
            {
                List<Plugin> found = getPluginClassesByDir(folder);
                if (found != null)
                {
                    results.AddRange(found);
                }
            }
            AppDomain.CurrentDomain.AssemblyResolve -= assemblyResolverHandler;
            // An empty result is not cached, so the next call scans the folders again.
            if (results.Count == 0)
            {
                return null;
            }
            AllPlugins = results;
            return results;
        }

        /// <summary>
        /// Returns a Plugin object or null. External callers should handle exceptions.
        /// </summary>
        /// <param name="typeName"></param>
        /// <returns></returns>
        public static Plugin GetPluginByTypeName(string typeName)
        {
            if (AllPlugins == null)
            {
                return null;
            }
            
            Plugin found = null;
            int numFound = 0;
            List<Plugin> foundMultiple = new List<Plugin>();

            foreach (Plugin aPlugin in AllPlugins)
            {
                // Types are matched on the namespace-qualified name, so the same DLL present in
                // two folders yields two matches.
                if (aPlugin.TypeClass.FullName == typeName)
                {
                    found = aPlugin;
                    numFound++;
                    foundMultiple.Add(aPlugin);
                }
            }
            if (numFound == 0)
            {
                return null;
            }
            else if (numFound == 1)
            {
                return found;
            }
            else if (numFound > 1)
            {
                string exceptMessage = String.Format(ExceptionResources.String_PluginFoundInMultipleLocationsIssue,
                                            typeName, numFound.ToString());
                foreach (Plugin foundPlugin in foundMultiple)
                {
                    exceptMessage += foundPlugin.Assembly.Location + Environment.NewLine;
                }
                throw new Exception(exceptMessage);
            }
            return null;
        }

        private static List<Plugin> getPluginClassesByDir(string dir)
        {
            if (!Directory.Exists(dir))
            {
                Logging.WriteLog("Plugin folder: " + dir + " does not exist!");
                return null;
            }

            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(CurrentDomain_AssemblyResolve);
            // Only the top level of the folder is searched.
            string[] assemblies = Directory.GetFiles(dir, "*.dll");
            if (assemblies == null || assemblies.Length == 0)
            {
                return null;
            }
            Type interType = typeof(IPluginCheck);
            List<Plugin> results = new List<Plugin>();
            foreach (var assemblyFile in assemblies)
            {
                // A failure loading a DLL or listing its types is logged and skipped, so one bad
                // file does not stop the rest of the scan.
                try
                {
                    Assembly asm = Assembly.LoadFrom(assemblyFile);
                    Type[] types = asm.GetExportedTypes();
                    if (types == null)
                    {
                        continue;
                    }
                    foreach (Type type in types)
                    {
                        if (type.IsClass)
                        {
                            // The interface is looked up by simple name, so a class implementing
                            // an IPluginCheck from another loaded copy of the interface assembly
                            // is also accepted.
                            Type isInter = type.GetInterface(interType.Name);
                            if (isInter != null)
                            {
                                Plugin plugin = new Plugin(asm, type);
                                results.Add(plugin);
                            }
                        }
                    }
                }
                catch (Exception exc)
                {
                    Logging.WriteLog("Unable to load plugin from " + assemblyFile);
                    Logging.WriteLog("Exception: " + exc.GetType().Name + ": " + exc.Message);
                }
            }
            if (results.Count == 0)
            {
                return null;
            }
            return results;
        }

        /// <summary>
        /// Names are compared upper-cased, so either assembly name, in any casing, is answered with
        /// ModelReviewPlugins.dll from the executing assembly's directory. That file is loaded once
        /// and then reused. Other requests return null, which leaves the runtime to report the
        /// failure.
        /// </summary>
        static Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            if (args.Name.ToUpper().Contains("BIMREVIEWPLUGINS") || args.Name.ToUpper().Contains("MODELREVIEWPLUGINS"))
            {
                if (BimPluginsAsm != null)
                {
                    return BimPluginsAsm;
                }
                string codebasedir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                string file = Path.Combine(codebasedir, "ModelReviewPlugins.dll");
                if (File.Exists(file))
                {
                    BimPluginsAsm = Assembly.LoadFile(file);
                    return BimPluginsAsm;
                }
            }
            return null;
        }
    }
}
