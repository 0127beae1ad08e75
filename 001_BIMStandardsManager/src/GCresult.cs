using System.Collections.Generic;

namespace BIMStandardsManager
{
    /// <summary>
    /// One group found by the group contents check, with the categories of its members that were
    /// searched for.
    /// </summary>
    public struct GCresult
    {
        public string Name;
        public int Id;
        public string TypeName;
        public List<string> Categories;
    }
}
