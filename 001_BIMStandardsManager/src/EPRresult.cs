namespace BIMStandardsManager
{
    /// <summary>
    /// One element that fails the parameter requirement; Value is the raw value and ValueNice the
    /// text shown in the report.
    /// </summary>
    internal struct EPRresult
    {
        public string TypeName;
        public string Name;
        public string Category;
        public string Level;
        public int Id;
        public string Value;
        public string ValueNice;
        public string Problem;
    }
}
