using System;

namespace MiveDor.Cashier.Model.Member.Point
{
    /// <summary>
    /// Filter for the points exchange list. The start and end times are sent as strings.
    /// </summary>
    public class PointExchangeListParam
    {
        ///<summary> 门店 </summary>
        public Int64 storeId { get; set; }
        ///<summary> 查询起始时间 </summary>
        public String StartTime { get; set; }
        ///<summary> 查询截止时间 </summary>
        public String EndTime { get; set; }
        ///<summary> 关键字 </summary>
        public String MemberKeyword { get; set; }
        ///<summary> 关键字 </summary>
        public String ProductKeyword { get; set; }
        ///<summary> 经办人ID，0或者不传表示查询全部 </summary>
        public Int64 CreateUserId { get; set; }
        ///<summary> 支付类型 ，0或者不传表示查询全部 </summary>
        public Int64 PayMethodId { get; set; }
    }
}
