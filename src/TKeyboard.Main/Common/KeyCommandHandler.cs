/*
 * Turns presses on the on-screen keyboard into simulated input or into layout switches. Each
 * command property wraps a private handler. Character keys go out through KeyBoardHelper as text
 * or as key presses, chosen by IsChineseMode and the current input language. Layout keys raise
 * KeyboardTypeChanged so a listener can swap the layout, and layouts pushed onto a history stack
 * let the return key step back. KeyboardContext holds the element that opened the keyboard, which
 * is used to query its IME state.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Input;
using Prism.Commands;
using TKeyboard.Main.Enum;
using TKeyboard.Main.Model;
using TKeyboard.Share;
using TKeyboard.Share.Helper;

namespace TKeyboard.Main.Common
{
    public static class KeyboardContext
    {
        /// <summary>
        /// 当前触发弹出键盘的元素
        /// </summary>
        public static UIElement CurrentUIElement { get; set; }
    }

    public class KeyCommandHandler
    {
        public bool IsChineseMode { get; set; }

        public event Action<KeyboardType, KeyType> KeyboardTypeChanged;
        public event Action<string> ShowToastEvent;
        /// <summary>
        /// Filled by PushHistory and popped by the return key; when empty, the return key falls
        /// back to the lower-letter layout.
        /// </summary>
        readonly Stack<KeyboardType> _commandHistory = new Stack<KeyboardType>();

        public KeyCommandHandler()
        {
            // Subscribes to the process-wide input language manager; the handler only logs the new
            // language and layout id.
            InputLanguageManager.Current.InputLanguageChanged += Current_InputLanguageChanged;
        }

        private void Current_InputLanguageChanged(object sender, InputLanguageEventArgs e)
        {
            Console.WriteLine(e.NewLanguage.Name + e.NewLanguage.KeyboardLayoutId);
        }

        /// <summary>
        /// Each getter builds a new DelegateCommand on every read; the command parameter is the
        /// pressed KeyModel.
        /// </summary>
        public ICommand NormalKeyCmd => new DelegateCommand<KeyModel>(OnNormalKeyPressed);
        public ICommand SymbolKeyCmd => new DelegateCommand<KeyModel>(OnSymbolKeyPressed);
        public ICommand ComfirmKeyCmd => new DelegateCommand<KeyModel>(OnComfirmKeyPressed);
        public ICommand BackspaceKeyCmd => new DelegateCommand<KeyModel>(OnBackspaceKeyPressed);
        public ICommand ToNumberCmd => new DelegateCommand<KeyModel>(OnToNumberKeyPressed);
        public ICommand ToSymbolCmd => new DelegateCommand<KeyModel>(OnToSymbolKeyPressed);
        public ICommand SwitchCnEnCmd => new DelegateCommand<KeyModel>(OnSwitchCnEnKeyPressed);
        public ICommand ReturnKeyCmd => new DelegateCommand<KeyModel>(OnReturnKeyPressed);
        public ICommand ToLowerKeyCmd => new DelegateCommand<KeyModel>(OnToLowerKeyPressed);
        public ICommand ToUpperKeyCmd => new DelegateCommand<KeyModel>(OnToUpperKeyPressed);


        public void PushHistory(KeyboardType type)
        {
            _commandHistory.Push(type);
        }
        public void ClearHistory()
        {
            _commandHistory.Clear();
        }

        void OnSymbolKeyPressed(KeyModel model)
        {
            KeyBoardHelper.SendTextInput(model.Content);
        }
        void OnComfirmKeyPressed(KeyModel model)
        {
            if (IsChineseMode)
            {
                KeyBoardHelper.SendKey("SPACE");
            }
            else
            {
                KeyBoardHelper.SendKey("ENTER");
            }
        }
        void OnBackspaceKeyPressed(KeyModel model)
        {
            KeyBoardHelper.SendKey("BACKSPACE");
        }
        void OnToNumberKeyPressed(KeyModel model)
        {
            KeyboardTypeChanged?.Invoke(KeyboardType.Number, model.KeyType);
        }
        void OnToSymbolKeyPressed(KeyModel model)
        {
            KeyboardTypeChanged?.Invoke(KeyboardType.Symbol, model.KeyType);
        }
        void OnSwitchCnEnKeyPressed(KeyModel model)
        {
            // IsChecked is the toggle's new state; IsChineseMode is updated from it only after the
            // language switch below.
            if (model.IsChecked)
            {
                //检查是否可以切换到中文
                if (KeyBoardHelper.IsWin7())
                {
                    var result = InputMethodHelper.SwitchToChinese();
                    // The toast and the input-method switch happen only once: IsShowMessage is set
                    // afterwards, so later failed switches on Win7 stay silent.
                    if (!result && !KeyBoardSettings.Instance.IsShowMessage)
                    {
                        ShowToastEvent?.Invoke("建议安装中文输入法！");
                        InputMethodHelperWin7.SwitchInputMethod();
                        KeyBoardSettings.Instance.IsShowMessage = true;
                    }
                }

                // Runs whatever the Win7 check returned, so the language is always set to zh-CN
                // with the IME on when the toggle is checked.
                InputLanguageManager.Current.CurrentInputLanguage = new CultureInfo("zh-CN");
                InputMethod.Current.ImeState = InputMethodState.On;
                Console.WriteLine($"切换到中文");
            }
            else
            {
                InputLanguageManager.Current.CurrentInputLanguage = new CultureInfo("en-US");
                InputMethod.Current.ImeState = InputMethodState.Off;
                Console.WriteLine($"切换到英文");
            }
            IsChineseMode = model.IsChecked;
        }
        void OnReturnKeyPressed(KeyModel model)
        {
            // Example: after PushHistory(Number) then PushHistory(Symbol), the first return shows
            // Symbol, the second shows Number, and every later press shows LowerLetter.
            if (_commandHistory.Count > 0)
            {
                var keyboardType = _commandHistory.Pop();
                KeyboardTypeChanged?.Invoke(keyboardType, model.KeyType);
            }
            else
            {
                KeyboardTypeChanged?.Invoke(KeyboardType.LowerLetter, model.KeyType);
            }
        }
        void OnToLowerKeyPressed(KeyModel model)
        {
            // Only the ToAbc key also leaves Chinese mode; other keys bound here only change the
            // layout.
            if (model.KeyType == KeyType.ToAbc)
            {
                IsChineseMode = false;
            }
            KeyboardTypeChanged?.Invoke(KeyboardType.LowerLetter, model.KeyType);
        }
        void OnToUpperKeyPressed(KeyModel model)
        {
            KeyboardTypeChanged?.Invoke(KeyboardType.UpperLetter, model.KeyType);
        }

        void OnNormalKeyPressed(KeyModel model)
        {
            // Letters and digits get IME-aware handling; any other key type is sent straight as
            // text.
            if (model.KeyType == KeyType.LowerLetter)
            {
                LowerLetterKeyPress(model);
            }
            else if (model.KeyType == KeyType.Number)
            {
                NumberKeyPress(model);
            }
            else
            {
                KeyBoardHelper.SendTextInput(model.Content);
            }
        }
        void LowerLetterKeyPress(KeyModel model)
        {
            // Compares the target element's real IME state with IsChineseMode; for example, with
            // IsChineseMode true and isCh false, a Shift press is sent first to flip the IME's
            // mode before the letter.
            var isCh = LanguageHelper.IsChineseImeActive(KeyboardContext.CurrentUIElement);
            Console.WriteLine("IsChineseImeActive：" + isCh);

            if (IsChineseMode != isCh)
            {
                //切换输入法输入
                KeyBoardHelper.SendKey("SHIFT");
            }

            if (IsChineseMode)
            {
                // In Chinese mode letters go out as key presses so the IME can compose them, and
                // Caps Lock is released first so the key reaches the IME with it off.
                if (Keyboard.IsKeyToggled(Key.Capital))
                {
                    CapsLockHelper.TurnOffCapsLock();
                }
                KeyBoardHelper.SendKey(model.Content);
                Console.WriteLine("SendKey");
            }
            else
            {
                KeyBoardHelper.SendTextInput(model.Content);
                Console.WriteLine("SendTextInput");
            }
        }
        void NumberKeyPress(KeyModel model)
        {
            var ims = InputMethod.Current.ImeState;

            // Under zh-CN, digits are sent as key presses, while "00" (two characters, not one
            // key) and "." are sent as text; in any other language everything is sent as text.
            if (InputLanguageManager.Current.CurrentInputLanguage.Name.Equals("zh-CN", StringComparison.InvariantCultureIgnoreCase))
            {
                if (model.Content == "00" || model.Content == ".")
                {
                    KeyBoardHelper.SendTextInput(model.Content);
                }
                else
                {
                    KeyBoardHelper.SendKey(model.Content);
                }
            }
            else
            {
                KeyBoardHelper.SendTextInput(model.Content);
                Console.WriteLine($"OnNormalKeyDown=>SendTextInput=>{model.Content}");
            }
        }
    }
}
