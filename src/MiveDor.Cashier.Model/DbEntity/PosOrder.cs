/*
 * Holds one sales order row in regions: identity and status, store and device, cashier and shift,
 * member balances and points, amounts, original-order and refund references, cancellation, print
 * and upload tracking, and consumption rewards. Most dates are kept as strings, so this class
 * enforces no date format. The last region holds members that are not stored and are used only
 * while the order is in memory. One of them, MemberIdentity, is computed on every read.
 */
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Model.Enums;

namespace MiveDor.Cashier.Model.DbEntity
{
    /// <summary>
    /// 销售订单（pos_order）
    /// </summary>
    public class PosOrder
    {
        #region 订单基本信息

        public long Id { get; set; }

        //订单号
        public string Orderno { get; set; }

        //倒序的订单号，按单号尾号查询使用
        public string ReversedOrderNo { get; set; }

        //租户ID
        public long TenantID { get; set; }

        //订单类型
        public SaleOrderType OrderType { get; set; }

        //订单来源
        public OrderSource Ordersource { get; set; }

        //配送方式
        public OrderReceiveType Postway { get; set; }

        //商城订单类型
        public MallOrderType MallOrderType { get; set; }

        /// <summary>
        /// The mall order id and number sit beside MallOrderType, and this class does not check
        /// that they agree with it.
        /// </summary>
        public long MallOrderId { get; set; }

        public string MallOrderNo { get; set; }

        //当日流水号
        public long SerialNo { get; set; }

        //取餐号
        public string QueueNumber { get; set; }

        //业务状态
        public OrderBusinessStatus BusinessStatus { get; set; }

        //交易单类型（销售、充值……），SQL 中按 businessType 过滤
        public TradeOrderType BusinessType { get; set; }

        //支付状态
        public TradeStatus Paymentstatus { get; set; }

        //核销状态
        public OrderVerificationStatus VerificationStatus { get; set; }

        //是否快速收银订单
        public bool IsQuickOrder { get; set; }

        //是否异常订单
        public bool IsExceptionOrder { get; set; }

        //本单是否有手机付款方式
        public bool HasMobilePay { get; set; }

        //付款码
        public string PayCode { get; set; }

        public string Remark { get; set; }

        //称重单位
        public string WeightUnitName { get; set; }

        #endregion

        #region 门店与设备

        /// <summary>
        /// StoreID is a long here but a string on DownloadPayModel, so values copied between them
        /// must be converted.
        /// </summary>
        public long StoreID { get; set; }

        public string Storeno { get; set; }

        public string Storename { get; set; }

        public long WarehouseID { get; set; }

        public string Posno { get; set; }

        public string Devicename { get; set; }

        public string DeviceId { get; set; }

        public string Macaddress { get; set; }

        public string Ipaddress { get; set; }

        #endregion

        #region 收银员、班次

        /// <summary>
        /// The cashier (Worker fields) and the salesman (Salesman fields) are separate id, number
        /// and name sets. Salesname is a further lone string.
        /// </summary>
        public long WorkerId { get; set; }

        public string Workername { get; set; }

        public string Workerno { get; set; }

        public string Salesname { get; set; }

        //销售日期
        public string Saledate { get; set; }

        //完成日期
        public string Finishdate { get; set; }

        public long ShiftID { get; set; }

        public string Shiftno { get; set; }

        public string Shiftname { get; set; }

        //销售员
        public long SalesmanId { get; set; }

        public string SalesmanNo { get; set; }

        public string SalesmanName { get; set; }

        /// <summary>
        /// Create and modify times are strings, like Saledate and Finishdate, unlike the DateTime
        /// audit fields on Activity.
        /// </summary>
        public string Createdate { get; set; }

        public string Createuser { get; set; }

        public string Modifydate { get; set; }

        public string Modifyuser { get; set; }

        #endregion

        #region 会员

        //是否会员 1 是
        public int Ismember { get; set; }

        /// <summary>
        /// Ismember is a separate int flag, so MemberID alone does not mark an order as a member
        /// order.
        /// </summary>
        public long MemberID { get; set; }

        public long MemberlevelId { get; set; }

        public string Memberno { get; set; }

        public string Membername { get; set; }

        public string Membermobileno { get; set; }

        //会员卡面号
        public string Cardfaceno { get; set; }

        //是否PLUS会员
        public bool Isplus { get; set; }

        //是否使用PLUS会员价
        public bool IsPlusPrice { get; set; }

        //PLUS会员折扣
        public decimal PlusDiscount { get; set; }

        //消费前积分
        public decimal Prepoint { get; set; }

        //消费后积分
        public decimal Aftpoint { get; set; }

        //本单积分
        public decimal Addpoint { get; set; }

        //退还积分
        public decimal Refundpoint { get; set; }

        //使用积分
        public decimal UsePoint { get; set; }

        //消费前储值余额
        public decimal PreCardAmount { get; set; }

        //消费后储值余额
        public decimal Aftamount { get; set; }

        //储值卡支付金额
        public decimal PaidCardAmount { get; set; }

        #endregion

        #region 金额

        //商品总数量
        public decimal Totalquantity { get; set; }

        //原价合计
        public decimal TotalAmount { get; set; }

        //商品金额
        public decimal Amount { get; set; }

        //应收金额
        public decimal Receivableamount { get; set; }

        //实际应收
        public decimal ActualReceivable { get; set; }

        //实收金额
        public decimal Receivedamount { get; set; }

        //已付金额
        public decimal Paidamount { get; set; }

        //找零
        public decimal Changeamount { get; set; }

        //优惠金额
        public decimal Discountamount { get; set; }

        //优惠券金额
        public decimal CouponAmount { get; set; }

        //抹零金额
        public decimal Malingamount { get; set; }

        //PLUS会员优惠金额
        public decimal PlusDiscountAmount { get; set; }

        //开票金额
        public decimal Invoicedamount { get; set; }

        //运费
        public decimal Freightamount { get; set; }

        //原运费
        public decimal OriginalFreightAmount { get; set; }

        //运费减免
        public decimal FreightAmountOff { get; set; }

        #endregion

        #region 原单与退款

        //原订单ID
        public long OrgtradeID { get; set; }

        //原订单号
        public string Orgtradeno { get; set; }

        //退货原因
        public string Refundcause { get; set; }

        //自身支付流水号
        public string OrderPayNo { get; set; }

        //渠道支付流水号
        public string ChannelPayNo { get; set; }

        //自身退款流水号
        public string OrderRefundNo { get; set; }

        //渠道退款流水号
        public string ChannelRefundNo { get; set; }

        //终端交易时间
        public string TerminalTime { get; set; }

        //终端流水号
        public string TerminalTrace { get; set; }

        public string OutTradeNo { get; set; }

        #endregion

        #region 取消

        /// <summary>
        /// The cancel user, time and reason are plain fields with no link to BusinessStatus in this
        /// class.
        /// </summary>
        public long CancelUserId { get; set; }

        public string CancelTime { get; set; }

        public string CancelReason { get; set; }

        #endregion

        #region 打印与上传

        /// <summary>
        /// Print state and the print count are plain ints, and nothing here increments them.
        /// </summary>
        public int Printstatus { get; set; }

        public int Printtimes { get; set; }

        //上传状态 0 未上传 1 已上传
        public int Uploadstatus { get; set; }

        public string Uploadmessage { get; set; }

        /// <summary>
        /// Trycount sits with the upload status, message and time, so each attempt's outcome can be
        /// kept on the row.
        /// </summary>
        public int Trycount { get; set; }

        public string Uploadtime { get; set; }

        #endregion

        #region 消费奖励

        //消费奖励处理状态
        public TaskHandleStatus ConsumeRewardState { get; set; }

        //消费奖励的优惠券
        public string ConsumeRewardCouponsJson { get; set; }

        #endregion

        #region 不存库

        /// <summary>
        /// Members from here to the end are not saved with the row. For MemberIdentity, an empty or
        /// null Membermobileno falls back to Memberno; a mobile of "" with Memberno "M001" gives
        /// "M001".
        /// </summary>
        public int Index { get; set; }

        public bool IsChecked { get; set; }

        /// <summary>
        /// 会员身份标识：优先手机号，其次会员号
        /// </summary>
        public string MemberIdentity => string.IsNullOrEmpty(Membermobileno) ? Memberno : Membermobileno;

        /// <summary>
        /// 脱敏后的会员身份标识
        /// </summary>
        public string MaskedMemberIdentity { get; set; }

        public bool IsProvideTips { get; set; }

        public string OrderTradeNo { get; set; }

        public string ChannelTradeNo { get; set; }

        public bool IsLocalOrder { get; set; }

        public int Stereotype { get; set; }

        //原单销售日期
        public string OrgSaleDate { get; set; }

        /// <summary>
        /// This is a second order-type field with its own enum, separate from OrderType, and the
        /// two are not linked here.
        /// </summary>
        public MiveDorSaleOrderType MiveDorSaleOrderType { get; set; }

        //订单小计
        public decimal OrderSubtotal { get; set; }

        public string MemberLevelName { get; set; }

        //退款授权码
        public string RefundAuthCode { get; set; }

        /// <summary>
        /// The refund authorization id pairs with RefundAuthCode, and both are kept only in memory.
        /// </summary>
        public string RefundAuthId { get; set; }

        #endregion
    }
}
