/*
 * Shows the held orders from OrderViewModel.Instance as cards and lets the cashier resume one,
 * delete one or clear them all. Init rebuilds the card list from HangOrders and closes the view
 * when none remain; it runs at construction and after each deletion. Each card stores its position
 * in HangOrders as Index, and the click handlers look the order up by that index, so the cards
 * must be rebuilt whenever HangOrders changes. Closing clears a sub-content host chosen by the
 * business version.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Order;
using MiveDor.Cashier.Infrastructure.Global;
using MiveDor.Cashier.Client.ViewModels;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Infrastructure.Helper;
using MiveDor.Cashier.Client.Assests;
using MiveDor.Cashier.UI.View.Extensions;

namespace MiveDor.Cashier.Client.Views.Goods
{
    /// <summary>
    /// GetOrderView.xaml 的交互逻辑
    /// </summary>
    public partial class GetOrderView : UserControl
    {
        public GetOrderView()
        {
            InitializeComponent();
            Init();
        }

        #region 属性设置
        #region PosOrders
        public static readonly DependencyProperty PosOrdersProperty =
         DependencyProperty.Register("PosOrders", typeof(List<PosOrder>), typeof(GetOrderView));

        public List<PosOrder> PosOrders
        {
            get { return (List<PosOrder>)GetValue(PosOrdersProperty); }
            set
            {
                SetValue(PosOrdersProperty, value);
            }
        }
        #endregion

        #region ShowPosOrderItems
        public static readonly DependencyProperty ShowPosOrderItemsProperty =
          DependencyProperty.Register("ShowPosOrderItems", typeof(List<ShowPosOrderItem>), typeof(GetOrderView));

        public List<ShowPosOrderItem> ShowPosOrderItems
        {
            get { return (List<ShowPosOrderItem>)GetValue(ShowPosOrderItemsProperty); }
            set
            {
                SetValue(ShowPosOrderItemsProperty, value);
            }
        }
        #endregion
        #endregion

        private void Init()
        {
            // With no held orders the view closes itself at once. Because Init also runs after
            // deletions, removing the last order closes the view.
            if (OrderViewModel.Instance.HangOrderCount == 0) { Close(); return; }
            var posOrers = new List<ShowPosOrderItem> { };

            this.txtTitle.Text = string.Format("取单({0})", OrderViewModel.Instance.HangOrderCount);
            for (int i = 0; i < OrderViewModel.Instance.HangOrderCount; i++)
            {
                var ord = OrderViewModel.Instance.HangOrders[i];
                var posOrer = new ShowPosOrderItem();

                posOrer.Index = i;
                // Cuts Saledate at its last colon, so a time such as 10:15:30 becomes 10:15. A
                // string with no colon makes LastIndexOf return -1, which Substring rejects.
                posOrer.Date = ord.Saledate.Substring(0, ord.Saledate.LastIndexOf(":"));
                posOrer.Person = ord.Workername;
                posOrer.TotalMoney = "￥" + ord.ActualReceivable.ToString();
                // Strings longer than eight characters get the smaller font. For example,
                // "￥1234.50" is eight characters and stays at 18, while "￥12345.50" is nine and
                // drops to 16.
                if (posOrer.TotalMoney.Length > 8)
                {
                    posOrer.FontSize = 16;
                }
                else
                {
                    posOrer.FontSize = 18;
                }
                // The full order is fetched by Id to get its items. The item-count badge appears
                // only with two or more items, and Hidden keeps its layout space.
                var orders = OrderViewModel.Instance.EnsureHnagEntireOrder(ord.Id).OrderItems;
                if (orders != null && orders.Count > 1)
                {
                    posOrer.TotalNum = "共" + ((int)ord.Totalquantity).ToString() + "件";
                    posOrer.TotalVisibility = Visibility.Visible;
                }
                else
                {
                    posOrer.TotalVisibility = Visibility.Hidden;
                }
                if (!string.IsNullOrEmpty(ord.Memberno))
                {
                    posOrer.Phone = ord.Membermobileno;
                    posOrer.MemberVisibility = Visibility.Visible;
                }
                else
                {
                    posOrer.MemberVisibility = Visibility.Hidden;
                }
                // Shows at most three items. A fourth item adds an "..." row and stops, so a card
                // has at most four rows.
                for (int j = 0; orders != null && j < orders.Count; j++)
                {
                    if (j < 3)
                    {
                        var qty = orders[j].TotalQuantity;

                        // Weighed items (Weightway 1) have their quantity scaled by the ratio from
                        // the item's unit to the configured weigh unit, and that unit name is
                        // appended. For example, a ratio of 1000 turns 1.5 into x1500; "0.###"
                        // keeps up to three decimals.
                        if (orders[j].Weightway == 1)
                            qty *= WeightUnitConvert.GetRatio(orders[j].UnitName, GlobalObject.SaleConfig.WeighUnitType);


                        var unit = "x" + qty.ToString("0.###");
                        if (orders[j].Weightway == 1)
                            unit += GlobalObject.SaleConfig.WeighUnitType;

                        posOrer.OrderItems.Add(
                            new OrderItem
                            {
                                Name = orders[j].showName.ToString(),
                                Unit = unit,
                                EllipsisVisibility = Visibility.Hidden
                            }
                            );
                    }
                    else if (j == 3)
                    {
                        posOrer.OrderItems.Add(
                            new OrderItem
                            {
                                Name = "...",
                                EllipsisVisibility = Visibility.Visible
                            }
                            );
                        break;
                    }
                    else
                        break;
                }
                posOrers.Add(posOrer);
            }
            this.ShowPosOrderItems = posOrers;
        }

        private void Close()
        {
            // The supermarket version hosts this view in a different sub-content area than other
            // versions, so closing must clear the matching one.
            if (GlobalObject.SaleConfig.BusinessVersion == Infrastructure.Model.BusinessVersion.SuperMarket)
                GlobalContainer.ClearSubContent("SuperMarket_SelectGoods");
            else
                GlobalContainer.ClearSubContent("MaskHost");

        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Checks the held order out into the current sale, then refreshes the payment view's
        /// held-order count, hides its search and copies the order's remark into both payment view
        /// models before closing.
        /// </summary>
        private void GetOneOrder(PosOrder order)
        {
            OrderViewModel.Instance.CheckOutPosOrderItem(order);
            GlobalContainer.Resolve<PayMentViewModel>().RefreshHangOrderCount();
            GlobalContainer.Resolve<PayMentViewModel>().SearchVisibility = Visibility.Collapsed;
            GlobalContainer.Resolve<PayMentViewModel>().OrderRemark = order.Remark;
            GlobalContainer.Resolve<MiveDor.Cashier.Client.ViewModels.Pay.Home.PayHomeViewModel>().Remark = order.Remark;
            Close();

        }
        private void DeleteOneOrder(PosOrder order)
        {
            var result = WindowExtension.ShowDialogTopmostMask(new OKCancelDialogResult
            {
                CustomTitle = "删除订单？",
                CustomText = string.Format("确认删除小计金额为¥{0}的挂单？", order.ActualReceivable),
                ConfirmText = "确认删除"
            });
            // Only a confirmed dialog deletes. After deletion the count is refreshed and Init
            // rebuilds the cards so their indexes match HangOrders again.
            if (result.Value)
            {
                OrderViewModel.Instance.DeletePosOrderItem(order);
                GlobalContainer.Resolve<PayMentViewModel>().RefreshHangOrderCount();
                Init();
            }

        }
        private void Clear_Click(object sender, MouseButtonEventArgs e)
        {
            var result = WindowExtension.ShowDialogTopmostMask(new OKCancelDialogResult
            {
                CustomTitle = "清空全部订单？",
                CustomText = "清空后，所有已挂订单无法恢复",
                ConfirmText = "确认清空"
            });
            if (result.Value)
            {
                // After clearing, Init runs again and closes the view once the held-order count is
                // zero.
                OrderViewModel.Instance.DeleteAllPosOrders();
                GlobalContainer.Resolve<PayMentViewModel>().RefreshHangOrderCount();
                Init();
            }
        }

        private void Border_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var ord = ((Border)sender).DataContext as ShowPosOrderItem;
            // Tapping the card and clicking its OK button both resume the same order, found
            // through the card's Index.
            GetOneOrder(OrderViewModel.Instance.HangOrders[ord.Index]);
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            var ord = ((Button)sender).DataContext as ShowPosOrderItem;
            GetOneOrder(OrderViewModel.Instance.HangOrders[ord.Index]);
        }
        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            var ord = ((Button)sender).DataContext as ShowPosOrderItem;
            DeleteOneOrder(OrderViewModel.Instance.HangOrders[ord.Index]);
        }

    }
}
