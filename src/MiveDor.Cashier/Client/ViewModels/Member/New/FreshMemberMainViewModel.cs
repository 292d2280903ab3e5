/*
 * A Prism region view model for a member screen. It accepts every navigation request aimed at it
 * and does no work when navigated to or away from. The constructor only stores the region manager,
 * event aggregator and NavManager it receives, and passes null to the MiveDorViewModelBase
 * constructor.
 */
using Prism.Events;
using Prism.Ioc;
using Prism.Mvvm;
using Prism.Regions;
using System.Windows;
using System.Windows.Controls;

using MiveDor.Cashier.Client.Mask;
using MiveDor.Cashier.Infrastructure.Global;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Core.Event;
using MiveDor.Cashier.Model.Enum;
using MiveDor.Cashier.Client.ViewModels.NavigationBar;
using MiveDor.Cashier.Client.Views;
namespace MiveDor.Cashier.Client.ViewModels.Member.New
{
    /// <summary>
    /// 顾客视图
    /// </summary>
    public class FreshMemberMainViewModel : MiveDorViewModelBase, INavigationAware
    {
        //导航
        private readonly IRegionManager _regionManager;

        //事件通知
        private readonly IEventAggregator _eventAggregator;

        //页面转接
        private readonly NavManager _navManager;

        public FreshMemberMainViewModel(IRegionManager regionManager, IEventAggregator eventAggregator, NavManager navManager) : base(null)
        {
            _regionManager = regionManager;
            _eventAggregator = eventAggregator;
            _navManager = navManager;
        }

        #region INavigationAware 成员


        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // Returning true makes Prism's region navigation reuse an instance of this view
            // already in the region rather than create a new one, whatever parameters the request
            // carries.
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {

        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {

        }

        #endregion
    }
}
