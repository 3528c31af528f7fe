/*
 * Runs the whole download for one product: the download service supplies the files of each
 * selected publication package, each package is downloaded in turn, and then the components folder
 * is packed into an installation and cleaned up. The services report progress by calling
 * DownloadReportProgress and PackerReportProgress, which the constructor registers. Both write
 * into the shared RunningDownloadViewModel using counters and per-stage progress objects held in
 * fields. _downloadProgressInfoViewModel is replaced for each package and
 * _packerProgressInfoViewModel when packing starts, so each callback works only once its object
 * exists. A cancellation request ends the run silently, and a CustomException replaces the modal
 * with a retry view.
 */
using ValreDex.Application.Abstractions.Services;
using ValreDex.Application.Exceptions;
using ValreDex.Application.Exceptions.Errors;
using ValreDex.Infraestructure.Helpers;
using ValreDex.Model.Download.Enums;
using ValreDex.Model.Download.Models;
using ValreDex.Model.Products.Models;
using ValreDex.Model.Publications.Models;
using ValreDex.Resources.DownloaderResources;
using ValreDex.Stores;
using ValreDex.ViewModels;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Resources;
using System.Threading;
using System.Threading.Tasks;

namespace ValreDex.Commands
{
    public class DownloadProcessCommand : AsyncCommandBase
    {
        #region Private Fields

        /// <summary>
        /// _totalProgress counts every file reported across all packages and is never reset, so it
        /// drives the overall bar.
        /// </summary>
        private int _totalProgress = 0;
        /// <summary>
        /// File count of the package currently being downloaded, reset for each package and used as
        /// the divisor for the component bar.
        /// </summary>
        private int _totalFilesComponentToDownload = 0;
        /// <summary>
        /// Sum of the item counts of every package returned by the download service, duplicates
        /// included, and the divisor for overall progress.
        /// </summary>
        private int _totalFilesToDownload = 0;
        private int _selectedProductId = 0;
        private int _selectedAccountId = 0;

        private string _selectedPath;

        private DownloadProgressInfoViewModel _downloadProgressInfoViewModel;
        private PackerProgressInfoViewModel _packerProgressInfoViewModel;

        /// <summary>
        /// Reuse map keyed by DownloadItem returned by GetFilesToReuseAsync, overwritten for every
        /// package.
        /// </summary>
        private Dictionary<DownloadItem, IEnumerable<DownloadItem>> _downloaderFilesToReuse;
        private readonly RunningDownloadViewModel _runningDownloadViewModel;
        private readonly NavigationStore _navigationStore;
        private readonly ModalNavigationStore _modalNavigationStore;
        private readonly IAccountsService _accountsService;
        private readonly IProductsService _productsService;
        private readonly IPublicationsService _publicationsService;
        private readonly IValidationService _validationService;
        private readonly IDownloadService _downloadService;
        private readonly IIOService _iOService;
        private readonly ILogServices _logService;
        private LicenseProduct _product;
        private List<PublicationPackageItem> _publicationPackageItems;
        /// <summary>
        /// Handed to every IO step and to the retry view; the run checks IsCancellationRequested
        /// after each awaited stage and returns without packing.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;

        #endregion

        #region Public Constructors
        public DownloadProcessCommand(
            RunningDownloadViewModel runningDownloadViewModel,
            ModalNavigationStore modalNavigationStore,
            NavigationStore navigationStore,
            IAccountsService accountsService,
            IProductsService productsService,
            IPublicationsService publicationsService,
            IValidationService validationService,
            IDownloadService downloadService,
            IIOService iOService,
            ILogServices logService,
            int selectedProductId,
            int selectedAccountId,
            string selectedPath,
            LicenseProduct licenseProduct,
            List<PublicationPackageItem> publicationPackageItems,
            CancellationTokenSource cancellationTokenSource
        )
        {
            _runningDownloadViewModel = runningDownloadViewModel;
            _navigationStore = navigationStore;
            _modalNavigationStore = modalNavigationStore;
            _accountsService = accountsService;
            _productsService = productsService;
            _publicationsService = publicationsService;
            _validationService = validationService;
            _downloadService = downloadService;
            _iOService = iOService;
            _logService = logService;
            _selectedProductId = selectedProductId;
            _selectedAccountId = selectedAccountId;
            _selectedPath = selectedPath;
            _product = licenseProduct;
            _publicationPackageItems = publicationPackageItems;
            _cancellationTokenSource = cancellationTokenSource;

            // The services call these methods back during their work. The same
            // DownloadReportProgress is given to both the download and IO services, so reports
            // from either advance the same file counters.
            _downloadService.SetReportProgressAction(DownloadReportProgress);
            _iOService.SetReportProgressAction(DownloadReportProgress);
            _iOService.SetPackerReportProgressAction(PackerReportProgress);
        }
        #endregion

        #region Public Override Methods
        public override async Task ExecuteAsync(object parameter)
        {
            await StartDownloadProcess();
        }
        #endregion
        /// <summary>
        /// Método para esperar a preparação dos arquivos e iniciar o processo de download
        /// </summary>
        private async Task StartDownloadProcess()
        {
            try
            {
                // A percentage of -1 with no UserState puts both bars into indeterminate mode
                // while the service prepares the file list.
                await ProgressChangedAsync(null, new ProgressChangedEventArgs(-1, null));

                var downloadItems = await _downloadService.StartDownloadProcessAsync(
                    _selectedAccountId,
                    _selectedProductId,
                    _publicationPackageItems
                );
                if (_cancellationTokenSource.IsCancellationRequested)
                    return;

                // Packages of 4 and 6 items give 10, the divisor used for ProgressTotal.
                foreach (var item in downloadItems) _totalFilesToDownload += item.Value.Count();

                // Switches the bars back to determinate mode once there is something to process.
                if (_publicationPackageItems.Any())
                    await ProgressChangedAsync(null, new ProgressChangedEventArgs(0, null));

                foreach (var item in _publicationPackageItems)
                {
                    // Shows the package position, so the second of five items reads 2/5.
                    _runningDownloadViewModel.ResultTotal = $"{_publicationPackageItems.IndexOf(item) + 1}/{_publicationPackageItems.Count}";
                    _runningDownloadViewModel.ResultComponent = string.Empty;

                    string currentStep = item.ComponentName;

                    if (!string.IsNullOrEmpty(item.PublicationVersion))
                        currentStep += $" - {item.PublicationVersion}";

                    if (!string.IsNullOrEmpty(item.LenghtDescription))
                        currentStep += $" - {item.LenghtDescription}";

                    _runningDownloadViewModel.CurrentStep = currentStep;

                    // Every package item needs a key with the same PublicationId, because First()
                    // throws InvalidOperationException otherwise and only CustomException is
                    // caught below.
                    var packageDownload = downloadItems.Where(p => p.Key.PublicationId == item.PublicationId).First();

                    _totalFilesComponentToDownload = packageDownload.Value.Count();

                    // Servers are fetched per publication and passed on for the actual download of
                    // this package.
                    List<Server> servers = await _downloadService.GetPublicationServersAsync(item.PublicationId, _selectedAccountId, _selectedProductId);

                    await DownloadBootstrapAsync(packageDownload, servers);

                    if (_cancellationTokenSource.IsCancellationRequested)
                        return;

                    // Resets the per-package counter under a lock on the same object before the
                    // next package replaces it.
                    lock (_downloadProgressInfoViewModel)
                    {
                        _downloadProgressInfoViewModel.CurrentItem = 0;
                    }

                }
                // Clears the per-package texts and bars so the packing stage starts from zero
                // under the product name.
                _runningDownloadViewModel.ResultTotal = string.Empty;
                _runningDownloadViewModel.CurrentStep = _product.Name;
                _runningDownloadViewModel.ProgressTotal = 0;
                _runningDownloadViewModel.ProgressComponent = 0;

                // Packing runs only after every package has finished without cancellation.
                await PackAsync(_selectedPath, _product);
            }
            catch (CustomException ex)
            {
                // Closes the current modal before logging and opening the retry view, which
                // receives the same services and token source.
                _modalNavigationStore.Close();
                _logService.Log(
                    ex,
                    _selectedAccountId,
                    _selectedProductId,
                    _product.Name,
                    ex.Message
                );

                _modalNavigationStore.CurrentViewModel = new RetryDownloadViewModel(
                            _runningDownloadViewModel,
                            _modalNavigationStore,
                            _navigationStore,
                            _cancellationTokenSource,
                            _accountsService,
                            _productsService,
                            _publicationsService,
                            _validationService,
                            _downloadService,
                            _iOService,
                            _logService,
                            ExceptionManager.GetErrorMessage(ex),
                            null,
                            Model.Commom.Enums.MessageType.Info,
                            DownloaderResources.TryAgain,
                            DownloaderResources.Close
                        );
            }
        }

        private async Task PackAsync(string componentsFolder, LicenseProduct product)
        {
            // Created before any IO call so PackerReportProgress has an object to count on.
            _packerProgressInfoViewModel = new PackerProgressInfoViewModel(0, 0, false);

            string filesFolder = Path.Combine(componentsFolder, "files");
            if (string.IsNullOrEmpty(componentsFolder))
                _product.SetInstallationName(product.Name);
            _product.SetInstallationName(_iOService.GetInstallationName(product));

            DirectoryInfo directory = new DirectoryInfo(componentsFolder);

            // TotalItems is counted once, over every file under the components folder before
            // copying, and stays the divisor for both packing and cleaning progress.
            _packerProgressInfoViewModel.TotalItems = directory.GetFiles("*", SearchOption.AllDirectories).Count();
            _packerProgressInfoViewModel.CurrentItem = 0;
            _packerProgressInfoViewModel.CleaningComponentsFolder = false;
            if (!Directory.Exists(filesFolder))
                Directory.CreateDirectory(filesFolder);

            await _iOService.CopyComponentsToFileFolderAsync(componentsFolder, _cancellationTokenSource);

            await _iOService.FixInstallFolderAsync(componentsFolder, _cancellationTokenSource);

            // Counted after the copy and the folder fix, so the install and uninstall files record
            // the number of files present at that point.
            int filesCount = Directory.EnumerateFiles(filesFolder, "*.*", SearchOption.AllDirectories).Count();

            _iOService.UpdateInstallationFile(product, componentsFolder, filesCount);

            _iOService.UpdateUninstallFile(product, componentsFolder, filesCount);

            // Resetting the counter and raising the flag before cleaning restarts the percentage
            // and lets the step label switch to cleaning.
            _packerProgressInfoViewModel.CurrentItem = 0;
            _packerProgressInfoViewModel.CleaningComponentsFolder = true;
            await _iOService.CleanComponentsFolderAsync(componentsFolder, _cancellationTokenSource);

            // Runs only if the view model has a LoadInstallationCommand set.
            _runningDownloadViewModel.LoadInstallationCommand?.Invoke();
        }
        /// <summary>
        /// Método q baixa o bootstrap da publicação
        /// </summary>
        /// <param name="servers">Lista de servidores na qual a publicação esta instalada</param>
        private async Task DownloadBootstrapAsync(KeyValuePair<PublicationPackageItem, List<DownloadItem>> packageDownload, List<Server> servers)
        {
            // The total passed here is the full package count, duplicates included.
            _downloadProgressInfoViewModel = new DownloadProgressInfoViewModel(0, packageDownload.Value.Count);

            // Keeps the first item for each MD5 so identical content is downloaded once; three
            // items where two share an MD5 yield two downloads.
            List<DownloadItem> downloadFile = packageDownload.Value
                .GroupBy(i => i.MD5)
                .Select(g => g.First()).ToList();

            _downloadProgressInfoViewModel.DownloadSteps = eDownloadSteps.CheckingExistingDownlaodItems;

            //Verifica se existe items que sobreposto no diretorio de destino
            downloadFile = await _iOService.RemoveExistingDownloaderItemsThatAreOnDestinationAsync(downloadFile, _selectedPath, _cancellationTokenSource);

            if (_cancellationTokenSource.IsCancellationRequested)
                return;

            // DownloadSteps names a resource key, so it is set before each stage to relabel the
            // file line in the progress callbacks.
            _downloadProgressInfoViewModel.DownloadSteps = eDownloadSteps.DownloadingFiles;

            // Skipped when every item is already at the destination.
            if (downloadFile.Count > 0)
                await _downloadService.ExtractDownloadFilesAsync(
                    downloadFile,
                    _selectedPath,
                    _selectedAccountId,
                    _selectedProductId,
                    servers
                );
            if (_cancellationTokenSource.IsCancellationRequested)
                return;

            _downloadProgressInfoViewModel.DownloadSteps = eDownloadSteps.ReusingFiles;

            // The reuse step gets the complete package list, including the items dropped by the
            // MD5 grouping.
            List<DownloadItem> downloadFileReuse = new List<DownloadItem>();

            foreach (DownloadItem download in packageDownload.Value)
                downloadFileReuse.Add(download);

            _downloaderFilesToReuse = await _downloadService.GetFilesToReuseAsync(downloadFileReuse);

            await _iOService.ReuseFilesAsync(_downloaderFilesToReuse, _selectedPath, _cancellationTokenSource);
        }
        /// <summary>
        /// Método para calcular o progresso geral do processo de download
        /// </summary>
        private async Task ProgressChangedAsync(object sender, ProgressChangedEventArgs args)
        {
            // Runs on a pool thread and picks a branch by the type of UserState. Both calls in
            // StartDownloadProcess pass null, so they reach the reset branch at the end.
            await Task.Run(() =>
            {
                // Step text is looked up by the enum member name, such as DownloadingFiles, used
                // as a resource key.
                ResourceManager resourceManager = new ResourceManager(typeof(DownloaderResources));

                if (args.UserState is DownloadProgressInfoViewModel)
                {
                    _runningDownloadViewModel.ProgressComponent = args.ProgressPercentage;

                    _runningDownloadViewModel.FileName = resourceManager.GetString(_downloadProgressInfoViewModel.DownloadSteps.ToString()) + ": " + _downloadProgressInfoViewModel.Description + " - " + _downloadProgressInfoViewModel.SizeDescription;

                    _runningDownloadViewModel.ResultComponent = _downloadProgressInfoViewModel.ItemsDescription;

                    int count = _downloadProgressInfoViewModel.CurrentItem;

                    // Divides the current package counter by the overall total; 3 of 10 gives 30.
                    _runningDownloadViewModel.ProgressTotal = (count) * 100 / _totalFilesToDownload;

                    return;

                }

                if (args.UserState is PackerProgressInfoViewModel)
                {
                    _runningDownloadViewModel.ProgressComponent = args.ProgressPercentage;
                    PackerProgressInfoViewModel packingItemViewModel = (PackerProgressInfoViewModel)args.UserState;

                    _runningDownloadViewModel.FileName = packingItemViewModel.Description;

                    _runningDownloadViewModel.ResultTotal = args.ProgressPercentage.ToString() + " %";
                    _runningDownloadViewModel.ProgressTotal = args.ProgressPercentage;
                    _runningDownloadViewModel.ResultComponent = string.Empty;

                    _runningDownloadViewModel.CurrentStep = packingItemViewModel.CleaningComponentsFolder ? DownloaderResources.CleaningComponentsFolder : DownloaderResources.PackagingFiles;

                    return;
                }

                // Reached when UserState is neither progress type: resets both bars and shows the
                // starting message.
                _runningDownloadViewModel.ProgressComponent = 0;
                _runningDownloadViewModel.ProgressTotal = 0;
                _runningDownloadViewModel.CurrentStep = DownloaderResources.Starting + " - " + DownloaderResources.Wait;
                _runningDownloadViewModel.ResultTotal = string.Empty;

                // -1 = Marquee
                if (args.ProgressPercentage == -1)
                {
                    _runningDownloadViewModel.IsIndeterminateComponent = true;
                    _runningDownloadViewModel.IsIndeterminateTotal = true;
                    return;
                }

                // Any other percentage, such as the 0 sent once packages exist, turns the bars
                // back to determinate.
                _runningDownloadViewModel.IsIndeterminateComponent = false;
                _runningDownloadViewModel.IsIndeterminateTotal = false;

            });

        }

        /// <summary>
        /// Called once per reported file, advancing both the per-package and the overall counters
        /// by one. Integer division rounds down: with 10 files overall and 3 reported,
        /// ProgressTotal is 30, and in a package of 4 the third file sets ProgressComponent to 75.
        /// </summary>
        public void DownloadReportProgress(string name, long size)
        {
            ResourceManager resourceManager = new ResourceManager(typeof(DownloaderResources));
            _runningDownloadViewModel.ProductName = _product.Name;
            // Needs the current package's progress object, which DownloadBootstrapAsync creates
            // before any download starts.
            _downloadProgressInfoViewModel.CurrentItem++;
            _downloadProgressInfoViewModel.SetFileSize(size);
            _runningDownloadViewModel.FileName = resourceManager.GetString(_downloadProgressInfoViewModel.DownloadSteps.ToString()) + ": " + name + " - " + _downloadProgressInfoViewModel.SizeDescription;

            _runningDownloadViewModel.ResultComponent = _downloadProgressInfoViewModel.ItemsDescription;

            _totalProgress++;
            _runningDownloadViewModel.ProgressTotal = _totalProgress * 100 / _totalFilesToDownload;
            _runningDownloadViewModel.ProgressComponent = _downloadProgressInfoViewModel.CurrentItem * 100 / _totalFilesComponentToDownload;
        }
        /// <summary>
        /// Each call advances the packer counter; 5 of 20 files gives 25 percent on both bars.
        /// </summary>
        public void PackerReportProgress(string name, long size, bool IsCleaningFolder)
        {
            _packerProgressInfoViewModel.CurrentItem++;
            // The divisor is the packer total, every file in the folder when packing starts.
            int count = 100 * _packerProgressInfoViewModel.CurrentItem / _packerProgressInfoViewModel.TotalItems;

            // While cleaning, a count past 100 wraps to 0 and restarts the counter; with
            // TotalItems 20, CurrentItem 21 gives 105, so the bar starts again from zero.
            if (count > 100 & IsCleaningFolder)
            {
                count = 0;
                _packerProgressInfoViewModel.CurrentItem = 0;
            }

            _runningDownloadViewModel.FileName = name;
            _runningDownloadViewModel.ResultTotal = count.ToString() + " %";
            _runningDownloadViewModel.ProgressTotal = count;
            _runningDownloadViewModel.ProgressComponent = count;
            _runningDownloadViewModel.ResultComponent = _packerProgressInfoViewModel.ItemsDescription;
            _runningDownloadViewModel.CurrentStep = IsCleaningFolder ? DownloaderResources.CleaningComponentsFolder : DownloaderResources.PackagingFiles;
        }
    }
}
