/*
 * Shows a price-increase list and reports the outcome through one callback. It reports true when
 * the button wired to CustomButton_Click is clicked and false when the shared view model's
 * subtitle-bar close command fires. The close command is installed on Loaded, and only when the
 * DataContext is a MorePayViewModel.
 */
using MiveDor.Cashier.Client.ViewModels;
using System;
using System.Windows;
using System.Windows.Controls;

namespace MiveDor.Cashier.Client.Views
{
    /// <summary>
    /// PriceIncreaseView.xaml 的交互逻辑
    /// </summary>
    public partial class PriceIncreaseView : UserControl
    {

        private Action<bool> ClosePriceIncreaseViewAction;
        public PriceIncreaseView(Action<bool> closePriceIncreaseViewAction)
        {
            InitializeComponent();
            ClosePriceIncreaseViewAction = closePriceIncreaseViewAction;
            // Assigns an empty handler, so check-all on the list triggers nothing in this view.
            priceIncreaseList.CheckAllEvent = v =>
            {
            };


            Loaded += PriceIncreaseView_Loaded;
        }

        private void PriceIncreaseView_Loaded(object sender, RoutedEventArgs e)
        {
            if (DataContext is MorePayViewModel viewmodel)
            {
                viewmodel.SubTitleBarCloseCommand = new Prism.Commands.DelegateCommand(() =>
                {
                    ClosePriceIncreaseViewAction?.Invoke(false);
                });
            }
        }

        private void CustomListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }

        private void CustomButton_Click(object sender, RoutedEventArgs e)
        {
            ClosePriceIncreaseViewAction?.Invoke(true);
        }
    }
}
