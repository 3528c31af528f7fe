/*
 * Declares the download workflow for one account and product. It covers fetching and downloading
 * the chosen package items and cancelling that process. It also lists a publication's servers,
 * extracts finished items into a destination, and groups duplicate items.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ValreDex.Model.Download.Models;
using ValreDex.Model.Publications.Models;

namespace ValreDex.Application.Abstractions.Services
{
    public interface IDownloadService
    {
        void SetReportProgressAction(Action<string, long> action);
        Task<Dictionary<PublicationPackageItem, List<DownloadItem>>> StartDownloadProcessAsync(int selectedAccountId, int selectedProductId, List<PublicationPackageItem> publicationPackageItems);
        void CancelDownloadProcess();
        Task<List<Server>> GetPublicationServersAsync(int publicationId, int accountId, int productId);
        Task ExtractDownloadFilesAsync(List<DownloadItem> downloaderCollection, string destinationPath, int accountId, int productId, List<Server> servers);
        Task<Dictionary<DownloadItem, IEnumerable<DownloadItem>>> GetFilesToReuseAsync(List<DownloadItem> downloadFiles);
    }
}
