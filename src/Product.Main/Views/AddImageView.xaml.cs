/*
 * Code-behind for an image-adding control: releasing the left mouse button on its grid asks an
 * AddImageViewModel data context to close, and does nothing for any other data context.
 */
using Product.Main.ViewModel;
using System.Windows.Controls;
using System.Windows.Input;

namespace Product.Main.Views
{
    /// <summary>
    /// AddImageView.xaml 的交互逻辑
    /// </summary>
    public partial class AddImageView : UserControl
    {
        public AddImageView()
        {
            InitializeComponent();
        }

        private void Grid_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (this.DataContext is AddImageViewModel viewModel)
            {
                viewModel.Close();
            }
        }
    }
}
