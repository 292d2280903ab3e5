/*
 * Numeric keypad that routes each click by the clicked button's Tag. Tag "-3" is the Enter key: if
 * EnterCommand is bound it runs with EnterCommandParameter, and otherwise the keypad sends key
 * code 13 through KeyBoard_Event. Every other tag goes to CustomKeyboardHelper.HandleInput. The
 * confirm key's text is a dependency property that defaults to "确定".
 */
using MiveDor.Cashier.UI.Resource.Controls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MiveDor.Cashier.UI.Controls
{
    /// <summary>
    /// MiveDorNumKeyBoard.xaml 的交互逻辑
    /// </summary>
    public partial class MiveDorNumKeyBoard : UserControl
    {
        public MiveDorNumKeyBoard()
        {
            InitializeComponent();
        }


        public string ConfirmButtonContent
        {
            get { return (string)GetValue(ConfirmButtonContentProperty); }
            set { SetValue(ConfirmButtonContentProperty, value); }
        }
        /// <summary>
        /// The default "确定" applies whenever a host leaves ConfirmButtonContent unset.
        /// </summary>
        public static readonly DependencyProperty ConfirmButtonContentProperty =
            DependencyProperty.Register("ConfirmButtonContent", typeof(string), typeof(MiveDorNumKeyBoard), new PropertyMetadata("确定"));

        public bool IsDisable
        {
            get; set;
        }

        public ICommand EnterCommand
        {
            get { return (ICommand)GetValue(EnterCommandProperty); }
            set { SetValue(EnterCommandProperty, value); }
        }

        public static readonly DependencyProperty EnterCommandProperty =
            DependencyProperty.Register("EnterCommand", typeof(ICommand), typeof(MiveDorNumKeyBoard), new PropertyMetadata(null));


        public object EnterCommandParameter
        {
            get { return GetValue(EnterCommandParameterProperty); }
            set { SetValue(EnterCommandParameterProperty, value); }
        }

        public static readonly DependencyProperty EnterCommandParameterProperty =
            DependencyProperty.Register("EnterCommandParameter", typeof(object), typeof(MiveDorNumKeyBoard), new PropertyMetadata(null));

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            string val = (sender as Button).Tag.ToString();
            //回车
            if (val == "-3")
            {
                // With no command bound, Enter falls back to the same key-code-13 pair that
                // PosKeyBoard.Enter sends, flag 0 then flag 2. Focused controls then get ordinary
                // Enter handling.
                if (EnterCommand == null)
                {
                    KeyBoard_Event.keybd_event(13, 0, 0, 0);
                    KeyBoard_Event.keybd_event(13, 0, 2, 0);
                }
                else
                {
                    EnterCommand.Execute(EnterCommandParameter);
                }
                // The early return keeps the Enter tag from also reaching HandleInput.
                return;
            }
            // All non-Enter tags, digits included, are interpreted by CustomKeyboardHelper. Tag
            // values must match what HandleInput expects.
            CustomKeyboardHelper.HandleInput(val);
        }
    }
}
