/*
 * Code-behind for an input panel that swallows left-button presses on a border and highlights the
 * focused text box by thickening its border to 2, restoring 1 when focus leaves.
 */
using MiveDor.Cashier.Device;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace MiveDor.Cashier.Client.Views.Goods
{
    /// <summary>
    /// TempWeightGoodView.xaml 的交互逻辑
    /// </summary>
    public partial class TempWeightGoodView : UserControl
    {

        public TempWeightGoodView()
        {
            InitializeComponent();
        }

        private void Border_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Handled stops the press from bubbling further up the visual tree.
            e.Handled = true;
        }

        private void txt_GotFocus(object sender, RoutedEventArgs e)
        {
            // The cast throws for any sender not derived from TextBoxBase, so the null check never
            // fails here.
            var txt = (System.Windows.Controls.Primitives.TextBoxBase)sender;
            if (txt != null)
            {

                // txt_LostFocus later resets this to 1, so the pair must stay wired together.
                txt.BorderThickness = new Thickness(2);

            }



        }

        private void txt_LostFocus(object sender, RoutedEventArgs e)
        {
            var txt = (System.Windows.Controls.Primitives.TextBoxBase)sender;
            if (txt != null)
            {
                txt.BorderThickness = new Thickness(1);

            }

        }
    }
}
