
/*
 * A text box that turns input into a search trigger: pressing Enter, executing the Search routed
 * command on it, or, with IsRealTime, each text change within MaxLength all go through
 * OnSearchStarted. That method raises the bubbling SearchStarted event carrying the current Text,
 * then executes the bound Command, routing it to CommandTarget when it is a RoutedCommand.
 * Assigning Command hooks its CanExecuteChanged so that IsEnabled follows CanExecute. Loaded and
 * Unloaded can optionally clear the text and take focus.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Product.Controls.Controls;

public class SearchBarTextBox : TextBox, ICommandSource
{
    /// <summary>
    /// Shared command. The binding added in each constructor makes that instance start a search
    /// when this command is executed on it or routed to it from a descendant.
    /// </summary>
    public static RoutedCommand Search { get; }
        = new RoutedCommand("Search", typeof(SearchBarTextBox));

    public SearchBarTextBox()
    {
        // The handler ignores its event arguments, so a parameter sent with the command has no
        // effect; the search always uses Text and CommandParameter.
        CommandBindings.Add(new CommandBinding(Search, (s, e) =>
        {
            this.OnSearchStarted();
        }));

        this.KeyDown += SearchBarTextBox_KeyDown;
        this.Loaded += SearchBarTextBox_Loaded;
        this.Unloaded += SearchBarTextBox_Unloaded;
    }

    private void SearchBarTextBox_Unloaded(object sender, RoutedEventArgs e)
    {
        // Clearing on unload as well as on load means text typed before the box leaves the tree is
        // gone when it returns. With IsRealTime on, either clear passes through OnTextChanged and
        // starts a search with empty text if the text was not already empty.
        if (IsLoadClearText)
            Text = string.Empty;
    }

    private void SearchBarTextBox_Loaded(object sender, RoutedEventArgs e)
    {
        if (IsLoadClearText)
            Text = string.Empty;

        if (IsLoadGotFocus)
        {
            // Selecting all before focusing lets the first keystroke replace any text that was
            // kept.
            SelectAll();
            this.Focus();
        }
    }

    private void SearchBarTextBox_KeyDown(object sender, KeyEventArgs e)
    {
        if (e.Key == Key.Return)
        {
            // Handled keeps Enter from bubbling on to ancestors' KeyDown handlers once the search
            // has started.
            e.Handled = true;
            this.OnSearchStarted();
        }
    }

    public event EventHandler<FunctionEventArgs<string>> SearchStarted
    {
        // Handlers go onto the routed event, so subscribers here and ancestors using AddHandler
        // receive the same bubbling event.
        add { AddHandler(SearchStartedEvent, value); }
        remove { RemoveHandler(SearchStartedEvent, value); }
    }

    public static readonly RoutedEvent SearchStartedEvent =
        EventManager.RegisterRoutedEvent("SearchStarted", RoutingStrategy.Bubble, typeof(EventHandler<FunctionEventArgs<string>>), typeof(SearchBarTextBox));

    #region Aciton





    public static readonly DependencyProperty IcoSourceProperty =
        DependencyProperty.Register("IcoSource", typeof(ImageSource), typeof(SearchBarTextBox), new PropertyMetadata(null));


    public ImageSource IcoSource
    {
        get { return (ImageSource)GetValue(IcoSourceProperty); }
        set { SetValue(IcoSourceProperty, value); }
    }

    /// <summary>
    /// IcoWidth, IcoHeight and IcoMargin are plain CLR properties. They can be set in XAML, but
    /// they cannot be binding targets and raise no change notification.
    /// </summary>
    public double IcoWidth { get; set; }

    public double IcoHeight { get; set; }

    public Thickness IcoMargin { get; set; }

    public static readonly DependencyProperty PlaceholderProperty =
     DependencyProperty.Register("Placeholder", typeof(string), typeof(SearchBarTextBox), new PropertyMetadata(string.Empty));

    public string Placeholder
    {
        get { return (string)GetValue(PlaceholderProperty); }
        set { SetValue(PlaceholderProperty, value); }
    }

    /// <summary>
    /// 是否实时搜索
    /// </summary>
    public static readonly DependencyProperty IsRealTimeProperty =
        DependencyProperty.Register("IsRealTime", typeof(bool), typeof(SearchBarTextBox), new PropertyMetadata(false));

    /// <summary>
    /// 是否实时搜索
    /// </summary>
    public bool IsRealTime
    {
        get { return (bool)GetValue(IsRealTimeProperty); }
        set { SetValue(IsRealTimeProperty, value); }
    }

    public static readonly DependencyProperty ShowTextLimitTipProperty =
       DependencyProperty.Register("ShowTextLimitTip", typeof(Visibility), typeof(SearchBarTextBox), new PropertyMetadata(Visibility.Collapsed));

    public Visibility ShowTextLimitTip
    {
        get { return (Visibility)GetValue(ShowTextLimitTipProperty); }
        set { SetValue(ShowTextLimitTipProperty, value); }
    }

    protected override void OnTextChanged(TextChangedEventArgs e)
    {
        // Base runs first, so TextChanged listeners are notified even when no search follows.
        base.OnTextChanged(e);
        // MaxLength 0 means no limit. With MaxLength 10, text of 12 characters assigned from code
        // starts no search, while typed input is already held to 10 by the base class.
        if (MaxLength > 0 && this.Text.Length > MaxLength)
            return;
        if (IsRealTime)
            this.OnSearchStarted();
    }

    private void OnSearchStarted()
    {
        // The event is raised before the command, so bubbling handlers run first. A handler
        // marking it handled does not stop the command.
        RaiseEvent(new FunctionEventArgs<string>(SearchStartedEvent, this) { Info = Text });

        if (Command != null)
        {
            // A RoutedCommand needs an element to route from, so it gets CommandTarget; other
            // commands take only the parameter.
            if (Command is RoutedCommand routed)
                routed.Execute(CommandParameter, CommandTarget);
            else
                Command.Execute(CommandParameter);
        }
    }

    #endregion


    #region 公用

    /// <summary>
    /// Moving the subscription from the old command to the new one keeps a replaced command from
    /// toggling this box. IsEnabled is not evaluated here; it changes only when the new command
    /// raises CanExecuteChanged.
    /// </summary>
    private static void OnCommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var control = (SearchBarTextBox)d;
        var oldCommand = e.OldValue as ICommand;
        if (oldCommand != null)
        {
            oldCommand.CanExecuteChanged -= control.CanExecuteChanged;
        }

        var newCommand = e.NewValue as ICommand;
        if (newCommand != null)
        {
            newCommand.CanExecuteChanged += control.CanExecuteChanged;
        }
    }

    private void CanExecuteChanged(object sender, EventArgs e)
    {
        // With Command null, IsEnabled is left as it is.
        if (this.Command != null)
        {
            if (Command is RoutedCommand routed)
                this.IsEnabled = routed.CanExecute(CommandParameter, CommandTarget);
            else
                this.IsEnabled = this.Command.CanExecute(CommandParameter);
        }
    }

    /// <summary>
    /// This change callback is what wires CanExecuteChanged, and any way of setting Command,
    /// binding included, goes through it.
    /// </summary>
    public static readonly DependencyProperty CommandProperty = DependencyProperty.Register("Command", typeof(ICommand), typeof(SearchBarTextBox),
        new PropertyMetadata(null, new PropertyChangedCallback(OnCommandChanged)));

    public static readonly DependencyProperty CommandParameterProperty = DependencyProperty.Register("CommandParameter", typeof(object), typeof(SearchBarTextBox), new PropertyMetadata());

    public static readonly DependencyProperty CommandTargetProperty = DependencyProperty.Register("CommandTarget", typeof(IInputElement), typeof(SearchBarTextBox), new PropertyMetadata());

    /// <summary>
    /// If CommandTarget is not set, the associated command executes on the element that currently has focus.
    /// </summary>
    public IInputElement CommandTarget
    {
        get { return (IInputElement)GetValue(CommandTargetProperty); }
        set { SetValue(CommandTargetProperty, value); }
    }

    public ICommand Command
    {
        get { return (ICommand)GetValue(CommandProperty); }
        set { SetValue(CommandProperty, value); }
    }

    public object CommandParameter
    {
        get { return GetValue(CommandParameterProperty); }
        set { SetValue(CommandParameterProperty, value); }
    }

    #endregion

    public static readonly DependencyProperty ShowClearBtnProperty = DependencyProperty.Register(
           "ShowClearBtn",
           typeof(Visibility),
           typeof(SearchBarTextBox),
           new PropertyMetadata(Visibility.Collapsed)
       );

    public Visibility ShowClearBtn
    {
        get
        {
            return (Visibility)GetValue(ShowClearBtnProperty);

        }
        set
        {
            SetValue(ShowClearBtnProperty, value);

        }
    }

    public static readonly DependencyProperty ShowSearchBtnProperty = DependencyProperty.Register(
           "ShowSearchBtn",
           typeof(Visibility),
           typeof(SearchBarTextBox),
           new PropertyMetadata(Visibility.Collapsed)
       );

    public Visibility ShowSearchBtn
    {
        get
        {
            return (Visibility)GetValue(ShowSearchBtnProperty);

        }
        set
        {
            SetValue(ShowSearchBtnProperty, value);

        }
    }
     
    /// <summary>
    /// 加载时清空
    /// </summary>
    public static readonly DependencyProperty IsLoadClearTextProperty = DependencyProperty.Register(
           "IsLoadClearText",
           typeof(bool),
           typeof(SearchBarTextBox),
           new PropertyMetadata(false)
       );

    /// <summary>
    /// 加载时清空
    /// </summary>
    public bool IsLoadClearText
    {
        get
        {
            return (bool)GetValue(IsLoadClearTextProperty);

        }
        set
        {
            SetValue(IsLoadClearTextProperty, value);

        }
    }

    /// <summary>
    /// 加载页面获取焦点
    /// </summary>
    public static readonly DependencyProperty IsLoadGotFocusProperty = DependencyProperty.Register(
           "IsLoadGotFocus",
           typeof(bool),
           typeof(SearchBarTextBox),
           new PropertyMetadata(false)
       );

    /// <summary>
    /// 加载页面获取焦点
    /// </summary>
    public bool IsLoadGotFocus
    {
        get
        {
            return (bool)GetValue(IsLoadGotFocusProperty);

        }
        set
        {
            SetValue(IsLoadGotFocusProperty, value);

        }
    }
}
