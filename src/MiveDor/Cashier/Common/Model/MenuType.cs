/*
 * Identifies menus and modules by number, with Description giving each label. The English members
 * take 0 to 16 and the Chinese members 17 to 31, as two separate ranges. Three aliases at the end
 * reuse existing values and add no new numbers.
 */
using System.ComponentModel;

namespace MiveDor.Cashier.Common.Model
{
    /// <summary>
    /// The values are explicit and contiguous 0–31, so a stored number maps back even if members
    /// move. Description gives the menu label.
    /// </summary>
    public enum MenuType
    {
        /// <summary>
        /// Cashier = 0 is the value of an uninitialised MenuType.
        /// </summary>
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
        [Description("销售")]
        Sale = 14,
        [Description("盘点")]
        StockChecking = 15,
        [Description("报损")]
        BatchWaste = 16,
        /// <summary>
        /// 收银 (17) has the same Description as Cashier (0) but a different value, so a lookup by
        /// label cannot tell them apart; compare values instead.
        /// </summary>
        [Description("收银")]
        收银 = 17,
        [Description("订单")]
        订单 = 18,
        [Description("小键盘")]
        小键盘 = 19,
        [Description("选择商品")]
        选择商品 = 20,
        [Description("报表")]
        报表 = 21,
        [Description("会员")]
        会员 = 22,
        [Description("交班")]
        交班 = 23,
        [Description("历史")]
        历史 = 24,
        [Description("现金")]
        现金 = 25,
        [Description("刷卡支付")]
        刷卡支付 = 26,
        [Description("扫码支付")]
        扫码支付 = 27,
        [Description("移动端支付")]
        移动端支付 = 28,
        [Description("微信支付")]
        微信支付 = 29,
        [Description("设置")]
        设置 = 30,
        [Description("点餐")]
        点餐 = 31,

        // 商品、库存模块里的其它写法，与上面同值
        Product = Goods,
        /// <summary>
        /// BatchInbound and BetchOutStockView resolve to 9 and 10, and Product resolves to 2, so
        /// switches on the base members cover them.
        /// </summary>
        BatchInbound = WarehouseIn,
        BetchOutStockView = WarehouseOut,
    }
}
