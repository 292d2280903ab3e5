/*
 * Ticket-type settings view whose TicketTypeViewModel DataContext comes from outside. Each load
 * collapses five purchase-related elements. When payTicket's selection changes while chkPayTicket
 * is ticked, the view applies the first print configuration.
 */
using MiveDor.Cashier.Client.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace MiveDor.Cashier.Client.Views
{
    /// <summary>
    /// TicketTypeView.xaml 的交互逻辑
    /// </summary>
    public partial class TicketTypeView : UserControl
    {
        public TicketTypeView()
        {
            InitializeComponent();
            Loaded += TicketTypeView_Loaded;
        }

       

        private void TicketTypeView_Loaded(object sender, RoutedEventArgs e)
        {    
            // These are collapsed in code on every Loaded, which overrides whatever visibility the
            // markup gave them.
            buycika.Visibility = Visibility.Collapsed;
            buylipinka.Visibility = Visibility.Collapsed;
            cikaFree.Visibility = Visibility.Collapsed;
            buyPachage.Visibility = Visibility.Collapsed;
            buyPlusMember.Visibility = Visibility.Collapsed;
        }

       

       

        private void payTicket_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (chkPayTicket.IsChecked == true)
            {
                var ct = DataContext as TicketTypeViewModel;
                // Always picks index 0, so PrintTicketConfigs must hold at least one entry here.
                ct.PrintTicketChecked(ct.PrintTicketConfigs[0]);
            }

          
        }
    }
}
