/*
 * Code-behind for a user control whose constructor receives an event aggregator and builds the
 * control's markup with InitializeComponent.
 */
using Product.Core.Events;
using Prism.Events;
using System.Windows;
using System.Windows.Controls;

namespace Product.Main.Views.MakeUp
{
    /// <summary>
    /// MakeUpMainView.xaml 的交互逻辑
    /// </summary>
    public partial class MakeUpMainView : UserControl
    {
        IEventAggregator _eventAggregator;
        public MakeUpMainView(IEventAggregator eventAggregator)
        {
            InitializeComponent();
        }
    }
}
