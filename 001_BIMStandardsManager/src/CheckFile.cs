namespace BIMStandardsManager
{
    /// <summary>
    /// One predefined check file of ModelReview.config: its name, its path as written there
    /// (placeholders kept) and its expanded full path.
    /// </summary>
    public class CheckFile
    {
        public CheckFile(string path, string originalPath, string name)
        {
            FullPath = path;
            OriginalPath = originalPath;
            Description = name;
        }

        public string Description { get; set; }

        public string OriginalPath { get; set; }

        public string FullPath { get; set; }
    }
}
