/*
 * Pay-type button for merged payment, plus attached properties that let any element, such as this
 * button, carry a number, a title, a command with its parameter, a clear-visibility flag and input
 * money text for its template or bindings to read. The button's code-behind only loads its XAML,
 * and all per-button data lives in these attached values.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MiveDor.Cashier.UI.Controls.Pay.Merge;

/// <summary>
/// 合并支付选择支付方式
/// </summary>
public partial class MergeAddPayType : Button
{
    public MergeAddPayType() => InitializeComponent();
}

/// <summary>
/// Each property pairs a registered field with static Get and Set accessors, the naming that XAML
/// needs to resolve MergeAttachedProperties.Number and the others as attached properties.
/// </summary>
public static class MergeAttachedProperties
{
    /// <summary>
    /// Defaults to 1, not 0, when never set.
    /// </summary>
    public static readonly DependencyProperty NumberProperty =
        DependencyProperty.RegisterAttached("Number", typeof(int), typeof(MergeAttachedProperties),
            new PropertyMetadata(1));

    public static int GetNumber(DependencyObject obj) => (int)obj.GetValue(NumberProperty);

    public static void SetNumber(DependencyObject obj, int value) => obj.SetValue(NumberProperty, value);

    public static readonly DependencyProperty TitleProperty =
        DependencyProperty.RegisterAttached("Title", typeof(string), typeof(MergeAttachedProperties),
            new PropertyMetadata(""));

    public static string GetTitle(DependencyObject obj) => (string)obj.GetValue(TitleProperty);

    public static void SetTitle(DependencyObject obj, string value) => obj.SetValue(TitleProperty, value);

    public static readonly DependencyProperty CommandProperty =
        DependencyProperty.RegisterAttached("Command", typeof(ICommand), typeof(MergeAttachedProperties),
            new PropertyMetadata(default(ICommand)));

    public static ICommand GetCommand(DependencyObject obj) => (ICommand)obj.GetValue(CommandProperty);

    public static void SetCommand(DependencyObject obj, ICommand value) => obj.SetValue(CommandProperty, value);

    /// <summary>
    /// The parameter is stored apart from Command. Nothing here runs the command, so whatever reads
    /// Command must pass this value itself.
    /// </summary>
    public static readonly DependencyProperty CommandParameterProperty =
        DependencyProperty.RegisterAttached("CommandParameter", typeof(object), typeof(MergeAttachedProperties),
            new PropertyMetadata((object)null));

    public static object GetCommandParameter(DependencyObject obj) => obj.GetValue(CommandParameterProperty);

    public static void SetCommandParameter(DependencyObject obj, object value) =>
        obj.SetValue(CommandParameterProperty, value);

    public static readonly DependencyProperty ClearVisProperty =
        DependencyProperty.RegisterAttached("ClearVis", typeof(bool), typeof(MergeAttachedProperties),
            new PropertyMetadata(false));

    public static bool GetClearVis(DependencyObject obj) => (bool)obj.GetValue(ClearVisProperty);

    public static void SetClearVis(DependencyObject obj, bool value) => obj.SetValue(ClearVisProperty, value);

    /// <summary>
    /// Money is held as a string, empty by default, so any parsing is left to whatever reads it.
    /// </summary>
    public static readonly DependencyProperty InputMoneyProperty =
        DependencyProperty.RegisterAttached("InputMoney", typeof(string), typeof(MergeAttachedProperties),
            new PropertyMetadata(""));

    public static string GetInputMoney(DependencyObject obj) => (string)obj.GetValue(InputMoneyProperty);

    public static void SetInputMoney(DependencyObject obj, string value) => obj.SetValue(InputMoneyProperty, value);
}
