/*
 * A touch keypad whose buttons carry their key as a Tag string. Any tag except "-3" is handed to
 * CustomKeyboardHelper.HandleInput. "-3" is the confirm key: it runs EnterCommand with
 * EnterCommandParameter when a command is bound, and otherwise sends an Enter keystroke that the
 * focused control receives as if typed. ShowDecimalPoint, RemainingAmount and IsShowDifference are
 * only stored here for the XAML to bind to.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MiveDor.Cashier.UI.Resource.Controls;

namespace MiveDor.Cashier.UI.Controls
{
    /// <summary>
    /// FreshWeightMergeKeyBoard.xaml 的交互逻辑
    /// </summary>
    public partial class FreshWeightMergeKeyBoard : UserControl
    {
        #region ctor
        public FreshWeightMergeKeyBoard()
        {
            InitializeComponent();
        }
        #endregion

        #region 依赖属性

        /// <summary>
        /// The default caption is the Chinese word for confirm; each use can replace it.
        /// </summary>
        public static readonly DependencyProperty ConfirmButtonContentProperty = DependencyProperty.Register("ConfirmButtonContent", typeof(string),
            typeof(FreshWeightMergeKeyBoard), new PropertyMetadata("确定"));

        public string ConfirmButtonContent
        {
            get { return (string)GetValue(ConfirmButtonContentProperty); }
            set { SetValue(ConfirmButtonContentProperty, value); }
        }

        /// <summary>
        /// A plain CLR property, not a dependency property, so it cannot be the target of a binding
        /// and changing it raises no notification.
        /// </summary>
        public bool IsDisable { get; set; } = false;

        public static readonly DependencyProperty EnterCommandProperty = DependencyProperty.Register("EnterCommand",
            typeof(ICommand), typeof(FreshWeightMergeKeyBoard), new PropertyMetadata(null));

        public ICommand EnterCommand
        {
            get { return (ICommand)GetValue(EnterCommandProperty); }
            set { this.SetValue(EnterCommandProperty, value); }
        }

        public static readonly DependencyProperty EnterCommandParameterProperty = DependencyProperty.Register("EnterCommandParameter",
            typeof(object), typeof(FreshWeightMergeKeyBoard), new PropertyMetadata(null));

        public object EnterCommandParameter
        {
            get { return GetValue(EnterCommandParameterProperty); }
            set { SetValue(EnterCommandParameterProperty, value); }
        }

        public static readonly DependencyProperty ShowDecimalPointProperty = DependencyProperty.Register("ShowDecimalPoint", typeof(bool), typeof(FreshWeightMergeKeyBoard), new PropertyMetadata(true));

        public bool ShowDecimalPoint
        {
            get { return (bool)GetValue(ShowDecimalPointProperty); }
            set { SetValue(ShowDecimalPointProperty, value); }
        }

        public static readonly DependencyProperty RemainingAmountProperty = DependencyProperty.Register("RemainingAmount",
            typeof(decimal), typeof(FreshWeightMergeKeyBoard), new PropertyMetadata(decimal.Zero));

        public decimal RemainingAmount
        {
            get { return (decimal)GetValue(RemainingAmountProperty); }
            set { this.SetValue(RemainingAmountProperty, value); }
        }

        public static readonly DependencyProperty IsShowDifferenceProperty = DependencyProperty.Register("IsShowDifference", typeof(bool), typeof(FreshWeightMergeKeyBoard), new PropertyMetadata(false));
        /// <summary>
        /// 是否显示会员卡金额和订单金额的差额
        /// </summary>
        public bool IsShowDifference
        {
            get { return (bool)GetValue(IsShowDifferenceProperty); }
            set { SetValue(IsShowDifferenceProperty, value); }
        }
        #endregion

        #region 事件
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // The sender must be a Button with a non-null Tag, otherwise the cast or ToString
            // throws.
            var item = (sender as Button).Tag.ToString();
            switch (item)
            {
                case "-3":
                    {
                        if (this.EnterCommand == null)
                        {
                            // 13 is the Win32 virtual-key code for Enter. The first call presses
                            // it (flags 0) and the second releases it (flag 2, key-up), so a full
                            // keystroke is delivered.
                            KeyBoard_Event.keybd_event(13, 0, 0, 0);
                            KeyBoard_Event.keybd_event(13, 0, 2, 0);
                        }
                        else
                        {
                            // A bound command takes priority over the simulated key, so each click
                            // produces only one confirm action.
                            this.EnterCommand.Execute(EnterCommandParameter);
                        }
                        break;
                    }
                default:
                    {
                        // Every other tag is interpreted by the shared helper, so this control
                        // keeps no typed text or value of its own.
                        CustomKeyboardHelper.HandleInput(item);
                        break;
                    }
            }
        }
        #endregion
    }
}
