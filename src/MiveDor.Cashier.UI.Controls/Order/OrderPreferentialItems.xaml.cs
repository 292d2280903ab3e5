/*
 * Same shape as OrderPayItemsControl: a header title, header amount text and an
 * ObservableCollection of RowItems, held as dependency properties for the XAML to bind. It reuses
 * the RowItems class declared beside that control in this namespace.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace MiveDor.Cashier.UI.Controls.Order;

/// <summary>
/// 订单优惠区域
/// </summary>
public partial class OrderPreferentialItems : UserControl
{
    public static readonly DependencyProperty HeaderTitleProperty = DependencyProperty.Register(nameof(HeaderTitle),
        typeof(string), typeof(OrderPreferentialItems), new PropertyMetadata(string.Empty));

    public string HeaderTitle
    {
        get => (string)GetValue(HeaderTitleProperty);
        set => SetValue(HeaderTitleProperty, value);
    }
    
    /// <summary>
    /// The amount is text, so the host formats the figure before setting it; it is an empty string
    /// by default.
    /// </summary>
    public static readonly DependencyProperty HeaderAmountProperty = DependencyProperty.Register(nameof(HeaderAmount),
        typeof(string), typeof(OrderPreferentialItems), new PropertyMetadata(""));

    public string HeaderAmount
    {
        get => (string)GetValue(HeaderAmountProperty);
        set => SetValue(HeaderAmountProperty, value);
    }

    public static readonly DependencyProperty RowItemsProperty =
        DependencyProperty.Register(nameof(RowItems), typeof(ObservableCollection<RowItems>),
            typeof(OrderPreferentialItems), new PropertyMetadata(new ObservableCollection<RowItems>()));

    public ObservableCollection<RowItems> RowItems
    {
        get => (ObservableCollection<RowItems>)GetValue(RowItemsProperty);
        set => SetValue(RowItemsProperty, value);
    }

    public OrderPreferentialItems() => InitializeComponent();
}
