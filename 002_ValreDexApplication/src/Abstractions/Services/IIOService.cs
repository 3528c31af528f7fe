/*
 * Declares the file work around a download: dropping items whose file is already on disk, and
 * copying downloaded files over their duplicates. It also turns the components folder into an
 * installer layout with rewritten Installation.ini and Uninstall.ini. Set the progress callbacks
 * first, because the long-running methods poll the passed CancellationTokenSource as they go.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using ValreDex.Model.Download.Models;
using ValreDex.Model.Products.Models;

namespace ValreDex.Application.Abstractions.Services
{
    /// <summary>
    /// Files already in the folder, duplicates, and the packing of the folder as an installer.
    /// </summary>
    public interface IIOService
    {
        void SetReportProgressAction(Action<string, long> action);
        /// <summary>
        /// In IOService the bool is false for a file copied while packing and true for a file
        /// deleted while cleaning.
        /// </summary>
        void SetPackerReportProgressAction(Action<string, long, bool> action);
        Task<List<DownloadItem>> RemoveExistingDownloaderItemsThatAreOnDestinationAsync(List<DownloadItem> downloadItems, string destinationPath, CancellationTokenSource cancellationTokenSource);
        Task ReuseFilesAsync(Dictionary<DownloadItem, IEnumerable<DownloadItem>> filesToReuse, string destinationPath, CancellationTokenSource cancellationTokenSource);
        string GetInstallationName(LicenseProduct product);
        Task CopyComponentsToFileFolderAsync(string componentsFolder, CancellationTokenSource cancellationTokenSource);
        Task FixInstallFolderAsync(string componentsFolder, CancellationTokenSource cancellationTokenSource);
        /// <summary>
        /// The filesCount is written as the Files value, and the ini file must already stand at the
        /// componentsFolder root.
        /// </summary>
        void UpdateInstallationFile(LicenseProduct product, string componentsFolder, int filesCount);
        void UpdateUninstallFile(LicenseProduct product, string componentsFolder, int filesCount);
        Task CleanComponentsFolderAsync(string componentsFolder, CancellationTokenSource cancellationTokenSource);
    }
}
