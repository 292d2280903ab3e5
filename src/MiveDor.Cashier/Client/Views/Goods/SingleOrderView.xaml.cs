/*
 * Builds a compact card for one order. The card shows the sale time cut at its last colon, the
 * cashier, the receivable total, the item count, the member phone, up to three item rows and a
 * "..." row when there are more. Items come from OrderViewModel.Instance.EnsureHnagEntireOrder for
 * the order's id. Clicking the card or OK passes the constructor's order to GetOrder, and Cancel
 * passes it to DeleteOrder. The owner assigns these callbacks after construction.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using MiveDor.Cashier.Client.ViewModels;
using MiveDor.Cashier.Model.DbEntity;

namespace MiveDor.Cashier.Client.Views.Goods
{
    /// <summary>
    /// SingleOrderView.xaml 的交互逻辑
    /// </summary>
    public partial class SingleOrderView : UserControl
    {
        PosOrder order;
        public SingleOrderView(PosOrder posOrder)
        {
            InitializeComponent();
            order = posOrder;
            // Drops everything from the last colon, so an hours:minutes:seconds ending loses its
            // seconds. A Saledate without any colon gives index -1, and Substring then throws
            // ArgumentOutOfRangeException.
            saleData.Text = posOrder.Saledate.Substring(0, posOrder.Saledate.LastIndexOf(":"));
            txtPerson.Text = posOrder.Workername;//收银员
            var items = OrderViewModel.Instance.EnsureHnagEntireOrder(posOrder.Id).OrderItems;

            //总价
            txttotalMoney.Text = "￥" + posOrder.ActualReceivable.ToString();
            // Totals longer than 8 characters use a smaller font; for example "￥12345.00" has 9
            // characters.
            if (txttotalMoney.Text.Length > 8)
            {
                txttotalMoney.FontSize = 16;
            }
            // The count shows only for more than one item, and the int cast truncates, so 2.5
            // becomes 2. The 42 height only lasts when items is null or empty, because Fill sets
            // its own height otherwise.
            if (items != null && items.Count > 1)
            {
                txttotalNum.Text = "共" + ((int)posOrder.Totalquantity) + "件";
            }
            else
            {
                txttotalNum.Visibility = Visibility.Collapsed;
                grid.Height = 42;
            }

            // The phone is shown only when a member number is present; otherwise the whole member
            // element is collapsed.
            if (!string.IsNullOrEmpty(posOrder.Memberno))
            {
                txtphone.Text = posOrder.Membermobileno;
            }
            else
            {
                txtMember.Visibility = Visibility.Collapsed;
            }
            Fill(items);
        }

        public Action<PosOrder> GetOrder { get; set; }

        public Action<PosOrder> DeleteOrder { get; set; }

        /// <summary>
        /// Height of the extra fourth row that holds the "..." marker.
        /// </summary>
        private readonly int MoreHeight = 15;
        private void Fill(List<PosOrderItem> orderItems)
        {
            if (orderItems == null || orderItems.Count == 0)
            {
                return;
            }
            //处理高度
            if (orderItems.Count == 1)
            {
                grid.Height = 30;
            }
            else
            {
                // Each shown row gets 30, up to three rows, plus MoreHeight when there are more
                // than three items. So 2 items give 60, and 5 items give 90+15=105.
                grid.Height = 30 * (orderItems.Count > 3 ? 3 : orderItems.Count);
                if (orderItems.Count > 3)
                {
                    grid.Height += MoreHeight;
                }
            }

            // Rows are rebuilt with at most four rows: the first three are star-sized, and index 3
            // gets a fixed MoreHeight.
            grid.RowDefinitions.Clear();
            for (int i = 0; i < orderItems.Count; i++)
            {
                if (i > 3)
                {
                    break;
                }
                if (i == 3)
                {
                    grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(MoreHeight) });
                }
                else
                {
                    grid.RowDefinitions.Add(new RowDefinition());
                }
            }

            //内容           
            for (int i = 0; i < orderItems.Count; i++)
            {
                // The fourth item draws "..." in row 3 instead of its name. The negative top
                // margin lifts it by MoreHeight, and the return ends the method, so later items
                // are never drawn.
                if (i > 2)
                {
                    TextBlock moreContent = new TextBlock();
                    moreContent.HorizontalAlignment = HorizontalAlignment.Left;
                    moreContent.VerticalAlignment = VerticalAlignment.Top;
                    moreContent.TextTrimming = TextTrimming.WordEllipsis;
                    moreContent.Text = "...";
                    moreContent.FontSize = 16;
                    moreContent.Margin = new Thickness(0, -MoreHeight, 0, 0);
                    moreContent.Foreground = new SolidColorBrush(Color.FromRgb(66, 66, 66));
                    moreContent.SetValue(Grid.RowProperty, i);
                    moreContent.SetValue(Grid.ColumnProperty, 0);
                    grid.Children.Add(moreContent);
                    return;
                }
                TextBlock content = new TextBlock();
                content.HorizontalAlignment = HorizontalAlignment.Left;
                content.VerticalAlignment = VerticalAlignment.Top;
                content.TextTrimming = TextTrimming.WordEllipsis;
                content.Text = orderItems[i].showName.ToString();
                content.FontSize = 16;
                content.Foreground = new SolidColorBrush(Color.FromRgb(66, 66, 66));
                content.SetValue(Grid.RowProperty, i);
                content.SetValue(Grid.ColumnProperty, 0);
                grid.Children.Add(content);

                TextBlock num = new TextBlock();
                num.HorizontalAlignment = HorizontalAlignment.Right;
                num.VerticalAlignment = VerticalAlignment.Top;
                num.TextTrimming = TextTrimming.WordEllipsis;
                num.FontSize = 16;
                num.Foreground = new SolidColorBrush(Color.FromRgb(66, 66, 66));
                decimal nums = orderItems[i].TotalQuantity;
                //称重商品
                if (orderItems[i].Weightway == 1)
                {
                    // For weighed items (Weightway 1), the quantity is scaled by the ratio from
                    // the item's unit to the configured weigh unit, and that unit is appended as a
                    // smaller run.
                    nums = nums * MiveDor.Cashier.Infrastructure.Helper.WeightUnitConvert.GetRatio(orderItems[i].UnitName, MiveDor.Cashier.Infrastructure.Global.GlobalObject.SaleConfig.WeighUnitType);
                }
                // The "0.###" format keeps at most three decimals and drops trailing zeros, so
                // 1.250 shows as x1.25 and 2 shows as x2.
                num.Inlines.Add("x" + nums.ToString("0.###"));
                if (orderItems[i].Weightway == 1)
                {
                    Run Unit = new Run();
                    Unit.FontSize = 14;
                    Unit.Text = MiveDor.Cashier.Infrastructure.Global.GlobalObject.SaleConfig.WeighUnitType;
                    num.Inlines.Add(Unit);
                }
                num.SetValue(Grid.RowProperty, i);
                num.SetValue(Grid.ColumnProperty, 1);
                grid.Children.Add(num);
            }
        }


        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            // The null-conditional call does nothing until the owner assigns DeleteOrder.
            DeleteOrder?.Invoke(order);
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            GetOrder?.Invoke(order);
        }

        private void Border_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Clicking the card border does the same as OK.
            GetOrder?.Invoke(order);
        }
    }
}
