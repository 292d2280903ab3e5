using System.ComponentModel;

namespace Product.Infrastructure.Enums
{
    /// <summary>
    /// 库存管理页签
    /// </summary>
    public enum StockTitleEmun
    {
        /// <summary>
        /// 商品库存
        /// </summary>
        [Description("商品库存")]
        StockManagement = 0,
        /// <summary>
        /// 待补货
        /// </summary>
        [Description("待补货")]
        ReplenishManagement = 1,
        /// <summary>
        /// 保质期管理
        /// </summary>
        [Description("保质期管理")]
        ExpireManagement = 2,
        /// <summary>
        /// 批量入库
        /// </summary>
        [Description("批量入库")]
        BetchProductIn = 3,
        /// <summary>
        /// 批量出库
        /// </summary>
        [Description("批量出库")]
        BetchProductOut = 4,
        /// <summary>
        /// 库存盘点
        /// </summary>
        [Description("库存盘点")]
        StockCheck = 5,
        /// <summary>
        /// 批量废弃
        /// </summary>
        [Description("批量废弃")]
        BetchProductCancel = 6,
        /// <summary>
        /// 库存设置
        /// </summary>
        [Description("库存设置")]
        InventorySetting = 7,
        /// <summary>
        /// 库存数量
        /// </summary>
        [Description("库存数量")]
        Number = 8,
    }
}
