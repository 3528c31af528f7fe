/*
 * Applies the version picked in the selection modal to a product. It copies the selected version
 * onto the product view model, closes the modal, then runs the product's package-items callback if
 * one is set.
 */
using ValreDex.Model.Commom.Enums;
using ValreDex.Stores;
using ValreDex.ViewModels;
using ValreDex.Data.Abstractions;
using ValreDex.Model.Accounts.Models;

namespace ValreDex.Commands
{
    public class SubmitZentatoVersionCommand : CommandBase
    {
        private readonly ModalNavigationStore _modalNavigationStore;
        private readonly ProductViewModel _productViewModel;
        private readonly SelectZentatoVersionViewModel _selectZentatoVersionViewModel;

        public SubmitZentatoVersionCommand(SelectZentatoVersionViewModel selectZentatoVersionViewModel,
        ProductViewModel productViewModel, ModalNavigationStore modalNavigationStore)
        {
            _selectZentatoVersionViewModel = selectZentatoVersionViewModel;
            _productViewModel = productViewModel;
            _modalNavigationStore = modalNavigationStore;
        }

        public override void Execute(object parameter)
        {
            _productViewModel.ZentatoVersionViewModel = _selectZentatoVersionViewModel.SelectedZentatoVersion;
            _modalNavigationStore.Close();
            // The callback runs after the version is assigned, so it sees the new value; a null
            // callback is skipped.
            _productViewModel.PublicationPackageItemsCommand?.Invoke();
        }
    }
}
