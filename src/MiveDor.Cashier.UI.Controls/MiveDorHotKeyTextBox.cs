/*
 * Turns the text box into a one-hotkey recorder. Typed characters, pasting and the Copy, Cut and
 * Paste commands are all blocked. From the keyboard, the only way Text changes is OnPreviewKeyDown
 * replacing the whole value with one key name or modifier combination built by
 * KeyboardInputHelper. Every change of Text runs the bound Command. Subscribing to that command's
 * CanExecuteChanged in OnCommandChanged lets the command enable or disable the box.
 */
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.IO.KeyboardInputting;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MiveDor.Cashier.UI.Controls
{
    public class MiveDorHotKeyTextBox : TextBox, ICommandSource
    {
        /// <summary>
        /// 额外允许的运算符键：+ - * /
        /// </summary>
        static readonly Key[] whiteList = new Key[] { Key.Add, Key.Divide, Key.Multiply, Key.Subtract };

        /// <summary>
        /// 执行命令
        /// </summary>
        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.Register("Command", typeof(ICommand), typeof(MiveDorHotKeyTextBox), new PropertyMetadata(null, OnCommandChanged));

        /// <summary>
        /// 命令传递的参数
        /// </summary>
        public static readonly DependencyProperty CommandParameterProperty =
            DependencyProperty.Register("CommandParameter", typeof(object), typeof(MiveDorHotKeyTextBox), new PropertyMetadata(null));

        /// <summary>
        /// Passed to RoutedCommand.Execute and CanExecute; when it is null, WPF routes the command
        /// from the element with keyboard focus.
        /// </summary>
        public static readonly DependencyProperty CommandTargetProperty =
            DependencyProperty.Register("CommandTarget", typeof(IInputElement), typeof(MiveDorHotKeyTextBox), new PropertyMetadata(null));

        /// <summary>
        /// 是否有默认的删除按钮
        /// </summary>
        public static readonly DependencyProperty DefaultDelBtnProperty =
            DependencyProperty.Register("DefaultDelBtn", typeof(bool), typeof(MiveDorHotKeyTextBox), new PropertyMetadata(false));

        /// <summary>
        /// The default is written as 0L because a dependency property's default must match its
        /// registered type; an int 0 would make Register throw.
        /// </summary>
        public static readonly DependencyProperty SignIDProperty =
           DependencyProperty.Register("SignID", typeof(long), typeof(MiveDorHotKeyTextBox), new PropertyMetadata(0L));

        /// <summary>
        /// Both hooks are needed: the pasting handler cancels paste operations on this box, and the
        /// preview CanExecute handler switches off the clipboard commands that Ctrl+C, Ctrl+X and
        /// Ctrl+V invoke.
        /// </summary>
        public MiveDorHotKeyTextBox()
        {
            //禁止粘贴操作
            DataObject.AddPastingHandler(this, OnPasting);
            CommandManager.AddPreviewCanExecuteHandler(this, OnPreviewCanExecute);
        }

        private void OnPreviewCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (e.Command == ApplicationCommands.Paste || 
                e.Command == ApplicationCommands.Copy ||
                e.Command == ApplicationCommands.Cut)
            {
                e.CanExecute = false;
                e.Handled = true;
            }
        }

        private void OnPasting(object sender, DataObjectPastingEventArgs e)
        {
            e.CancelCommand();
        }

        /// <summary>
        /// 获得焦点时，将光标移到末尾
        /// </summary>
        /// <param name="e"></param>
        protected override void OnGotFocus(RoutedEventArgs e)
        {
            base.OnGotFocus(e);
            if (this.Text.IsNotNullAndEmpty())
            {
                this.SelectionStart = this.Text.Length;
            }
        }

        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            // Because all text composition is swallowed, characters never reach the box; text only
            // arrives through the Text assignments in OnPreviewKeyDown.
            e.Handled = true;//先禁止输入
        }

        /// <summary>
        /// 只接受快捷键输入
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            // Key.None is ignored. With Alt held, WPF reports Key.System and puts the real key in
            // SystemKey, so Alt combinations are read by their actual key.
            if (e.Key == Key.None) return;
            //获得真实的值
            Key key = (e.Key == Key.System ? e.SystemKey : e.Key);

            // Tab is swallowed before the read-only check, so Tab never moves focus out of this
            // box, even when it is read-only.
            if (key == Key.Tab)
            {
                e.Handled = true;
                return;
            }

            if (IsReadOnly) return;

            // Delete and Backspace replace the whole text with FastDeleteKey's result instead of
            // doing a caret-based edit. On empty text the key is left unhandled and nothing
            // changes.
            if (key == Key.Delete || key == Key.Back)
            {
                if (this.Text.IsNotNullAndEmpty())
                {
                    this.Text = KeyboardInputHelper.FastDeleteKey(Text);
                    this.SelectionStart = this.Text.Length;
                    e.Handled = true;
                }
                return;
            }

            // A usable key with allowed modifiers gives a combination string. Failing that, a key
            // accepted by IsFNumberHotKey gives its bare name. Any other key leaves resultStr
            // empty, and Text is not touched.
            String resultStr = string.Empty;
            if (KeyboardInputHelper.IsCanUsableHotKey(key) && KeyboardInputHelper.IsCanUseModifierKeys(e.KeyboardDevice.Modifiers))
            {
                resultStr = KeyboardInputHelper.ConbinKeysConvertString(e.KeyboardDevice.Modifiers, key);
            }
            else if (KeyboardInputHelper.IsFNumberHotKey(key))
            {
                resultStr = KeyboardInputHelper.GetKeyName(key);
            }

            if (whiteList.Contains(key))
            {
                resultStr = KeyboardInputHelper.GetKeyName(key);
            }

            // This assignment raises OnTextChanged, so recording a hotkey immediately runs the
            // command.
            if (resultStr.IsNotNullAndEmpty())
            {
                //只表示 1个 快捷键操作
                this.Text = resultStr;
                this.SelectionStart = this.Text.Length;
            }
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            // The command runs on every change of Text: from a key, a delete, or code or a binding
            // setting Text. It runs before the caret is moved to the end.
            OnStartCommand();
            if (this.Text.IsNotNullAndEmpty())
            {
                this.SelectionStart = this.Text.Length;
            }

        }

        private void OnStartCommand()
        {
            ICommand command = Command;
            if (command != null)
            {

                if (command is RoutedCommand routedCommand)
                    routedCommand.Execute(CommandParameter, CommandTarget);
                else
                    command.Execute(CommandParameter);
            }
        }

        private static void OnCommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            MiveDorHotKeyTextBox hcr = (MiveDorHotKeyTextBox)d;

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
        /// IsEnabled mirrors CanExecute, so a false result disables the whole box, keyboard
        /// included. OnCommandChanged does not call this, so IsEnabled keeps its current value
        /// until the command first raises the event.
        /// </summary>
        private void CanExecuteChanged(object sender, EventArgs e)
        {
            if (Command == null) return;
            if (Command is RoutedCommand routedCommand)
                IsEnabled = routedCommand.CanExecute(CommandParameter, CommandTarget);
            else
                IsEnabled = Command.CanExecute(CommandParameter);
        }

        #region Command

        /// <summary>
        /// 命令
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

        #endregion

        /// <summary>
        ///  是否有默认的删除按钮
        /// </summary>
        public bool DefaultDelBtn
        {
            get => (bool)GetValue(DefaultDelBtnProperty);
            set => SetValue(DefaultDelBtnProperty, value);
        }

        public long SignID
        {
            get => (long)GetValue(SignIDProperty);
            set => SetValue(SignIDProperty, value);
        }
    }
}
