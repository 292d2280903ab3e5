using System.ComponentModel;

namespace MiveDor.Cashier.Common.Model
{
    /// <summary>
    /// The values are explicit and contiguous 0–13, so a stored number maps back even if members
    /// move. Description gives the menu label.
    /// </summary>
    public enum MenuType
    {
        [Description("收银")]
        Cashier = 0,
        [Description("订单")]
        Order = 1,
        [Description("商品")]
        Goods = 2,
        [Description("会员")]
        Member = 3,
        [Description("交班")]
        ChangeShift = 4,
        [Description("后台")]
        Background = 5,
        [Description("设置")]
        Setting = 6,
        [Description("统计")]
        Statistics=7,
        [Description("标签")]
        Label = 8,
        [Description("入库")]
        WarehouseIn = 9,
        [Description("出库")]
        WarehouseOut = 10,
        [Description("要货")]
        ReciveGoods = 11,
        [Description("收货")]
        RequireGoods = 12,
        [Description("库存")]
        Inventory = 13,

    }
}
