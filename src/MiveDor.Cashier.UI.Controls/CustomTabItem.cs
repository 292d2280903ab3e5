using System.Windows;
using System.Windows.Controls;

namespace MiveDor.Cashier.UI.Controls
{
    /// <summary>
    /// TabItem with separate border thickness for normal and selected states, plus a corner radius.
    /// All default to zero, so no border or rounding shows until set.
    /// </summary>
    public class CustomTabItem : TabItem
    {
        /// <summary>
        /// 标签边框厚度
        /// </summary>
        public Thickness ItemBorderThickness
        {
            // Thickness is a struct, so each instance gets its own copy of the zero default.
            get { return (Thickness)GetValue(ItemBorderThicknessProperty); }
            set { SetValue(ItemBorderThicknessProperty, value); }
        }

        // Using a DependencyProperty as the backing store for ItemBorderThickness.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty ItemBorderThicknessProperty =
            DependencyProperty.Register("ItemBorderThickness", typeof(Thickness), typeof(CustomTabItem), new PropertyMetadata(new Thickness(0d)));

        /// <summary>
        /// 被选中标签的边框厚度
        /// </summary>
        public Thickness SelectedItemBorderThickness
        {
            // Counterpart of ItemBorderThickness for the selected tab, also zero by default.
            get { return (Thickness)GetValue(SelectedItemBorderThicknessProperty); }
            set { SetValue(SelectedItemBorderThicknessProperty, value); }
        }

        // Using a DependencyProperty as the backing store for SelectedItemBorderThickness.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty SelectedItemBorderThicknessProperty =
            DependencyProperty.Register(nameof(SelectedItemBorderThickness), typeof(Thickness), typeof(CustomTabItem), new PropertyMetadata(new Thickness(0d)));

        /// <summary>
        /// 标签边框圆角
        /// </summary>
        public CornerRadius ItemCornerRadius
        {
            // Zero by default, giving square corners unless set.
            get { return (CornerRadius)GetValue(ItemCornerRadiusProperty); }
            set { SetValue(ItemCornerRadiusProperty, value); }
        }

        // Using a DependencyProperty as the backing store for ItemCornerRadius.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty ItemCornerRadiusProperty =
            DependencyProperty.Register(nameof(ItemCornerRadius), typeof(CornerRadius), typeof(CustomTabItem), new PropertyMetadata(new CornerRadius(0d)));
    }
}
