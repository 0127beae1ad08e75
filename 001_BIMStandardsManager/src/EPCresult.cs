namespace BIMStandardsManager
{
    /// <summary>
    /// One element whose parameter text is not in the required case.
    /// </summary>
    internal struct EPCresult
    {
        public string TypeName;
        public string Name;
        public string Category;
        public int Id;
        public string Value;
        public string ValueNice;
        public string Problem;
    }
}
