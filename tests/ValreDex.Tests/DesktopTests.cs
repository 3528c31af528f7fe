/*
 * Drives the desktop view models through the program's own container, built by
 * AddDependencyInjection, against TestEnvironment's backend. The nested Desktop class starts the
 * container and the main window view model, then waits until the default account's products have
 * loaded; it also offers waits for a given modal or for the licence refusal. Its Download method
 * sets on product 10 what the package items command would set and then calls
 * DownloadProcessCommand directly, so download tests skip the licence check that otherwise refuses
 * them. Tests change backend settings such as expired tokens and reply delay, or the data files,
 * to reach the error paths.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Threading;
using Microsoft.Extensions.DependencyInjection;
using ValreDex.Application.Abstractions.Services;
using ValreDex.Application.Exceptions;
using ValreDex.Application.Exceptions.Errors;
using ValreDex.Configurations;
using ValreDex.Infraestructure;
using ValreDex.Model.Commom.Enums;
using ValreDex.Resources.DownloaderResources;
using ValreDex.Security.Providers;
using ValreDex.ViewModels;
using Xunit;

namespace ValreDex.Tests
{
    /// <summary>The desktop part's jobs, driven through its view models and commands as the program joins them.</summary>
    public class DesktopTests
    {
        [Fact]
        public void Start_lists_the_accounts_with_the_default_selected_and_its_products()
        {
            using var desktop = new Desktop();

            Assert.Equal(new[] { 101, 102, 103 }, desktop.Products.Accounts.Select(a => a.Id));
            Assert.Equal(102, desktop.Products.SelectedAccount.Id);
            Assert.Equal(new[] { "Zentato Industry", "Zentato Studio" }, desktop.Products.FilteredProducts.Select(p => p.Name));
        }

        [Fact]
        public void Choosing_another_account_reloads_the_products()
        {
            using var desktop = new Desktop();

            desktop.Products.SelectedAccount = desktop.Products.Accounts.Single(a => a.Id == 101);

            // Selecting an account reloads its products in the background, so the test waits
            // instead of asserting at once.
            TestEnvironment.WaitFor(() => desktop.Products.FilteredProducts.Select(p => p.Name).SequenceEqual(new[] { "Cozinhas Premium", "Zentato Lite", "Zentato Studio" }));

            // An account with no products lists none.
            desktop.Products.SelectedAccount = desktop.Products.Accounts.Single(a => a.Id == 103);
            TestEnvironment.WaitFor(() => desktop.Products.FilteredProducts.Count == 0 && !desktop.Main.IsModalOpen);

            // Clearing the account while its products load: they keep the id of their own account.
            desktop.Env.Backend.ReplyDelayMilliseconds = 500;
            desktop.Products.SelectedAccount = desktop.Products.Accounts.Single(a => a.Id == 101);
            desktop.Products.SelectedAccount = null;
            TestEnvironment.WaitFor(() => desktop.Products.Products.Count == 3);
            // Both lists must hold account 101's three products, tagged with 101 rather than with
            // the cleared selection.
            Assert.All(desktop.Products.Products.Concat(desktop.Products.FilteredProducts), p => Assert.Equal(101, p.AccountId));
        }

        [Fact]
        public void Search_text_filters_by_name_and_empty_text_gives_back_the_list()
        {
            using var desktop = new Desktop();

            // The filter ignores case and applies at once: "STUDIO" matches "Zentato Studio" with
            // no wait.
            desktop.Products.LabelTextSearch = "STUDIO";
            Assert.Equal(new[] { "Zentato Studio" }, desktop.Products.FilteredProducts.Select(p => p.Name));
            desktop.Products.LabelTextSearch = "";
            // Empty search text gives back the same items in the same order as Products.
            Assert.Equal(desktop.Products.Products, desktop.Products.FilteredProducts);
        }

        [Fact]
        public void Picking_a_product_asks_its_version_when_optional_then_meets_the_licence_refusal()
        {
            using var desktop = new Desktop();
            var shown = new ConcurrentQueue<Type>();
            // Records the type of each modal as it is set. The queue is filled from the event
            // handler and drained by the test thread.
            desktop.Main.PropertyChanged += (s, e) => { if (e.PropertyName == nameof(MainWindowViewModel.CurrentModalViewModel)) shown.Enqueue(desktop.Modal?.GetType()); };

            var studio = desktop.Product(10);
            // Product 10 offers optional cats, so choosing it opens the version dialog first.
            studio.SelectVersionCommand.Execute(null);
            TestEnvironment.WaitFor(() => desktop.Modal is SelectZentatoVersionViewModel);
            var versions = (SelectZentatoVersionViewModel)desktop.Modal;
            versions.SelectedZentatoVersion = versions.ZentatoVersions.Single(v => v.Version == "2023");
            versions.SubmitZentatoVersionCommand.Execute(null);
            Assert.Equal("2023", studio.ZentatoVersionViewModel.Version);
            // After the version is chosen, the licence check for the default account is refused,
            // and a loading modal appears on the way.
            var refusal = desktop.WaitForRefusal();
            Assert.Contains(typeof(LoadingViewModel), shown);

            refusal.CloseCommand.Execute(null);
            // Empties the record so that the next check sees only what product 15 shows.
            while (shown.TryDequeue(out _)) { }
            desktop.Product(15).SelectVersionCommand.Execute(null);
            desktop.WaitForRefusal();
            // Product 15 goes straight to the refusal, with no version dialog.
            Assert.DoesNotContain(typeof(SelectZentatoVersionViewModel), shown);
        }

        [Fact]
        public void A_download_lands_reuses_duplicates_packs_the_folder_and_offers_the_install()
        {
            using var desktop = new Desktop();
            // The expected paths are in ordinal order, where capitals sort before lower case:
            // "Bin/Zentato5.exe" comes before "Bin/common.dll" because 'Z' is 0x5A and 'c' is
            // 0x63.
            var layout = new[] { "Bin/Plugins/common.dll", "Bin/Zentato5.exe", "Bin/common.dll", "Catalog/Backup/items.db", "Catalog/items.db", "Catalog/readme.txt" };
            var settings = new[] { "Name=Zentato Studio", "Volume=Zentato 5", "Executable=Zentato5.exe", "Files=6" };
            // A packed folder holds exactly the setup file and the two ini files, plus a files
            // folder matching the layout above byte for byte. Each file is compared with
            // publication 1's copy when publication 1 has one, and otherwise with publication 2's.
            void AssertPacked(string folder)
            {
                Assert.Equal(new[] { "Installation.ini", "Setup.exe", "Uninstall.ini" }, Directory.GetFiles(folder).Select(Path.GetFileName).OrderBy(f => f));
                Assert.Equal(new[] { "files" }, Directory.GetDirectories(folder).Select(Path.GetFileName));
                var files = Path.Combine(folder, "files");
                // Cuts the files folder and its separator off each path, and turns backslashes
                // into slashes so the paths match the layout on any platform.
                Assert.Equal(layout, Directory.GetFiles(files, "*", SearchOption.AllDirectories).Select(f => f.Substring(files.Length + 1).Replace('\\', '/')).OrderBy(f => f, StringComparer.Ordinal));
                foreach (var file in layout)
                {
                    var publication = File.Exists(Path.Combine(desktop.Env.DataFolder, "publications", "1", file)) ? "1" : "2";
                    Assert.Equal(File.ReadAllBytes(Path.Combine(desktop.Env.DataFolder, "publications", publication, file)), File.ReadAllBytes(Path.Combine(files, file)));
                }
                Assert.Equal(settings, File.ReadAllLines(Path.Combine(folder, "Installation.ini")));
                Assert.Equal(settings, File.ReadAllLines(Path.Combine(folder, "Uninstall.ini")));
            }

            // The first read token of the files container is issued expired.
            desktop.Env.Backend.ExpiredTokensContainer = "files";
            desktop.Env.Backend.ExpiredTokensToIssue = 1;
            var folder = desktop.Download("studio");
            desktop.WaitForModal<InstallProductMessageViewModel>();
            var requests = desktop.Env.Backend.Requests.ToList();
            // storage1 must have refused a file with 403, and a later 200 from storage2 shows that
            // the read went on at the other server.
            var forbidden = requests.FindIndex(r => r.StartsWith("403 GET /storage1/files/"));
            Assert.True(forbidden >= 0);
            Assert.Contains(requests.Skip(forbidden), r => r.StartsWith("200 GET /storage2/files/"));
            AssertPacked(folder);

            // Declining the install goes back to the products; a second download into the same folder packs it again.
            desktop.WaitForModal<InstallProductMessageViewModel>().CancelInstalationCommand.Execute(null);
            Assert.IsType<NavigableViewModel>(desktop.Main.CurrentViewModel);
            desktop.WaitForProducts();
            // Same folder as before, so the second packing must leave the same files and no extra
            // ones.
            desktop.Download("studio");
            desktop.WaitForModal<InstallProductMessageViewModel>();
            AssertPacked(folder);
        }

        [Fact]
        public void Cancelling_a_download_yes_stops_it_back_at_the_products_and_no_lets_it_go_on()
        {
            using var desktop = new Desktop();

            var stopped = desktop.Download("stopped");
            desktop.Running.CancelDownloadCommand.Execute(null);
            desktop.WaitForModal<CancelDownloadViewModel>().SubmitCancelDownloadCommand.Execute(null);
            Assert.IsType<NavigableViewModel>(desktop.Main.CurrentViewModel);
            desktop.WaitForProducts();
            // Two seconds give the stopped download time for any late work. No modal may appear in
            // that time, and the files folder must never have been made.
            Thread.Sleep(2000);
            Assert.False(desktop.Main.IsModalOpen);
            Assert.False(Directory.Exists(Path.Combine(stopped, "files")));

            desktop.Download("kept");
            desktop.Running.CancelDownloadCommand.Execute(null);
            // Answering no closes the dialog, and the same download carries on to the install
            // offer.
            desktop.WaitForModal<CancelDownloadViewModel>().CancelDownloadCommand.Execute(null);
            Assert.False(desktop.Main.IsModalOpen);
            desktop.WaitForModal<InstallProductMessageViewModel>();
        }

        [Fact]
        public void A_failed_download_offers_a_retry_that_completes_or_a_close_back_to_the_products()
        {
            using var desktop = new Desktop();

            // The file list is asked of both servers, each time with an expired token.
            desktop.Env.Backend.ExpiredTokensToIssue = 2;
            desktop.Download("closed");
            desktop.WaitForModal<RetryDownloadViewModel>().CancelRetryDownloadCommand.Execute(null);
            // A 403 from storage2 shows that both servers were asked before the retry dialog came
            // up.
            Assert.Contains("403 GET /storage2/publicationslist/1", desktop.Env.Backend.Requests);
            Assert.IsType<NavigableViewModel>(desktop.Main.CurrentViewModel);
            desktop.WaitForProducts();

            // The first server refuses the file list and the second gives it; packing fails
            // without the Install folder; the retry fetches only its three files.
            desktop.Env.Backend.ExpiredTokensToIssue = 1;
            var install = Path.Combine(desktop.Env.DataFolder, "publications", "1", "Install");
            // Moving publication 1's Install folder away makes the packing fail after the files
            // have arrived; the folder is put back before the retry.
            Directory.Move(install, install + "-away");
            desktop.Download("retried");
            var retry = desktop.WaitForModal<RetryDownloadViewModel>();
            Directory.Move(install + "-away", install);
            // Requests are counted from this point, so only the retry's file reads are measured.
            var before = desktop.Env.Backend.Requests.Count;
            retry.SubmitRetryDownloadCommand.Execute(null);
            desktop.WaitForModal<InstallProductMessageViewModel>();
            Assert.Equal(3, desktop.Env.Backend.Requests.Skip(before).Count(r => r.Contains("/files/")));
            // storage2 gave the file list after storage1 refused it.
            Assert.Contains("200 GET /storage2/publicationslist/1", desktop.Env.Backend.Requests);
        }

        [Fact]
        public void Logout_signs_the_user_out()
        {
            using var desktop = new Desktop();

            ((NavigableViewModel)desktop.Main.CurrentViewModel).LogoutCommand.Execute(null);

            // Logout runs in the background; a null IdentityStatus is the state that SignOut
            // leaves.
            TestEnvironment.WaitFor(() => IdentityProvider.GetIdentityControl().IdentityStatus == null);
        }

        [Fact]
        public void Accounts_or_products_failing_show_the_error_and_log_it_with_the_user()
        {
            // One sink catches the events of all three desktops below.
            var sink = LogSink.Capture();
            // accounts.json is deleted before the container is built, so the very first account
            // load fails, and Desktop does not wait for products.
            using (var desktop = new Desktop("accounts.json"))
            {
                Assert.Equal(DownloaderResources.ErrorLoadingAccount, desktop.WaitForModal<MessageViewModel>().Message);
                TestEnvironment.WaitFor(() => sink.Events.Any(e => e.Exception is CustomException<AccountsErrors> && e.RenderMessage().Contains("Ana Teste")));
            }

            using (var desktop = new Desktop())
            {
                // Deleted after start, so only the next product load meets the missing file.
                File.Delete(Path.Combine(desktop.Env.DataFolder, "products.json"));
                desktop.Products.SelectedAccount = desktop.Products.Accounts.Single(a => a.Id == 101);
                Assert.Equal(DownloaderResources.ErrorLoadingProducts, desktop.WaitForModal<MessageViewModel>().Message);
                TestEnvironment.WaitFor(() => sink.Events.Any(e => e.Exception is CustomException<ProductsErrors>));
            }

            // An error a command doesn't handle (a product without a name) is logged.
            using (var desktop = new Desktop())
            {
                var products = Path.Combine(desktop.Env.DataFolder, "products.json");
                // Zentato Lite's name becomes null, which LoadProductsCommand does not handle; the
                // log must name that command.
                File.WriteAllText(products, File.ReadAllText(products).Replace("\"Name\": \"Zentato Lite\"", "\"Name\": null"));
                desktop.Products.SelectedAccount = desktop.Products.Accounts.Single(a => a.Id == 101);
                TestEnvironment.WaitFor(() => sink.Events.Any(e => e.Exception is NullReferenceException && e.RenderMessage().Contains(nameof(ValreDex.Commands.LoadProductsCommand))));
            }
        }

        /// <summary>The program's container (008's own configuration) and main window view model against the stand-ins.</summary>
        private sealed class Desktop : IDisposable
        {
            public TestEnvironment Env { get; }
            public ServiceProvider Services { get; }
            public MainWindowViewModel Main { get; }

            /// <summary>Starts as the program does, with one data file of the stand-in removed if named.</summary>
            public Desktop(string removedDataFile = null)
            {
                // The environment is made first, and the named file is removed before the
                // container is built, so the loads at start already miss that file.
                Env = new TestEnvironment();
                if (removedDataFile != null)
                {
                    File.Delete(Path.Combine(Env.DataFolder, removedDataFile));
                }
                // The same registration the program uses; resolving MainWindowViewModel is what
                // starts the account and product loads the constructor waits for.
                Services = new ServiceCollection().AddDependencyInjection().BuildServiceProvider();
                Main = Services.GetRequiredService<MainWindowViewModel>();
                // The start loads the default account's products twice: when it selects the account, and after.
                var loads = Products.FilteredProducts == null ? 0 : 1;
                Products.PropertyChanged += (s, e) => { if (e.PropertyName == nameof(ProductsViewModel.FilteredProducts)) Interlocked.Increment(ref loads); };
                // With a data file removed the start may fail, so the constructor does not wait
                // for products.
                if (removedDataFile == null)
                {
                    TestEnvironment.WaitFor(() => loads == 2);
                    WaitForProducts();
                }
            }

            /// <summary>
            /// These casts throw when the current view or modal is of another type, which fails the
            /// test at once.
            /// </summary>
            public ProductsViewModel Products => ((NavigableViewModel)Main.CurrentViewModel).ProductsViewModel;
            public RunningDownloadViewModel Running => (RunningDownloadViewModel)Main.CurrentViewModel;
            public ViewModelBase Modal => Main.CurrentModalViewModel;

            /// <summary>
            /// Single throws unless exactly one listed product has the id.
            /// </summary>
            public ProductViewModel Product(int id) => Products.FilteredProducts.Single(p => p.Id == id);

            /// <summary>
            /// A null list counts as not loaded yet.
            /// </summary>
            public void WaitForProducts() => TestEnvironment.WaitFor(() => Products.FilteredProducts?.Count > 0 && !Main.IsModalOpen);

            public T WaitForModal<T>() where T : ViewModelBase
            {
                TestEnvironment.WaitFor(() => Modal is T);
                return (T)Modal;
            }

            public MessageViewModel WaitForRefusal()
            {
                // Waits for an Unauthorized message and checks that it carries the mapped licence
                // refusal text.
                TestEnvironment.WaitFor(() => Modal is MessageViewModel m && m.MessageType == MessageType.Unauthorized);
                var refusal = (MessageViewModel)Modal;
                Assert.Equal(ValreDex.Application.Resources.PublicationResources.MissingProductUseRight, refusal.Message);
                return refusal;
            }

            /// <summary>Zentato Studio of the default account, from behind the licence check: what
            /// GetPublicationPackageItemsCommand sets before it starts the download.</summary>
            public string Download(string folder)
            {
                var studio = Product(10);
                // Loaded synchronously through Result, and the package items are fetched for the
                // product's own account.
                studio.LicenseProduct = Services.GetRequiredService<IProductsService>().GetProductAsync(10).Result;
                studio.PublicationPackageItems = Services.GetRequiredService<IPublicationsService>().GetPublicationPackageItemsAsync(10, studio.AccountId).Result;
                studio.Directory = Path.Combine(Env.WorkFolder, folder);
                // Called directly, skipping the licence check that refuses these products; the
                // view must switch to the running download at once.
                studio.DownloadProcessCommand();
                Assert.IsType<RunningDownloadViewModel>(Main.CurrentViewModel);
                return studio.Directory;
            }

            public void Dispose()
            {
                Services.Dispose();
                Env.Dispose();
            }
        }
    }
}
