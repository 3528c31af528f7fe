/*
 * Three download stages numbered 0 to 2, with DownloadingFiles as the default.
 */
namespace ValreDex.Model.Download.Enums
{
    public enum eDownloadSteps
    {
        DownloadingFiles = 0,
        CheckingExistingDownlaodItems = 1,
        ReusingFiles = 2
    }
}
