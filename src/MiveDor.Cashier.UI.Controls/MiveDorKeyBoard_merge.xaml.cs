/*
 * An on-screen keypad whose buttons share one click handler keyed on each button's Tag. Tag "-3"
 * runs EnterCommand with EnterCommandParameter, or simulates an Enter press and release when no
 * command is bound. Any other tag goes to CustomKeyboardHelper.HandleInput. The remaining members
 * are dependency properties that let a view bind commands, a validation flag, an amount, an input
 * flag and a button state into the keypad. The code here reads only EnterCommand and
 * EnterCommandParameter.
 */
using MiveDor.Cashier.UI.Resource.Controls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MiveDor.Cashier.UI.Controls
{
    /// <summary>
    /// MiveDorKeyBoard_merge.xaml 的交互逻辑
    /// </summary>
    public partial class MiveDorKeyBoard_merge : UserControl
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

        public MiveDorKeyBoard_merge()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // The sender must be a Button with a Tag set, or this line throws a
            // NullReferenceException.
            var num = (sender as Button).Tag.ToString();
            if (num =="-3")
            {
               if(EnterCommand == null)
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
        public static readonly DependencyProperty EnterCommandProperty = DependencyProperty.Register("EnterCommand", typeof(ICommand), typeof(MiveDorKeyBoard_merge), new PropertyMetadata(null));
        public static readonly DependencyProperty CancelCommandProperty = DependencyProperty.Register("CancelCommand", typeof(ICommand), typeof(MiveDorKeyBoard_merge), new PropertyMetadata(null));
        public static readonly DependencyProperty EnterCommandParameterProperty = DependencyProperty.Register("EnterCommandParameter", typeof(object), typeof(MiveDorKeyBoard_merge), new PropertyMetadata(null));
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
        public ICommand CancelCommand
        {
            set
            {
                SetValue(CancelCommandProperty, value);
            }
            get
            {
                return (ICommand)GetValue(CancelCommandProperty);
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
        
        public bool IsValidate
        {
            get
            {
                return (bool)GetValue(IsValidateProperty);
            }
            set
            {
                SetValue(IsValidateProperty, value);
            }
        }

        /// <summary>
        /// This field is registered after its wrapper property. That order does no harm, because
        /// the wrapper reads the field only at run time, after every static field is initialised.
        /// </summary>
        public static readonly DependencyProperty IsValidateProperty =
            DependencyProperty.Register("IsValidate", typeof(bool), typeof(MiveDorKeyBoard_merge), new PropertyMetadata(false));

        /// <summary>
        /// The default must be a decimal literal: WPF rejects a default whose type differs from the
        /// registered type, so a plain 0 would fail at registration.
        /// </summary>
        public static readonly DependencyProperty RemainingAmountProperty =
            DependencyProperty.Register("RemainingAmount", typeof(decimal), typeof(MiveDorKeyBoard_merge), new PropertyMetadata(0.0M));

        public decimal RemainingAmount
        {
            get
            {
                return (decimal)GetValue(RemainingAmountProperty);
                
            }
            set
            {
                SetValue(RemainingAmountProperty, value);
            }
        }

        /// <summary>
        /// Registered as a bool flag with a default of false.
        /// </summary>
        public static readonly DependencyProperty InputAmountProperty =
            DependencyProperty.Register("InputAmount", typeof(bool), typeof(MiveDorKeyBoard_merge), new PropertyMetadata(false));

        public bool InputAmount
        {
            get
            {
                return (bool)GetValue(InputAmountProperty);

            }
            set
            {
                SetValue(InputAmountProperty, value);
            }
        }

        /// <summary>
        /// Defaults to MergePayButtonStatus.Empty. The property has the same name as its enum type,
        /// and C# resolves that name to the type or the property depending on where it is used.
        /// </summary>
        public static readonly DependencyProperty MergePayButtonStatusProperty =
            DependencyProperty.Register("MergePayButtonStatus", typeof(MergePayButtonStatus), typeof(MiveDorKeyBoard_merge), new PropertyMetadata(MergePayButtonStatus.Empty));

        public MergePayButtonStatus MergePayButtonStatus
        {
            get
            {
                return (MergePayButtonStatus)GetValue(MergePayButtonStatusProperty);

            }
            set
            {
                SetValue(MergePayButtonStatusProperty, value);
            }
        }

        #endregion
    }
}
