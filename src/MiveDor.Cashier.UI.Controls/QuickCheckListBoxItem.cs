/*
 * Row that reports each left button release on it by passing itself to the static MouseDownAction
 * callback.
 */
using System;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Input;

namespace MiveDor.Cashier.UI.Controls
{
    /// <summary>
    /// 快速结账ListBoxItem
    /// </summary>
    public class QuickCheckListBoxItem : ListBoxItem
    {
        /// <summary>
        /// Despite its name it runs on button up; because it is static, it is shared by all rows.
        /// </summary>
        public static Action<QuickCheckListBoxItem> MouseDownAction;
        public QuickCheckListBoxItem()
        {
            MouseLeftButtonUp += QuickCheckListBoxItem_MouseLeftButtonUp;
        }

        private void QuickCheckListBoxItem_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (MouseDownAction != null)
            {
                MouseDownAction(this);
            }
        }
    }
}
