using System.ComponentModel;

namespace Product.Core.Enums
{
    /// <summary>
    /// 商品上下架状态（上架中/下架中写入门店关系的spStatus，其余写入商品的pStatus）
    /// </summary>
    public enum ProductStatusType
    {
        /// <summary>
        /// 下架中
        /// </summary>
        [Description("下架中")]
        下架中 = 0,
        /// <summary>
        /// 上架中
        /// </summary>
        [Description("上架中")]
        上架中 = 1,
        /// <summary>
        /// 已上架
        /// </summary>
        [Description("已上架")]
        已上架 = 2,
        /// <summary>
        /// 已下架
        /// </summary>
        [Description("已下架")]
        已下架 = 3,
        /// <summary>
        /// 上架失败
        /// </summary>
        [Description("上架失败")]
        上架失败 = 4,
        /// <summary>
        /// 已停售
        /// </summary>
        [Description("已停售")]
        已停售 = 5,
        /// <summary>
        /// 已删除
        /// </summary>
        [Description("已删除")]
        已删除 = 99,
        /// <summary>
        /// 上架，同上架中
        /// </summary>
        On = 上架中,
        /// <summary>
        /// 下架，同下架中
        /// </summary>
        Off = 下架中,
        /// <summary>
        /// 上架，同上架中
        /// </summary>
        Shelved = 上架中,
        /// <summary>
        /// 下架，同下架中
        /// </summary>
        Unshelved = 下架中,
    }
}
