/*
 * ListBox that generates QuickCheckListBoxItem rows and exposes an IsAllSelected flag.
 */
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Infrastructure.Extensions;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;

namespace MiveDor.Cashier.UI.Controls
{
    /// <summary>
    /// 快速结账ListBox
    /// </summary>
    public class QuickCheckListBox : ListBox
    {
        /// <summary>
        /// Registered with default false and no change callback, so setting it only stores a value
        /// for bindings and triggers; it does not change the list's selection by itself.
        /// </summary>
        public static readonly DependencyProperty IsAllSelectedProperty = DependencyProperty.Register("IsAllSelected", typeof(bool), typeof(QuickCheckListBox), new PropertyMetadata(false));

        public bool IsAllSelected
        {
            get { return (bool)GetValue(IsAllSelectedProperty); }
            set { SetValue(IsAllSelectedProperty, value); }
        }


        protected override DependencyObject GetContainerForItemOverride()
        {
            return new QuickCheckListBoxItem();
        }
    }
}
