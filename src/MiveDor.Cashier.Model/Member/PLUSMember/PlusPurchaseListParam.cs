using System;

namespace MiveDor.Cashier.Model.Member.PLUSMember
{
    /// <summary>
    /// plus会员开卡订单查询
    /// </summary>
    public class PlusPurchaseListParam
    {
        /// <summary>/// 门店 /// </summary>
        public Int64 storeId { get; set; }
        /// <summary>/// 查询起始时间 /// </summary>
        public String StartTime { get; set; }
        /// <summary>/// 查询截止时间 /// </summary>
        public String EndTime { get; set; }
        /// <summary>/// 关键字 /// </summary>
        public String MemberKeyword { get; set; }
        /// <summary>/// 经办人ID，0或者不传表示查询全部 /// </summary>
        public Int64 CreateUserId { get; set; }
        /// <summary>/// 支付类型 ，0或者不传表示查询全部 /// </summary>
        public Int64 PayMethodId { get; set; }
    }
}
