using System;

namespace MiveDor.Cashier.Common.Enums
{
    /// <summary>
    /// None is bit 1, not 0, so zero matches no member.
    /// </summary>
    [Flags]
    public enum PrintTicketEnum:byte
    {
        None=1,// 无
        Cooking=2,//厨卷
        Cashier=4,//收银
        ChargeBack=8,//退款
        StatisticsByCategory=16,//分类统计
        StatisticsByPaymentMethod =32,//支付方式统计
        OrderSummary=64,//订单总结
        TakeOutCashier=128//外卖小票
    }

}
