/*
 * Turns a list of order items into display rows for the control's template. Assigning
 * PosOrderItems fires OnPosOrderItemsChanged, which calls OrderGoodsChanged to map each item.
 * ConvertDiscountType picks the discount label and ConvertDiscountedPrice builds the amount text,
 * and the result then replaces ShowOrderGoodsItems with a new list.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.UI.Models;
using MiveDor.Cashier.Common.Enums;
using System;

namespace MiveDor.Cashier.UI.Controls.Order;

public partial class OrderGoodsItem : UserControl
{
    public static readonly DependencyProperty PageSizeProperty =
        DependencyProperty.Register(
            nameof(PageSize),
            typeof(int),
            typeof(OrderGoodsItem));

    public int PageSize
    {
        get { return (int)GetValue(PageSizeProperty); }
        set { SetValue(PageSizeProperty, value); }
    }

    public static readonly DependencyProperty PosOrderItemsProperty = DependencyProperty.Register(nameof(PosOrderItems),
        typeof(List<PosOrderItem>), typeof(OrderGoodsItem), new PropertyMetadata(OnPosOrderItemsChanged));

    public List<PosOrderItem> PosOrderItems
    {
        get => (List<PosOrderItem>)GetValue(PosOrderItemsProperty);
        set => SetValue(PosOrderItemsProperty, value);
    }

    public static readonly DependencyProperty ShowOrderGoodsItemsProperty =
        DependencyProperty.Register(nameof(ShowOrderGoodsItems), typeof(List<ShowOrderGoodsItem>),
            typeof(OrderGoodsItem));

    public List<ShowOrderGoodsItem> ShowOrderGoodsItems
    {
        get => (List<ShowOrderGoodsItem>)GetValue(ShowOrderGoodsItemsProperty);
        set => SetValue(ShowOrderGoodsItemsProperty, value);
    }

    /// <summary>
    /// Runs only when a different value is assigned; adding to or removing from the same List
    /// instance does not rebuild the rows.
    /// </summary>
    private static void OnPosOrderItemsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var orderItem = (OrderGoodsItem)d;
        orderItem.OrderGoodsChanged();
    }

    public OrderGoodsItem()
    {
        InitializeComponent();
    }

    /// <summary>
    /// OriginalPrice is Saleprice times Quantity with two decimals, e.g. 3.5 × 2 gives 7.00, while
    /// DiscountedPrice formats Amount. A new list is assigned rather than the old one changed, so
    /// the property value changes and bindings on ShowOrderGoodsItems are notified.
    /// </summary>
    private void OrderGoodsChanged()
    {
        var tempList = new List<ShowOrderGoodsItem>();

        foreach (var orderItem in PosOrderItems)
        {
            tempList.Add(new ShowOrderGoodsItem
            {
                GoodsName = orderItem.showName,
                GoodsQuantity = orderItem.ShowQuantity,
                UnitName = orderItem.ShowWeightUnitName,
                Price = orderItem.Price,
                PreferentialType = orderItem.FirstPreferentialType,
                DistType = ConvertDiscountType(orderItem),
                DiscountedPrice = ConvertDiscountedPrice(orderItem.Amount, orderItem.CurrentOrderType),
                OriginalPrice = (orderItem.Saleprice * orderItem.Quantity).ToString("F2")
            });
        }

        ShowOrderGoodsItems = new List<ShowOrderGoodsItem>(tempList);
    }

    /// <summary>
    /// 转换折扣方式
    /// </summary>
    /// <param name="order"></param>
    /// <returns></returns>
    public DiscountType ConvertDiscountType(PosOrderItem? order)
    {
        // Returns None for null, or when Discountamount is zero or less. Otherwise the first
        // matching flag wins, in the order member price, special price, manual price, so an item
        // that is both member-priced and manually priced reports MemberPrice.
        if (order == null)
        {
            return DiscountType.None;
        }

        if (order.Discountamount > 0)
        {
            if (order.IsMemberPrice)
            {
                return DiscountType.MemberPrice;
            }

            if (order.IsPreferential)
            {
                return DiscountType.SpecialPrice;
            }

            if (order.IsManualPrice)
            {
                return DiscountType.ChangePrice;
            }
        }

        return DiscountType.None;
    }

    /// <summary>
    /// 转换折扣金额
    /// </summary>
    /// <param name="amount"></param>
    /// <param name="orderType"></param>
    /// <returns></returns>
    public string ConvertDiscountedPrice(decimal amount, SaleOrderType orderType)
    {
        // The sign is dropped and set by the order type instead: Return gets a leading minus.
        // Whole amounts show no decimals and others show two, e.g. -12.5 on a return gives -￥12.50
        // and 8.00 on a sale gives ￥8.
        if (amount < 0m)
        {
            amount = Math.Abs(amount);
        }

        // 退货
        if (orderType == SaleOrderType.Return)
        {
            if (amount % 1 == 0)
            {
                return "-￥" + amount.ToString("F0");
            }
            else
            {
                return "-￥" + amount.ToString("F2");
            }
        }

        if (amount % 1 == 0)
        {
            return "￥" + amount.ToString("F0");
        }
        else
        {
            return "￥" + amount.ToString("F2");
        }
    }
}
