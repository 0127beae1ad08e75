namespace BIMStandardsManager.Interfaces
{
    /// <summary>
    /// Progress of a check run (SessionManager.RunAll), shown by the progress dialog or the event checker.
    /// </summary>
    public interface ICheckProgress
    {
        void SetStatus(string msg);
        void SetTotalChecks(int total);
        void SetChecksDone(int done);
        bool CancelRequested { get; }
        void SetTitle(string title);
        void SetCancelAvailable(bool isAvailable);
    }
}
