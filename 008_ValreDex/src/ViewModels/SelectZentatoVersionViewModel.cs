/*
 * Builds the version picker: each fixed version becomes a ZentatoVersionViewModel, the newest is
 * preselected, and the submit command gets this view model with the product and the modal store,
 * so it can read the choice when it runs; the close command acts only on the modal store.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using ValreDex.Commands;
using ValreDex.Infraestructure;
using ValreDex.Model.Products.Models;
using ValreDex.Stores;

namespace ValreDex.ViewModels
{
    /// <summary>
    /// The modal in which the user picks the version of a product whose packages depend on it.
    /// </summary>
    public class SelectZentatoVersionViewModel : ViewModelBase
    {
        /// <summary>
        /// The versions the program offers, newest first; nothing on the server lists them.
        /// </summary>
        private static readonly ProductVersion[] Versions =
        {
            new ProductVersion("Zentato 2024", "2024", 2024),
            new ProductVersion("Zentato 2023", "2023", 2023),
        };

        private ZentatoVersionViewModel _selectedZentatoVersion;

        public List<ZentatoVersionViewModel> ZentatoVersions { get; }

        public ZentatoVersionViewModel SelectedZentatoVersion
        {
            get => _selectedZentatoVersion;
            set
            {
                // Assigning the version already selected raises no PropertyChanged.
                if (value != _selectedZentatoVersion)
                {
                    _selectedZentatoVersion = value;
                    RaisePropertyChanged(() => SelectedZentatoVersion);
                }
            }
        }

        public ICommand SubmitZentatoVersionCommand { get; }
        public ICommand CloseCommand { get; }

        public SelectZentatoVersionViewModel(ProductViewModel productViewModel, ModalNavigationStore modalNavigationStore)
        {
            ZentatoVersions = Versions.Select(v => new ZentatoVersionViewModel(v.Name, v.Version, v.Year)).ToList();
            // Set through the field, so no change is raised before the view binds; with Versions
            // as listed this is Zentato 2024.
            _selectedZentatoVersion = ZentatoVersions.First();
            SubmitZentatoVersionCommand = new SubmitZentatoVersionCommand(this, productViewModel, modalNavigationStore);
            CloseCommand = new CloseModalCommand(modalNavigationStore);
        }
    }
}
