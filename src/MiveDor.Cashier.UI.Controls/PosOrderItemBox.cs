/*
 * Generates PosOrderItemBoxItem rows and handles boundary feedback, so touch panning past the
 * list's end does not shift the hosting window.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MiveDor.Cashier.UI.Controls
{
    /// <summary>
    /// 修改orderItem的listbox  因为 pos机器比较小 双击会导致页面放大 所以加一个自定义ORDERITEM
    /// </summary>
    public class PosOrderItemBox : ListBox
    {
        protected override DependencyObject GetContainerForItemOverride()
        {
            return new PosOrderItemBoxItem();
        }

        protected override void OnManipulationBoundaryFeedback(ManipulationBoundaryFeedbackEventArgs e)
        {
            // Handling it suppresses WPF's default window bounce.
            e.Handled = true;
        }
    }
}
