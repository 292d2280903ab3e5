/*
 * Defines two hotkey enumerations: MivedorHotKeyType, whose members carry Description attributes
 * with caption text, and the plain enumHotKeyType. MivedorHotKeyType numbers run implicitly from 0
 * in declaration order up to unlockScreen at 88. Its members are grouped by prefix (M_ goods
 * actions, P_ payment and order-level discounts, B_ bar actions), followed by unprefixed
 * shortcuts. Its last block adds alias names that are the same constants as earlier members, so
 * comparing or parsing either name gives the same number.
 */
using System.ComponentModel;

namespace MiveDor.Cashier.Model.DbEntity
{
    public enum MivedorHotKeyType
    {
        /// <summary>
        /// M_GoodsQuantity is 0, and each later member without an explicit value is the previous
        /// value plus one. Inserting a member anywhere above unlockScreen therefore renumbers every
        /// member that follows it.
        /// </summary>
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
        /// <summary>
        /// B_OffScreen is 35, the first value of the B_ block.
        /// </summary>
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
        /// N_7 is 45; its name is used as it stands.
        /// </summary>
        [Description("碰一碰")]
        N_7, //45

        // Shortcuts of the pay screens, the quick-pay screen and the default hotkey table that
        // have no counterpart above. Their values continue from 46 in this order; the numbers
        // are stored in pos_hotkey_new.hotkeyType, so append only.
        [Description("一键锁定")]
        一键锁定,
        [Description("切换员工")]
        切换员工,
        /// <summary>
        /// With 一键锁定 at 46 and 切换员工 at 47, QuickCash is 48, and the five Quick members take 48 to
        /// 52.
        /// </summary>
        [Description("快速收银-现金")]
        QuickCash,
        [Description("快速收银-扫码")]
        QuickScan,
        [Description("快速收银-离线码")]
        QuickQrCode,
        [Description("快速收银-会员")]
        QuickMember,
        [Description("快速收银-校园通")]
        QuickSchool,
        [Description("账目管理")]
        AccountManager,
        [Description("签退")]
        SignOutAccount,
        [Description("现金结算")]
        RestCash,
        [Description("结账")]
        SettleAccount,
        [Description("出入账")]
        InOutAccount,
        [Description("单品改价")]
        ChangePriceIndividual,
        [Description("商品查询")]
        ProductOfflineSearch,
        [Description("商品管理查询")]
        ProductManageOfflineSearch,
        [Description("账目查询")]
        AccountSearch,
        [Description("退款")]
        Refund,
        [Description("烟草退货")]
        TobaccoRefund,
        [Description("重新登录")]
        Relogin,
        [Description("身份证")]
        RestIDcard,
        [Description("磁条卡")]
        RestMagneticCard,
        [Description("福利卡")]
        RestWelfareCard,
        [Description("取货")]
        PullGoods,
        [Description("新增")]
        Add,
        [Description("销售")]
        Sale,
        [Description("支付")]
        Pay,
        [Description("零售")]
        Retail,
        [Description("寄存")]
        Deposit,
        [Description("取寄存")]
        DepositTake,
        [Description("下一页")]
        FlipPageRight,
        [Description("上一页")]
        FlipPageLeft,
        [Description("开下一单")]
        OpenNextcashbill,
        [Description("拉出收银")]
        PullOutOpenCashier,
        [Description("单品处理")]
        IndividualProcessing,
        [Description("暂存")]
        TemporaryMemoryStorage,
        [Description("挂单收银")]
        PendingCashier,
        [Description("常用商品")]
        CommUseProduct,
        [Description("左侧销售")]
        LeftPaneSales,
        [Description("现金收款")]
        CashReceipts,
        [Description("会员识别")]
        MemberIdentification,
        [Description("结算菜单")]
        SettleAccountsMenu,
        [Description("稍后处理")]
        saveTheCaseForLater,
        /// <summary>
        /// unlockScreen is 88, the highest distinct value in this enum; none of the aliases below
        /// adds a new number.
        /// </summary>
        [Description("解锁屏幕")]
        unlockScreen,

        // Names the pay screens use for the shortcuts above; they share the stored number and
        // the description of the first member.
        ScanPay = P_ScanPay,
        /// <summary>
        /// Scan, ScanPay and P_ScanPay are one constant, 23. A switch cannot list two of these
        /// names as separate case labels without a duplicate-case compile error.
        /// </summary>
        Scan = P_ScanPay,
        CashPay = P_CashPay,
        Cash = P_CashPay,
        MemberPay = P_MemberPay,
        /// <summary>
        /// SecondeTreePay and OnLine both equal P_QRCodePay, 26.
        /// </summary>
        SecondeTreePay = P_QRCodePay,
        OnLine = P_QRCodePay,
        MixedPay = P_UnionPay,
        School = P_SchoolPay,
        Herany = P_SchoolPay,
        /// <summary>
        /// KAPay equals N_7, 45.
        /// </summary>
        KAPay = N_7,
        Member = B_Member,
        /// <summary>
        /// 改价Gj, ChangePrice and ChangePriceWhole all equal P_WholeModifyPrice, 28.
        /// </summary>
        改价Gj = P_WholeModifyPrice,
        ChangePrice = P_WholeModifyPrice,
        ChangePriceWhole = P_WholeModifyPrice,
        抹角Mj = P_MoLingJiao,
        MoJiao = P_MoLingJiao,
        抹分Mf = P_MoLingFen,
        MoFen = P_MoLingFen,
        查看优惠券Yhq = P_Coupon,
        DeleteCoupon = P_Coupon,
        备注Bz = P_OrderRemark,
        注册会员 = M_MemberRegister,
        搜索会员 = M_MemberLogin,
        OpenDrawer = M_OpenCash,
        最小化 = B_Min,
        登出 = B_LoginOut,
        /// <summary>
        /// A member appended after this line without an explicit value would take B_Close plus one,
        /// 45, and collide with N_7. Such a member needs an explicit value above 88 to stay
        /// distinct.
        /// </summary>
        退出 = B_Close
    }

    /// <summary>
    /// 原枚举，暂时保留
    /// </summary>
    public enum enumHotKeyType
    {
        /// <summary>
        /// Member is 0 and the values rise by one to SalesMan at 42, with no Description
        /// attributes. Members named like those of MivedorHotKeyType do not share its numbers:
        /// ClearZero here is 6, while M_ClearZero is 4.
        /// </summary>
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
