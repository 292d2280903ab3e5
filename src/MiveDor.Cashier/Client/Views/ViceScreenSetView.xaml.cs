/*
 * Vice-screen settings view. It resolves SettingViewModel from the injected container as its data
 * context and calls LoadViceScreenSettingInfo on each Loaded event, so the settings are loaded
 * every time the view loads.
 */
using Prism.Ioc;
using MiveDor.Cashier.Client.ViewModels;

namespace MiveDor.Cashier.Client.Views
{
    /// <summary>
    /// ViceScreenSetView.xaml 的交互逻辑
    /// </summary>
    public partial class ViceScreenSetView
    {
        public ViceScreenSetView(IContainerExtension containerProvider)
        {
            InitializeComponent();
            DataContext = containerProvider.Resolve<SettingViewModel>();
            this.Loaded += SecondScreenSetView_Loaded;
        }

        private void SecondScreenSetView_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            (DataContext as SettingViewModel).LoadViceScreenSettingInfo();
        }
    }
}
