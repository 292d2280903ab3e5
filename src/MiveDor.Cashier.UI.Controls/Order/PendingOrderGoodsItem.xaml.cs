/*
 * Shows one pending order: its goods, payment types, member flag, order time, receivable amount
 * and total quantity. All values come in through dependency properties set by the host. The only
 * logic is that assigning GoodsInfoList recomputes TotalCount from the goods quantities.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using MiveDor.Cashier.Model.DbEntity;

namespace MiveDor.Cashier.UI.Controls.Order;

/// <summary>
/// 挂单单行商品
/// </summary>
public partial class PendingOrderGoodsItem : UserControl
{
    #region 字段属性

    public static readonly DependencyProperty GoodsInfoListProperty = DependencyProperty.Register(nameof(GoodsInfoList),
        typeof(ObservableCollection<GoodsInfo>), typeof(PendingOrderGoodsItem),
        new PropertyMetadata(null, OnGoodsInfoListChanged));

    public ObservableCollection<GoodsInfo> GoodsInfoList
    {
        get => (ObservableCollection<GoodsInfo>)GetValue(GoodsInfoListProperty);
        set => SetValue(GoodsInfoListProperty, value);
    }

    /// <summary>
    /// Sums GoodsQuantity over the new collection, e.g. quantities 2, 3 and 1 give 6. Only
    /// assigning a collection triggers this: items later added to or removed from the same
    /// ObservableCollection are not counted, and assigning null leaves TotalCount at its last
    /// value.
    /// </summary>
    private static void OnGoodsInfoListChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        if (d is PendingOrderGoodsItem control)
        {
            if (e.NewValue is ObservableCollection<GoodsInfo> list)
            {
                control.TotalCount = list.Sum(x => x.GoodsQuantity);
            }
        }
    }

    public static readonly DependencyProperty PayTypeInfoListProperty = DependencyProperty.Register(
        nameof(PayTypeInfoList), typeof(ObservableCollection<PayTypeInfo>),
        typeof(PendingOrderGoodsItem), new PropertyMetadata(default(ObservableCollection<PayTypeInfo>)));

    public ObservableCollection<PayTypeInfo> PayTypeInfoList
    {
        get => (ObservableCollection<PayTypeInfo>)GetValue(PayTypeInfoListProperty);
        set => SetValue(PayTypeInfoListProperty, value);
    }

    public static readonly DependencyProperty IsMemberProperty = DependencyProperty.Register(nameof(IsMember),
        typeof(bool), typeof(PendingOrderGoodsItem), new PropertyMetadata(default(bool)));

    public bool IsMember
    {
        get => (bool)GetValue(IsMemberProperty);
        set => SetValue(IsMemberProperty, value);
    }

    /// <summary>
    /// The time arrives already formatted as text and is empty by default.
    /// </summary>
    public static readonly DependencyProperty OrderTimeProperty = DependencyProperty.Register(nameof(OrderTime),
        typeof(string), typeof(PendingOrderGoodsItem), new PropertyMetadata(""));

    public string OrderTime
    {
        get => (string)GetValue(OrderTimeProperty);
        set => SetValue(OrderTimeProperty, value);
    }

    /// <summary>
    /// Set by OnGoodsInfoListChanged; it stays 0 until a collection is assigned.
    /// </summary>
    public static readonly DependencyProperty TotalCountProperty = DependencyProperty.Register(nameof(TotalCount),
        typeof(int), typeof(PendingOrderGoodsItem), new PropertyMetadata(0));

    public int TotalCount
    {
        get => (int)GetValue(TotalCountProperty);
        set => SetValue(TotalCountProperty, value);
    }
    
    /// <summary>
    /// Registered with a decimal default of 0m, because a plain 0 would be an int and fail the type
    /// check at registration.
    /// </summary>
    public static readonly DependencyProperty ReceivableAmountProperty = DependencyProperty.Register(nameof(ReceivableAmount),
        typeof(decimal), typeof(PendingOrderGoodsItem), new PropertyMetadata(0m));

    public decimal ReceivableAmount
    {
        get => (decimal)GetValue(ReceivableAmountProperty);
        set => SetValue(ReceivableAmountProperty, value);
    }

    #endregion

    public PendingOrderGoodsItem()
    {
        InitializeComponent();
    }
}
