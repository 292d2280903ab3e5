/*
 * Handling states with Description captions. NOTHANDLED is 0 and the rest follow by one, so
 * completed is 7; inserting a member shifts every value after it.
 */
using System.ComponentModel;

namespace MiveDor.Cashier.Model
{
    /// <summary>
    /// 处理状态
    /// </summary>
    public enum EnumRefStatus
    {
        [Description("待处理")]
        NOTHANDLED = 0,  //待处理

        [Description("部分处理")]
        PART,  //部分处理

        [Description("已处理")]
        HANDLED,    //已处理
        [Description("终止")]
        STOP,    //已终止

        [Description("审核中")]
        auditing,

        [Description("退款中")]
        refunding,

        [Description("已退款")]
        refunded,

        [Description("已完成")]
        completed
    }
}
