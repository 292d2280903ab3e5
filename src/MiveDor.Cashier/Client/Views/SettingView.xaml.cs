/*
 * Settings shell view whose DataContext is supplied from outside; on every Loaded it calls
 * SetBoolValue, so the DataContext must already be a SettingViewModel or the call throws.
 */
using Prism.Ioc;
using MiveDor.Cashier.Client.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace MiveDor.Cashier.Client.Views
{
    /// <summary>
    /// SettingView.xaml 的交互逻辑
    /// </summary>
    public partial class SettingView : UserControl
    {
        public SettingView()
        {
            InitializeComponent();
            Loaded += SettingView_Loaded;
        }

        private void SettingView_Loaded(object sender, RoutedEventArgs e)
        {
            (DataContext as SettingViewModel).SetBoolValue();
        }
    }
}
