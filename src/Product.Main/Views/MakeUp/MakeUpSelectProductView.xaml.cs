using System.Windows.Controls;

namespace Product.Main.Views.MakeUp
{
    /// <summary>
    /// MakeUpSelectProductView.xaml 的交互逻辑
    /// </summary>
    public partial class MakeUpSelectProductView : UserControl
    {
        /// <summary>
        /// AddProductViewModel sets itself as the DataContext after resolving the view.
        /// </summary>
        public MakeUpSelectProductView()
        {
            InitializeComponent();
        }
    }
}
