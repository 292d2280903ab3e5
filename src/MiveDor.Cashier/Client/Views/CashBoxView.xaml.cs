/*
 * Cash box settings page that uses the SettingViewModel from the Prism container as its
 * DataContext and has it query the cash box configuration when loaded.
 */
using System.Windows;
using MiveDor.Cashier.Infrastructure.Helper;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Service;
using MiveDor.Cashier.UI.Controls;
using MiveDor.Cashier.Client.ViewModels;
using Prism.Ioc;

namespace MiveDor.Cashier.Client.Views
{
  /// <summary>
  /// 钱箱配置
  /// </summary>
  public partial class CashBoxView
  {
    public CashBoxView(IContainerExtension containerProvider)
    {
      this.InitializeComponent();
      this.DataContext = containerProvider.Resolve<SettingViewModel>();
      this.Loaded += new RoutedEventHandler(this.CashBoxView_Loaded);
    }

    /// <summary>
    /// Runs on every Loaded, so showing the view again queries the configuration again.
    /// </summary>
    private void CashBoxView_Loaded(object sender, RoutedEventArgs e)
    {
      (this.DataContext as SettingViewModel).QueryCashBoxConfig();
    }
  }
}
