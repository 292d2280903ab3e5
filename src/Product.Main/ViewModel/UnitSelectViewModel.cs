/*
 * Lets the user pick one unit from a list passed in on navigation, hands the pick back through the
 * static ResultCallback, and then closes its own masked region. OnNavigatedTo sets Units from the
 * "Units" parameter and records "CloseRegion". CloseMethod reads that record to decide which host
 * region to close. A selection first runs the callback, when one is set, and then closes, so both
 * selecting and closing end in the same region call.
 */
using Prism.Commands;
using Prism.Events;
using Prism.Modularity;
using Prism.Mvvm;
using Prism.Regions;
using Prism.Services.Dialogs;
using Product.Core;
using Product.Core.Events;
using Product.Core.Interfaces;
using Product.Infrastructure.Utils;
using Product.Model;
using Product.Model.Request;
using MiveDor.Cashier.Common;
using MiveDor.Cashier.Common.Toast;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

namespace Product.Main.ViewModel
{
    public class UnitSelectViewModel : ProductBaseViewModel, INavigationAware
    {
        /// <summary>
        /// Static and shared by every instance. It receives the command parameter exactly as bound,
        /// with no conversion.
        /// </summary>
        public static Action<object> ResultCallback
        {
            get;
            set;
        }
        private readonly INavRegionManager _navRegionManager;
        ICommand SelectCommand;
        ICommand closeUnitCommand;
        public ICommand SelectedUnitCommand
        { get => SelectCommand; private set
            {
                if (Equals(SelectCommand, value))
                {
                    return;
                }
                SelectCommand = value;
                OnPropertyChanged("SelectedUnitCommand");
            } 
        }
        public ICommand CloseCmd
        {
            get => closeUnitCommand;
            private set
            {
                if (Equals(closeUnitCommand, value))
                {
                    return;
                }
                closeUnitCommand = value;
                OnPropertyChanged("CloseCmd");
            }
        }

        List<ProductUnitModel> _units;
        public List<ProductUnitModel> Units
        {
            get
            {
                return _units;
            }
            set
            {
                // This reference check runs before SetProperty, which compares the values again
                // and raises the notification.
                if (Equals(_units, value))
                {
                    return;
                }
                SetProperty(ref _units, value);
            }
        }

        /// <summary>
        /// Static, so the value outlives the instance. OnNavigatedTo resets it on every navigation
        /// so that a region recorded by an earlier caller does not carry over.
        /// </summary>
        public static string CloseRegion = string.Empty;


        public UnitSelectViewModel(INavRegionManager navRegionManager)
        {
            _navRegionManager = navRegionManager;
            InitCommand();
        }

        private void InitData()
        {
        }
        private void InitCommand()
        {
            SelectedUnitCommand = new DelegateCommand<object>(SelectedUnitMethod);
            CloseCmd = new DelegateCommand(CloseMethod);
        }

       

        private void CloseMethod()
        {
            // Only emptiness matters here. Any non-empty CloseRegion, for example "X", closes
            // "PayResultRegion", and the stored text itself is never passed on.
            if (string.IsNullOrEmpty(CloseRegion))
            {
                _navRegionManager.CloseNavMaskHostRegion("MaskHost", "UnitSelectView",true);
            }
            else
            {
                _navRegionManager.CloseNavMaskHostRegion("PayResultRegion", "UnitSelectView",true);
            }
        }

        void SelectedUnitMethod(object obj)
        {
            if (ResultCallback != null)
            {
                ResultCallback(obj);
            }
            // The callback runs before the region closes, so the receiver still sees this view
            // open while it handles the pick.
            CloseMethod();
        }
        #region NavigationAware
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        { }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            var parameters = navigationContext.Parameters;
            var Products = parameters.GetValue<List<ProductUnitModel>>("Units");
            // A missing or null "Units" parameter leaves the previous list in place.
            if (Products != null)
            {
                Units = Products;
            }

            var closeregion = parameters.GetValue<string>("CloseRegion");
            if (!string.IsNullOrEmpty(closeregion))
            {
                CloseRegion = closeregion;
            }
            else
            {
                CloseRegion = "";
            }
            InitData();

        }
        #endregion NavigationAware
    }
}
