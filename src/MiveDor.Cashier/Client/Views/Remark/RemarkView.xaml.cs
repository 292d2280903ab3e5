/*
 * Code-behind for a remark editor that, once loaded, puts keyboard focus in its text box and marks
 * left clicks on the grid as handled.
 */
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;


namespace MiveDor.Cashier.Client.Views.Remark
{
    public partial class RemarkView : UserControl
    {
        public RemarkView()
        {
            InitializeComponent();
            Loaded +=RemarkView_Loaded;
        }

        private async void RemarkView_Loaded(object sender, RoutedEventArgs e)
        {
            // Focus is set 150 ms after Loaded rather than inside it, and the caret then goes
            // after any existing text.
            await Task.Delay(150);
            this.textBox1.Focus();
            Keyboard.Focus(textBox1);
            textBox1.CaretIndex = textBox1.Text.Length;
        }

        private void grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
           e.Handled = true;

        }
    }
}
