/*
 * Two NFC invocation modes; Consumer and Recharge are aliases with the same values (0 and 1).
 */
using System.ComponentModel;

namespace MiveDor.Cashier.Common.Enums;

public enum NFCType
{
    #region 业务

    [Description("消费者唤起模式")] ConsumerPattern,

    [Description("收银员唤起模式")] CashierMode,

    // 其它写法，与上面同值
    Consumer = ConsumerPattern,
    Recharge = CashierMode

    #endregion
}
