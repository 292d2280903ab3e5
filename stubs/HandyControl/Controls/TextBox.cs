// Stand-in for HandyControl (HandyControl.Controls.TextBox): the text box that the views name as
// hc:TextBox and that HcMiveDorTextBox derives from. It is a plain WPF TextBox; the extended look
// (placeholder from InfoElement.Placeholder) comes with the style TextBoxExtendBaseStyle in
// Themes/Theme.xaml, which HcMiveDorTextBox sets on itself.
namespace HandyControl.Controls
{
    public class TextBox : System.Windows.Controls.TextBox
    {
    }
}
