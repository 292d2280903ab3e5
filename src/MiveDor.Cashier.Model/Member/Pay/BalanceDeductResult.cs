namespace MiveDor.Cashier.Model.Member.Pay
{
    /// <summary>
    /// 会员余额扣款试算结果：本金账户与赠送账户各扣多少
    /// </summary>
    public class BalanceDeductResult
    {
        /// <summary>
        /// 待付金额
        /// </summary>
        public decimal AmountToPay { get; set; }

        /// <summary>
        /// 扣减合计
        /// </summary>
        public decimal TotalPaid { get; set; }

        /// <summary>
        /// 本金账户扣减
        /// </summary>
        public decimal GeneralPaid { get; set; }

        /// <summary>
        /// 赠送账户扣减
        /// </summary>
        public decimal GiftPaid { get; set; }

        /// <summary>
        /// 是否按比例分账户扣减
        /// </summary>
        public bool IsDeductedProportional { get; set; }

        /// <summary>
        /// 扣款规则说明
        /// </summary>
        public string DeductRule { get; set; }

        /// <summary>
        /// 余额是否不足
        /// </summary>
        public bool IsBalanceInsufficient { get; set; }

        /// <summary>
        /// 余额不足的说明
        /// </summary>
        public string InsufficientDescription { get; set; }

        /// <summary>
        /// 不可支付的原因
        /// </summary>
        public string ErrorMessage { get; set; }

        /// <summary>
        /// 余额足够且无错误时可以支付
        /// </summary>
        public bool CanPay => !IsBalanceInsufficient && string.IsNullOrEmpty(ErrorMessage);
    }
}
