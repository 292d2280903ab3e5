using System.Windows.Controls;

namespace MiveDor.Cashier.Client.Views
{
    /// <summary>
    /// 其他支付列表中的一笔付款
    /// </summary>
    public partial class OtherPayMethod : UserControl
    {
        public OtherPayMethod()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 付款流水号
        /// </summary>
        public string PayNo { get; set; }

        /// <summary>
        /// 支付方式名称
        /// </summary>
        public string PayName { get; set; }

        /// <summary>
        /// 付款金额
        /// </summary>
        public decimal Amount { get; set; }
    }
}
