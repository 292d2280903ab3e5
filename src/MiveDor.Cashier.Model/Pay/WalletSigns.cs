using MiveDor.Cashier.Common;

namespace MiveDor.Cashier.Model.Pay
{
    /// <summary>
    /// 和结算有关的钱包常量
    /// </summary>
    public static class WalletSigns
    {
        //结算方的
        /// <summary>
        /// 结算方一角
        /// </summary>
        public const decimal ONE_PART = 0.1m;

        /// <summary>
        /// 结算方五角
        /// </summary>
        public const decimal FIVE_PART = 0.5m;

        //内部单位
        /// <summary>
        /// 一元
        /// </summary>
        public const decimal ONE_COIN = 1m;

        /// <summary>
        /// 五元
        /// </summary>
        public const decimal FIVE_COIN = 5m;

        /// <summary>
        /// 十元
        /// </summary>
        public const decimal TEN_COIN = 10m; 
    }
    /// <summary>
    /// 支付结果对象
    /// </summary>
    public class PayResultObject
    {
        /// <summary>
        /// 是否主要信息：应付的，实付的等
        /// </summary>
        public bool IsPrimary { get; set; } = true;
        /// <summary>
        /// 主要标题
        /// </summary>
        public string MainTitle { get; set; }
        /// <summary>
        /// 结果提示
        /// </summary>
        public string ResultMessage { get; set; }
        /// <summary>
        /// 是否成功
        /// </summary>
        public bool Result { get; set; } = true;
        /// <summary>
        /// 标题栏的钱数
        /// </summary>
        public decimal TitleAmount { get; set; }
        /// <summary>
        /// 支付项集合
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<Item.PayResultItem>
                            PayResultItems
        { get; set; }

    }
}
