namespace BIMStandardsManager
{
    /// <summary>
    /// One element hidden in a view; TypeName is the element's class name.
    /// </summary>
    internal struct HiddenElement
    {
        public int Id;
        public string Name;
        public string Category;
        public string TypeName;
    }
}
