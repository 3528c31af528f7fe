/*
 * Declares the low-level download steps that BaseIOService implements and DownloadService builds
 * on.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using ValreDex.Model.Download.Models;
using ValreDex.Model.Publications.Models;

namespace ValreDex.Application.Abstractions.Services
{
    /// <summary>
    /// Downloading, unzipping and reading a publication's file list.
    /// </summary>
    public interface IBaseIOService
    {
        /// <summary>
        /// The timeoutBudget sets the retry timeout policy, and failures other than cancellation
        /// are recorded rather than thrown.
        /// </summary>
        Task DownloadFileAsync(int timeoutBudget, string url, string destination, CancellationToken cancellationToken);
        Task UnzipSingleFileAsync(string zipFile, string folder, string file);
        /// <summary>
        /// Returns one DownloadItem for each JSON entry read from listUrl.
        /// </summary>
        Task<List<DownloadItem>> InitializeAsync(int publicationId, string listUrl, PublicationPackageItem publicationPackageItem);
    }
}
