/*
 * A paging control that announces page changes. The PageIndex change callback raises PageChanged
 * with the new index and the current PageSize. PageSize and TotalCount only hold values here;
 * changing them raises nothing.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using MiveDor.Cashier.UI.Controls.Paginition;

namespace MiveDor.Cashier.UI.Controls
{
    /// <summary>
    /// 分页器：PageIndex 改变时以新的页码和页大小发出 PageChanged
    /// </summary>
    public class Pager : Control
    {
        public static readonly DependencyProperty PageIndexProperty =
            DependencyProperty.Register(nameof(PageIndex), typeof(int), typeof(Pager), new PropertyMetadata(1, OnPageIndexChanged));

        public static readonly DependencyProperty PageSizeProperty =
            DependencyProperty.Register(nameof(PageSize), typeof(int), typeof(Pager), new PropertyMetadata(20));

        public static readonly DependencyProperty TotalCountProperty =
            DependencyProperty.Register(nameof(TotalCount), typeof(int), typeof(Pager), new PropertyMetadata(0));

        /// <summary>
        /// 页码改变
        /// </summary>
        public event EventHandler<PagingRoutedEventArgs> PageChanged;

        /// <summary>
        /// 当前页码，从 1 开始
        /// </summary>
        public int PageIndex
        {
            get { return (int)GetValue(PageIndexProperty); }
            set { SetValue(PageIndexProperty, value); }
        }

        /// <summary>
        /// 每页条数
        /// </summary>
        public int PageSize
        {
            get { return (int)GetValue(PageSizeProperty); }
            set { SetValue(PageSizeProperty, value); }
        }

        /// <summary>
        /// 总条数
        /// </summary>
        public int TotalCount
        {
            get { return (int)GetValue(TotalCountProperty); }
            set { SetValue(TotalCountProperty, value); }
        }

        private static void OnPageIndexChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var pager = (Pager)d;
            // The index comes from the event args, and PageSize is read at that moment. For
            // example, moving from page 1 to page 3 with the default size sends PageIndex 3 and
            // PageSize 20.
            pager.PageChanged?.Invoke(pager, new PagingRoutedEventArgs { PageIndex = (int)e.NewValue, PageSize = pager.PageSize });
        }
    }
}
