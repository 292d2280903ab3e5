/*
 * Builds order numbers and fixed-length terminal trace numbers from a type letter, the POS or
 * terminal number and the local clock. Order numbers end in a two-digit counter kept per order
 * type for the process lifetime, so up to 99 numbers made in one millisecond still differ.
 */
using System;
using System.Collections.Concurrent;
using System.Security.Cryptography;
using MiveDor.Cashier.Common.Config;
using MiveDor.Cashier.Common.Enums;

namespace MiveDor.Cashier.Common.Util
{
    /// <summary>
    /// 单号与终端流水号生成
    /// </summary>
    public static class OrderNoUtil
    {
        /// <summary>
        /// 终端流水号长度
        /// </summary>
        private const int TerminalTraceLength = 32;

        /// <summary>
        /// 各单据类型的序号
        /// </summary>
        private static readonly ConcurrentDictionary<SysOrderType, int> _sequences = new ConcurrentDictionary<SysOrderType, int>();

        /// <summary>
        /// 单号：类型前缀 + 收银机编号 + 时间(yyMMddHHmmssfff) + 两位序号，如S0124010203040512305
        /// </summary>
        public static string GetOrderNo(SysOrderType orderType)
        {
            // The first call for a type stores 1; each later call adds one, and after 99 it goes
            // back to 1.
            var sequence = _sequences.AddOrUpdate(orderType, 1, (k, v) => v >= 99 ? 1 : v + 1);
            return $"{GetPrefix(orderType)}{PosInfo.PosNo}{DateTime.Now:yyMMddHHmmssfff}{sequence:00}";
        }

        /// <summary>
        /// 32位终端流水号：终端号 + 时间(yyyyMMddHHmmssfff) + 随机数字补足
        /// </summary>
        /// <param name="orderType">单据类型</param>
        /// <param name="withTypePrefix">是否以单据类型前缀开头</param>
        public static string GetTerminalTrace(SysOrderType orderType = SysOrderType.Normal, bool withTypePrefix = false)
        {
            var trace = (withTypePrefix ? GetPrefix(orderType) : string.Empty) + PosInfo.TerminalNo + DateTime.Now.ToString("yyyyMMddHHmmssfff");
            if (trace.Length > TerminalTraceLength)
            {
                // Too long: keep the last 32 characters, so the time part survives; a 20-character
                // terminal number plus 17 time digits makes 37, and the first 5 go.
                trace = trace.Substring(trace.Length - TerminalTraceLength);
            }
            while (trace.Length < TerminalTraceLength)
            {
                // Too short: padded with random digits; an 8-character terminal number plus 17
                // time digits needs 7 more.
                trace += RandomNumberGenerator.GetInt32(10).ToString();
            }
            return trace;
        }

        private static string GetPrefix(SysOrderType orderType)
        {
            switch (orderType)
            {
                case SysOrderType.Sale: return "S";
                case SysOrderType.Return: return "R";
                case SysOrderType.Recharge: return "C";
                case SysOrderType.CashierPayNo: return "P";
                case SysOrderType.支付订单: return "Z";
                // Any type without its own case, including the default Normal, gets N.
                default: return "N";
            }
        }
    }
}
