/*
 * Product display settings page bound to the SettingViewModel from the container; each time it is
 * loaded it calls LoadProductShow on that view model.
 */
using Prism.Ioc;
using MiveDor.Cashier.Client.ViewModels;
using System.Windows;
using System.Windows.Controls;


namespace MiveDor.Cashier.Client.Views
{
    /// <summary>
    /// ProductSetView.xaml 的交互逻辑
    /// </summary>
    public partial class ProductSetView : UserControl
    {
        private bool IsShowJinPriceLoadChecked = true;
        private bool IsQuantityToJinLoadChecked = true;
        /// <summary>
        /// There is no parameterless constructor, so the view can only be built by code that
        /// supplies an IContainerExtension.
        /// </summary>
        public ProductSetView(IContainerExtension containerProvider)
        {
            InitializeComponent();
            DataContext = containerProvider.Resolve<SettingViewModel>();
            Loaded += ProductSetView_Loaded;
        }

        private void ProductSetView_Loaded(object sender, RoutedEventArgs e)
        {
            // DataContext was set in the constructor, so this cast yields that same
            // SettingViewModel.
            var vm = DataContext as SettingViewModel;
            vm.LoadProductShow();
        }


        private void TelnenexWateTextBox_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {

        }

        private void ShowJinPrice_Checked(object sender, RoutedEventArgs e)
        {
            if (!IsShowJinPriceLoadChecked)
            {
                var isChecked = (sender as CheckBox).IsChecked.Value;
                IsShowJinPriceLoadChecked = false;
            }
        }

        private void QuantityToJin_Checked(object sender, RoutedEventArgs e)
        {
            if (!IsQuantityToJinLoadChecked)
            {
                var isChecked = (sender as CheckBox).IsChecked.Value;
            }
            IsQuantityToJinLoadChecked = false;
        }
    }
}
