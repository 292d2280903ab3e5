/*
 * Customer display settings page that binds to the SettingViewModel from the Prism container and
 * calls SetCustomerShowInfo on it each time the view loads.
 */
using MiveDor.Cashier.Client.ViewModels;
using Prism.Ioc;
using System.Windows;

namespace MiveDor.Cashier.Client.Views
{
  /// <summary>
  /// 客显设置
  /// </summary>
  public partial class ClientShowSetView
  {
    public ClientShowSetView(IContainerExtension containerProvider)
    {
      this.InitializeComponent();
      this.DataContext = containerProvider.Resolve<SettingViewModel>();
      this.Loaded += new RoutedEventHandler(this.ClientShowSetView_Loaded);
    }

    private void ClientShowSetView_Loaded(object sender, RoutedEventArgs e)
    {
      (this.DataContext as SettingViewModel).SetCustomerShowInfo();
    }
  }
}
