/*
 * Lists OSD device brands, each carrying an EnumMeta display name and sort order.
 */
using MiveDor.Cashier.Common;
using MiveDor.Cashier.Common.Enums;

namespace MiveDor.Cashier.Device.OSD.Model
{
    /// <summary>
    /// 设备品牌
    /// </summary>
    public enum OsdBrand
    {
        [EnumMeta( Name = "迪杰", Order = 0)]
        DiJie,
    }
}
