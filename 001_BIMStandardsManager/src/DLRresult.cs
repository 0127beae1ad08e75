namespace BIMStandardsManager
{
    /// <summary>
    /// One model whose location was checked; Problem is set only for models that failed.
    /// </summary>
    internal struct DLRresult
    {
        public string DocumentFullName;
        public string DocumentName;
        public string Problem;
        public bool LinkedModel;
    }
}
