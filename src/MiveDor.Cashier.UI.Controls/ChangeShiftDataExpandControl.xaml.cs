/*
 * An expandable row for a shift summary. TypeName and Amount describe the line, and Items holds
 * its detail entries. Releasing the left mouse button on the control flips IsExpand, which the
 * XAML can use to show or hide the details. The toggle only happens while IsShowArrow is true, so
 * a row without an arrow keeps whatever expand state it was given.
 */
using MiveDor.Cashier.Model.Shift;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;

namespace MiveDor.Cashier.UI.Controls
{
    /// <summary>
    /// ChangeShiftDataExpandControl.xaml 的交互逻辑
    /// </summary>
    public partial class ChangeShiftDataExpandControl : System.Windows.Controls.UserControl
    {
        public ChangeShiftDataExpandControl()
        {
            InitializeComponent();
        }

        public static readonly DependencyProperty TypeNameProperty = DependencyProperty.Register("TypeName", typeof(string), typeof(ChangeShiftDataExpandControl), new PropertyMetadata(""));

        public string TypeName
        {
            get { return (string)GetValue(TypeNameProperty); }
            set { SetValue(TypeNameProperty, value); }
        }

        /// <summary>
        /// Defaults to true, so a new row can be expanded by clicking unless the caller turns the
        /// arrow off.
        /// </summary>
        public static readonly DependencyProperty IsShowArrowProperty = DependencyProperty.Register("IsShowArrow", typeof(bool), typeof(ChangeShiftDataExpandControl), new PropertyMetadata(true));

        public bool IsShowArrow
        {
            get { return (bool)GetValue(IsShowArrowProperty); }
            set { SetValue(IsShowArrowProperty, value); }
        }

        public static readonly DependencyProperty IsExpandProperty = DependencyProperty.Register("IsExpand", typeof(bool), typeof(ChangeShiftDataExpandControl), new PropertyMetadata(false));

        public bool IsExpand
        {
            get { return (bool)GetValue(IsExpandProperty); }
            set { SetValue(IsExpandProperty, value); }
        }

        public static readonly DependencyProperty AmountProperty = DependencyProperty.Register("Amount", typeof(string), typeof(ChangeShiftDataExpandControl), new PropertyMetadata(""));

        public string Amount
        {
            get { return (string)GetValue(AmountProperty); }
            set { SetValue(AmountProperty, value); }
        }

        /// <summary>
        /// No default value is given, so Items is null until the owner assigns a list. Adding or
        /// removing entries inside the same list raises no property change.
        /// </summary>
        public static readonly DependencyProperty ItemsProperty = DependencyProperty.Register("Items", typeof(List<ShiftDataItem>), typeof(ChangeShiftDataExpandControl), new PropertyMetadata());

        public List<ShiftDataItem> Items
        {
            get { return (List<ShiftDataItem>)GetValue(ItemsProperty); }
            set { SetValue(ItemsProperty, value); }
        }

        /// <summary>
        /// Flips IsExpand on each release: false becomes true on the first click and goes back to
        /// false on the second.
        /// </summary>
        private void self_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (IsShowArrow)
            {
                IsExpand = !IsExpand;
            }
        }
    }
}
