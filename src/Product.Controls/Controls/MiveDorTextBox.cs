/*
 * A plain WPF TextBox that only adds a settable OverMaxAction delegate alongside ITextBoxCallback.
 */
using System.Windows.Controls;

namespace Product.Controls.Controls
{
    public class MiveDorTextBox : TextBox, ITextBoxCallback
    {
        private System.Action overMaxAction;
        public System.Action OverMaxAction { get => overMaxAction; set => overMaxAction = value; }

    }
}
