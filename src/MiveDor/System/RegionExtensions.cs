/*
 * Helpers for a Prism region's current view: calling OnNavigatedTo or OnNavigatedFrom on its view
 * model by hand, looking up a region without an exception, and checking whether its active view is
 * shown. The view-based methods use only the first entry of ActiveViews.
 */
using Prism.Regions;
using System.Linq;
using System.Windows;

namespace System;

public static class RegionExtensions
{
    /// <summary>
    /// 触发当前激活Region视图的OnNavigatedTo方法
    /// </summary>
    /// <param name="region"></param>
    /// <param name="regionName"></param>
    /// <param name="parameters"></param>
    public static void OnChildNavigatedTo(this IRegion region, string regionName, NavigationParameters parameters = null)
    {
        // A null region is ignored here, while OnChildNavigatedFrom throws for it.
        if (region == null)
        {
            return;
        }

        // 获取当前激活的视图
        var currentView = region.ActiveViews.FirstOrDefault();
        if (currentView == null)
        {
            return;
        }
        // 如果没有激活的视图，则返回
        if (!region.ActiveViews.Any())
        {
            return;
        }
        // Only the DataContext is called, not the view, with a context whose URI is the view's
        // type name and which carries the given parameters.
        if (currentView is FrameworkElement frameworkElement)
        {
            // 创建一个NavigationContext对象
            NavigationContext context = new NavigationContext(
                region.NavigationService,
                new Uri(currentView.GetType().Name, UriKind.RelativeOrAbsolute),
                parameters
            );

            // 如果当前激活的视图实现了INavigationAware接口,调用它的OnNavigatedTo方法
            if (frameworkElement.DataContext is INavigationAware navigationAwareViewModel)
            {
                navigationAwareViewModel.OnNavigatedTo(context);
            }
        }
    }

    /// <summary>
    /// 用于调用指定区域的当前激活视图的 OnNavigatedFrom 方法
    /// </summary>
    /// <param name="region"></param>
    public static void OnChildNavigatedFrom(this IRegion region)
    {
        if (region == null)
        {
            throw new ArgumentNullException(nameof(region));
        }

        // 获取当前激活的视图
        var currentView = region.ActiveViews.FirstOrDefault();

        if (currentView == null)
        {
            return;
        }

        // The context passed to OnNavigatedFrom carries no URI.
        if (currentView is FrameworkElement frameworkElement)
        {
            // 如果视图模型实现了 INavigationAware 接口,调用它的 OnNavigatedFrom 方法
            if (frameworkElement.DataContext is INavigationAware navigationAwareViewModel)
            {
                // 创建 NavigationContext 对象
                var navigationContext = new NavigationContext(region.NavigationService, null);

                navigationAwareViewModel.OnNavigatedFrom(navigationContext);
            }
        }
    }
    
    public static bool TryGetRegion(this IRegionManager regionManager, string regionName, out IRegion region)
    {
        region = null;
        // On a miss, region stays null and false is returned, so callers never hit the indexer for
        // an unknown name.
        if (!regionManager.Regions.ContainsRegionWithName(regionName))
            return false;

        region = regionManager.Regions[regionName];
        return true;
    }
    
    /// <summary>
    /// 判断某个区域（Region）中当前激活的视图是否存在且可见
    /// </summary>
    public static bool HasActiveVisibleView(this IRegionManager regionManager, string regionName)
    {
        if (!regionManager.TryGetRegion(regionName, out var region))
            return false;

        // An active view that is not a FrameworkElement counts as not shown.
        var activeView = region.ActiveViews.FirstOrDefault() as FrameworkElement;
        if (activeView == null)
            return false;

        // Invoke runs the check on the view's UI thread and blocks the caller until it returns, so
        // this can be called from background threads.
        return activeView.Dispatcher.Invoke(() =>
            activeView.IsLoaded && activeView.Visibility == Visibility.Visible);
    }
}
