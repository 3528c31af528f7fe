/*
 * Filters the product list into FilteredProducts by the search text, matching names
 * case-insensitively as substrings.
 */
using ValreDex.ViewModels;
using System.Collections.ObjectModel;
using System.Linq;

namespace ValreDex.Commands
{
    public class TextCommand : CommandBase
    {
        private readonly ProductsViewModel _productsViewModel;

        public TextCommand(ProductsViewModel productsViewModel)
        {
            _productsViewModel = productsViewModel;
        }
        public override void Execute(object parameter)
        {
            // This is a lazy query, evaluated by the loop below. Example: the search "ab" matches
            // "LabX" because "labx" contains "ab". An empty search matches nothing.
            var filteredProducts = _productsViewModel.Products.Where(p =>
                                            !string.IsNullOrEmpty(_productsViewModel.LabelTextSearch) &&
                                            p.Name.ToLower().Contains(_productsViewModel.LabelTextSearch.ToLower()));

            // A new collection replaces the old one rather than the old one being cleared.
            _productsViewModel.FilteredProducts = new ObservableCollection<ProductViewModel>();

            foreach (var prop in filteredProducts)
            {
                _productsViewModel.FilteredProducts.Add(prop);
            }

            // An empty search falls back to the full list, and FilteredProducts then refers to the
            // same collection as Products, not a copy. A non-empty search with no matches leaves
            // the list empty.
            if (_productsViewModel.FilteredProducts.Count == 0 && string.IsNullOrEmpty(_productsViewModel.LabelTextSearch))
            {
                _productsViewModel.FilteredProducts = _productsViewModel.Products;
            }
        }
    }
}
