/*
 * Abstract bindable base that keeps one-based paging state: a page number, a page size defaulting
 * to 60 and a more-items flag starting true. Each setter raises a change notice only when the
 * value really changes.
 */
using Prism.Mvvm;
namespace MiveDor.Cashier.Common.PagingBase;

/// <summary>
/// 分页基类
/// </summary>
public abstract class PaginationBase: BindableBase
{
    private int _pageIndex = 1;
    /// <summary>
    /// 当前页码（从1开始）
    /// </summary>
    public int PageIndex
    {
        get => _pageIndex;
        set
        {
            if (_pageIndex == value)
            {
                return;
            }
            SetProperty(ref _pageIndex, value);
        }
    }
    
    private int _pageSize = 60;
    /// <summary>
    /// 每页加载的数据量
    /// </summary>
    public int PageSize
    {
        get => _pageSize;
        set
        {
            if (_pageSize == value)
            {
                return;
            }
            SetProperty(ref _pageSize, value);
        }
    }
    
    private bool _hasMoreItems = true;
    /// <summary>
    /// 是否还有更多数据可以加载
    /// </summary>
    public bool HasMoreItems
    {
        get => _hasMoreItems;
        set
        {
            if (_hasMoreItems == value)
            {
                return;
            }
            SetProperty(ref _hasMoreItems, value);
        }
    }
    /// <summary>
    /// 重置分页状态（例如搜索时）
    /// </summary>
    public void ResetPagination()
    {
        // Both values go back to their start values through the properties so views are notified.
        // PageSize is left as it is, so a changed size carries over to the next search.
        PageIndex = 1;
        HasMoreItems = true;
    }
}
