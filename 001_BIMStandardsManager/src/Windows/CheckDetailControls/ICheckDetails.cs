namespace BIMStandardsManager.Windows.CheckDetailControls
{
    /// <summary>
    /// A check's detail control: shows the check's settings, validates them and writes them back.
    /// </summary>
    public interface ICheckDetails
    {
        void InitializeUI(Check check);
        bool ValidateDetails();
        void PublishDetails();
    }
}
