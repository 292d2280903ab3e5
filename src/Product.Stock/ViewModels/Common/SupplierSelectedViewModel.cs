/*
 * Backs a supplier picker shown in a mask region over the current page. Each navigation in clears
 * the search, takes an optional preselected supplier and runs a search. The search asks
 * IProductStockList for suppliers matching SearchTxt and rebuilds Items, ticking the entry whose
 * Id equals the preselection. Picking an item hands it to the static CallBack and closes the
 * region, while AddCommand opens an add-supplier dialog when online and searches again after an OK
 * result. CallBack is static, so the opener must assign it before navigating here, and the last
 * assignment holds for every instance.
 */
using Product.Core.Interfaces;
using Product.Core.Interfaces.Stock;
using Product.Infrastructure.Utils;
using Product.Model;
using MiveDor.Cashier.Common.CommandBase;
using MiveDor.Cashier.Common.Toast;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Regions;
using Prism.Services.Dialogs;

namespace Product.Stock.ViewModels.Common
{
    public class SupplierSelectedViewModel : BindableBase, INavigationAware
    {
        private IRegionManager _regionManager;
        private readonly INavRegionManager _navRegionManager;

        private readonly IProductStockList _productStockList;

        private readonly IDialogService _dialogService;

        public static Action<ComboxItemModel> CallBack { get; set; }

        private string _searchTxt;
        public string SearchTxt
        {
            get => _searchTxt;
            set
            {
                if (string.Equals(_searchTxt, value, StringComparison.Ordinal)) return;
                _searchTxt = value;
                RaisePropertyChanged(nameof(SearchTxt));
            }
        }

        private Visibility _noResultVisibility;
        public Visibility NoResultVisibility
        {
            get => _noResultVisibility;
            set
            {
                if (_noResultVisibility == value)
                {
                    return;
                }

                _noResultVisibility = value;
                RaisePropertyChanged(nameof(NoResultVisibility));
            }
        }

        private ObservableCollection<ComboxItemModel> _items;
        public ObservableCollection<ComboxItemModel> Items
        {
            get => _items;
            set
            {
                if (Equals(_items, value)) return;
                _items = value;
                RaisePropertyChanged(nameof(Items));
            }
        }
        private ComboxItemModel _selectedItem;
        public ComboxItemModel SelectedItem
        {
            get => _selectedItem;
            set
            {
                if (Equals(_selectedItem, value)) return;
                _selectedItem = value;
                RaisePropertyChanged(nameof(SelectedItem));
            }
        }

        private ICommand _closeCmd;
        public ICommand CloseCmd
        {
            get { return _closeCmd; }
            private set
            {
                if (Equals(_closeCmd, value))
                    return;
                _closeCmd = value;
                RaisePropertyChanged(nameof(CloseCmd));
            }
        }

        private ICommand _addCommand;
        public ICommand AddCommand
        {
            get { return _addCommand; }
            private set
            {
                if (Equals(_addCommand, value))
                    return;
                _addCommand = value;
                RaisePropertyChanged(nameof(AddCommand));
            }
        }

        private ICommand _searchCommand;
        public ICommand SearchCommand
        {
            get { return _searchCommand; }
            private set
            {
                if (Equals(_searchCommand, value))
                    return;
                _searchCommand = value;
                RaisePropertyChanged(nameof(SearchCommand));
            }
        }

        private ICommand _selectedCommand;
        public ICommand SelectedCommand
        {
            get { return _selectedCommand; }
            private set
            {
                if (Equals(_selectedCommand, value))
                    return;
                _selectedCommand = value;
                RaisePropertyChanged(nameof(SelectedCommand));
            }
        }
        public IRegionManager TRegionManager => _regionManager;
        public SupplierSelectedViewModel(INavRegionManager navRegionManager,
            IProductStockList productStockList,
            IDialogService dialogService, IRegionManager regionManager)
        {
            _regionManager = regionManager;
            _navRegionManager = navRegionManager;
            _productStockList = productStockList;
            // InitCommand runs before _dialogService is set; this works because AddMethod reads
            // the service only when the command executes later.
            InitCommand();
            _dialogService = dialogService;
        }

        private void InitCommand()
        {
            AddCommand = new DelegateCommand(AddMethod);
            CloseCmd = new DelegateCommand(CloseMethod);
            SearchCommand = new DelegateCommandAsync(SearchMethodAsync);
            SelectedCommand = new DelegateCommand<ComboxItemModel>(SelectedMethod);
        }

        private void SelectedMethod(ComboxItemModel model)
        {
            // A null item is ignored and the picker stays open.
            if (model == null)
            {
                return;
            }
            // The callback runs before the region closes, so the opener receives the supplier
            // while this view is still shown.
            CallBack?.Invoke(model);
               
            CloseMethod();
        }

        private async Task SearchMethodAsync()
        {
            LoadingWindowHelper.ShowLoading("");
            // Replacing the collection before the await empties the list at once; on a null or
            // unsuccessful result it stays empty.
            Items = new ObservableCollection<ComboxItemModel>();
            var result = await  _productStockList.GetSupplierList(SearchTxt);
            LoadingWindowHelper.CloseLoading();
            if (result != null && result.Success)
            {
                if (result.SupplierList.Count > 0)
                {
                    foreach (var vo in result.SupplierList)
                    {
                        // Suppliers without an id get a null Id, and since string equality treats
                        // two nulls as equal, such an entry is ticked when the preselected item's
                        // Id is also null.
                        var model = new ComboxItemModel()
                        {
                            Id = vo.SupplierId.HasValue ? vo.SupplierId.ToString() : null,
                            Name = vo.SupplierName
                        };
                        if (SelectedItem != null && SelectedItem.Id==model.Id)
                        {
                            model.IsCheck = true;
                        }
                        // Each add goes through the application dispatcher, so the bound
                        // ObservableCollection is changed on the UI thread.
                        Application.Current.Dispatcher.Invoke(()=> { Items.Add(model); });
                    }
                }
            }   
        }
        
        private void AddMethod()
        {
            // Adding needs a connection: a false result from RequireOnline ends the method without
            // opening the dialog.
            bool isOnline = OnlineValidUtil.RequireOnline();
            if (!isOnline)
            {
                return;
            }
            _dialogService.ShowDialog("AddSupplierView", null, OnCallback);
        }

        private void OnCallback(IDialogResult result)
        {
            // Only an OK result refreshes the list, searching again with the current SearchTxt so
            // a newly added supplier can appear.
            if (result.Result != ButtonResult.OK) return;
            SearchMethodAsync();
        }

        private void CloseMethod()
        {
            // Closes this view in the "MaskHost" region, which must be the region the opener
            // navigated into.
            _navRegionManager.CloseNavMaskHostRegion("MaskHost", "SupplierSelectedView", true);
        }
        /// <summary>
        /// Returning true lets the region reuse this instance on each navigation, which is why
        /// OnNavigatedTo resets its state.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // Search text and selection are reset because the instance is reused. SelectedItem
            // must be set before the search runs so the matching entry is ticked; e.g. passing a
            // supplier with Id "5" makes the result whose SupplierId is 5 come back checked.
            SearchTxt = string.Empty;
            SelectedItem = null; 
            var  model = navigationContext.Parameters.GetValue<ComboxItemModel>("Supplier");
            if (model != null)
            {
                SelectedItem = model;
            }
            // Loads the list through SearchCommand, using the empty search text set above.
            SearchCommand?.Execute(null);
        }
    }
}
