/*
 * Shows the products in posProductModels as a grid of shopping-bag buttons and adds the chosen one
 * to the current order. The grid is rebuilt on every Loaded, so posProductModels must be set
 * before the view is shown, and Unloaded resets the keyboard selection to the first bag. Keys are
 * read from the txtFocus element, which gets focus after loading. Choosing a bag, pressing Escape,
 * or a left click that reaches the view publishes UnLoadSubContentEvent to close it.
 */
using MiveDor.Cashier.Client.ViewModels;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Core.Event;
using MiveDor.Cashier.Dtos.Enums;
using MiveDor.Cashier.Dtos.Product;
using MiveDor.Cashier.UI.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace MiveDor.Cashier.Client.Views
{
    /// <summary>
    /// ShoppingBagView.xaml 的交互逻辑
    /// </summary>
    public partial class ShoppingBagView : UserControl
    {
        public List<PosProductModelDto> posProductModels { get; set; }

        public ShoppingBagView()
        {
            InitializeComponent();


            this.MouseLeftButtonDown += ShoppingBagView_MouseLeftButtonDown;
            this.Loaded += ShoppingBagView_Loaded;
            this.Unloaded += ShoppingBagView_Unloaded;
            txtFocus.PreviewKeyUp += TxtFocus_PreviewKeyUp;
        }

        /// <summary>
        /// Index into uniformGrid.Children of the bag selected by keyboard; clicking a bag with the
        /// mouse does not update it.
        /// </summary>
        private int selectedIndex = 0;
        /// <summary>
        /// Left stops at the first bag while Right wraps to the first after the last. With no bags,
        /// these keys and Enter do nothing.
        /// </summary>
        private void TxtFocus_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            if ((e.Key == Key.Left || e.Key == Key.Right || e.Key == Key.Return) && uniformGrid.Children.Count == 0)
            {
                e.Handled = true;
                return;
            }
            if (e.Key == Key.Left)
            {
                if (selectedIndex > 0)
                {
                    selectedIndex--;
                }
                ((uniformGrid.Children[selectedIndex] as CustomRadionButton)).IsChecked = true;
            }
            else if (e.Key == Key.Right)
            {
                selectedIndex++;
                if (selectedIndex >= uniformGrid.Children.Count)
                {
                    selectedIndex = 0;
                }
                ((uniformGrid.Children[selectedIndex] as CustomRadionButton)).IsChecked = true;
            }
            else if (e.Key == Key.Return)
            {
                // Passes null event args, which is enough because CustomButton_Click reads only
                // the sender's Tag.
                CustomButton_Click(uniformGrid.Children[selectedIndex], null);
            }
            else if (e.Key == Key.Escape)
            {
                // Escape closes the view without adding anything to the order.
                GlobalContainer.Resolve<Prism.Events.IEventAggregator>().GetEvent<UnLoadSubContentEvent>().Publish(null);
            }
            // Every key, including ones not handled above, is marked handled so the preview event
            // does not route any further.
            e.Handled = true;
        }

        private void ShoppingBagView_Unloaded(object sender, RoutedEventArgs e)
        {
            selectedIndex = 0;
        }

        private void ShoppingBagView_Loaded(object sender, RoutedEventArgs e)
        {
            uniformGrid.Children.Clear();
            if (posProductModels != null)
            {
                // Bags are sorted by ascending salePrice, so with prices 3.0 and 1.5 the 1.5 bag
                // comes first and is checked by default. A product named "Bag" with spec "L" is
                // labelled "Bag(L)".
                foreach (var item in posProductModels.OrderBy(o => o.salePrice).ToList())
                {
                    var btn = new CustomRadionButton()
                    {
                        Content = string.IsNullOrEmpty(item.specName) ? item.name : item.name + "(" + item.specName + ")",
                        ProductPrice = item.salePrice,
                        Template = (ControlTemplate)FindResource("ShoppingBagTemplate"),
                        Tag = item,
                        NomalImageSource = new BitmapImage(new Uri("pack://application:,,,/MiveDor.Cashier.UI;component/Images/Pay/gouwudai@2x.png")),
                        Width = 190,
                        Height = 200,
                    };
                    btn.Click += CustomButton_Click;
                    uniformGrid.Children.Add(btn);
                }
            }
            if (uniformGrid.Children.Count > 0)
            {
                (uniformGrid.Children[0] as CustomRadionButton).IsChecked = true;
            }

            // Focus is queued on the dispatcher instead of being set directly, so it is applied
            // after the current load pass has finished; the key handling depends on txtFocus
            // having focus.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                txtFocus.Focus();
            }));
        }

        /// <summary>
        /// Left clicks that reach the view unhandled, such as on empty space around the bags, close
        /// it.
        /// </summary>
        private void ShoppingBagView_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            GlobalContainer.Resolve<Prism.Events.IEventAggregator>().GetEvent<UnLoadSubContentEvent>().Publish(null);
            e.Handled = true;
        }

        private void CustomButton_Click(object sender, RoutedEventArgs e)
        {
            var btn = sender as RadioButton;
            PosProductModelDto posProduct = btn.Tag as PosProductModelDto;
            // The item is added with a weight of 0.000 and WeightStatus.AutoFromComputer, and then
            // the view closes through the event.
            OrderViewModel.Instance.AddOrderItem(posProduct, 0.000m, WeightStatus.AutoFromComputer);
            GlobalContainer.Resolve<Prism.Events.IEventAggregator>().GetEvent<UnLoadSubContentEvent>().Publish(null);
        }
    }
}
