/*
 * Permission keys for the cashier, each tagged with a Chinese label through DescriptionAttribute.
 * Values are implicit and numbered from 0 in declaration order, so Quantity is 0 and
 * purchase_return, the last of 94, is 93. Inserting or reordering members shifts every later
 * number. Because ToString and Enum.Parse use names exactly as written, renaming any member,
 * snake_case ones included, changes its text form.
 */
using System.ComponentModel;

namespace MiveDor.Cashier
{
    public enum AuthorityKey
    {
        /// <summary>
        /// Checkout-line operations on items and the current order, from quantity change through
        /// pending, taken and cancelled orders.
        /// </summary>
        [Description("数量")]
        Quantity,//数量
        [Description("折扣")]
        Discount,//折扣
        [Description("单品改价")]
        ChangePrice,//单品改价
        [Description("赠送")]
        GiveAway,//赠送
        [Description("删除")]
        Delete,//删除
        [Description("清空商品")]
        product_clear,//清空商品
        [Description("挂单")]
        PendingOrder,//挂单
        [Description("取单")]
        TakeOrders,//取单
        [Description("整单取消")]
        CancelTheWholeOrder,//整单取消
        [Description("整单优惠")]
        WholeSingleOffer,//整单优惠
        [Description("支付核销")]
        PaymentVerification,//支付核销
        [Description("补打上单")]
        MakeUp,//补打上单
        /// <summary>
        /// Opening the cash box is a separate key from set_cashbox, the cash box setting further
        /// down.
        /// </summary>
        [Description("开钱箱")]
        OpenTheCashBox,//------开钱箱
        [Description("新增商品")]
        product_add,//新增商品----商品管理

        /// <summary>
        /// Its label text is product editing (商品编辑), and that label is what a DescriptionAttribute
        /// reader gets.
        /// </summary>
        [Description("商品编辑")]
        CommodityInquiry,//商品编辑

        [Description("删除商品")]
        product_delete,//删除商品----商品管理
        [Description("交易查询")]
        TransactionInquiry,//交易查询----交易查询
        /// <summary>
        /// Labelled as order-query permission covering the orders of all stores, which is broader
        /// than TransactionInquiry above.
        /// </summary>
        [Description("交易订单查询权限(包括所有门店订单)")]
        store_orders_query,//交易订单查询权限，包括所有门店订单
        [Description("快速调价")]
        QuickPriceAdjustment,//快速调价
        [Description("打印标签")]
        PrintLabel,//打印标签
        [Description("顾客退货")]
        CustomerReturns,//顾客退货
        [Description("门店要货")]
        StoreOrder,//门店要货
        [Description("门店收货")]
        StoreIn,//门店收货
        [Description("商品盘点")]
        CommodityInventory,//商品盘点

        /// <summary>
        /// Member keys: big data, registration and recent purchases, followed by card profile,
        /// recharge, reverse top-up and gift or stored-value redemption.
        /// </summary>
        [Description("会员大数据")]
        memberBigData,//会员大数据----会员
        [Description("会员注册新增")]
        MemberRegistrationAdded,//会员注册新增
        [Description("最近购买")]
        RecentlyPurchased,//最近购买

        [Description("编辑资料")]
        EditInformation,//编辑资料----会员----会员卡
        [Description("卡管理")]
        CardManagement,//卡管理
        [Description("会员充值")]
        MemberRecharge,//会员充值----账户
        [Description("反向充值")]
        ReverseTopUp,//反向充值
        [Description("兑礼品")]
        RedeemGifts,//兑礼品
        [Description("兑储值")]
        StoredValue,//兑储值


        /// <summary>
        /// Keys from here to shift_reprint cover store opening, order acceptance or rejection,
        /// returns, reprints and shift reconciliation.
        /// </summary>
        [Description("是否营业")]
        IsItOpen,//是否营业
        [Description("自动接单")]
        AutomaticOrder,//自动接单
        [Description("拒单")]
        RejectOrder,//拒单
        [Description("退货")]
        ReturnTheGoods,//退货
        [Description("补打")]
        Patch,//补打
        [Description("补单")]
        ReplenishmentOrder,//补单
        [Description("交班对账")]
        HandoverReconciliation,//交班对账
        [Description("商品对账")]
        CommodityReconciliation,//商品对账
        [Description("微商店对账")]
        MicroStoreReconciliation,//微商店对账
        /// <summary>
        /// Three shift-close variants: print the reconciliation without handing over, hand over
        /// then print, and hand over without printing.
        /// </summary>
        [Description("打印但不交班")]
        PrintButDonNotTurnIn,//打印对账但不交班
        [Description("确认交班打印")]
        ConfirmShiftPrint,//确认交班后打印
        [Description("交班但不打印")]
        HandInButNotPrint,//确认交班但不打印
        [Description("打印对账后开钱箱")]
        OpenTheCashBoxAfterPrinting,//打印对账后开钱箱
        [Description("补打交班单")]
        shift_reprint, //补打交班单

        /// <summary>
        /// Its label is home-page big data (首页大数据).
        /// </summary>
        [Description("首页大数据")]
        HomeBigData,//订单流量

        /// <summary>
        /// Report queries: receipts, payment-method flow, daily business report, shift records, and
        /// sales and gross-profit summaries.
        /// </summary>
        [Description("收银小票单据查询")]
        CashierReceiptDocumentQuery,//收银小票单据查询
        [Description("收款方式流水")]
        CollectionMethodFlow,//收款方式流水
        [Description("营业⽇报")]
        BusinessDaily,//营业⽇报
        [Description("交班对账记录")]
        ShiftReconciliationRecord,//交班对账记录，
        [Description("商品销售汇总")]
        CommoditySalesSummary,//商品销售汇总
        [Description("销售毛利汇总")]
        sale_profit_summary, // 销售毛利汇总

        [Description("商品盘点单")]
        CommodityInventoryOrder,//商品盘点单

        /// <summary>
        /// Settings keys for practice mode, barcode-less sales, rounding, display, receipts, labels
        /// and attached devices.
        /// </summary>
        [Description("启用练习模式")]
        EnablePracticeMode,//启用练习模式
        [Description("无条码商品销售")]
        SalesProductsWithoutBarcodes,//无条码商品销售
        [Description("抹零设置")]
        ZeroSetting,//抹零设置
        [Description("类别显示")]
        CategoryDisplay,//类别显示
        [Description("商品显示")]
        CommodityDisplay,//商品显示
        [Description("热卖商品")]
        HotSaleItem,// 热卖商品
        [Description("结账小票")]
        CheckoutReceipt,// 结账小票
        [Description("小票打印类型")]
        SmallTicketPrinting,// 小票打印类型
        [Description("标签模板")]
        LabelTemplate,
        [Description("电子秤")]
        ElectronicScale,// 电子秤
        [Description("打印机")]
        printerSetting,//打印机
        [Description("副屏")]
        SecondaryScreenSettings,//副屏
        [Description("客显")]
        CustomerDisplaySettings,//客显
        [Description("AI识别商品")]
        AISettings,// AI设置
        [Description("数据下载")]
        DataDownload,// 数据下载
        [Description("修改密码")]
        ChangePassword,// 修改密码
        [Description("进入后台")]
        enterMerchantBackend, // 进入商家后要台
        [Description("快速收款")]
        QuickCollection,//快速收款
        [Description("恢复原价")]
        restoreOriginalPrice, // 恢复原价
        [Description("充值退款")]
        RechargeRefund,// 充值退款
        /// <summary>
        /// set_zero and set_tare are the electronic scale's zero and tare actions, kept apart from
        /// the ElectronicScale setting key.
        /// </summary>
        [Description("清零")]
        set_zero, // 清零 (电子秤)
        [Description("去皮")]
        set_tare, // 去皮(电子秤)
        /// <summary>
        /// keep_amount_major rounds the amount up to a whole figure; its comment ties it to the
        /// amount on the right of the main screen.
        /// </summary>
        [Description("凑整")]
        keep_amount_major, // 凑整(主屏右侧金额联动)
        [Description("锁屏")]
        lock_screen, // 锁屏(锁屏)
        [Description("核销优惠券")]
        verify_coupon, // 核销优惠券(核销优惠券)
        [Description("牌号")]
        set_table_no, // 牌号(父左底部功能菜单栏)
        [Description("快捷键")]
        set_hotkey, // 快捷键(收银页面支付栏按钮)
        [Description("读卡器")]
        set_card_reader, // 读卡器(收银页面会员卡输入框)
        [Description("钱箱")]
        set_cashbox, // 钱箱())
        [Description("电子价签")]
        set_price_tag, //电子价签()
        [Description("叠加器")]
        set_OSD, // 叠加器(OSD)
        /// <summary>
        /// Sales of card and coupon products: PLUS member renewal, times cards (purchase and
        /// redemption), coupon packages and gift cards.
        /// </summary>
        [Description("PLUS会员续费")]
        plus_renew, // PLUS会员续费(会员卡续费)
        [Description("购买次卡")]
        times_card_sale, // 购买次卡(购买次卡)
        [Description("次卡消费")]
        times_card_use, // 次卡消费(次卡核销)
        [Description("购买券包")]
        coupon_package_sale, // 购买券包(购买券包)
        [Description("购买礼品卡")]
        gift_card_sale, // 购买礼品卡(购买礼品卡)
        [Description("营业员")]
        bind_salesman,// 营业员(绑定营业员)
        /// <summary>
        /// Purchase receipt and purchase return close the list, so new keys appended after them
        /// leave existing numbers unchanged.
        /// </summary>
        [Description("采购收货")]
        purchase_receipt,// 采购收货()
        [Description("采购退货")]
        purchase_return,// 采购退货()
    }
}
