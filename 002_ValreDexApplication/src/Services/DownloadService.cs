/*
 * Downloads publication packages from storage servers tried in priority order, using
 * shared-access-signature read tokens cached per container. StartDownloadProcessAsync finds each
 * package's servers and builds its item list; ExtractDownloadFilesAsync then fetches those items,
 * up to 35 at a time, into a destination folder, unzipping each one and marking it downloaded so
 * later attempts skip it. Workers pass failures to one another through _downloadAsyncException and
 * the shared cancellation token source, which the public extraction method resets before each
 * server attempt. GetFilesToReuseAsync groups items by MD5 so identical content can be found.
 */
using Dasync.Collections;
using Polly;
using Polly.Retry;
using ValreDex.Application.Abstractions.Services;
using ValreDex.Application.Exceptions;
using ValreDex.Application.Exceptions.Errors;
using ValreDex.Application.Extensions;
using ValreDex.Data.Abstractions.Repositories;
using ValreDex.Data.Exceptions;
using ValreDex.Model.Download.Models;
using ValreDex.Model.Publications.Enums;
using ValreDex.Model.Publications.Models;
using ValreDex.Model.SharedAccessSignature.Models;
using Serilog;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace ValreDex.Application.Services
{
    /// <summary>
    /// Every extraction attempt replaces the token source, so CancelDownloadProcess always cancels
    /// the most recent attempt.
    /// </summary>
    internal sealed class DownloadService : BaseIOService, IDownloadService
    {
        #region Private Constants

        /// <summary>
        /// Container that holds the package lists. It is also the cache key for that container's
        /// read token and the path segment between a package's BaseUrl and its PublicationId.
        /// </summary>
        private const string PUBLICATIONSCONTAINER = "publicationslist";
        /// <summary>
        /// Container that holds the file blobs, each addressed by its MD5 under the item's
        /// RelativeUrl.
        /// </summary>
        private const string CONTAINERNAME = "files";
        /// <summary>
        /// Set only by CancelDownloadProcess and cleared before each server attempt. It separates a
        /// user cancel from one raised after a worker error, so a user stop ends quietly instead of
        /// moving on to the next server.
        /// </summary>
        private bool _cancelledByUser = false;

        #endregion

        #region Private Fields

        /// <summary>
        /// Optional callback that gets an item's name and size just before its download. Workers
        /// run in parallel, so it can be called from several threads at once.
        /// </summary>
        private System.Action<string, long> ReportProgress { get; set; }
        /// <summary>
        /// Replaced before every server attempt, so cancelling it stops only the attempt in
        /// progress. The constructor's instance lets CancelDownloadProcess run before any
        /// extraction.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;
        /// <summary>
        /// Count of one: only one caller at a time may fetch and store a new read token.
        /// </summary>
        private readonly SemaphoreSlim _semaphore = new SemaphoreSlim(1, 1);
        private readonly IPublicationsRepository _publicationsRepository;
        private readonly ISasRepository _sasRepository;
        /// <summary>
        /// Read tokens are keyed by container name only. accountId and productId reach the
        /// repository when a token is fetched, but they are not part of the key.
        /// </summary>
        private ConcurrentDictionary<string, SharedAccessSignature> _sasReadTokens = new ConcurrentDictionary<string, SharedAccessSignature>();

        #endregion

        #region DownloadService

        public DownloadService(
            IPublicationsRepository publicationsRepository,
            ISasRepository sasRepository
        )
        {
            _publicationsRepository = publicationsRepository;
            _sasRepository = sasRepository;
            _cancellationTokenSource = new CancellationTokenSource();
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Replaces any earlier callback. Passing null turns reporting off, because the call site
        /// uses a null-conditional invoke.
        /// </summary>
        public void SetReportProgressAction(System.Action<string, long> action)
        {
            ReportProgress = action;
        }

        /// <summary>
        /// Builds the item list for each package in turn, awaiting one package at a time. Every
        /// failure, including an empty input list or a package key that is already present, is
        /// rethrown as ErrorStartingDownloadProcess.
        /// </summary>
        public async Task<Dictionary<
            PublicationPackageItem,
            List<DownloadItem>>> StartDownloadProcessAsync(
            int selectedAccountId,
            int selectedProductId,
            List<PublicationPackageItem> publicationPackageItems
        )
        {
            try
            {
                var downloadItems = new Dictionary<PublicationPackageItem, List<DownloadItem>>();

                foreach (var publicationPackageItem in publicationPackageItems)
                {
                    downloadItems.Add(publicationPackageItem,
                        await MountPackageDownload(publicationPackageItem, selectedAccountId, selectedProductId));
                }


                // The dictionary can be empty here only when the input list is empty. The
                // exception thrown here is caught below and rewrapped.
                if (!downloadItems.Any())
                {
                    throw new CustomException<DownloadErrors>(DownloadErrors.ErrorMountingPackageDownload, new Exception());
                }

                return downloadItems;
            }
            catch (Exception ex)
            {
                throw new CustomException<DownloadErrors>(DownloadErrors.ErrorStartingDownloadProcess, ex);
            }
        }


        /// <summary>
        /// Running workers see the cancelled token and throw OperationCanceledException. Because
        /// the flag is set, the public extraction method treats that as a finished run.
        /// </summary>
        public void CancelDownloadProcess()
        {
            _cancellationTokenSource.Cancel();
            _cancelledByUser = true;
        }

        public async Task<List<Server>> GetPublicationServersAsync(int publicationId, int accountId, int productId)
        {
            // This check is outside the try, so its error reaches the caller unwrapped.
            if (publicationId <= 0)
            {
                throw new CustomException<PublicationsErrors>(PublicationsErrors.InvalidPublicationId, new Exception());
            }

            try
            {
                var serverResponse = await _publicationsRepository.GetPublicationServersAsync(publicationId, accountId, productId);

                // A server-side error list makes the call fail, and the failure carries that
                // list's text.
                if (serverResponse.ServerErrors != null)
                {
                    throw new CustomException<DownloadErrors>(DownloadErrors.ErrorGettingPublicationServers, new Exception(serverResponse.ServerErrors.ToString()));
                }

                // Sorted by ascending Priority, so callers that walk the list try the lowest value
                // first. Returns null when the response holds no server list.
                return serverResponse.ServerGetResponse?.OrderBy(s => s.Priority).Select(s => new Server(s)).ToList();
            }
            catch (RemoteRequestException ex)
            {
                // Only remote request failures are wrapped here; other exceptions pass through
                // unchanged.
                throw new CustomException<DownloadErrors>(DownloadErrors.ErrorGettingPublicationServers, ex);
            }
        }

        /// <summary>
        /// Tries each server in turn for up to three rounds, so two servers A and B allow six
        /// attempts: A, B, A, B, A, B. Every later attempt skips items already marked downloaded
        /// and fetches only what is left. An error still recorded after the last round is thrown,
        /// wrapped as ErrorExtractingFiles.
        /// </summary>
        public async Task ExtractDownloadFilesAsync(List<DownloadItem> downloaderCollection, string destinationPath, int accountId, int productId, List<Server> servers)
        {
            try
            {
                List<Exception> aggregateEx = new List<Exception>();

                int tries = 0;
                bool success = false;
                while (tries < 3 && !success)
                {
                    foreach (var server in servers)
                    {
                        // Every item is pointed at this server before the attempt. A worker may
                        // later move one item to the fallback server.
                        downloaderCollection.ForEach(d => d.SetUrl(server.Uri, server.StorageFiles));


                        try
                        {
                            // Each attempt gets a fresh token source and cleared state, so a
                            // cancel from the previous attempt does not stop this one.
                            _cancellationTokenSource = new CancellationTokenSource();
                            _cancelledByUser = false;
                            _downloadAsyncException = null;
                            // The last argument is a single Server, so this call resolves to the
                            // private overload. It gets the first other server as the fallback for
                            // expired tokens, or null when there is only one server.
                            await ExtractDownloadFilesAsync(downloaderCollection, destinationPath, accountId, productId, servers.FirstOrDefault(s => s.ServerId != server.ServerId));
                            _downloadAsyncException = null;
                            success = true;
                            break;
                        }
                        catch (OperationCanceledException)
                        {
                            // A user cancel ends the method without an error and without trying
                            // the other servers.
                            if (_cancellationTokenSource.IsCancellationRequested && _cancelledByUser)
                            {
                                _downloadAsyncException = null;
                                success = true;
                                break;
                            }
                            // Cancelled with no worker error recorded, so it is treated as
                            // finished rather than retried.
                            if (_downloadAsyncException == null)
                            {
                                _downloadAsyncException = null;
                                success = true;
                                break;
                            }
                            // A worker error caused the cancel, so the next server is tried with
                            // that error still recorded.
                            success = false;
                        }
                        catch (Exception ex)
                        {
                            // Errors collect across all attempts, so the thrown AggregateException
                            // lists every failure, not just the last one.
                            aggregateEx.Add(ex);
                            _downloadAsyncException = new AggregateException(aggregateEx);
                            success = false;
                        }
                    }
                    tries++;
                }

                // Set only if no attempt succeeded after the last failure, because a success
                // clears it.
                if (_downloadAsyncException != null)
                {
                    throw _downloadAsyncException;
                }
            }
            catch (Exception ex)
            {
                throw new CustomException<DownloadErrors>(DownloadErrors.ErrorExtractingFiles, ex);
            }
        }

        /// <summary>
        /// For each MD5 shared by two or more items, maps the first such item to the other items
        /// with that MD5 whose RelativePath or Name differs. Example: a (MD5 X, p/n1), b (X, p/n2)
        /// and c (Y) give {a: [b]}.
        /// </summary>
        public async Task<Dictionary<DownloadItem, IEnumerable<DownloadItem>>> GetFilesToReuseAsync(List<DownloadItem> downloadFiles)
        {
            try
            {
                if (downloadFiles == null)
                    throw new ArgumentNullException(nameof(downloadFiles));

                Dictionary<DownloadItem, IEnumerable<DownloadItem>> downloaderItemsReuseFiles =
                    new Dictionary<DownloadItem, IEnumerable<DownloadItem>>();

                // Groups with a single item have nothing to reuse and are dropped here.
                var downloaderItemsToReuse = downloadFiles.GroupBy(i => i.MD5).Where(g => g.Count() > 1).Select(g => g.First()).ToList();

                // The search runs on a pool thread, but one sequential ForEach fills the
                // dictionary, so no locking is needed.
                await Task.Run(() =>
                {
                    downloaderItemsToReuse.ForEach(d =>
                    {
                        // If the group's first item has no File, the whole group is skipped, since
                        // no other item in it is used as a source.
                        if (d == null || d.File == null)
                        {
                            return;
                        }

                        // Items with the same MD5, path and name are left out, so an item is never
                        // mapped to itself.
                        var result = downloadFiles.Where(f => f != null && f.MD5 == d.MD5 && (f.RelativePath != d.RelativePath || f.Name != d.Name)).ToList();

                        if (result.Count() > 0)
                        {
                            downloaderItemsReuseFiles.Add(d, result);
                        }
                    });
                });

                return downloaderItemsReuseFiles;
            }
            catch (Exception ex)
            {
                throw new CustomException<DownloadErrors>(DownloadErrors.ErrorGettingFilesToReuse, ex);
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Tries servers by Priority until one returns a file list; only the last server's failure
        /// is rethrown. Returns null when the server list is empty.
        /// </summary>
        private async Task<List<DownloadItem>> MountPackageDownload(PublicationPackageItem publicationPackageItem, int accountId = 0, int productId = 0, string Number = null, int componentId = 0)
        {
            // The servers are fetched on every call, and the loop below walks them from the lowest
            // Priority value upward.
            var servers = await GetPublicationServersAsync(publicationPackageItem.PublicationId, accountId, productId);
            foreach (var server in servers.OrderBy(s => s.Priority))
            {
                try
                {
                    if (publicationPackageItem == null)
                    {
                        throw new ArgumentNullException(nameof(publicationPackageItem));
                    }
                    // Points the package at this server before its BaseUrl is read to build the
                    // list path.
                    ChangeRetrievalStorage(publicationPackageItem, server);
                    var containerSasToken = await GetReadContainerTokenAsync(PUBLICATIONSCONTAINER, accountId, productId);

                    // An empty token counts as a failure of this server, so the next server is
                    // tried.
                    if (string.IsNullOrEmpty(containerSasToken.SasToken))
                    {
                        throw new Exception("containerSasToken");
                    }

                    var currentPackageCode = publicationPackageItem.PublicationId;
                    // Example: for PublicationId 42, CombineUrl joins BaseUrl, publicationslist
                    // and 42, and the SAS token is appended unchanged.
                    var path = PathExtensions.CombineUrl(publicationPackageItem.BaseUrl, PUBLICATIONSCONTAINER, $"{currentPackageCode}") + containerSasToken.SasToken;
                    return await InitializeAsync(currentPackageCode, path, publicationPackageItem);
                }
                catch (Exception)
                {
                    // The list comes sorted by Priority, so its last server is the loop's last.
                    if (server == servers.Last()) throw;
                }
            }
            return null;
        }

        /// <summary>
        /// Double-checked cache: a valid cached token is returned without waiting. Otherwise one
        /// caller at a time refreshes the token, while the others wait and then find the new one.
        /// </summary>
        private async Task<SharedAccessSignature> GetReadContainerTokenAsync(string containerName, int accountId, int productId)
        {
            var token = _sasReadTokens.FirstOrDefault(s => s.Key == containerName);

            if (token.Value?.IsValid() ?? false)
            {
                return token.Value;
            }

            await _semaphore.WaitAsync();

            // Checked again after waiting, because the caller that held the semaphore may have
            // just stored a fresh token.
            token = _sasReadTokens.FirstOrDefault(s => s.Key == containerName);
            if (token.Value?.IsValid() ?? false)
            {
                // This early return is outside the try, so it has to release the semaphore itself.
                _semaphore.Release();
                return token.Value;
            }

            try
            {
                // Remove before Add because TryAdd keeps an entry already under the key.
                _sasReadTokens.TryRemove(containerName, out _);
                _sasReadTokens.TryAdd(containerName, await _sasRepository.GetDownloaderReadContainerSasTokenAsync(containerName, accountId, productId));
                return _sasReadTokens.FirstOrDefault(s => s.Key == containerName).Value;
            }
            catch (RemoteRequestException ex)
            {
                // Only remote request failures are wrapped; the finally releases the semaphore on
                // every path through the try.
                throw new CustomException<DownloadErrors>(DownloadErrors.ErrorGettingReadContainerToken, ex);
            }
            finally
            {
                _semaphore.Release();
            }
        }

        /// <summary>
        /// Downloads every item not yet marked downloaded, at most 35 at once, under the current
        /// token source. A worker that sees an error recorded by another worker cancels the token
        /// so the rest stop early. Failed items stay unmarked for the next attempt.
        /// </summary>
        private async Task ExtractDownloadFilesAsync(List<DownloadItem> downloaderCollection, string destinationPath, int accountId, int productId, Server server = null)
        {
            _downloadAsyncException = null;

            await downloaderCollection.ParallelForEachAsync(async item =>
            {
                if (item.Downloaded)
                {
                    return;
                }

                // Another worker has failed, so the token is cancelled and pending items stop.
                if (_downloadAsyncException != null)
                {
                    _cancellationTokenSource.Cancel();
                    return;
                }

                if (_cancellationTokenSource.IsCancellationRequested)
                {
                    _cancellationTokenSource.Token.ThrowIfCancellationRequested();
                    return;
                }

                // Reported before the token is fetched, so an item can be reported and still fail.
                ReportProgress?.Invoke(item.Name, item.Size);


                var readToken = await GetReadContainerTokenAsync(CONTAINERNAME, accountId, productId);
                // Blobs are addressed by MD5, so items with equal content share one blob URL.
                var path = item.BaseUrl + "/" + item.RelativeUrl + "/" + item.MD5 + readToken.SasToken;
                var dest = PathExtensions.CombineUrl(destinationPath, item.RelativePath, item.Name);
                var destZip = PathExtensions.CombineUrl(destinationPath, item.RelativePath, item.ZipName);
                // Both targets are checked before anything is written, so a RelativePath or name
                // with .. segments cannot place files outside the destination.
                EnsureInsideFolder(destinationPath, dest);
                EnsureInsideFolder(destinationPath, destZip);
                // The code does not catch failures here; it reads them back from
                // _downloadAsyncException, and the checks below decide what happens next.
                await DownloadFileAsync(600, path, destZip, _cancellationTokenSource.Token);
                // An expired token gets exactly one retry: the item moves to the fallback server
                // and a fresh token is fetched. Any other error skips the retry, and so does a
                // cancelled attempt, whose error may be another worker's and must stay recorded.
                if (_downloadAsyncException != null && _downloadAsyncException.IsSasExpiredException() && !_cancellationTokenSource.IsCancellationRequested)
                {
                    _downloadAsyncException = null;
                    // With one server there is no fallback, so the retry stays on that server.
                    if (server != null) ChangeRetrievalStorage(item, server);
                    readToken = await GetReadContainerTokenAsync(CONTAINERNAME, accountId, productId);
                    path = item.BaseUrl + "/" + item.RelativeUrl + "/" + item.MD5 + readToken.SasToken;
                    await DownloadFileAsync(600, path, destZip, _cancellationTokenSource.Token);
                }
                // The error is still set after any retry, so the run is cancelled and the item
                // stays unmarked.
                if (_downloadAsyncException != null)
                {
                    _cancellationTokenSource.Cancel();
                    return;
                }

                if (_cancellationTokenSource.IsCancellationRequested)
                {
                    _cancellationTokenSource.Token.ThrowIfCancellationRequested();
                    return;
                }


                // Unzips into the zip's own folder to produce dest. The item is marked only after
                // this step, so the next attempt fetches an interrupted item again.
                await UnzipSingleFileAsync(destZip, Path.GetDirectoryName(destZip), dest);
                item.IsDownloaded(true);
                item.SetFile(new DownloadFile(PathExtensions.CombineUrl(destinationPath, item.RelativePath, item.Name), destinationPath));
            }, 35, _cancellationTokenSource.Token);
        }

        /// <summary>
        /// Rejects a path whose full form lies outside baseFolder, or outside the current directory
        /// when baseFolder is null or empty. The root gets exactly one trailing separator, so for
        /// base C:\dl the path C:\dl2\a is rejected, and so is C:\dl\..\a, which resolves to C:\a.
        /// </summary>
        private static void EnsureInsideFolder(string baseFolder, string path)
        {
            var root = Path.GetFullPath(string.IsNullOrEmpty(baseFolder) ? "." : baseFolder)
                .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            var fullPath = Path.GetFullPath(path);
            // The comparison ignores case, so C:\DL\a passes for base C:\dl.
            if (!fullPath.StartsWith(root, StringComparison.OrdinalIgnoreCase))
            {
                throw new InvalidDataException("Package item path is outside the destination folder.");
            }
        }

        /// <summary>
        /// Moves one file item to another server; a SetUrl failure becomes
        /// ErrorChangingRetrievalStorage.
        /// </summary>
        private void ChangeRetrievalStorage(DownloadItem item, Server server)
        {
            try
            {
                item.SetUrl(server.Uri, server.StorageFiles);
            }
            catch (Exception ex)
            {
                throw new CustomException<DownloadErrors>(DownloadErrors.ErrorChangingRetrievalStorage, ex);
            }
        }

        /// <summary>
        /// Same as above for a package item; used while mounting a package, as each server is
        /// tried.
        /// </summary>
        private void ChangeRetrievalStorage(PublicationPackageItem item, Server server)
        {
            try
            {
                item.SetUrl(server.Uri, server.StorageFiles);
            }
            catch (Exception ex)
            {
                throw new CustomException<DownloadErrors>(DownloadErrors.ErrorChangingRetrievalStorage, ex);
            }
        }

        #endregion
    }
}
