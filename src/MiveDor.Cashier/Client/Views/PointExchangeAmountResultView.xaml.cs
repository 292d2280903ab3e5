/*
 * A window that reports a points exchange and writes the points spent and the points left into one
 * text line.
 */
using MiveDor.Cashier.UI.Controls;
using System.Windows;
using System.Windows.Controls;

namespace MiveDor.Cashier.Client.Views
{
    /// <summary>
    /// PointExchangeAmountResultView.xaml 的交互逻辑
    /// </summary>
    public partial class PointExchangeAmountResultView : CustomWindow
    {
        public PointExchangeAmountResultView(decimal exchangePoint,decimal aftPoint)
        {
            InitializeComponent();
            // For example, 100 and 350 produce "消费100积分，剩余350积分".
            exchangeInfo.Text = $"消费{exchangePoint}积分，剩余{aftPoint}积分";
        }
    }
}
