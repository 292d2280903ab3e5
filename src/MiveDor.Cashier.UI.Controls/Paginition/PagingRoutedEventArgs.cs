/*
 * Carries a page index and a page size along with a routed paging event.
 */
using System.Windows;

namespace MiveDor.Cashier.UI.Controls.Paginition
{
    public class PagingRoutedEventArgs : RoutedEventArgs
    {
        public int PageIndex { get; set; }
        public int PageSize { get; set; }
    }
}
