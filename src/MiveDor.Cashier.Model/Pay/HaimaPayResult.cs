using MiveDor.Cashier.Model.Enums;
using System;

namespace MiveDor.Cashier.Model.Pay
{
    /// <summary>
    /// 海码结果实体
    /// </summary>
    public class HaimaPayResult
    {
        /// <summary>
        /// 执行的业务类型
        /// </summary>
        public EnumHmBusinessType BusinessType { get; set; }

        /// <summary>
        /// 是否成功
        /// </summary>
        public bool Success { get; set; }
        /// <summary>
        /// 支付是否超时（前台轮询支付查询接口，如业务数据集LTYPE=2支付超时，此值为true，App程序关闭前查询仍然如此，表示订单真正支付超时不成功；之前未判断是否真正超时的，此值true只表示等待超时）
        /// </summary>
        public bool PayTimeOut { get; set; }
        /// <summary>
        /// 错误描述
        /// </summary>
        public string ErrInfo { get; set; }
        /// <summary>
        /// 操作员索引号(分为岳 1 2 号）
        /// </summary>
        public ushort Index { get; set; }
        /// <summary>
        /// 终端信息
        /// </summary>
        public HaimaTerminalParaResult TerminalInfo { get; set; }
    }
}
