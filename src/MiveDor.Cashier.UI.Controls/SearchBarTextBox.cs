/*
 * Provides a search text box that starts a search in three ways: pressing Enter, executing the
 * static Search routed command on it, or any change of Text while IsRealTime is true. Each start
 * goes through OnSearchStarted. That method first raises the bubbling SearchStarted event with the
 * current text in FunctionEventArgs.Info, then executes the bound Command. The icon, placeholder
 * and button-visibility properties are only stored here. IsLoadClearText empties the text on both
 * Loaded and Unloaded.
 */
using System;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Input;

namespace MiveDor.Cashier.UI.Controls
{
    /// <summary>
    /// 自定义查询框
    /// </summary>
    public class SearchBarTextBox : TextBox, ICommandSource
    {
        /// <summary>
        /// Registered with this type as owner. The CommandBinding added in the constructor makes
        /// executing Search on this box, or routing it through this box, call OnSearchStarted.
        /// </summary>
        public static RoutedCommand Search { get; } = new RoutedCommand("Search", typeof(SearchBarTextBox));

        /// <summary>
        /// Uses the generic FrameworkElementAutomationPeer in place of the peer the TextBox base
        /// class would create.
        /// </summary>
        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return new FrameworkElementAutomationPeer(this);
        }

        public SearchBarTextBox()
        {
            // The binding has no CanExecute handler, so WPF treats Search as executable whenever
            // it reaches this box.
            CommandBindings.Add(new CommandBinding(Search, (s, e) => { OnSearchStarted(); }));
            KeyDown += SearchBarTextBox_KeyDown;
            Loaded += SearchBarTextBox_Loaded;
            Unloaded += SearchBarTextBox_Unloaded;
        }

        /// <summary>
        /// Clearing Text raises OnTextChanged. With IsRealTime also true, each load or unload
        /// therefore fires a search whose Info is an empty string.
        /// </summary>
        private void SearchBarTextBox_Unloaded(object sender, RoutedEventArgs e)
        {
            if (IsLoadClearText) Text = string.Empty;
        }

        private void SearchBarTextBox_Loaded(object sender, RoutedEventArgs e)
        {
            if (IsLoadClearText) Text = string.Empty;
        }

        /// <summary>
        /// Only Return starts a search. Marking it handled stops the same key event from being
        /// processed further.
        /// </summary>
        private void SearchBarTextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                e.Handled = true;
                OnSearchStarted();
            }
        }

        /// <summary>
        /// 搜索开始
        /// </summary>
        public event EventHandler<FunctionEventArgs<String>> SearchStarted
        {
            // Handlers go straight onto the routed event, so handlers added here and ancestors
            // listening for SearchStartedEvent receive the same bubbling event.
            add => AddHandler(SearchStartedEvent, value);
            remove => RemoveHandler(SearchStartedEvent, value);
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            // In real-time mode, each keystroke that changes the text starts a search, so a bound
            // command runs once per character typed.
            if (IsRealTime)
                OnSearchStarted();
        }

        private void OnSearchStarted()
        {
            // Event handlers run before the command, and Info is a snapshot of Text at this
            // moment. A handler that marks the event handled only stops the bubbling; the command
            // below still runs.
            RaiseEvent(new FunctionEventArgs<String>(SearchStartedEvent, this) { Info = Text });
            ICommand command = Command;
            if (command != null)
            {

                if (command is RoutedCommand routedCommand)
                    routedCommand.Execute(CommandParameter, CommandTarget);
                else
                    command.Execute(CommandParameter);
            }
        }

        /// <summary>
        /// 搜索事件
        /// </summary>
        public static readonly RoutedEvent SearchStartedEvent =
            EventManager.RegisterRoutedEvent("SearchStarted", RoutingStrategy.Bubble, typeof(EventHandler<FunctionEventArgs<String>>),
                typeof(SearchBarTextBox));

        /// <summary>
        /// 搜索图片
        /// </summary>
        public static readonly DependencyProperty IcoSourceProperty =
            DependencyProperty.Register("IcoSource", typeof(System.Windows.Media.ImageSource), typeof(SearchBarTextBox),
                new PropertyMetadata(new System.Windows.Media.Imaging.BitmapImage()));

        /// <summary>
        /// 搜索图片
        /// </summary>
        public System.Windows.Media.ImageSource IcoSource
        {
            // With no value set, this returns the registration default: one empty BitmapImage
            // shared by every SearchBarTextBox instance.
            get { return (System.Windows.Media.ImageSource)GetValue(IcoSourceProperty); }
            set { SetValue(IcoSourceProperty, value); }
        }

        /// <summary>
        /// 搜索图片宽度
        /// </summary>
        public double IcoWidth { get; set; }
        /// <summary>
        /// 搜索图片高度
        /// </summary>
        public double IcoHeight { get; set; }
        /// <summary>
        /// 搜索图片边距
        /// </summary>
        public Thickness IcoMargin { get; set; }

        /// <summary>
        /// 占位符
        /// </summary>
        public static readonly DependencyProperty PlaceholderProperty =
            DependencyProperty.Register("Placeholder", typeof(String), typeof(SearchBarTextBox), new PropertyMetadata(String.Empty));
        /// <summary>
        /// 占位符
        /// </summary>
        public string Placeholder
        {
            get { return (string)GetValue(PlaceholderProperty); }
            set { SetValue(PlaceholderProperty, value); }
        }

        /// <summary>
        /// 实时性
        /// </summary>
        public static readonly DependencyProperty IsRealTimeProperty =
            DependencyProperty.Register("IsRealTime", typeof(bool), typeof(SearchBarTextBox), new PropertyMetadata(false));
        /// <summary>
        /// 实时性
        /// </summary>
        public bool IsRealTime
        {
            get { return (bool)GetValue(IsRealTimeProperty); }
            set { SetValue(IsRealTimeProperty, value); }
        }

        #region Command

        /// <summary>
        /// Command
        /// </summary>
        public static readonly DependencyProperty CommandProperty =
           DependencyProperty.Register("Command", typeof(ICommand), typeof(SearchBarTextBox), new PropertyMetadata(null, OnCommandChanged));

        /// <summary>
        /// Passed unchanged to Execute and CanExecute. Changing it does not re-evaluate IsEnabled,
        /// which only updates when the command raises CanExecuteChanged.
        /// </summary>
        public static readonly DependencyProperty CommandParameterProperty =
            DependencyProperty.Register("CommandParameter", typeof(Object), typeof(SearchBarTextBox), new PropertyMetadata(null));

        public static readonly DependencyProperty CommandTargetProperty =
            DependencyProperty.Register("CommandTarget", typeof(IInputElement), typeof(SearchBarTextBox), new PropertyMetadata(null));

        /// <summary>
        /// 操作
        /// </summary>
        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        /// <summary>
        /// 参数
        /// </summary>
        public object CommandParameter
        {
            get => GetValue(CommandParameterProperty);
            set => SetValue(CommandParameterProperty, value);
        }

        public IInputElement CommandTarget
        {
            get => (IInputElement)GetValue(CommandTargetProperty);
            set => SetValue(CommandTargetProperty, value);
        }

        /// <summary>
        /// Keeps a single CanExecuteChanged subscription, on the current command. Setting Command
        /// to null removes the old subscription and leaves IsEnabled as it was.
        /// </summary>
        private static void OnCommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SearchBarTextBox hcr = (SearchBarTextBox)d;

            if (e.OldValue is ICommand oldCommand)
            {
                oldCommand.CanExecuteChanged -= hcr.CanExecuteChanged;
            }

            if (e.NewValue is ICommand newCommand)
            {
                newCommand.CanExecuteChanged += hcr.CanExecuteChanged;
            }
        }
        /// <summary>
        /// IsEnabled follows CanExecute, so a command that cannot execute also blocks typing and,
        /// with it, real-time searching.
        /// </summary>
        private void CanExecuteChanged(object sender, EventArgs e)
        {
            if (Command == null) return;
            if (Command is RoutedCommand routedCommand)
                IsEnabled = routedCommand.CanExecute(CommandParameter, CommandTarget);
            else
                IsEnabled = Command.CanExecute(CommandParameter);
        }
        #endregion


        /// <summary>
        /// 是否显示清除按钮
        /// </summary>
        public static readonly DependencyProperty ShowClearBtnProperty =
             DependencyProperty.Register("ShowClearBtn", typeof(Visibility), typeof(SearchBarTextBox), new PropertyMetadata(Visibility.Collapsed));

        /// <summary>
        /// 是否显示清除按钮
        /// </summary>
        public Visibility ShowClearBtn
        {
            // Typed as Visibility rather than bool; like ShowSearchBtn, it defaults to Collapsed.
            get { return (Visibility)GetValue(ShowClearBtnProperty); }
            set { SetValue(ShowClearBtnProperty, value); }
        }

        /// <summary>
        /// 是否显示搜索按钮
        /// </summary>
        public static readonly DependencyProperty ShowSearchBtnProperty =
             DependencyProperty.Register("ShowSearchBtn", typeof(Visibility), typeof(SearchBarTextBox), new PropertyMetadata(Visibility.Collapsed));

        /// <summary>
        /// 是否显示搜索按钮
        /// </summary>
        public Visibility ShowSearchBtn
        {
            get { return (Visibility)GetValue(ShowSearchBtnProperty); }
            set { SetValue(ShowSearchBtnProperty, value); }
        }

        /// <summary>
        /// 加载完成之后是否清除文本输入框(解决文本有时不显示问题)
        /// </summary>
        public static readonly DependencyProperty IsLoadClearTextProperty =
             DependencyProperty.Register("IsLoadClearText", typeof(bool), typeof(SearchBarTextBox), new PropertyMetadata(false));

        /// <summary>
        /// 加载完成之后是否清除文本输入框(解决文本有时不显示问题)
        /// </summary>
        public bool IsLoadClearText
        {
            get { return (bool)GetValue(IsLoadClearTextProperty); }
            set { SetValue(IsLoadClearTextProperty, value); }
        }
    }

    /// <summary>
    /// Carries the data for SearchStarted. Only the (RoutedEvent, object) constructor sets the
    /// routed event and source; the info-only one fills Info and leaves those at the base defaults.
    /// </summary>
    public class FunctionEventArgs<T> : RoutedEventArgs
    {
        /// <summary>
        /// 附加信息
        /// </summary>
        public T Info { get; set; }

        public FunctionEventArgs(T info)
        {
            Info = info;
        }

        public FunctionEventArgs(RoutedEvent routedEvent, object source) : base(routedEvent, source) { }
    }
}
