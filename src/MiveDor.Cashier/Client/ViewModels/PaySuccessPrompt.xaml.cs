/*
 * WPF user control for a payment-success prompt; its only added state is a bindable
 * payment-channel icon, held by the dependency property system rather than a field.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace MiveDor.Cashier.Client.ViewModels
{
    /// <summary>
    /// 支付成功弹框
    /// </summary>
    public partial class PaySuccessPrompt : UserControl
    {
        public PaySuccessPrompt()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 支付渠道图标
        /// </summary>
        public ImageSource PayMethodIcon
        {
            get { return (ImageSource)GetValue(PayMethodIconProperty); }
            set { SetValue(PayMethodIconProperty, value); }
        }
        /// <summary>
        /// With no metadata, the default is null and changes trigger no callback. Bindings and
        /// styles set the value directly, not through the wrapper above, so the wrapper must only
        /// call GetValue and SetValue.
        /// </summary>
        public static readonly DependencyProperty PayMethodIconProperty =
            DependencyProperty.Register("PayMethodIcon", typeof(ImageSource), typeof(PaySuccessPrompt));
    }
}
