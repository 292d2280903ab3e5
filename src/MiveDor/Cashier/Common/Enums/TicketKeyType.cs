using System.ComponentModel;

namespace MiveDor.Cashier.Common.Enums
{
    //票据小票印打Key的枚举
    public enum TicketKeyType
    {
        /// <summary>
        /// Every key takes an implicit value starting at Pname = 0. Append new keys at the end,
        /// because inserting one renumbers every following key.
        /// </summary>
        Pname,//商品名称
        Quantity,//数量
        Price,//单价
        Amount,//金额
        BarCode,//条码
        PrintBarCode,//外观条码
        SalePrice,//销售价
        StoreName,//门店名称
        TicketType,//小票类型
        FlowNo,//销售流水
        SaleName,//销售人员
        OrderNo,//订单号
        SaleTime,//销售时间
        OrderQuantity,//订单数量
        TotalQuantity,//交班时的售货数量统计
        ReceivedAmount,//实收金额
        ReceivableAmount,//应收金额
        DisCountAmount, //折扣金额
        /// <summary>
        /// Only MalingAmount and NormalAmount carry a Description attribute. The other keys have
        /// only trailing comments, which are not available at runtime.
        /// </summary>
        [Description("抹零金额")]
        MalingAmount,
        PayMode,//支付方式
        MemberNo,//会员编号
        MemberName,//会员姓名
        Addpoint,//增长积分
        TotalPoint,//总积分
        MemberMobile,//会员电话
        MemberCardNo,//会员卡号
        ContactPhone,//联系电话

        Remark,//备注
        Items,//品项
        GenerialText,//自定义文本
        /// <summary>
        /// None is not first, so default(TicketKeyType) is Pname, not None. A zeroed field reads as
        /// the product name key.
        /// </summary>
        None,

        PosNo,//收银机号
        ShiftTime,//交班时间
        FirstTime,//首次订单
        LastTime,//末次订单
        SaleQuantity,//销售
        RefundQuantity,//退货
        CashList,//现金
        RechageList,//充值
        WalletList,//钱包
        ProductList,//品项
        OnceCardList,//销次卡
        SmallShopShift,//小铺交班
        SmallShopTotalQuantity, // 小订数量
        SmallShopSaleQuantity,
        SmallShopRefundQuantity,
        SmallShopPayList,
        ShiftPaidAmount, //交班实收金额
        DifferenceAmount, //溢亏金额
        RechargeAmount, //充值金额 ["充值金额"]
        BeforeAmount, // 充值前金额
        AfterAmount, // 充值后金额
        GiveInfo, //赠送说明
        PrintTime, //打印时间
        /// <summary>
        /// Per their comments, these exchange keys take their data from points exchange and
        /// points-for-goods exchange.
        /// </summary>
        ExChangedBeforePoint, // 兑换前积分  数据来源[] 积分兑换/积分兑换商品

        ExChangedBeforeAmount, // 兑换前余额  数据来源[] 积分兑换/积分兑换商品"

        ExChangedAftPoint, // 兑换后积分  数据来源[] 积分兑换/积分兑换商品"

        ExChangedAftAmount, // 兑换后余额  数据来源[] 积分兑换/积分兑换商品 "

        ExChangedPoint,//兑换积分  " 数据来源[] 积分兑换/积分兑换商品"

        ExChangedAmount, //兑换金额  数据来源[积分兑换/积分兑换商品]"

        ExChangedItems, // "兑换品项详细  数据来源[积分兑换/积分兑换商品]"

        ExChangedItemsHeader, // "兑换品项头  数据来源[积分兑换/积分兑换商品]"

        ExChangedItemsSummary, // "兑换品项合计  数据来源[积分兑换/积分兑换商品]"

        ExchangedQuantity, // "总兑换品项"

        ConfirmUser, //" 盘点开始/盘点结束",

        CheckTime, // 盘点时间 参照：2018-11-29 20:13:22

        CheckQuantity, // 盘点计数  参照: "3"

        CheckDetail, // 盘点详情[盘点结束] 参照: 调整:2#  盘亏:3#  盘浮:5#

        DeliveryAmount,//配送费用，

        TotalAmount,//外卖合计(金额)=应收，

        ReceiverMan,//收货人，

        RecieverPhone,//收货人电话

        RecieverAddress,//收货人详细地址，

        OrderMemo,//订单备注

        StrReceiveType,//配送方式

        DeliveryTime,//配送时间，

        OnceCardType,
        OnceCardName,
        AvailableNumber,
        PurchaseOnceCardItems,
        PurchaseOnceCardSummary,
        CouponAmount,//优惠券抵扣金额
        PointPay,//抵扣积分数

        PaymentAmount,//实际支付金额

        CouponPackageItems,//使用优惠券包情况（门店和商品优惠券）
        CouponPackagePayMode,//优惠券包面额

        ShiftPointExchangePayItems,//交班打印积分兑换项

        QueueNumber,

        ShiftBuyPlusMemberItems,//交班打印开通plus会员

        ShiftGiftCardPays,

        SalesMan,//挑圆

        MemberCoupons,//使用user多个编码可用的优惠券

        [Description("正价金额")]
        NormalAmount,

        /// <summary>
        /// 盘点/入库/出库/报损 等操作类型
        /// </summary>
        InvOpType,
        /// <summary>
        /// Kind has no comment; it sits among the inventory keys and, like them, depends on its
        /// position for its value.
        /// </summary>
        Kind,
        /// <summary>
        /// 出库/入库时间
        /// </summary>
        OrderTime,
        /// <summary>
        /// 供应商名称
        /// </summary>
        Supplier,
        /// <summary>
        /// 库存详细
        /// </summary>
        Move,
        // 以下为各小票模板新用到的键
        Cashier,//收银员
        DeviceNo,//收银机号
        Item,//次卡消费品项
        Summary,//次卡消费合计
        PayType,//支付方式
        OrderCode,//单号
        RechargeTime,//购买时间
        ChargeBy,//收银员
        SignId,//收银机
        PresentInfo,//赠送说明
        ShopOnceCardTypeName,//次卡类型
        ShopOnceCardName,//次卡名称
        ShopOnceCardTimes,//可用次数
        RenewalAmount,//充值后余额
        ReceiptWay,//提货方式
        CouponKdk,//优惠券抵扣
        Deliver,//配送费
        OperatorScore,//支付积分
        AmountPayment,//支付金额
        SingularRealPayment,//本单实付金额
        CutOriension,//收货人姓名
        ContactMobile,//收货人电话
        ConsigneeDetailAddress,//收货地址
        ShopWindow30Full,//直接打印的文本行
        SingularAmount,
        PayOrderNo,//支付单号
        PrePoint,//兑换前积分
        PostPoint,//兑换后积分
        PreAmount,//兑换前余额
        PostAmount,//兑换后余额
        StrRemark,//兑换信息
        PointSpent,//消耗积分
        AmountSpent,//兑换金额
        PrintDate,//打印时间
        StrGrouping,//兑换品项表头
        ItemInfo,//兑换品项
        ItemSummaryInfo,//兑换品项合计
        PayTypeName,//次卡消费表格
        CountQty,//盘点数量
        CheckDetailList,//盘点明细
        HeaderNo,//单号
        AuditName,//审核人
        SummitTimeStr,//提交时间
        RechargeAmountGive,//充值赠送
        GiveGoodsRemark,//赠送商品说明
        RechargeBeforeAmount,//充值前余额
        RechargeAfterAmount,//充值后余额
        ShiftDate,//交班日期
        FirstShiftTime,//首单时间
        LastShiftTime,//末单时间
        Meno3,
        OrderCount,//订单数
        SuccOrderCount,//成功订单数
        FailOrderCount,//失败订单数
        OrderList,//订单统计
        QuickOrderList,//快捷收款统计
        ProductOrderList,//商品销售统计
        CashJOList,//现金收支
        SmallOrderTotalCount,//小铺订单数
        SmallOrderSaleCount,//小铺销售单数
        SmallOrderRefundCount,//小铺退货单数
        SmallOrderList,//小铺支付统计
        DiffAmountBlind,//盲交溢亏
        Memo1,
        ShortName,//门店简称
        UserCode,//收银员编码
        UserName,//收银员姓名
        payments,//支付方式表头
        CreateUser,//操作员
        OrderSaleTime,//下单时间
        PayAmount,//支付金额
        PlusPurchaseOrder,//开通Plus会员品项
        StoreFullName,//门店全称
        PayTime,//单据时间
        PayChannelName,//单据类型
        PONo,//关联单号
        OrderOperationName,//操作人
        OrderProducts,//单据商品
        TotalProductKind,//商品种数
        OrderItemContent,//结账单商品表格

        // 小票模板按另一名字读取的键，与上面同值：
        // 结账单读取收银小票设置(ReceiptDefault)里的项目
        OrderType = TicketType,
        SerialNo = FlowNo,
        OperatorUser = SaleName,
        SalesmanUser = SalesMan,
        TotalProductCount = OrderQuantity,
        Promotion = DisCountAmount,
        ActualTotalAmount = ReceivedAmount,
        PaymentDetail = PayMode,
        ClubCardNo = MemberNo,
        AddedIntegral = Addpoint,
        TotalScore = TotalPoint,
        Eelectricity = ExChangedAftAmount,
        OrderBarcode = PrintBarCode,
        StoreMobile = ContactPhone,
        OrderComment = Remark,
        NormalPriceAmount = NormalAmount,
        ProductName = Pname,
        ProductBarcode = BarCode,
        UnitPrice = Price,
        CutCount = Quantity,
        DicountList = SalePrice,
        ItemAmount = Amount,
        // 次卡消费小票
        PrintouletName = StoreName,
        OptUserName = Cashier,
        OptDeviceKey = DeviceNo,
        OnceCarts = Item,
        OnceCartsTotal = Summary,
        // 出入库、盘点、报损票据
        INVIN_NO = OrderNo,
        BillNum = OrderNo,
        INVIN_DATETIME = PayTime,
        OperTime = PayTime,
        INVIN_INVINTYPE = PayChannelName,
        RawType = PayChannelName,
        INVIN_REMARK = Remark,
        ReasonStr = Remark,
        INVIN_SUPPLIER = Supplier,
        INVIN_OTHER_BILLNO = PONo,
        RawOrderId = PONo,
        CASHIER = OrderOperationName,
        Operator = OrderOperationName,
        ITEMTEMPLATE = OrderProducts,
        GoodInfo = OrderProducts,
        INVIN_INVINCOUNT = TotalProductKind,
        DetailCount = TotalProductKind,
        INVIN_INVINQTY = OrderQuantity,
        TotalProNum = OrderQuantity,
        TotalProductPrice = TotalAmount,
        TOTAL = TotalAmount,
        PRINTDATETIME = PrintTime
    }

}
