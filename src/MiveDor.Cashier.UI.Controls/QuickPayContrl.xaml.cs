/*
 * Code-behind for a user control that only loads its XAML content through InitializeComponent and
 * adds no behavior of its own.
 */
using NLog.Targets;
using MiveDor.Cashier.Model.Pay;
using System.Windows;
using System.Windows.Controls;

namespace MiveDor.Cashier.UI.Controls
{
    /// <summary>
    /// QuickPayContrl.xaml 的交互逻辑
    /// </summary>
    public partial class QuickPayContrl : UserControl
    {
        public QuickPayContrl()
        {
            InitializeComponent();
        }
    }
}
