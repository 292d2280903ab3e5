using System.Windows;
using Prism.Regions;

namespace MiveDor.Cashier.Client.Views
{
    /// <summary>
    /// ClassicalUpdateView.xaml 的交互逻辑
    /// </summary>
    public partial class ClassicalUpdateView : Window
    {
        public ClassicalUpdateView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 标题
        /// </summary>
        public string ClassicalTitle { get; set; }

        /// <summary>
        /// 名称标签
        /// </summary>
        public string ClassicalName { get; set; }

        /// <summary>
        /// 输入的分类名称
        /// </summary>
        public string ClassicalText { get; set; }

        /// <summary>
        /// 父窗体传递过来的RegionManager
        /// </summary>
        public IRegionManager TRegionManager { get; set; }
    }
}
