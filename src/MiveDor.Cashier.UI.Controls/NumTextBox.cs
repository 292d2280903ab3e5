/*
 * A TextBox that filters both typed and pasted text. Both paths call IsAcceptable, which builds
 * the text the box would hold after the edit and checks it against NumType before the change is
 * allowed.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MiveDor.Cashier.UI.Controls
{
    /// <summary>
    /// 只能输入数字的文本框，NumType 决定是否允许小数点和负号
    /// </summary>
    public class NumTextBox : TextBox
    {
        public static readonly DependencyProperty NumTypeProperty =
            DependencyProperty.Register(nameof(NumType), typeof(NumDataType), typeof(NumTextBox), new PropertyMetadata(NumDataType.Decimal));

        /// <summary>
        /// 数字类型，默认可带负号的小数
        /// </summary>
        public NumDataType NumType
        {
            get { return (NumDataType)GetValue(NumTypeProperty); }
            set { SetValue(NumTypeProperty, value); }
        }

        public NumTextBox()
        {
            // 不经过输入法，粘贴的内容同样检查
            InputMethod.SetIsInputMethodEnabled(this, false);
            DataObject.AddPastingHandler(this, OnPasting);
        }

        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            if (!IsAcceptable(e.Text))
            {
                // Marking the event handled drops the typed characters before they reach the text.
                e.Handled = true;
            }
            base.OnPreviewTextInput(e);
        }

        private void OnPasting(object sender, DataObjectPastingEventArgs e)
        {
            var text = e.DataObject.GetData(typeof(string)) as string;
            // Pastes with no string data are cancelled as well.
            if (text == null || !IsAcceptable(text))
            {
                e.CancelCommand();
            }
        }

        /// <summary>
        /// 把输入内容放到当前选中位置后，整个文本仍是（未输完的）合法数字才接受
        /// </summary>
        private bool IsAcceptable(string input)
        {
            var text = Text ?? string.Empty;
            // The selection is replaced, just as typing or pasting would replace it. For example,
            // "123" with "2" selected and "5" typed becomes "153".
            var newText = text.Remove(SelectionStart, SelectionLength).Insert(SelectionStart, input);
            var allowPoint = NumType == NumDataType.Decimal || NumType == NumDataType.UDecimal;
            var allowMinus = NumType == NumDataType.Decimal || NumType == NumDataType.Int;

            var body = newText;
            // Only one leading minus is stripped. So "-" alone or "-." passes as an unfinished
            // number, while "1-" or "--1" fails the character check.
            if (allowMinus && body.StartsWith("-"))
            {
                body = body.Substring(1);
            }
            if (body.Any(c => !char.IsDigit(c) && c != '.'))
            {
                return false;
            }
            var points = body.Count(c => c == '.');
            // Decimal and UDecimal accept at most one point; every other type accepts none. For
            // example, "12.5" plus "." gives two points and is refused.
            return allowPoint ? points <= 1 : points == 0;
        }
    }
}
