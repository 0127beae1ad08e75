/*
 * Holds one checked element's type name, id, name and tested level, plus lengths grouped under a
 * geometry name. AddSmallGeometry creates the dictionary on first use and appends each length
 * under its name, keeping duplicates.
 */
using System.Collections.Generic;

using Autodesk.Revit.DB;

namespace BIMStandardsManager
{
    internal struct FCSresult
    {
        public string TypeName;
        public int Id;
        public string Name;
        public string LevelTested;
        public Dictionary<string, List<double>> SmallGeometry;
        /// <summary>
        /// Because this is a struct, a copy taken before the first add keeps a null dictionary.
        /// </summary>
        public void AddSmallGeometry(string name, double length)
        {
            if (SmallGeometry == null)
            {
                SmallGeometry = new Dictionary<string, List<double>>();
            }
            if (SmallGeometry.ContainsKey(name))
            {
                SmallGeometry[name].Add(length);
            }
            else
            {
                List<double> newLen = new List<double>();
                newLen.Add(length);
                SmallGeometry.Add(name, newLen);
            }
        }
    }
}
