/*
 * Launches an installer from the chosen folder and then closes the application's main window. If
 * starting the process throws, the exception leaves Execute before the window is closed.
 */
using ValreDex.Stores;
using ValreDex.ViewModels;
using System.Diagnostics;
using System.IO;
using System.Windows;

namespace ValreDex.Commands
{
    internal class SubmitInstallationModalCommand : CommandBase
    {
        private readonly ModalNavigationStore _modalNavigationStore;
        private readonly MessageViewModel _messageViewModel;
        private readonly string _selectedPath;

        public SubmitInstallationModalCommand(ModalNavigationStore modalNavigationStore,
            MessageViewModel messageViewModel, string selectedPath)
        {
            _modalNavigationStore = modalNavigationStore;
            _messageViewModel = messageViewModel;
            _selectedPath = selectedPath;
        }

        /// <summary>
        /// The command parameter is ignored; the folder comes from the path given to the
        /// constructor.
        /// </summary>
        public override void Execute(object parameter)
        {
            StartInstallation(_selectedPath);

            System.Windows.Application.Current.MainWindow.Close();
        }

        private void StartInstallation(string selectedPath)
        {
            // Setup.exe is preferred when it exists. Otherwise ZentatoInstaller.exe is used
            // without first checking that it exists, so Process.Start fails if neither file is
            // present.
            var isSetupExe = Path.Combine(selectedPath, "Setup.exe");
            var isInstallerExe = Path.Combine(selectedPath, "ZentatoInstaller.exe");

            // Disposing the Process object at the end of the method releases only its handle; the
            // installer it started keeps running after this method returns.
            using var process = new Process();

            if (File.Exists(isSetupExe))
            {
                process.StartInfo.FileName = isSetupExe;
            }
            else
            {
                process.StartInfo.FileName = isInstallerExe;
            }

            process.Start();
        }
    }
}
