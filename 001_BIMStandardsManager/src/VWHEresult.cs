using System.Collections.Generic;

namespace BIMStandardsManager
{
    /// <summary>
    /// One view with the elements hidden in it; TypeName is the view's ViewType name.
    /// </summary>
    internal struct VWHEresult
    {
        public int Id;
        public string Name;
        public string TypeName;
        public List<HiddenElement> HiddenElms;
    }
}
