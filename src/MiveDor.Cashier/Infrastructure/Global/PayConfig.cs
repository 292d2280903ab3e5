/*
 * Shared payment switches: online mode, QR-code pay, and an in-progress flag whose setter calls
 * the PayComplete callback each time it is set to false, plus prompt texts for an empty cart and a
 * zero amount.
 */
using System;


namespace MiveDor.Cashier.Infrastructure.Global
{
    public class PayConfig
    {
        /// <summary>
        /// 设置为联机模式后,是否剔除token进入离线支付模式.
        /// 否则不进入离线支付，而是显示登录组件
        /// </summary>
        public static bool IsOnlineMode = true;

        public static bool IsQRCodePay  = false;

        /// <summary>
        /// 支付进行中时，因为弹框是分开的，所以增加这个变量保持订单不自动加入挂单池
        /// </summary>
        private static bool _isPayInProgress;
        public static bool IsPayInProgress
        {
            get => _isPayInProgress;
            set
            {
                _isPayInProgress = value;
                // 支付完成..
                if (!value)
                {
                    // Runs on every false assignment, even when the flag was already false;
                    // nothing is invoked while PayComplete is null.
                    PayComplete?.Invoke();
                }
            }
        }

        public static Action PayComplete { set; get; }

        public const string PayEmptyMsg = "请选购商品";
        public const string PayAmountEmptyMsg = "应收金额为0无法支付";
    }
}
