/*
 * Lists the card media a reader can handle, each tagged with a display description and a sort
 * order.
 */
using MiveDor.Cashier.Common.Enums;

namespace MiveDor.Cashier.Service.Member
{

    /// <summary>
    /// 读卡器媒质枚举
    /// </summary>
    public enum CardMediaEnum
    {
        /// <summary>
        /// 电子卡
        /// </summary>
        [EnumMeta(Description = "电子卡", Order = 0)]
        电子卡,
        /// <summary>
        /// Order runs 0 to 3 in declaration order, matching the default enum values.
        /// </summary>
        [EnumMeta(Description = "IC卡", Order = 1)]
        IC卡,

        [EnumMeta(Description = "磁条卡", Order = 2)]
        磁条卡,

        [EnumMeta(Description = "条码卡", Order = 3)]
        条码卡
    }
}
