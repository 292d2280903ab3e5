/*
 * Search box control that reports key presses and debounced text changes to commands bound by its
 * host. The text box's preview left-button handler sets SearchVisibility to Visible, which
 * repaints the border. Only while it is Visible does a text change start a 300 ms wait, after
 * which RealSearchCommand runs with the text; each newer change cancels the pending wait through
 * the shared _cts. TextBox_PreviewKeyDown maps Enter, arrow and page keys to commands, and
 * ExitSearch, also run by the button, clears the text and collapses the search state.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using NLog;
using MiveDor.Cashier.Infrastructure;

namespace MiveDor.Cashier.UI.Controls.CustomText;

/// <summary>
/// 首字母查询文本框
/// </summary>
public partial class FreshSearchText : UserControl
{
    #region 依赖属性

    /// <summary>
    /// Defaults to Collapsed. Setting it through the property wrapper also swaps the background
    /// brush of bd before storing the value: one fixed color when Visible, another for any other
    /// value.
    /// </summary>
    public static readonly DependencyProperty SearchVisibilityProperty = DependencyProperty.Register(
        nameof(SearchVisibility), typeof(Visibility), typeof(FreshSearchText),
        new PropertyMetadata(Visibility.Collapsed));

    public Visibility SearchVisibility
    {
        get => (Visibility)GetValue(SearchVisibilityProperty);
        set
        {
            if (value == Visibility.Visible)
            {
                bd.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFFFFF"));
            }
            else
            {
                bd.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#016BDC"));
            }

            SetValue(SearchVisibilityProperty, value);
        }
    }

    public static readonly DependencyProperty TextProperty =
        DependencyProperty.Register(nameof(Text), typeof(string), typeof(FreshSearchText), new PropertyMetadata(string.Empty));

    public string Text
    {
        get => (string)GetValue(TextProperty);
        set => SetValue(TextProperty, value);
    }

    public static readonly DependencyProperty WaterMarkContentProperty =
        DependencyProperty.Register(nameof(WaterMarkContent), typeof(string), typeof(FreshSearchText),
            new PropertyMetadata("商品名称首字母/名称/条码"));

    public string WaterMarkContent
    {
        get => (string)GetValue(WaterMarkContentProperty);
        set => SetValue(WaterMarkContentProperty, value);
    }

    public static readonly DependencyProperty ControlWidthProperty = DependencyProperty.Register(nameof(ControlWidth),
        typeof(double), typeof(FreshSearchText), new PropertyMetadata(270d));

    public double ControlWidth
    {
        get => (double)GetValue(ControlWidthProperty);
        set => SetValue(ControlWidthProperty, value);
    }

    /// <summary>
    /// Receives the text box's current Text once the wait ends. DoEnterCommand also gets Text on
    /// Enter, while the close and move commands get null.
    /// </summary>
    public static readonly DependencyProperty RealSearchCommandProperty = DependencyProperty.Register(
        nameof(RealSearchCommand), typeof(ICommand), typeof(FreshSearchText), new PropertyMetadata(default(ICommand)));

    public ICommand RealSearchCommand
    {
        get => (ICommand)GetValue(RealSearchCommandProperty);
        set => SetValue(RealSearchCommandProperty, value);
    }

    public static readonly DependencyProperty DoEnterCommandProperty = DependencyProperty.Register(
        nameof(DoEnterCommand), typeof(ICommand), typeof(FreshSearchText), new PropertyMetadata(default(ICommand)));

    public ICommand DoEnterCommand
    {
        get => (ICommand)GetValue(DoEnterCommandProperty);
        set => SetValue(DoEnterCommandProperty, value);
    }

    public static readonly DependencyProperty CloseCheckCommandProperty = DependencyProperty.Register(
        nameof(CloseCheckCommand), typeof(ICommand), typeof(FreshSearchText), new PropertyMetadata(default(ICommand)));

    public ICommand CloseCheckCommand
    {
        get => (ICommand)GetValue(CloseCheckCommandProperty);
        set => SetValue(CloseCheckCommandProperty, value);
    }

    public static readonly DependencyProperty MoveUpCommandProperty = DependencyProperty.Register(nameof(MoveUpCommand),
        typeof(ICommand), typeof(FreshSearchText), new PropertyMetadata(default(ICommand)));

    public ICommand MoveUpCommand
    {
        get => (ICommand)GetValue(MoveUpCommandProperty);
        set => SetValue(MoveUpCommandProperty, value);
    }

    public static readonly DependencyProperty MoveDownCommandProperty = DependencyProperty.Register(
        nameof(MoveDownCommand), typeof(ICommand), typeof(FreshSearchText), new PropertyMetadata(default(ICommand)));

    public ICommand MoveDownCommand
    {
        get => (ICommand)GetValue(MoveDownCommandProperty);
        set => SetValue(MoveDownCommandProperty, value);
    }

    #endregion

    private static readonly Logger _logger =
        LogManager.GetCurrentClassLogger();

    private DateTime _lastKeyDown;
    /// <summary>
    /// Token source for the single pending delayed search; each text change cancels it and replaces
    /// it with a new one.
    /// </summary>
    private CancellationTokenSource? _cts;

    public FreshSearchText()
    {
        InitializeComponent();
        textBox.PreviewKeyDown += TextBox_PreviewKeyDown;
    }


    /// <summary>
    /// Checks run in order: close on empty input, then the payment guard, then Enter, then
    /// up/page-up, then down/page-down. Keys that match none of these are left unhandled, so the
    /// text box still receives them.
    /// </summary>
    private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
    {
        // 输入框为空时，除上下及翻页键外的按键关闭查找框
        if (string.IsNullOrEmpty(textBox.Text)
            && e.Key != Key.Up && e.Key != Key.Prior && e.Key != Key.Down && e.Key != Key.Next)
        {
            // Runs before the payment guard and does not return. With empty text, even Enter or a
            // key pressed during payment triggers the close command and then continues to the
            // checks below.
            CloseCheckCommand?.Execute(null);
        }

        // 付款中忽略非法按键
        if (Infrastructure.Global.PayConfig.IsPayInProgress)
        {
            _logger.Debug($"正在付款中，忽略本次按键[{e.Key}]操作");
            // Every key is marked handled while payment is in progress, so it goes no further
            // along the routed event and no command below runs.
            e.Handled = true;
            return;
        }

        // 回车选择搜索项
        if (e.Key == Key.Return)
        {
            DoEnterCommand?.Execute(Text);
            return;
        }

        //向上Page键移动
        if (e.Key == Key.Up || e.Key == Key.Prior)
        {
            MoveUpCommand?.Execute(null);
            return;
        }

        //向下Page键移动
        if (e.Key == Key.Down || e.Key == Key.Next)
        {
            MoveDownCommand?.Execute(null);
        }
    }
    

    public void SetFocus()
    {
        textBox.Focus();
    }

    /// <summary>
    /// Raises a synthetic left-button preview event with the text box as its source, so handlers
    /// for that event on the text box run as if it had been clicked.
    /// </summary>
    public void TiggerKeyboard()
    {
        var mouseArg = new MouseButtonEventArgs(Mouse.PrimaryDevice, Environment.TickCount, MouseButton.Left)
        {
            RoutedEvent = PreviewMouseLeftButtonDownEvent,
            Source = textBox
        };
        textBox.RaiseEvent(mouseArg);
    }

    public void ExitSearch()
    {
        Text = string.Empty;
        SearchVisibility = Visibility.Collapsed;
    }

    private void textBox_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
        SearchVisibility = Visibility.Visible;
    }

    /// <summary>
    /// Example: typing a at 0 ms and b at 100 ms cancels the first wait, so RealSearchCommand runs
    /// once, near 400 ms, with ab, the Text read after the wait. Changes made while
    /// SearchVisibility is not Visible start no search.
    /// </summary>
    private async void textBox_TextChanged(object sender, TextChangedEventArgs e)
    {
        if (SearchVisibility != Visibility.Visible)
        {
            return;
        }

        _cts?.Cancel(); // 取消前一次查询
        _cts = new CancellationTokenSource();
        var token = _cts.Token;

        try
        {
            await Task.Delay(300, token); // 300ms debounce
            RealSearchCommand?.Execute(Text);
        }
        catch (TaskCanceledException)
        {
        }
    }

    private void Button_Click(object sender, RoutedEventArgs e)
    {
        ExitSearch();
    }
}
