using Product.Stock.ViewModels.Bullet;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Product.Stock.Views.Bullet
{
    /// <summary>
    /// SelectDateTimeView.xaml 的交互逻辑
    /// </summary>
    public partial class SelectDateTimeView : UserControl
    {
        public SelectDateTimeView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The callers read the range back as a (start, end) tuple of days in the "yyyy-MM-dd" form
        /// they passed in.
        /// </summary>
        private void Confirm_Click(object sender, RoutedEventArgs e)
        {
            if (this.DataContext is SelectDateTimeViewModel vm)
            {
                vm.ConfireCommand.Execute(Tuple.Create(vm.Start.ToString("yyyy-MM-dd"), vm.End.ToString("yyyy-MM-dd")));
            }
        }
    }
}
