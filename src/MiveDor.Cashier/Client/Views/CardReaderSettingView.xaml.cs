/*
 * Card reader settings page that takes the SettingViewModel from the Prism container. On load it
 * binds the reader list and initialises card settings. It then shows the test-connection control
 * for one reader type and the COM port panel for every other type, repeating that toggle whenever
 * the selection changes.
 */
using System.Windows.Controls;
using System.Windows;
using MiveDor.Cashier.Client.ViewModels;
using Prism.Ioc;
using MiveDor.Cashier.Infrastructure.Extensions;

namespace MiveDor.Cashier.Client.Views
{
  public partial class CardReaderSettingView
  {
    public CardReaderSettingView(IContainerExtension containerProvider)
    {
      this.InitializeComponent();
      this.DataContext = containerProvider.Resolve<SettingViewModel>();
      this.Loaded += new RoutedEventHandler(this.CardReaderSettingView_Loaded);
    }

    private void CardReaderSettingView_Loaded(object sender, RoutedEventArgs e)
    {
      SettingViewModel dataContext = this.DataContext as SettingViewModel;
      dataContext.BindCardReader();
      dataContext.InitCard();
      // The check runs after BindCardReader and InitCard, so it reads the selection those calls
      // leave.
      if (this.cardType.SelectedItem.ToStringEx() == "明华_U010")
      {
        this.testConn.Visibility = Visibility.Visible;
        this.comVisible.Visibility = Visibility.Collapsed;
      }
      else
      {
        this.testConn.Visibility = Visibility.Collapsed;
        this.comVisible.Visibility = Visibility.Visible;
      }
    }

    private void cardType_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      if (this.cardType.SelectedItem.ToStringEx() == "明华_U010")
      {
        this.testConn.Visibility = Visibility.Visible;
        this.comVisible.Visibility = Visibility.Collapsed;
      }
      else
      {
        this.testConn.Visibility = Visibility.Collapsed;
        this.comVisible.Visibility = Visibility.Visible;
      }
    }
  }
}
