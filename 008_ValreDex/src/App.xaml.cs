/*
 * Starts the WPF application: it prepares logging and sign-in before building the dependency
 * container, lets the auto-updater run, and only then shows the main window.
 */
using System;
using System.IO;
using System.Windows;
using Microsoft.Extensions.DependencyInjection;
using Serilog;
using ValreDex.Application.Abstractions.Services;
using ValreDex.Configurations;
using ValreDex.Data.Abstractions.Repositories;
using ValreDex.Globalization.Providers;
using ValreDex.Infraestructure.App;
using ValreDex.Infraestructure.Managers;
using ValreDex.Security.Configurations;
using ValreDex.Security.Providers;
using ValreDex.ViewModels;

namespace ValreDex
{
    public partial class App
    {
        /// <summary>
        /// Culture, error log, security, sign-in, long paths, the container, the update check, then
        /// the main window on the product list.
        /// </summary>
        protected override async void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            CultureInfoProvider.SetCurrentCulture();
            // Sets a daily rolling Serilog file under LocalApplicationData before sign-in and the
            // container; LogService writes through this static logger.
            Log.Logger = new LoggerConfiguration()
                .WriteTo.File(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), AppInfo.DOWNLOADER, "logs", "log-.txt"), rollingInterval: RollingInterval.Day)
                .CreateLogger();
            SecurityInternalDefaults.InitializeSecurityProperties(DownloaderSecurityInternalDefaults.ApplicationTypeId, DownloaderSecurityInternalDefaults.ClientId, null);
            IdentityProvider.GetIdentityControl().SignIn();

            try
            {
                // A failure here is only logged, and startup goes on without it.
                RegistryChecker.EnsureLongPathSupport();
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Long path support could not be ensured.");
            }

            // The container is built once, after sign-in, and the updater and main view model are
            // resolved from it.
            var services = new ServiceCollection().AddDependencyInjection().BuildServiceProvider();
            // Awaited, so the window appears only after the update step returns; the command-line
            // args are passed on.
            await AutoUpdateManager.UpdateAtStartAsync(services.GetRequiredService<IUpdatesRepository>(), services.GetRequiredService<ILogServices>(), e.Args);

            // DataContext is set before Show, so bindings resolve against the view model from the
            // start.
            MainWindow = new MainWindow { DataContext = services.GetRequiredService<MainWindowViewModel>() };
            MainWindow.Show();
        }
    }
}
