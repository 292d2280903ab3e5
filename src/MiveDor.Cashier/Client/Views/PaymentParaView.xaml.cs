/*
 * Payment-parameter settings page bound to the SettingViewModel resolved from the container. Each
 * Loaded refreshes the view model's flags via SetBoolValue. The practice-mode check box pushes its
 * state straight to the view model. The two product-input radio buttons are kept so that at least
 * one stays checked.
 */
using Prism.Ioc;
using MiveDor.Cashier.Client.ViewModels;
using MiveDor.Cashier.UI.Controls;
using System.Windows;
using System.Windows.Controls;


namespace MiveDor.Cashier.Client.Views
{
    /// <summary>
    /// PaymentParaView.xaml 的交互逻辑
    /// </summary>
    public partial class PaymentParaView : UserControl
    {
        public PaymentParaView(IContainerExtension containerProvider)
        {
            InitializeComponent();
            DataContext = containerProvider.Resolve<SettingViewModel>();
            Loaded += PaymentParaView_Loaded;
        }

        //每次加载页面，获取数据库绑定数据
        private void PaymentParaView_Loaded(object sender, RoutedEventArgs e)
        {
            (DataContext as SettingViewModel).SetBoolValue();
        }

        private void CustomCheckBox_Click(object sender, RoutedEventArgs e)
        {
          
        }

        private void CustomRadionButton_Click(object sender, RoutedEventArgs e)
        {
          
        }

        private void practice_Click(object sender, RoutedEventArgs e)
        {
            SettingViewModel viewModel = DataContext as SettingViewModel;
            CheckBox chb = sender as CheckBox;
            // A null IsChecked (indeterminate state) is ignored, so only a definite true or false
            // reaches SetPracticeMode.
            if (chb.IsChecked.HasValue)
            {
                viewModel.SetPracticeMode(chb.IsChecked.Value);
            }
        }

        private void ProductInputMode_Click(object sender, RoutedEventArgs e)
        {
            RadioButton rchb = sender as RadioButton;

            // Any button not named cbxScanMode is treated as the click-mode button. Example:
            // unchecking scan mode while click mode is also off re-checks click mode, so the two
            // never end up both cleared.
            if (rchb.Name == "cbxScanMode")
            {
                if (rchb.IsChecked == false
                    && cbxClickMode.IsChecked == false)
                { cbxClickMode.IsChecked = true; }
            }
            else
            {
                if (rchb.IsChecked == false
                    && cbxScanMode.IsChecked == false)
                { cbxScanMode.IsChecked = true; }
            }
        }

     
    }
}
