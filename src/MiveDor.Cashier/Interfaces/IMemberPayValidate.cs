using MiveDor.Cashier.Model;

namespace MiveDor.Cashier.Interfaces
{
    /// <summary>
    /// 会员支付前的余额校验
    /// </summary>
    public interface IMemberPayValidate
    {
        /// <summary>
        /// 进入会员支付前的校验
        /// </summary>
        bool PreValidate(QueryMemberModel member, decimal receivableAmount);

        /// <summary>
        /// 以会员余额支付指定金额前的校验
        /// </summary>
        bool Validate(QueryMemberModel member, decimal amount);
    }
}
