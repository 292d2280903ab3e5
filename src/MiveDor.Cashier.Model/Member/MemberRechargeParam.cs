/*
 * Holds the fields of a member top-up request: scheme and rule IDs, the paid and bonus amounts,
 * the member, the payment method, and the order and terminal identifiers. It has no logic, so the
 * caller sets every value, including the times kept as preformatted strings.
 */
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Model.Enums.Member;
using Newtonsoft.Json;

namespace MiveDor.Cashier.Model.Member
{
    /// <summary>
    ///会员充值请求thirdparty/member/recharge
    /// </summary>
    public class MemberRechargeParam
    {
        //充值方案ID
        public long rechargeSchemeId { get; set; }
        //充值规则ID
        public long rechargeRuleId { get; set; }
        //实充金额   
        public decimal amount { get; set; } 
        //赠充金额
        public decimal giveAmount { get; set; }
        //会员主键
        public long memberId { get; set; }

        //支付方式ID
        public long payMethodId { get; set; }

        /// <summary>
        /// Payment method name stored next to payMethodId; nothing here checks that the two match.
        /// </summary>
        public string payMethodName { get; set; }

        /// <summary>
        /// Payment method code, a free string that is not validated in this class.
        /// </summary>
        public string payMethodSign { get; set; }
   
        //下单时间, 格式'2019-12-19 11:20:37'
        public string createDate { get; set; }
        //订单号
        public string orderNo { get; set; }
        //交易凭证
        public string payTypeConvert { get; set; }
        //交易流水号
        public string terminalTrace { get; set; }
        //交易日期
        public string terminalTime { get; set; }
    }
    
}
