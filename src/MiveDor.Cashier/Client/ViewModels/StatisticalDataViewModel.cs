/*
 * Switches the "StatisticalData" region between two views by a boolean flag: setting
 * IsSalesStatistics raises a change notification and navigates through NavManager, and each
 * navigation to this view model resets the flag to true and navigates.
 */
using Prism.Regions;
using MiveDor.Cashier.Client.Mask;
using MiveDor.Cashier.Client.Views;
using MiveDor.Cashier.Core;
using MiveDor.Cashier.Infrastructure;
using MiveDor.Cashier.Interfaces;
using System.Windows;

namespace MiveDor.Cashier.Client.ViewModels
{
    public class StatisticalDataViewModel : MiveDorViewModelBase, INavigationAware
    {
        private bool _isSalesStatistics = true;
        public bool IsSalesStatistics
        {
            get { return _isSalesStatistics; }
            set
            {
                // Returning on an unchanged value means neither notification nor navigation
                // happens when the flag already holds that value.
                if (value == _isSalesStatistics)
                {
                    return;
                }
                _isSalesStatistics = value;
                OnPropertyChanged(nameof(IsSalesStatistics));
                ChangeView(value);
            }
        }

        private readonly NavManager _navManager;
        public StatisticalDataViewModel(IRegionManager regionManager, NavManager navManager) : base(null)
        {

            _navManager = navManager;
        }

        public void ChangeView(bool isSalesStatistics)
        {
            // A true flag shows CollectionInfoView and a false flag shows SalesInfoView, both in
            // the same region.
            if (isSalesStatistics)
            {
                _navManager.RequestNavigate<CollectionInfoView>("StatisticalData", null, false);
            }
            else
            {
                _navManager.RequestNavigate<SalesInfoView>("StatisticalData", null, false);
            }
        }


        /// <summary>
        /// 导航是否可以
        /// </summary>
        /// <param name="navigationContext"></param>
        /// <returns></returns>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // Returning true lets Prism reuse this instance on every navigation instead of
            // creating a new one.
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }

        /// <summary>
        /// 点击导航页面的时候，触发这里。
        /// </summary>
        /// <param name="navigationContext"></param>
        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            IsSalesStatistics = true;
            // The setter skips navigation when the flag is already true, so this call still shows
            // the view; when the flag was false, the region is navigated twice.
            ChangeView(true);
        }

    }
}
