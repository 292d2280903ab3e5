using System.ComponentModel;

namespace MiveDor.Cashier.Model.DbEntity
{
    /// <summary>
    /// Only the two comments mark positions: P_SchoolPay is 22 and B_Close is 44. Every value comes
    /// from position, so inserting or moving a member shifts every stored hotkey after it.
    /// </summary>
    public enum MivedorHotKeyType
    {
        [Description("商品改数")]
        M_GoodsQuantity,
        [Description("商品改价")]
        M_GoodsPrice,
        [Description("商品折扣")]
        M_GoodsDiscount,
        [Description("删除商品")]
        M_GoodsDelete,
        [Description("清零")]
        M_ClearZero,
        [Description("去皮")]
        M_Peel,
        [Description("其他支付")]
        M_OrtherPay,
        [Description("清空商品")]
        M_GoodsClear,
        [Description("购物袋")]
        M_ShopBag,
        [Description("快速收银")]
        M_QuickPay,
        [Description("补打订单")]
        M_PrintPrivious,
        [Description("离线订单")]
        M_ArgueOrder,
        [Description("会员登录")]
        M_MemberLogin,
        [Description("会员注册")]
        M_MemberRegister,
        [Description("开钱箱")]
        M_OpenCash,
        [Description("小票打印开关")]
        M_PicketPrint,
        [Description("退货")]
        M_ReturnGoods,
        [Description("挂单/取单")]
        M_HangOrder,
        [Description("临时商品")]
        M_TempGoods,
        [Description("商品盘点")]
        M_StockCheck,
        [Description("选商品")]
        M_SelectGoods,
        [Description("快速调价")]
        M_QuickModifyPrice,
        /// <summary>
        /// 22 follows from M_GoodsQuantity being 0 and the 22 M_ members before it.
        /// </summary>
        [Description("校园通")]
        P_SchoolPay, //22
        [Description("扫码支付")]
        P_ScanPay,
        [Description("会员支付")]
        P_MemberPay,
        [Description("现金支付")]
        P_CashPay,
        [Description("离线码支付")]
        P_QRCodePay,
        [Description("组合支付")]
        P_UnionPay,
        [Description("整单改价")]
        P_WholeModifyPrice,
        [Description("整单减免")]
        P_WholeFree,
        [Description("整单打折")]
        P_WholeDiscount,
        [Description("抹角")]
        P_MoLingJiao,
        [Description("抹分")]
        P_MoLingFen,
        [Description("优惠券")]
        P_Coupon,
        [Description("本单备注")]
        P_OrderRemark,
        [Description("熄屏")]
        B_OffScreen,
        [Description("收银")]
        B_Cashier,
        [Description("订单")]
        B_Order,
        [Description("统计")]
        B_Statistics,
        [Description("交班")]
        B_ChangeShift,
        [Description("会员")]
        B_Member,
        [Description("数据同步")]
        B_DataSync,
        [Description("退出登录")]
        B_LoginOut,
        [Description("最小化")]
        B_Min,
        [Description("关闭软件")]
        B_Close, //44
        /// <summary>
        /// N_7 has to stay last to keep 45; its name is used as it stands.
        /// </summary>
        [Description("碰一碰")]
        N_7 //45
    }

    /// <summary>
    /// 原枚举，暂时保留
    /// </summary>
    public enum enumHotKeyType
    {
        Member,
        Quantity,
        Discount,
        ModifyPrice,
        Give,
        Round,
        ClearZero,
        Peel,
        Delet,
        HangOrder,
        HangOrderOut,
        WholeCancle,
        PrintPrivious,
        ShopBag,
        MorePay,
        Store,
        PointPay,
        Coupon,
        WholeDiscount,
        ReturnSale,
        MemberLogin,
        LateBuy,
        ProductEdit,
        LockScreen,
        MoreFun,
        PayVertify,
        OpenCash,
        Exit,
        LookHotkey,
        QuickPay,
        DataDown,
        PicketPrint,
        OtherPay,
        ResOriginalCost,
        TransQuery,
        ReturnGoods,
        NoOrderReturnGoods,//无小票退货
        QueueNumber,//叫号
        GiftCardPay, //礼品卡支付
        OrderMeno, //订单备注
        Determine, //选中商品
        MemberRecharge, //储值订单充值
        SalesMan //店员
    }
}
