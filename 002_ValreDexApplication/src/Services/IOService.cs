/*
 * Runs the file work of a download on pool threads through Task.Run. It filters out items already
 * on disk by MD5, copies downloaded files over their duplicates, then lays out the components
 * folder and rewrites its two ini files. Copying to files/ must come before FixInstallFolderAsync,
 * which reads the files/Install copy made there and moves it to the root, where the Update methods
 * look. The two progress callbacks are the only shared state and are invoked on the pool thread.
 * Cancellation is polled between files, and failures are rethrown as CustomException<IOErrors>
 * with a code per method.
 */
using ValreDex.Application.Abstractions.Services;
using ValreDex.Application.Exceptions;
using ValreDex.Application.Exceptions.Errors;
using ValreDex.Application.Extensions;
using ValreDex.Model.Download.Models;
using ValreDex.Model.Products.Models;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;

namespace ValreDex.Application.Services
{
    /// <summary>
    /// Skips files already downloaded, fills in duplicates and packs the components folder as an
    /// installer: the components under files/, the Install folder's files (installer,
    /// Installation.ini, Uninstall.ini) at the root, the component copies removed.
    /// </summary>
    internal sealed class IOService : IIOService
    {
        #region Private Constants

        /// <summary>
        /// This file is read and rewritten at the root of the components folder by
        /// UpdateInstallationFile.
        /// </summary>
        private const string INSTALLATIONFILE = "Installation.ini";
        private const string UNINSTALLFILE = "Uninstall.ini";

        #endregion

        #region Private Fields

        /// <summary>
        /// Called with a file's name and size for each item skipped or reused. It is null until
        /// set, and every call uses ?., so an unset callback just means no reporting.
        /// </summary>
        private Action<string, long> ReportProgress { get; set; }
        /// <summary>
        /// Called with name, size and a flag: false for each file copied while packing, true for
        /// each file deleted while cleaning.
        /// </summary>
        private Action<string, long, bool> PackerReportProgress { get; set; }

        #endregion

        #region Public Methods

        public void SetReportProgressAction(Action<string, long> action)
        {
            ReportProgress = action;
        }

        public void SetPackerReportProgressAction(Action<string, long, bool> action)
        {
            PackerReportProgress = action;
        }

        /// <summary>
        /// Items whose file already stands in the folder with the same MD5 are marked downloaded
        /// and left out of the returned list. Once cancelled, the rest are returned unchecked.
        /// </summary>
        public async Task<List<DownloadItem>> RemoveExistingDownloaderItemsThatAreOnDestinationAsync(List<DownloadItem> downloadItems, string destinationPath, CancellationTokenSource cancellationTokenSource)
        {
            // Any failure, including one thrown by the progress callback, surfaces as
            // ErrorRemovingFilesNotOnDestination with the cause inside.
            try
            {
                // Hashing every existing file blocks, so the loop runs on a pool thread.
                return await Task.Run(() =>
                {
                    var itemsToDownload = new List<DownloadItem>();

                    foreach (var item in downloadItems)
                    {
                        var file = PathExtensions.CombineUrl(destinationPath, item.RelativePath, item.Name);

                        // File.Exists is checked first, so a missing file is queued without being
                        // opened. The compare ignores case because ComputeMD5 yields lowercase
                        // hex, whatever case the list's md5 uses.
                        if (!cancellationTokenSource.IsCancellationRequested && File.Exists(file) &&
                            string.Equals(ComputeMD5(file), item.MD5, StringComparison.OrdinalIgnoreCase))
                        {
                            // The item is flagged and bound to its local path, then its full size
                            // is reported.
                            item.IsDownloaded(true);
                            item.SetFile(new DownloadFile(file, destinationPath));
                            ReportProgress?.Invoke(item.Name, item.Size);
                        }
                        else
                        {
                            itemsToDownload.Add(item);
                        }
                    }

                    return itemsToDownload;
                });
            }
            catch (Exception ex)
            {
                throw new CustomException<IOErrors>(IOErrors.ErrorRemovingFilesNotOnDestination, ex);
            }
        }

        /// <summary>
        /// Copies each downloaded file to the places of its duplicates.
        /// </summary>
        public async Task ReuseFilesAsync(Dictionary<DownloadItem, IEnumerable<DownloadItem>> filesToReuse, string destinationPath, CancellationTokenSource cancellationTokenSource)
        {
            try
            {
                await Task.Run(() =>
                {
                    // Each key is a file already downloaded, and its values are the items that
                    // need the same content.
                    foreach (var duplicates in filesToReuse)
                    {
                        foreach (var item in duplicates.Value)
                        {
                            // Checked before every copy; the return leaves both loops, so later
                            // duplicates stay undownloaded.
                            if (cancellationTokenSource.IsCancellationRequested) return;

                            var file = PathExtensions.CombineUrl(destinationPath, item.RelativePath, item.Name);
                            // File.Copy creates no folders, so the duplicate's folder is made
                            // first.
                            Directory.CreateDirectory(Path.GetDirectoryName(file));
                            // The key's File must already be set, otherwise this throws and ends
                            // up as ErrorReusingFiles; overwrite replaces a stale copy.
                            File.Copy(duplicates.Key.File.FilePath, file, true);
                            item.IsDownloaded(true);
                            item.SetFile(new DownloadFile(file, destinationPath));
                            ReportProgress?.Invoke(item.Name, item.Size);
                        }
                    }
                });
            }
            catch (Exception ex)
            {
                throw new CustomException<IOErrors>(IOErrors.ErrorReusingFiles, ex);
            }
        }

        public string GetInstallationName(LicenseProduct product)
        {
            try
            {
                // A null or empty InstallationName falls back to Name, and a null product throws
                // and is wrapped as ErrorGettingInstallationName.
                return string.IsNullOrEmpty(product.InstallationName) ? product.Name : product.InstallationName;
            }
            catch (Exception ex)
            {
                throw new CustomException<IOErrors>(IOErrors.ErrorGettingInstallationName, ex);
            }
        }

        /// <summary>
        /// Copies every component file to the same relative path under files/. An earlier
        /// download's installer files at the root are no components: they are deleted, and this
        /// package's Install folder takes their place.
        /// </summary>
        public async Task CopyComponentsToFileFolderAsync(string componentsFolder, CancellationTokenSource cancellationTokenSource)
        {
            try
            {
                var filesFolder = componentsFolder.FilesFolder();
                var installFolder = componentsFolder.InstallFolder();
                await Task.Run(() =>
                {
                    // Only top-level root files are checked: a root file X with a matching
                    // Install/X is taken as an earlier installer file and deleted before the copy.
                    Directory.GetFiles(componentsFolder).Where(f => File.Exists(Path.Combine(installFolder, Path.GetFileName(f)))).ToList().ForEach(File.Delete);
                    // The files/ folder is both destination and skip folder, so files left in it
                    // by an earlier run are not copied into files/files/. The Install folder is
                    // copied to files/Install.
                    CopyFiles(componentsFolder, filesFolder, filesFolder, cancellationTokenSource);
                });
            }
            catch (Exception ex)
            {
                throw new CustomException<IOErrors>(IOErrors.ErrorCopyingComponentsToFileFolder, ex);
            }
        }

        /// <summary>
        /// Moves the contents of files/Install to the root, where the installer is run from.
        /// </summary>
        public async Task FixInstallFolderAsync(string componentsFolder, CancellationTokenSource cancellationTokenSource)
        {
            try
            {
                // This is the files/Install copy made by CopyComponentsToFileFolderAsync; running
                // this first fails because the folder is missing, and the error is wrapped as
                // ErrorFixingInstallFolder.
                var installFolder = componentsFolder.FilesFolder().InstallFolder();
                await Task.Run(() =>
                {
                    CopyFiles(installFolder, componentsFolder, null, cancellationTokenSource);
                    // Removes the copy so the installer files do not also remain under files/.
                    Directory.Delete(installFolder, true);
                });
            }
            catch (Exception ex)
            {
                throw new CustomException<IOErrors>(IOErrors.ErrorFixingInstallFolder, ex);
            }
        }

        public void UpdateInstallationFile(LicenseProduct product, string componentsFolder, int filesCount)
        {
            // The not-found code is the same either way, while the update code depends on
            // IsZentato5Installation.
            UpdateSettingsFile(product, Path.Combine(componentsFolder, INSTALLATIONFILE), filesCount, IOErrors.InstallationFileNotFound,
                product.IsZentato5Installation() ? IOErrors.ErrorUpdatingOldInstallationFile : IOErrors.ErrorUpdatingNewInstallationFile);
        }

        public void UpdateUninstallFile(LicenseProduct product, string componentsFolder, int filesCount)
        {
            UpdateSettingsFile(product, Path.Combine(componentsFolder, UNINSTALLFILE), filesCount, IOErrors.UninstallFileNotFound,
                product.IsZentato5Installation() ? IOErrors.ErrorUpdatingOldUninstallFile : IOErrors.ErrorUpdatingNewUninstallFile);
        }

        /// <summary>
        /// Removes the component copies: every folder but files/, and the root files that also
        /// stand in files/. The installer files moved to the root stay.
        /// </summary>
        public async Task CleanComponentsFolderAsync(string componentsFolder, CancellationTokenSource cancellationTokenSource)
        {
            try
            {
                var filesFolder = componentsFolder.FilesFolder();
                await Task.Run(() =>
                {
                    // Takes the direct subfolders other than files/, compared as plain strings, so
                    // FilesFolder must return the same form that GetDirectories yields.
                    var folders = Directory.GetDirectories(componentsFolder).Where(d => d != filesFolder).ToList();
                    // Their files at any depth, plus root files whose name also stands directly in
                    // files/; the Concat stays lazy until the ToList below.
                    var copies = folders.SelectMany(d => Directory.GetFiles(d, "*", SearchOption.AllDirectories))
                        .Concat(Directory.GetFiles(componentsFolder).Where(f => File.Exists(Path.Combine(filesFolder, Path.GetFileName(f)))));

                    foreach (var file in copies.ToList())
                    {
                        // On cancel, the folders below are not removed either.
                        if (cancellationTokenSource.IsCancellationRequested) return;

                        // Reported before deletion because FileInfo.Length needs the file to
                        // exist.
                        PackerReportProgress?.Invoke(Path.GetFileName(file), new FileInfo(file).Length, true);
                        File.Delete(file);
                    }

                    folders.ForEach(d => Directory.Delete(d, true));
                });
            }
            catch (Exception ex)
            {
                throw new CustomException<IOErrors>(IOErrors.ErrorCleaningComponentsFolder, ex);
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Copies every file under source, except those under skipFolder, to the same relative
        /// path under destination, reporting each to the packer.
        /// </summary>
        private void CopyFiles(string source, string destination, string skipFolder, CancellationTokenSource cancellationTokenSource)
        {
            // GetFiles returns the full list up front, so files created by the copy are not
            // revisited.
            foreach (var file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
            {
                if (cancellationTokenSource.IsCancellationRequested) return;

                // The appended separator keeps sibling names out: with skipFolder C:\c\files,
                // C:\c\files\a is skipped but C:\c\files2\a is copied.
                if (skipFolder != null && file.StartsWith(skipFolder + Path.DirectorySeparatorChar)) continue;

                // Source C:\c and file C:\c\Install\a.ini give the relative part Install\a.ini.
                // The trim matters because Path.Combine returns a rooted second part alone,
                // dropping destination.
                var target = Path.Combine(destination, file.Substring(source.Length).TrimStart(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target, true);
                PackerReportProgress?.Invoke(Path.GetFileName(file), new FileInfo(file).Length, false);
            }
        }

        /// <summary>
        /// Writes Name, Volume, Executable and Files as Key=Value lines, replacing the file's own
        /// lines for those keys and keeping the rest.
        /// </summary>
        private void UpdateSettingsFile(LicenseProduct product, string file, int filesCount, IOErrors notFoundError, IOErrors updateError)
        {
            // Thrown outside the try, so the not-found code is not rewrapped as the update code.
            if (!File.Exists(file)) throw new CustomException<IOErrors>(notFoundError);

            try
            {
                var settings = new Dictionary<string, string>
                {
                    ["Name"] = GetInstallationName(product),
                    ["Volume"] = product.Volume(),
                    ["Executable"] = product.ChooseExecutable(),
                    ["Files"] = filesCount.ToString()
                };
                // Lines starting with exactly Key= are dropped, case-sensitively: Files=10 goes,
                // while FilesPath=x and Name = y stay.
                var lines = File.ReadAllLines(file).Where(l => !settings.Keys.Any(k => l.StartsWith(k + "="))).ToList();
                // The new values are appended after all kept lines, so in a sectioned file they
                // land in the last section.
                lines.AddRange(settings.Select(s => $"{s.Key}={s.Value}"));

                File.WriteAllLines(file, lines);
            }
            catch (Exception ex)
            {
                throw new CustomException<IOErrors>(updateError, ex);
            }
        }

        private static string ComputeMD5(string file)
        {
            using (var md5 = MD5.Create())
            using (var stream = File.OpenRead(file))
            {
                // Each hash byte becomes two lowercase hex digits, so byte 10 becomes 0a and the
                // result has 32 characters.
                return string.Concat(md5.ComputeHash(stream).Select(b => b.ToString("x2")));
            }
        }

        #endregion
    }
}
