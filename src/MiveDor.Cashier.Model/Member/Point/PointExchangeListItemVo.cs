using System;

namespace MiveDor.Cashier.Model.Member.Point
{
    /// <summary>
    /// One row in the points exchange list. A single exchange order can spend points and balance
    /// together.
    /// </summary>
    public class PointExchangeListItemVo
    {
        /// <summary> id </summary>
        public Int64 Id { get; set; }
        /// <summary> 积分兑换订单Id </summary>
        public Int64 ExchangeOrderId { get; set; }
        /// <summary> 会员姓名 </summary>
        public String MemberName { get; set; }
        /// <summary> 会员手机号码 </summary>
        public String MemberMobile { get; set; }
        /// <summary> 会员卡号 </summary>
        public String MemberCardNo { get; set; }
        /// <summary> 商品名称 </summary>
        public String ProductName { get; set; }
        /// <summary> 商品规格ID </summary>
        public Int64 SpecId { get; set; }
        /// <summary> 兑换数量 </summary>
        public int ExchangeQuantity { get; set; }
        /// <summary> 消费积分 </summary>
        public int PointSpent { get; set; }
        /// <summary> 消费余额 </summary>
        public decimal AmountSpent { get; set; }
        /// <summary> 支付方式名称 </summary>
        public String PayMethodName { get; set; }
        /// <summary> 消费时间 </summary>
        public String SaleTime { get; set; }
        ///<summary> 操作人 </summary>
        public String CreateUserName { get; set; }
        ///<summary> 支付方式编码 </summary>
        public String PayMethodSign { get; set; }
    }
}
