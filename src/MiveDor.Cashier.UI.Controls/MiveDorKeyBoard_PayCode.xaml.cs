/*
 * An on-screen keypad whose buttons share one click handler and are told apart by their Tag text.
 * Tag "-3" is the confirm key: it runs EnterCommand with EnterCommandParameter when a command is
 * bound, and otherwise simulates an Enter press and release so the focused element receives it.
 * Every other tag is handed to CustomKeyboardHelper.HandleInput.
 */
using MiveDor.Cashier.UI.Resource.Controls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MiveDor.Cashier.UI.Controls
{
    /// <summary>
    /// MiveDorKeyBoard_PayCode.xaml 的交互逻辑
    /// </summary>
    public partial class MiveDorKeyBoard_PayCode : UserControl
    {
        /// <summary>
        /// 输入是否禁用
        /// </summary>
        public bool IsDisable { get; set; }

        /// <summary>
        /// A plain CLR property with no change notification, so a value set after a binding has
        /// read it is not pushed to the view.
        /// </summary>
        public string ConfirmButtonContent { get; set; } = "确定";

        public MiveDorKeyBoard_PayCode()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // The sender must be a Button with a Tag set, or this line throws a
            // NullReferenceException.
            var num = (sender as Button).Tag.ToString();
            if (num == "-3")
            {
                if (EnterCommand == null)
                {
                    //模拟回车键
                    KeyBoard_Event.keybd_event(13, 0, 0, 0);
                    // The second call, with flag 2, is the key-up that pairs with the press above
                    // so Enter is not left held down.
                    KeyBoard_Event.keybd_event(13, 0, 2, 0);
                }
                else
                {
                    // With a command bound, no key event is simulated at all.
                    EnterCommand.Execute(EnterCommandParameter);
                }

            }
            else
            {
                CustomKeyboardHelper.HandleInput(num);
            }
        }

        #region 依赖属性
        public static readonly DependencyProperty EnterCommandProperty = DependencyProperty.Register("EnterCommand", typeof(ICommand), typeof(MiveDorKeyBoard_PayCode), new PropertyMetadata(null));
        public static readonly DependencyProperty EnterCommandParameterProperty = DependencyProperty.Register("EnterCommandParameter", typeof(object), typeof(MiveDorKeyBoard_PayCode), new PropertyMetadata(null));
        public ICommand EnterCommand
        {
            set
            {
                SetValue(EnterCommandProperty, value);
            }
            get
            {
                return (ICommand)GetValue(EnterCommandProperty);
            }
        }
  
        public object EnterCommandParameter
        {
            set
            {
                SetValue(EnterCommandParameterProperty, value);
            }
            get
            {
                return GetValue(EnterCommandParameterProperty);
            }
        }
        #endregion
        
    }
}
