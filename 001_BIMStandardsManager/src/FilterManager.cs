namespace BIMStandardsManager
{
    /// <summary>
    /// Marks every check's and condition's filters out of date, so that Check.Prepare fills them
    /// again on the next model.
    /// </summary>
    public static class FilterManager
    {
        public static void InvalidateAllFilters()
        {
            SessionManager mgr = SessionManager.GetInstance();
            invalidate(mgr.AllChecks);
            invalidate(mgr.AllConditions);
        }

        private static void invalidate(System.Collections.Generic.List<Check> checks)
        {
            if (checks == null)
                return;
            foreach (Check check in checks)
                check.InvalidateFilters();
        }
    }
}
