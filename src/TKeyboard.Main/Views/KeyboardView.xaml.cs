using System.Windows;
using System.Windows.Controls;
using MiveDor.Cashier.Common.Toast;
using TKeyboard.Main.Common;
using TKeyboard.Main.Enum;

namespace TKeyboard.Main.Views
{
    /// <summary>
    /// 屏幕键盘：小写、大写、数字、符号四页按键，按键命令由 KeyCommandHandler 执行
    /// </summary>
    public partial class KeyboardView : UserControl
    {
        private readonly KeyCommandHandler _keyCommandHandler = new KeyCommandHandler();
        private KeyboardType _keyboardType = KeyboardType.LowerLetter;

        public KeyboardView()
        {
            InitializeComponent();
            DataContext = _keyCommandHandler;
            _keyCommandHandler.KeyboardTypeChanged += OnKeyboardTypeChanged;
            _keyCommandHandler.ShowToastEvent += message => Toast.Show(message);
        }

        private void OnKeyboardTypeChanged(KeyboardType keyboardType, KeyType keyType)
        {
            // The number and symbol pages remember the letter page they were opened from, which
            // the return key goes back to; a letter page starts the history again.
            if (keyboardType == KeyboardType.Number || keyboardType == KeyboardType.Symbol)
            {
                if (_keyboardType == KeyboardType.LowerLetter || _keyboardType == KeyboardType.UpperLetter)
                {
                    _keyCommandHandler.PushHistory(_keyboardType);
                }
            }
            else
            {
                _keyCommandHandler.ClearHistory();
            }

            _keyboardType = keyboardType;
            lowerLetterPage.Visibility = keyboardType == KeyboardType.LowerLetter ? Visibility.Visible : Visibility.Collapsed;
            upperLetterPage.Visibility = keyboardType == KeyboardType.UpperLetter ? Visibility.Visible : Visibility.Collapsed;
            numberPage.Visibility = keyboardType == KeyboardType.Number ? Visibility.Visible : Visibility.Collapsed;
            symbolPage.Visibility = keyboardType == KeyboardType.Symbol ? Visibility.Visible : Visibility.Collapsed;
        }
    }
}
