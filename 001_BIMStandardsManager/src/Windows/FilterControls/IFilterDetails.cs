namespace BIMStandardsManager.Windows.FilterControls
{
    /// <summary>
    /// A filter's control: shows the filter's expressions and writes them back.
    /// </summary>
    public interface IFilterDetails
    {
        void InitializeUI(Filter filter);
        void PublishDetails();
    }
}
