using Newtonsoft.Json.Linq;
using ValreDex.Application.Abstractions.Services;
using ValreDex.Application.Exceptions;
using ValreDex.Application.Exceptions.Errors;
using ValreDex.Application.Extensions;
using ValreDex.Model.Download.Models;
using ValreDex.Model.Publications.Models;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace ValreDex.Application.Services
{
    /// <summary>
    /// Downloads, unzips and reads file lists for DownloadService, which derives from it.
    /// </summary>
    internal class BaseIOService : IBaseIOService
    {
        #region Protected Fields

        /// <summary>
        /// The last download failure, recorded instead of thrown; its inner exception is the
        /// WebException, so IsSasExpiredException can read a 403.
        /// </summary>
        protected Exception _downloadAsyncException;

        #endregion

        #region Public Methods

        /// <summary>
        /// Retries under the timeout policy, except a 403, which is recorded at once: the caller
        /// retries it with a fresh token on the fallback server. Cancellation ends in
        /// OperationCanceledException.
        /// </summary>
        public async Task DownloadFileAsync(int timeoutBudget, string url, string destination, CancellationToken cancellationToken)
        {
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(destination));

                await HttpPolicyHelper.GetTimeoutPolicyAsync(timeoutBudget).ExecuteAsync(async token =>
                {
                    try
                    {
                        using (var client = new WebClient())
                        {
                            // Registered once the request exists, so a cancel already made aborts it.
                            var download = client.DownloadFileTaskAsync(url, destination);
                            using (token.Register(client.CancelAsync))
                            {
                                await download;
                            }
                        }
                    }
                    catch (WebException ex) when ((ex.Response as HttpWebResponse)?.StatusCode == HttpStatusCode.Forbidden)
                    {
                        _downloadAsyncException = new CustomException<IOErrors>(IOErrors.ErrorDownloadingFile, ex);
                    }
                }, cancellationToken);
            }
            catch (OperationCanceledException)
            {
                throw;
            }
            catch (Exception ex)
            {
                _downloadAsyncException = new CustomException<IOErrors>(IOErrors.ErrorDownloadingFile, ex);
            }
        }

        /// <summary>
        /// Extracts the zip's one entry as file, then deletes the zip.
        /// </summary>
        public async Task UnzipSingleFileAsync(string zipFile, string folder, string file)
        {
            try
            {
                await Task.Run(() =>
                {
                    using (var archive = ZipFile.OpenRead(zipFile))
                    {
                        archive.Entries.Single().ExtractToFile(file, true);
                    }

                    File.Delete(zipFile);
                });
            }
            catch (Exception ex)
            {
                throw new CustomException<IOErrors>(IOErrors.ErrorUnzippingFile, ex);
            }
        }

        /// <summary>
        /// Reads the publication's file list, a JSON array of {md5, url, name, zipName,
        /// relativePath, size}, as items on the package item's server.
        /// </summary>
        public async Task<List<DownloadItem>> InitializeAsync(int publicationId, string listUrl, PublicationPackageItem publicationPackageItem)
        {
            try
            {
                using (var client = new WebClient { Encoding = Encoding.UTF8 })
                {
                    var files = JArray.Parse(await client.DownloadStringTaskAsync(listUrl));

                    return files.Select(f => new DownloadItem(
                        publicationPackageItem.BaseUrl,
                        publicationPackageItem.RelativeUrl,
                        (string)f["md5"],
                        (string)f["url"],
                        (string)f["name"],
                        (string)f["zipName"],
                        (string)f["relativePath"],
                        (long)f["size"])).ToList();
                }
            }
            catch (Exception ex)
            {
                throw new CustomException<IOErrors>(IOErrors.ErrorMountingDownloaderFilesList, ex);
            }
        }

        #endregion
    }
}
