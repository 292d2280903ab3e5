/*
 * Category display settings view: it resolves SettingViewModel from the container and, on every
 * load, hands the categoryPanel element itself to LoadCategory, so the view model works on that
 * panel directly.
 */
using Prism.Ioc;
using MiveDor.Cashier.Client.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace MiveDor.Cashier.Client.Views
{
    /// <summary>
    /// ShowCategoryView.xaml 的交互逻辑
    /// </summary>
    public partial class ShowCategoryView : UserControl
    {
        public ShowCategoryView(IContainerExtension containerProvider)
        {
            InitializeComponent();
            DataContext = containerProvider.Resolve<SettingViewModel>();
            Loaded += ShowCategoryView_Loaded;
        }

        private void ShowCategoryView_Loaded(object sender, RoutedEventArgs e)
        {
            ((DataContext as SettingViewModel)).LoadCategory(categoryPanel);
        }
    }
}
