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
        Move
    }

}
