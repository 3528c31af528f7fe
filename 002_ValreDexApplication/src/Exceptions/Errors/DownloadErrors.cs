/*
 * Error codes for the download flow, carried as CustomException<DownloadErrors>, whose message is
 * the member name.
 */
namespace ValreDex.Application.Exceptions.Errors
{
    public enum DownloadErrors
    {
        ErrorChangingRetrievalStorage,
        ErrorStartingDownloadProcess,
        ErrorGettingPublicationServers,
        ErrorGettingFilesToReuse,
        ErrorMountingPackageDownload,
        ErrorGettingReadContainerToken,
        ErrorExtractingFiles,
        ErrorDownloadingFile,
    }
}
