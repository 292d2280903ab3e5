/*
 * Wraps Prism region navigation for the main window. RequestNavigate registers a view under its
 * type name on first use, refreshes the regions and navigates only if the region exists; it logs
 * failures instead of throwing. CloseMask and CloseSubNavigate both empty a region through
 * ClearRegion, and CloseMask also publishes MainGetFocusEvent. NavigateGoBack and GetContentByName
 * do nothing, or return null, for unknown regions.
 */
using System;
using System.Linq;
using System.Windows;
using Prism.Events;
using Prism.Ioc;
using Prism.Regions;
using MiveDor.Cashier.Client.Business;
using MiveDor.Cashier.Common.Event;

namespace MiveDor.Cashier.Client.Mask
{
    /// <summary>
    /// 区域导航管理：按视图类型导航到区域，关闭遮罩区域，区域内返回
    /// </summary>
    public class NavManager
    {
        private static readonly NLog.Logger _logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// 未指定区域时的区域：离在线提示所在的区域
        /// </summary>
        private const string OfflineNoticeRegion = "OfflineNotice";

        /// <summary>
        /// 主界面底层的全屏区域
        /// </summary>
        private const string DownDataRegion = "DownData";

        private readonly IRegionManager _regionManager;
        private readonly IContainerExtension _container;
        private readonly IEventAggregator _eventAggregator;

        public NavManager(IRegionManager regionManager, IContainerExtension container, IEventAggregator eventAggregator)
        {
            _regionManager = regionManager;
            _container = container;
            _eventAggregator = eventAggregator;
        }

        /// <summary>
        /// 主界面的区域管理器
        /// </summary>
        public IRegionManager IRegionManager => _regionManager;

        /// <summary>
        /// 导航到离在线提示区域
        /// </summary>
        public void RequestNavigate<T>(NavigationParameters parameters = null)
        {
            // Callers that name no region land in the offline notice region.
            RequestNavigate<T>(OfflineNoticeRegion, parameters);
        }

        /// <summary>
        /// 按视图类型导航到区域，视图以类型名登记
        /// </summary>
        /// <param name="regionName">区域名</param>
        /// <param name="parameters">导航参数</param>
        /// <param name="startRegionManager">导航前先登记界面上新出现的区域（如刚显示的视图里声明的区域）</param>
        public void RequestNavigate<T>(string regionName, NavigationParameters parameters = null, bool startRegionManager = true)
        {
            // Regions named with the NAV_DOWN prefix all go to the full screen DownData host; the
            // rest of the name only tells who asked.
            if (regionName.StartsWith(StringLiterals.NAV_DOWN))
            {
                regionName = DownDataRegion;
            }

            // Example: for a T named OrderView and the region "DownData:Cashier", the DownData
            // region is asked for "OrderView". A null regionName throws from StartsWith before
            // this point.
            var viewName = typeof(T).Name;
            // The check stops a second call for the same type from registering it again.
            if (!_container.IsRegistered(typeof(object), viewName))
            {
                _container.RegisterForNavigation<T>(viewName);
            }

            if (startRegionManager)
            {
                // Without this step, a region declared in a view that was just shown may not be
                // known yet, and the call would stop at the missing-region check.
                RegionManager.UpdateRegions();
            }

            if (!_regionManager.Regions.ContainsRegionWithName(regionName))
            {
                _logger.Warn($"导航到{viewName}失败，区域{regionName}不存在");
                return;
            }

            // Failures arrive only through the callback and are logged; the caller gets no result.
            // An empty parameters object is sent when none is given.
            _regionManager.Regions[regionName].RequestNavigate(viewName, result =>
            {
                if (result?.Result != true)
                {
                    _logger.Error($"导航到{regionName}/{viewName}失败", result?.Error);
                }
            }, parameters ?? new NavigationParameters());
        }

        /// <summary>
        /// 商品区域导航：先导航标题视图，再导航内容子区域
        /// </summary>
        public void NavProductRegion(string RegionName, string Title, string ViewName, string ContentRegionName, string ContentViewName, NavigationParameters Params = null)
        {
            if (!_regionManager.Regions.ContainsRegionWithName(RegionName))
                return;

            // The title goes into the caller's parameters, so one parameters object must not be
            // reused across calls.
            if (Params != null)
                Params.Add("Title", Title);

            // With no Params, the title travels as a query string and the content view below gets
            // separate empty parameters without it. With Params, both views get the same object
            // carrying Title.
            _regionManager.Regions[RegionName].RequestNavigate(ViewName, Params ?? new NavigationParameters($"Title={Title}"));

            //导航到内容指定的子区域
            if (!string.IsNullOrEmpty(ContentRegionName) && _regionManager.Regions.ContainsRegionWithName(ContentRegionName))
            {
                _regionManager.Regions[ContentRegionName].RequestNavigate(ContentViewName, Params ?? new NavigationParameters());
            }
        }

        /// <summary>
        /// 按名称在区域获取当前视图
        /// </summary>
        public FrameworkElement GetContentByName(string regionName)
        {
            if (!_regionManager.Regions.ContainsRegionWithName(regionName))
                return null;

            // Returns only the first active view. Returns null when the region is missing or the
            // view is not a FrameworkElement.
            return _regionManager.Regions[regionName].ActiveViews.FirstOrDefault() as FrameworkElement;
        }

        /// <summary>
        /// 关闭遮罩区域，主界面重新获得焦点
        /// </summary>
        public void CloseMask(string regionName)
        {
            ClearRegion(regionName);
            // Published after the region is emptied, so focus returns to the main screen once the
            // mask content is gone.
            _eventAggregator.GetEvent<MainGetFocusEvent>().Publish();
        }

        /// <summary>
        /// 关闭子页面区域
        /// </summary>
        public void CloseSubNavigate(string regionName)
        {
            ClearRegion(regionName);
        }

        /// <summary>
        /// 区域内返回上一个视图
        /// </summary>
        public void NavigateGoBack(string regionName)
        {
            if (!_regionManager.Regions.ContainsRegionWithName(regionName))
                return;

            var journal = _regionManager.Regions[regionName].NavigationService.Journal;
            // Nothing happens when there is no earlier entry, including after ClearRegion has
            // emptied the journal.
            if (journal.CanGoBack)
            {
                journal.GoBack();
            }
        }

        /// <summary>
        /// 移除区域内的视图并清空导航记录。移除不经过导航，所以视图模型的离开通知在这里发出
        /// </summary>
        private void ClearRegion(string regionName)
        {
            if (!_regionManager.Regions.ContainsRegionWithName(regionName))
                return;

            var region = _regionManager.Regions[regionName];
            var context = new NavigationContext(region.NavigationService, null);
            // ToList takes a snapshot because Remove changes region.Views during the loop.
            foreach (var view in region.Views.ToList())
            {
                if (region.ActiveViews.Contains(view))
                {
                    // The view model gets the notice when it implements INavigationAware;
                    // otherwise the view itself is tried. Inactive views are removed without
                    // notice.
                    var aware = (view as FrameworkElement)?.DataContext as INavigationAware ?? view as INavigationAware;
                    try
                    {
                        aware?.OnNavigatedFrom(context);
                    }
                    catch (Exception ex)
                    {
                        // An exception from one view is only logged, so the remaining views are
                        // still removed.
                        _logger.Error($"关闭区域{regionName}时视图离开处理失败", ex);
                    }
                }

                region.Remove(view);
            }

            // Cleared last, so NavigateGoBack cannot return to a removed view.
            region.NavigationService.Journal.Clear();
        }
    }
}
