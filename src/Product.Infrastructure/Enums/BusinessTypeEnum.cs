using System.ComponentModel;

namespace Product.Infrastructure.Enums
{
    /// <summary>
    /// 库存单据业务类型（记录页）
    /// </summary>
    public enum BusinessTypeEnum
    {
        /// <summary>
        /// 入库
        /// </summary>
        [Description("入库")]
        InStock = 1,
        /// <summary>
        /// 出库
        /// </summary>
        [Description("出库")]
        OutStock = 2,
        /// <summary>
        /// 盘点
        /// </summary>
        [Description("盘点")]
        InvCheck = 3,
        /// <summary>
        /// 废弃
        /// </summary>
        [Description("废弃")]
        Waste = 4,
        /// <summary>
        /// 批量入库，同InStock（入库记录）
        /// </summary>
        BatchInbound = InStock,
        /// <summary>
        /// 批量出库，同OutStock（出库记录）
        /// </summary>
        BatchOut = OutStock,
        /// <summary>
        /// 批量废弃，同Waste（废弃记录）
        /// </summary>
        CancelStock1003 = Waste,
    }
}
