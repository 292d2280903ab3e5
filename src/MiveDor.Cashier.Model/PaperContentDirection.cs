/*
 * Print template orientation: Portrait 0 and Landscape 1, each with an EnumMeta name and order.
 * CW90 is another name for 1.
 */
using MiveDor.Cashier.Common.Enums;

namespace MiveDor.Cashier.Model
{
    /// <summary>
    /// 打印纸张模板方向
    /// </summary>
    public enum PaperContentDirection
    {
        [EnumMeta(Name = "竖向", Order = 0)] Portrait = 0,
        [EnumMeta(Name = "横向", Order = 1)] Landscape = 1,

        /// <summary>
        /// 顺时针旋转90度，即横向（无 EnumMeta，不进入选择列表）
        /// </summary>
        CW90 = Landscape
    }
}
