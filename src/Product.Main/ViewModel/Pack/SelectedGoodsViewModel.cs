/*
 * Lets the user pick one product in a dialog. Opening records the pType limit and loads the first
 * list. Search replaces Products with either a page of products or the name matches. Select
 * returns the chosen row serialized. The limit stays in _pType for the dialog's lifetime, and the
 * two search paths apply it differently: the paging path passes it to the service, while the name
 * path filters locally.
 */
using MiveDor.Cashier.Dtos.Product;
using Newtonsoft.Json;
using Product.Core.Interfaces;
using Product.Model;
using Prism.Commands;
using Prism.Services.Dialogs;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace Product.Main.ViewModel.Pack
{
    /// <summary>
    /// Dialog that picks one product. An optional "pType" parameter limits the list (0 standard
    /// goods, 1 weighed goods, 2 both); the pick is returned as JSON in the "jsondata" parameter.
    /// </summary>
    public class SelectedGoodsViewModel : ProductBaseViewModel, IDialogAware
    {
        /// <summary>
        /// Caps the rows shown for an empty search; nothing beyond page one is loaded.
        /// </summary>
        private const int PageSize = 100;
        private readonly IProductService _productService;
        /// <summary>
        /// Null means no limit. It is set only in OnDialogOpened.
        /// </summary>
        private int? _pType;

        public string Title => string.Empty;

        public event Action<IDialogResult> RequestClose;

        private string _searchText;
        public string SearchText
        {
            get => _searchText;
            set => SetProperty(ref _searchText, value);
        }

        private ObservableCollection<SelectProductModelDto> _products = new ObservableCollection<SelectProductModelDto>();
        public ObservableCollection<SelectProductModelDto> Products
        {
            get => _products;
            set => SetProperty(ref _products, value);
        }

        public DelegateCommand SearchCommand { get; }

        public DelegateCommand<object> SelectCommand { get; }

        public DelegateCommand CancelCommand { get; }

        public SelectedGoodsViewModel(IProductService productService)
        {
            _productService = productService;
            SearchCommand = new DelegateCommand(Search);
            SelectCommand = new DelegateCommand<object>(Select);
            CancelCommand = new DelegateCommand(() => RequestClose?.Invoke(new DialogResult(ButtonResult.Cancel)));
        }

        /// <summary>
        /// An empty search shows the first page of all products; otherwise the name search, with
        /// the pType limit applied to its result.
        /// </summary>
        private void Search()
        {
            if (string.IsNullOrWhiteSpace(SearchText))
            {
                Products = new ObservableCollection<SelectProductModelDto>(
                    _productService.GetProductInfosByPaging(out _, PageSize, 1, _pType?.ToString()));
                return;
            }

            var found = _productService.QueryProductByName(SearchText.Trim());
            // Only 0 and 1 filter locally. A value of 2, or no limit, keeps every name match, so
            // pType 2 shows both kinds.
            if (_pType == 0 || _pType == 1)
            {
                found = found.Where(p => p.pType == _pType).ToList();
            }
            Products = new ObservableCollection<SelectProductModelDto>(found);
        }

        private void Select(object obj)
        {
            // Anything other than a product row is ignored, and the dialog stays open.
            if (!(obj is SelectProductModelDto product))
            {
                return;
            }
            var parameters = new DialogParameters();
            parameters.Add("jsondata", JsonConvert.SerializeObject(product));
            RequestClose?.Invoke(new DialogResult(ButtonResult.OK, parameters));
        }

        public bool CanCloseDialog()
        {
            return true;
        }

        public void OnDialogClosed()
        {
        }

        public void OnDialogOpened(IDialogParameters parameters)
        {
            // A missing pType leaves the list unlimited.
            _pType = parameters.TryGetValue("pType", out int pType) ? pType : null;
            // The search text is cleared first, so the initial Search takes the empty-text branch.
            SearchText = string.Empty;
            Search();
        }
    }
}
