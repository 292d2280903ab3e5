/*
 * Prism region helpers: one navigates and then clears the region's journal, and the other logs the
 * back and forward history sizes of every region. Both catch their own errors and log them through
 * a shared NLog logger.
 */
using NLog;
using Prism.Regions;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace System;

public static class NavigationExtensions
{
    public static void RequestNavigateNoHistory( this IRegionManager regionManager,string regionName,string source,NavigationParameters navigationParameters = null)
    {
        regionManager.RequestNavigate(regionName, source, (callback) =>
        {
            // Result is a nullable bool, so only a confirmed success clears the journal; a failed
            // or cancelled navigation keeps its history.
            if (callback.Result == true)
            {
                try
                {
                    // 清空导航历史（防止返回键重复返回）
                    if (regionManager.Regions.ContainsRegionWithName(regionName))
                    {
                        // Clearing after the new view is in place leaves nothing to go back to.
                        regionManager.Regions[regionName].NavigationService?.Journal?.Clear();
                    }
                }
                catch (Exception ex)
                {
                    _logger.Error(ex, $"清空导航历史失败: {ex.Message}");
                }
            }
        }, navigationParameters);
    }


    private static readonly NLog.Logger _logger = LogManager.GetCurrentClassLogger();
    /// <summary>
    /// 打印所有区域的导航堆栈数量（兼容 Back/Forward & Back/Current）
    /// </summary>
    public static void PrintAllStackCount(IRegionManager regionManager)
    {
        try
        {
            if (regionManager?.Regions == null) return;

            foreach (IRegion region in regionManager.Regions)
            {
                var journal = region.NavigationService?.Journal;
                if (journal == null) continue;

                var type = journal.GetType();

                // The stacks are private fields of the journal's runtime type, read by name
                // through reflection; a missing field or a non-ICollection value shows as a count
                // of 0.
                var backStackField = type.GetField("backStack", BindingFlags.Instance | BindingFlags.NonPublic);
                var forwardStackField = type.GetField("forwardStack", BindingFlags.Instance | BindingFlags.NonPublic);

                int backCount = (backStackField?.GetValue(journal) as ICollection)?.Count ?? 0;
                int forwardCount = (forwardStackField?.GetValue(journal) as ICollection)?.Count ?? 0;

                // The region name is left-aligned in 15 characters and the counts right-aligned in
                // 8, so rows line up.
                _logger.Info($"[{DateTime.Now:HH:mm:ss}]  Region={region.Name,-15}  Back={backCount,8}  Forward={forwardCount,8}");
            }
        }
        catch (Exception ex)
        {
            _logger.Error(ex, $"打印导航堆栈异常");
        }
    }
}
