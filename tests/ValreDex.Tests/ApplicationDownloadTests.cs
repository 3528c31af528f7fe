using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ValreDex.Application.Abstractions.Services;
using ValreDex.Application.Exceptions;
using ValreDex.Application.Exceptions.Errors;
using ValreDex.Application.Services;
using ValreDex.Model.Download.Models;
using ValreDex.Model.Products.Enums;
using ValreDex.Model.Products.Models;
using ValreDex.Model.Publications.Models;
using Xunit;

namespace ValreDex.Tests
{
    /// <summary>Downloading and packing a product as DownloadProcessCommand joins the services.</summary>
    public class ApplicationDownloadTests
    {
        private const int Account = 101;
        private const int Product = 10;

        [Fact]
        public async Task A_package_is_downloaded_resumed_and_packed_as_an_installer()
        {
            using var env = new TestEnvironment();
            var download = env.Get<IDownloadService>();
            var io = env.Get<IIOService>();
            var packer = new ConcurrentQueue<bool>();
            io.SetPackerReportProgressAction((name, size, cleaning) => packer.Enqueue(cleaning));
            var folder = env.WorkFolder;
            var items = await env.Get<IPublicationsService>().GetPublicationPackageItemsAsync(Product, Account);

            var lists = await download.StartDownloadProcessAsync(Account, Product, items);
            Assert.Equal(new[] { 6, 3 }, lists.Values.Select(l => l.Count));
            // The first read token of the files container is issued expired.
            env.Backend.ExpiredTokensToIssue = 1;
            Assert.Equal(new[] { 5, 2 }, await DownloadAsync(download, io, lists, folder));

            var requests = env.Backend.Requests.ToList();
            var forbidden = requests.FindIndex(r => r.StartsWith("403 GET /storage1/files/"));
            Assert.True(forbidden >= 0);
            Assert.Contains(requests.Skip(forbidden), r => r.StartsWith("200 GET /storage2/files/"));
            Assert.All(lists.Values.SelectMany(l => l), i => Assert.True(i.Downloaded));
            foreach (var (publication, file) in new[] { (1, "Bin/Zentato5.exe"), (1, "Bin/Plugins/common.dll"), (1, "Install/Setup.exe"), (2, "Catalog/Backup/items.db"), (2, "Catalog/readme.txt") })
            {
                Assert.Equal(File.ReadAllBytes(Path.Combine(env.DataFolder, "publications", publication.ToString(), file)), File.ReadAllBytes(Path.Combine(folder, file)));
            }
            Assert.Empty(Directory.GetFiles(folder, "*.zip", SearchOption.AllDirectories));

            // A second run finds every file in place and downloads nothing.
            var before = env.Backend.Requests.Count;
            Assert.Equal(new[] { 0, 0 }, await DownloadAsync(download, io, await download.StartDownloadProcessAsync(Account, Product, items), folder));
            Assert.DoesNotContain(env.Backend.Requests.Skip(before), r => r.Contains("/files/"));

            var product = await env.Get<IProductsService>().GetProductAsync(Product);
            await PackAsync(io, product, folder);

            Assert.Equal(new[] { "Installation.ini", "Setup.exe", "Uninstall.ini" }, Directory.GetFiles(folder).Select(Path.GetFileName).OrderBy(f => f));
            Assert.Equal(new[] { "files" }, Directory.GetDirectories(folder).Select(Path.GetFileName));
            Assert.Equal(new[] { "Bin/Plugins/common.dll", "Bin/Zentato5.exe", "Bin/common.dll", "Catalog/Backup/items.db", "Catalog/items.db", "Catalog/readme.txt" },
                Directory.GetFiles(Path.Combine(folder, "files"), "*", SearchOption.AllDirectories).Select(f => f.Substring(folder.Length + 7).Replace('\\', '/')).OrderBy(f => f, StringComparer.Ordinal));
            var settings = new[] { "Name=Zentato Studio", "Volume=Zentato 5", "Executable=Zentato5.exe", "Files=6" };
            Assert.Equal(settings, File.ReadAllLines(Path.Combine(folder, "Installation.ini")));
            Assert.Equal(settings, File.ReadAllLines(Path.Combine(folder, "Uninstall.ini")));
            Assert.Contains(true, packer);
            Assert.Contains(false, packer);
        }

        [Fact]
        public async Task A_download_that_cannot_be_made_throws()
        {
            using var env = new TestEnvironment();
            var download = env.Get<IDownloadService>();
            var servers = await download.GetPublicationServersAsync(1, Account, Product);

            // Files no server serves: every read token is issued expired (none is cached yet).
            var items = await env.Get<IPublicationsService>().GetPublicationPackageItemsAsync(Product, Account);
            var list = (await download.StartDownloadProcessAsync(Account, Product, items.Take(1).ToList())).Values.Single();
            env.Backend.ExpiredTokensToIssue = 1000;
            var failed = await Assert.ThrowsAsync<CustomException<DownloadErrors>>(() => download.ExtractDownloadFilesAsync(list, env.WorkFolder, Account, Product, servers));
            Assert.Equal(DownloadErrors.ErrorExtractingFiles, failed.ErrorCode);
            Assert.Equal(IOErrors.ErrorDownloadingFile, Assert.IsType<CustomException<IOErrors>>(failed.InnerException).ErrorCode);
            Assert.DoesNotContain(env.Backend.Requests, r => r.StartsWith("200 GET /storage1/files/") || r.StartsWith("200 GET /storage2/files/"));

            // A package path leading out of the folder is refused before its file is fetched.
            var outside = new List<DownloadItem> { new DownloadItem(null, null, "d41d8cd98f00b204e9800998ecf8427e", null, "x.txt", "x.txt.zip", "../outside", 1) };
            var guard = await Assert.ThrowsAsync<CustomException<DownloadErrors>>(() => download.ExtractDownloadFilesAsync(outside, env.WorkFolder, Account, Product, servers));
            Assert.IsType<InvalidDataException>(((AggregateException)guard.InnerException).InnerExceptions.First());
        }

        [Fact]
        public void Packing_without_the_installation_files_names_the_missing_one()
        {
            var io = new IOService();
            var folder = "pack-" + Guid.NewGuid().ToString("N");
            Directory.CreateDirectory(folder);
            try
            {
                var zentato6 = new LicenseProduct(11, "Zentato Lite", eProductType.Zentato6, false, null, eProductDistribution.Lite, 0, null);

                Assert.Equal(IOErrors.InstallationFileNotFound, Assert.Throws<CustomException<IOErrors>>(() => io.UpdateInstallationFile(zentato6, folder, 1)).ErrorCode);
                Assert.Equal(IOErrors.UninstallFileNotFound, Assert.Throws<CustomException<IOErrors>>(() => io.UpdateUninstallFile(zentato6, folder, 1)).ErrorCode);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        /// <summary>DownloadProcessCommand's per-package steps; gives how many files each package fetched.</summary>
        private static async Task<int[]> DownloadAsync(IDownloadService download, IIOService io, Dictionary<PublicationPackageItem, List<DownloadItem>> lists, string folder)
        {
            var fetched = new List<int>();
            foreach (var package in lists)
            {
                var servers = await download.GetPublicationServersAsync(package.Key.PublicationId, Account, Product);
                var unique = package.Value.GroupBy(i => i.MD5).Select(g => g.First()).ToList();
                var missing = await io.RemoveExistingDownloaderItemsThatAreOnDestinationAsync(unique, folder, new CancellationTokenSource());
                if (missing.Count > 0)
                {
                    await download.ExtractDownloadFilesAsync(missing, folder, Account, Product, servers);
                }
                await io.ReuseFilesAsync(await download.GetFilesToReuseAsync(package.Value), folder, new CancellationTokenSource());
                fetched.Add(missing.Count);
            }
            return fetched.ToArray();
        }

        /// <summary>DownloadProcessCommand's PackAsync.</summary>
        private static async Task PackAsync(IIOService io, LicenseProduct product, string folder)
        {
            var cancellation = new CancellationTokenSource();
            product.SetInstallationName(io.GetInstallationName(product));
            Directory.CreateDirectory(Path.Combine(folder, "files"));
            await io.CopyComponentsToFileFolderAsync(folder, cancellation);
            await io.FixInstallFolderAsync(folder, cancellation);
            var filesCount = Directory.EnumerateFiles(Path.Combine(folder, "files"), "*.*", SearchOption.AllDirectories).Count();
            io.UpdateInstallationFile(product, folder, filesCount);
            io.UpdateUninstallFile(product, folder, filesCount);
            await io.CleanComponentsFolderAsync(folder, cancellation);
        }
    }
}
