/*
 * Checks how the download service and IOService report failures. The first test fetches the server
 * list, package items and download list while tokens are still valid. It then makes every file
 * read fail and expects ErrorExtractingFiles wrapping ErrorDownloadingFile, and it expects a
 * package path that points outside the work folder to fail as well. The second test packs into an
 * empty folder and expects the missing installation and uninstall files to be named by their own
 * error codes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using ValreDex.Application.Abstractions.Services;
using ValreDex.Application.Exceptions;
using ValreDex.Application.Exceptions.Errors;
using ValreDex.Application.Services;
using ValreDex.Model.Download.Models;
using ValreDex.Model.Products.Enums;
using ValreDex.Model.Products.Models;
using Xunit;

namespace ValreDex.Tests
{
    /// <summary>The download and packing errors of 002's services.</summary>
    public class ApplicationDownloadTests
    {
        private const int Account = 101;
        private const int Product = 10;

        [Fact]
        public async Task A_download_that_cannot_be_made_throws()
        {
            using var env = new TestEnvironment();
            var download = env.Get<IDownloadService>();
            // Fetched while tokens are still valid, so only the file reads further down meet
            // expired ones.
            var servers = await download.GetPublicationServersAsync(1, Account, Product);

            // A file no server serves: every read token is issued expired (none is cached yet).
            // One file, so that no other worker's error takes the place of its own.
            var items = await env.Get<IPublicationsService>().GetPublicationPackageItemsAsync(Product, Account);
            // Single fails unless the download list comes back with exactly one entry. Taking one
            // item of that entry keeps the test to a single file.
            var list = (await download.StartDownloadProcessAsync(Account, Product, items.Take(1).ToList())).Values.Single().Take(1).ToList();
            env.Backend.ExpiredTokensToIssue = 1000;
            var failed = await Assert.ThrowsAsync<CustomException<DownloadErrors>>(() => download.ExtractDownloadFilesAsync(list, env.WorkFolder, Account, Product, servers));
            Assert.Equal(DownloadErrors.ErrorExtractingFiles, failed.ErrorCode);
            Assert.Equal(IOErrors.ErrorDownloadingFile, Assert.IsType<CustomException<IOErrors>>(failed.InnerException).ErrorCode);
            // Each request entry starts with the status and the method, so this proves that no
            // file read on either storage got a 200.
            Assert.DoesNotContain(env.Backend.Requests, r => r.StartsWith("200 GET /storage1/files/") || r.StartsWith("200 GET /storage2/files/"));

            // A package path leading out of the folder is refused before its file is fetched.
            var outside = new List<DownloadItem> { new DownloadItem(null, null, "d41d8cd98f00b204e9800998ecf8427e", null, "x.txt", "x.txt.zip", "../outside", 1) };
            var guard = await Assert.ThrowsAsync<CustomException<DownloadErrors>>(() => download.ExtractDownloadFilesAsync(outside, env.WorkFolder, Account, Product, servers));
            // Here the cause sits inside an AggregateException, unlike the first case, whose inner
            // exception is the CustomException itself.
            Assert.IsType<InvalidDataException>(((AggregateException)guard.InnerException).InnerExceptions.First());
        }

        [Fact]
        public void Packing_without_the_installation_files_names_the_missing_one()
        {
            var io = new IOService();
            // A fresh relative folder for each run, removed in the finally block even when an
            // assertion fails.
            var folder = "pack-" + Guid.NewGuid().ToString("N");
            Directory.CreateDirectory(folder);
            try
            {
                var zentato6 = new LicenseProduct(11, "Zentato Lite", eProductType.Zentato6, false, null, eProductDistribution.Lite, 0, null);

                // The folder is empty, so both calls must throw, each with its own error code.
                Assert.Equal(IOErrors.InstallationFileNotFound, Assert.Throws<CustomException<IOErrors>>(() => io.UpdateInstallationFile(zentato6, folder, 1)).ErrorCode);
                Assert.Equal(IOErrors.UninstallFileNotFound, Assert.Throws<CustomException<IOErrors>>(() => io.UpdateUninstallFile(zentato6, folder, 1)).ErrorCode);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
