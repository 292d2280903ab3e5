/*
 * Wraps Prism's region manager to navigate named regions, record the last successful navigation
 * journal, and hide or remove overlay views. NavProductRegion first reconciles remembered hidden
 * views, then makes a matching active view visible and requests navigation with the title added to
 * the parameters. It can also navigate a second content region. CloseNavMaskHostRegion either
 * removes a view after calling OnNavigatedFrom on its DataContext, or deactivates it and remembers
 * it by view name for the next navigation to that name. Views are matched on the text of
 * ToString(), and closing always publishes MainGetFocusEvent.
 */
using Product.Core.Interfaces;
using Product.Infrastructure.Extensions;
using Prism.Events;
using Prism.Regions;
using MiveDor.Cashier.Common.Event;
using MiveDor.Cashier.Common.Global;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace Product.Main.CommonHelper
{
    public class NavRegionManager : INavRegionManager
    {
        private readonly IRegionManager _regionManager;
        private readonly IEventAggregator _eventAggregator;
        /// <summary>
        /// Stays null until a navigation through NavProductRegion succeeds, and is replaced after
        /// each success in any region.
        /// </summary>
        public IRegionNavigationJournal Journal { get; set; }
        

        /// <summary>
        /// Deactivated views keyed by view name. CloseNavMaskHostRegion adds entries and
        /// InspectDeactivateViews removes them; TryAdd keeps the first view stored under a name.
        /// </summary>
        private ConcurrentDictionary<string, FrameworkElement> DeactivateViews = new ConcurrentDictionary<string, FrameworkElement>();


        public NavRegionManager(IRegionManager regionManager, IEventAggregator eventAggregator)
        {
            _regionManager = regionManager;
            _eventAggregator = eventAggregator;
        }
        
        /// <summary>
        /// A null or empty ContentRegionName skips the second navigation. A non-null Params object
        /// is modified in place.
        /// </summary>
        public void NavProductRegion(string RegionName, string Title, string ViewName, string ContentRegionName, string ContentViewName, NavigationParameters Params = null)
        {
            InspectDeactivateViews(RegionName, ViewName);

            // An unknown region makes the rest of the call a no-op, including the content region.
            if (!_regionManager.Regions.ContainsRegionWithName(RegionName))
                return;

            // The title goes into the caller's parameters; a "Title" the caller added itself comes
            // first, so it is the one the view reads.
            if (Params != null)
                Params.Add("Title", Title);

            //不论当前区域是否有激活的相同视图，都需要进行页面跳转，以确保正确的导航行为和垃圾回收。
            //当使用 Prism.Navigation 框架进行导航时，确保每次导航操作都会触发相应的生命周期方法（例如 OnNavigatedTo、OnNavigatedFrom）。

            //将已有的视图设为可见
            if (_regionManager.Regions[RegionName].ActiveViews.FirstOrDefault(t => t.ToString().Contains($"{ViewName}"))
                is UserControl custView)
            {
                // ToString() on a view normally gives its type name, and the match is a substring
                // test; for example "KeyBoardView" would also match "NumberKeyBoardView".
                custView.Visibility = Visibility.Visible;
            }

            // With no caller parameters, a new set is built from the query "Title=…"; otherwise
            // the caller's object already holds Title.
            _regionManager.Regions[RegionName].RequestNavigate(ViewName, (navigationCallback) =>
            {
                if (navigationCallback != null && navigationCallback.Context != null && navigationCallback.Context.NavigationService != null)
                {
                    try
                    {
                        // Result is a nullable bool. Reading Value when it is null throws, and the
                        // empty catch absorbs that, so only a true result updates Journal.
                        if (navigationCallback.Result.Value)
                        {
                            //记录导航的成功导航删除历史记录的返回
                            Journal = navigationCallback.Context.NavigationService.Journal;
                        }
                    }
                    catch (Exception ex)
                    {
                    }
                }

            }, Params ?? new NavigationParameters($"Title={Title}"));

            //导航到内容指定的子区域
            if (!string.IsNullOrEmpty(ContentRegionName))
            {
                // The content view receives the same parameter object, Title included.
                if (Params != null)
                    _regionManager.Regions[ContentRegionName].RequestNavigate(ContentViewName, Params);
                else
                    _regionManager.Regions[ContentRegionName].RequestNavigate(ContentViewName);
            }

        }

        /// <summary>
        /// 按名称在地区获取视图/用户界面元素
        /// </summary>
        /// <param name="regionName"></param>
        /// <returns></returns>
        public FrameworkElement GetContentByName(string regionName)
        {
            // An unregistered name gives null rather than throwing.
            if (!_regionManager.Regions.ContainsRegionWithName(regionName))
                return null;

            // Returns only the first active view, or null if none is active or it is not a
            // FrameworkElement.
            return _regionManager.Regions[regionName].ActiveViews.FirstOrDefault() as FrameworkElement;
        }

        /// <summary>
        /// 关闭遮罩窗口
        /// </summary>
        /// <param name="ViewName"></param>
        public void CloseNavMaskHostRegion(string RegionName, string ViewName, bool Clear = false)
        {
            // Unlike the substring test in NavProductRegion, this compares whatever
            // SubstringFromLast returns for ViewName.Length with ViewName itself.
            if (_regionManager.Regions[RegionName].ActiveViews.FirstOrDefault(t => t.ToString().SubstringFromLast(ViewName.Length) == $"{ViewName}")
               is UserControl custView)
            {
                //清理视图
                if (Clear)
                {
                    IRegion region = _regionManager.Regions[RegionName];
                    var viewToUnload = custView.DataContext as INavigationAware;
                    // The DataContext is told it is being left, using a context built from the
                    // region's navigation service with a null URI, before the view is removed.
                    viewToUnload?.OnNavigatedFrom(new NavigationContext(region.NavigationService, null));
                    _regionManager.Regions[RegionName].Remove(custView);
                }
                //只是隐藏
                else
                {
                    // Deactivated rather than removed, so InspectDeactivateViews can activate the
                    // same instance again.
                    DeactivateViews.TryAdd(ViewName, custView);
                    _regionManager.Regions[RegionName].Deactivate(custView);
                }
            }
            // Published whether or not a view matched.
            _eventAggregator.GetEvent<MainGetFocusEvent>().Publish();
        }

        //规整隐藏视图的统计信息
        private void InspectDeactivateViews(string RegionName, string ViewName)
        {
            //查找存在要激活的视图
            if (DeactivateViews.ContainsKey(ViewName))
            {
                //如果隐藏视图在处于失活的可视视图里面
                if (_regionManager.Regions[RegionName].ActiveViews.FirstOrDefault(t => t.ToString().Contains(ViewName))
                   is UserControl custView)
                {
                    //处于统一的区域隐藏视图之间切换时
                    _regionManager.Regions[RegionName].Activate(DeactivateViews[ViewName]);
                }
                // The entry is dropped whether or not the view was activated, so a remembered view
                // is consulted only on the next navigation to its name.
                DeactivateViews.TryRemove(ViewName, out _);
            }
        }
    }
}
