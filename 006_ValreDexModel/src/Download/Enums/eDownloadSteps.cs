namespace ValreDex.Model.Download.Enums
{
    /// <summary>
    /// Download stages with explicit numbers.
    /// </summary>
    public enum eDownloadSteps
    {
        Downloading = 0,
        Comparing = 1,
        Reutilization = 2
    }
}
