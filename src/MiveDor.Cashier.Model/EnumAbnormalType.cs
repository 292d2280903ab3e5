/*
 * Lists the kinds of authorized operation stored in PosOrderAbnormal.abnormalType, each with a
 * Description attribute holding its display text. None, with value 0, is also what an unset field
 * of this type holds by default.
 */
using System.ComponentModel;

namespace MiveDor.Cashier.Model
{
    /// <summary>
    /// 异常订单（授权操作）类型
    /// </summary>
    public enum EnumAbnormalType
    {
        [Description("无")]
        None = 0,

        [Description("取消订单")]
        CancleOrder = 1,

        [Description("清空订单")]
        RemoveOrder = 2,

        [Description("取消退货")]
        ReturnCancleOrder = 3,

        [Description("修改订单")]
        UpdateOrder = 4,

        [Description("删除商品")]
        DeleteProduct = 5,

        [Description("整单折扣")]
        UseDiscount = 6,

        [Description("改价")]
        DiscountUpdatePrice = 7,

        [Description("单品折扣")]
        DiscountReplace = 8,

        [Description("整单议价")]
        DiscountReplaceCombination = 9,

        [Description("会员价")]
        DiscountReplaceVipP = 10
    }
}
