namespace BIMStandardsManager.Interfaces
{
    /// <summary>
    /// Shows a message to the user on behalf of a model (RevitDocument.Presenter).
    /// </summary>
    public interface IFeedbackPresenter
    {
        void ShowMessage(string message, string caption);
    }
}
