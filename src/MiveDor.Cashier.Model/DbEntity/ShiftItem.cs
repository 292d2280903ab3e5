using System;

namespace MiveDor.Cashier.Model.DbEntity
{
    /// <summary>
    /// 交班小票付款项明细
    /// </summary>
    public class ShiftItem : TenantStoreEntityBase
    {
        /// <summary>
        /// 交班记录Id
        /// </summary>
        public long ShiftId { get; set; }

        /// <summary>
        /// 交易类型：Income：营业额 CashIn：缴款单 Expense：退款单 CashOut : 提款单 
        /// </summary>
        public string BusinessType { get; set; }

        /// <summary>
        /// 付款方式方向：1 为增加，-1 为减少
        /// </summary>
        public int PayDirection { get; set; }

        /// <summary>
        /// 支付方式编码
        /// </summary>
        public string PaymentMethodNo { get; set; }

        /// <summary>
        /// 支付方式名称（现金，支付宝，银联，微信，会员卡，赊账）
        /// </summary>
        public string PaymentMethodName { get; set; }

        /// <summary>
        /// 小票数 （即流失笔数）
        /// </summary>
        public int Quantity { get; set; }

        /// <summary>
        /// 金额
        /// </summary>
        public decimal Amount { get; set; }

        /// <summary>
        /// 创建人id
        /// </summary>
        public long CreateUserId { get; set; }

        /// <summary>
        /// 创建人
        /// </summary>
        public string CreateUser { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreateDate { get; set; }

        /// <summary>
        /// 在线支付类型码
        /// </summary>
        public string PaymentTypeCode { get; set; }

        /// <summary>
        /// 在线支付类型
        /// </summary>
        public string PaymentType { get; set; }
    }
}
