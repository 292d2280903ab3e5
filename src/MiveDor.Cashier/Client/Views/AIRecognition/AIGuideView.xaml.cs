/*
 * Code-behind for a guide control whose close button resolves NavManager from GlobalContainer and
 * closes the MaskHost mask region. Apart from that handler, the control only loads its XAML.
 */
using MiveDor.Cashier.Client.Mask;
using System.Windows;
using System.Windows.Controls;

namespace MiveDor.Cashier.Client.Views.AIRecognition
{
    /// <summary>
    /// AIGuideView.xaml 的交互逻辑
    /// </summary>
    public partial class AIGuideView : UserControl
    {
        public AIGuideView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 关闭所在的遮罩区域
        /// </summary>
        private void Close_Click(object sender, RoutedEventArgs e)
        {
            GlobalContainer.Resolve<NavManager>().CloseMask("MaskHost");
        }
    }
}
