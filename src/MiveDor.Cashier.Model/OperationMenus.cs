using System.ComponentModel;

namespace MiveDor.Cashier.Model
{
    /// <summary>
    /// 操作菜单枚举
    /// </summary>
    public enum OperationMenus
    {
        /// <summary>
        /// No values are set, so each member's number is its position starting at 0; reordering
        /// changes what stored numbers mean.
        /// </summary>
        [Description("取单")]
        HangOrder ,           //挂单取单
        [Description("快速收银")]
        QuickPay,             //快速收银
        [Description("选商品")]
        SelectGoods,          //选商品
        [Description("购物袋")]
        ShopBag,              //购物袋
        [Description("临时商品")]
        TempGoods,            //临时商品
        [Description("临时称重")]
        TempWeightGoods,        //临时称重
        [Description("商品盘点")]
        StockCheck,           //商品盘点
        [Description("快速调价")]
        QuickModifyPrice,       //快速调价
        /// <summary>
        /// ArgueOrder is labelled as the offline order entry; the name stays as written.
        /// </summary>
        [Description("离线订单")]
        ArgueOrder,           //离线订单
        [Description("退货")]
        ReturnGoods,           //退货
        [Description("开钱箱")]
        OpenCash,            //开钱箱
        [Description("整单备注")]
        OrderRemark,    //整单备注

        // Entries of the operation panel's menu list (DictionaryService); values continue from
        // OrderRemark in this order.
        [Description("换效期查询")]
        换效期查询,
        [Description("订单查询")]
        订单查询,
        [Description("新会员")]
        新会员,
        [Description("充值")]
        充值,
        [Description("当班汇总")]
        当班汇总,
        [Description("结算")]
        结算,
        [Description("未完成订单")]
        未完成订单,
        [Description("收银设置")]
        收银设置,
        [Description("国家补贴")]
        国家补贴,
        [Description("卡券")]
        卡券,
        [Description("下单")]
        下单,
        [Description("顾客管理")]
        顾客管理,
    }

}
