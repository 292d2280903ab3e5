/*
 * Holds a header title, a header amount string and a collection of title/value rows as dependency
 * properties for the control's XAML to display; the code-behind only loads the component.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;

namespace MiveDor.Cashier.UI.Controls.Order;

/// <summary>
/// 订单支付Items
/// </summary>
public partial class OrderPayItemsControl : UserControl
{
    public static readonly DependencyProperty HeaderTitleProperty = DependencyProperty.Register(nameof(HeaderTitle),
        typeof(string), typeof(OrderPayItemsControl), new PropertyMetadata(string.Empty));

    public string HeaderTitle
    {
        get => (string)GetValue(HeaderTitleProperty);
        set => SetValue(HeaderTitleProperty, value);
    }

    public static readonly DependencyProperty HeaderAmountProperty = DependencyProperty.Register(nameof(HeaderAmount),
        typeof(string), typeof(OrderPayItemsControl), new PropertyMetadata(""));

    public string HeaderAmount
    {
        get => (string)GetValue(HeaderAmountProperty);
        set => SetValue(HeaderAmountProperty, value);
    }

    public static readonly DependencyProperty RowItemsProperty = DependencyProperty.Register(nameof(RowItems),
        typeof(ObservableCollection<RowItems>), typeof(OrderPayItemsControl),
        new PropertyMetadata(new ObservableCollection<RowItems>()));

    public ObservableCollection<RowItems> RowItems
    {
        get => (ObservableCollection<RowItems>)GetValue(RowItemsProperty);
        set => SetValue(RowItemsProperty, value);
    }

    public OrderPayItemsControl()
    {
        InitializeComponent();
    }
}

/// <summary>
/// Plain title/value pair without change notification. Later edits to Title or Value are not
/// announced to bindings; adding or removing rows in the ObservableCollection is.
/// OrderPreferentialItems uses this class as well.
/// </summary>
public class RowItems
{
    public string Title { get; set; }

    public string Value { get; set; }
}
