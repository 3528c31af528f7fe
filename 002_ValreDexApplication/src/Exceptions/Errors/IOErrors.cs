/*
 * Names the input/output failure cases (file download, copy, delete and unzip, install and
 * uninstall file updates, folder handling, path length limits) as one enum with no explicit
 * values.
 */
namespace ValreDex.Application.Exceptions.Errors
{
    public enum IOErrors
    {
        /// <summary>
        /// Values follow declaration order from zero, so this is 0, FileNotFoundException is 21 and
        /// MaxDirectoryPathLengthExceeded is 25; inserting or reordering members shifts every later
        /// number.
        /// </summary>
        ErrorRemovingFilesNotOnDestination,
        ErrorDownloadingFile,
        ErrorDeletingFile,
        ErrorDeletingDirectory,
        ErrorWhileAddingFilesFolder,
        ErrorUpdatingNewUninstallFile,
        ErrorUpdatingOldUninstallFile,
        ErrorCopyingFile,
        ErrorCopyingFiles,
        ErrorUpdatingNewInstallationFile,
        ErrorUpdatingOldInstallationFile,
        ErrorCleaningComponentsFolder,
        ErrorUpdatingInstallationFile,
        InstallationFileNotFound,
        UninstallFileNotFound,
        ErrorUpdatingUninstallFile,
        ErrorFixingInstallFolder,
        ErrorCopyingComponentsToFileFolder,
        ErrorGettingInstallationName,
        ErrorReusingFiles,
        ErrorUnzippingFile,
        FileNotFoundException,
        ErrorMountingDownloaderFilesList,
        InvalidComponentsFolder,
        PathTooLong,
        MaxDirectoryPathLengthExceeded
    }
}
