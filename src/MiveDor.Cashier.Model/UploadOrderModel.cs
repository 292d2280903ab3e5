using System;
using System.Collections.Generic;
using MiveDor.Cashier.Model.SaleOrder;
using MiveDor.Cashier.Model.SaleOrder.Sync;
using MapsterMapper;
using MiveDor.Cashier.Infrastructure;
using MiveDor.Cashier.Infrastructure.Model;

namespace MiveDor.Cashier.Model
{
    /// <summary>
    /// 订单商品实体类
    /// </summary>
    public class OrderDetails
    {
        /// <summary>
        /// 总金额
        /// </summary>
        public decimal amount { get; set; }

        /// <summary>
        /// SKU条码
        /// </summary>
        public string barCode { get; set; }

        /// <summary>
        /// 调价原因
        /// </summary>
        public string bargainReason { get; set; }

        /// <summary>
        /// 品牌ID
        /// </summary>
        public long brandId { get; set; }

        /// <summary>
        /// 品牌名称
        /// </summary>
        public string brandName { get; set; }

        /// <summary>
        /// 商品小类
        /// </summary>
        public long categoryId { get; set; }

        /// <summary>
        /// 商品小类
        /// </summary>
        public string categoryName { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public string createDate { get; set; }

        /// <summary>
        /// 创建人
        /// </summary>
        public string createUser { get; set; }

        /// <summary>
        /// 优惠金额
        /// </summary>
        public decimal discountAmount { get; set; }

        /// <summary>
        /// 赠送金额
        /// </summary>
        public decimal giftAmount { get; set; }

        /// <summary>
        /// 赠送原因
        /// </summary>
        public string giftReason { get; set; }

        /// <summary>
        /// 赠送数量
        /// </summary>
        public decimal giftQuantity { get; set; }

        /// <summary>
        /// 用户自增ID
        /// </summary>
        public long id { get; set; }

        /// <summary>
        /// 商城订单明细Id
        /// </summary>
        public long mallOrderItemId { get; set; }

        /// <summary>
        /// 主单ID
        /// </summary>
        public long masterId { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string memo { get; set; }

        /// <summary>
        /// 修改时间
        /// </summary>
        public string modifyDate { get; set; }

        /// <summary>
        /// 修改人
        /// </summary>
        public string modifyUser { get; set; }

        /// <summary>
        /// 原单订单明细记录
        /// </summary>
        public long orgItemId { get; set; }

        /// <summary>
        /// 原单金额
        /// </summary>
        public decimal originalAmount { get; set; }

        /// <summary>
        /// 售价
        /// </summary>
        public decimal originalPrice { get; set; }

        /// <summary>
        /// 消费券核销产生的抵消金额
        /// </summary>
        public decimal paidAmount { get; set; }

        /// <summary>
        /// 父商品的SKU 父商品在pos上存储的格式为sku$upc
        /// </summary>
        public long parentId { get; set; }

        /// <summary>
        /// 积分金额
        /// </summary>
        public decimal pointValue { get; set; }

        /// <summary>
        /// 价格
        /// </summary>
        public decimal price { get; set; }

        /// <summary>
        /// 商品编号
        /// </summary>
        public long productId { get; set; }

        /// <summary>
        /// 商品名称
        /// </summary>
        public string productName { get; set; }

        /// <summary>
        /// 0普通商品、1赠品
        /// </summary>
        public int productType { get; set; }

        /// <summary>
        /// 优惠信息
        /// </summary>
        public string promotionInfo { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public decimal quantity { get; set; }

        /// <summary>
        /// 应收金额
        /// </summary>
        public decimal receivableAmount { get; set; }

        /// <summary>
        /// 助理码
        /// </summary>
        public string shortName { get; set; }

        /// <summary>
        /// 菜谱序号
        /// </summary>
        public int showNumber { get; set; }

        /// <summary>
        /// 规格ID/SKU
        /// </summary>
        public long specId { get; set; }

        /// <summary>
        /// 规格名称
        /// </summary>
        public string specName { get; set; }

        /// <summary>
        /// 从订单号
        /// </summary>
        public string subNo { get; set; }

        /// <summary>
        /// 供应商ID
        /// </summary>
        public long supplierId { get; set; }

        /// <summary>
        /// 供应商名称
        /// </summary>
        public string supplierName { get; set; }

        /// <summary>
        /// 租户ID
        /// </summary>
        public long tenantId { get; set; }

        /// <summary>
        /// 单位ID
        /// </summary>
        public long unitId { get; set; }

        /// <summary>
        /// 单位名称
        /// </summary>
        public string unitName { get; set; }

        /// <summary>
        /// 价格形式管控类型
        /// 1：价格形式变化可选
        /// 2：变化形式固定不可选
        /// 3：价格形式不变
        /// </summary>
        public int managerType { get; set; }

        /// <summary>
        /// 前端显示折算方式
        /// 1：先拆包再分装
        /// 2：分装
        /// 3：拆包
        /// 4：称重
        /// </summary>
        public int weightWay { get; set; }

        /// <summary>
        /// 前端显示价格形式
        /// 1.原售价
        /// 2.批发价
        /// 3.会员价
        /// </summary>
        public int priceVolatile { get; set; }

        /// <summary>
        /// 优惠券id
        /// </summary>
        public long promotionOrderId { get; set; }

        /// <summary>
        /// 优惠模式
        /// 0：单品优惠
        /// 1：订单优惠
        /// </summary>
        public int promotionMode { get; set; }

        /// <summary>
        /// 活动id
        /// </summary>
        public long promotionDetailId { get; set; }

        /// <summary>
        /// 加价购活动id
        /// </summary>
        public long plusSchemeId { get; set; }

        /// <summary>
        /// 是否为加价购商品
        /// 0：否
        /// 1：加价购商品
        /// </summary>
        public int isPlus { get; set; }

        /// <summary>
        /// 优惠类型
        /// 1：会员价
        /// 2：优惠券
        /// 3:厂家直供
        /// 4.积分兑换
        /// </summary>
        public int firstPreferentialType { get; set; }

        /// <summary>
        /// 手动抹零金额
        /// </summary>
        public decimal manualDiscountAmount { get; set; }

        /// <summary>
        /// 手动抹零折扣率
        /// </summary>
        public decimal manualDiscountRate { get; set; }
        /// <summary>
        /// These activity properties have no defaults set here, so they are sent as false or 0
        /// unless the caller fills them.
        /// </summary>
        public bool activity { get; set; }
        public long activityId { get; set; }
        public int activityType { get; set; }
        public long activityProductId { get; set; }

        /// <summary>
        /// 是否为促销价
        /// </summary>
        public bool promotion { get; set; }

        /// <summary>
        /// 是否为会员价
        /// </summary>
        public bool memberVipPrice { get; set; }

        /// <summary>
        /// An int flag with default 0. Only the value assigned by the caller reaches the server.
        /// </summary>
        public int kitchenPrinting { get; set; }
    }

    /// <summary>
    /// 订单付款方式
    /// </summary>
    public class OrderFlows
    {
        /// <summary>
        /// 金额
        /// </summary>
        public decimal amount { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public string createDate { get; set; }

        /// <summary>
        /// 创建人
        /// </summary>
        public string createUser { get; set; }

        /// <summary>
        /// 用户自增ID
        /// </summary>
        public long id { get; set; }

        /// <summary>
        /// 主单ID
        /// </summary>
        public long masterId { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string memo { get; set; }

        /// <summary>
        /// 修改时间
        /// </summary>
        public string modifyDate { get; set; }

        /// <summary>
        /// 修改人
        /// </summary>
        public string modifyUser { get; set; }

        /// <summary>
        /// 支付类型ID
        /// </summary>
        public long pmId { get; set; }

        /// <summary>
        /// 支付类型名称
        /// </summary>
        public string pmName { get; set; }

        /// <summary>
        /// 支付约定号
        /// </summary>
        public string pmSign { get; set; }

        /// <summary>
        /// 菜谱序号
        /// </summary>
        public int showNumber { get; set; }

        /// <summary>
        /// 门店ID
        /// </summary>
        public long storeId { get; set; }

        /// <summary>
        /// 门店名称
        /// </summary>
        public string storeName { get; set; }

        /// <summary>
        /// 租户ID
        /// </summary>
        public string tenantId { get; set; }

        /// <summary>
        /// 是否可以转换为积分
        /// </summary>
        public int pointPaid { get; set; }

        /// <summary>
        /// 收银订单交易号
        /// </summary>
        public string orderPayNo { get; set; }

        /// <summary>
        /// 渠道流水交易号
        /// </summary>
        public string channelPayNo { get; set; }
        

        /// <summary>
        /// 找零金额
        /// </summary>
        public decimal changeAmount { get; set; }

        /// <summary>
        /// 钱包消费金额
        /// </summary>
        public decimal walletAmount { get; set; }

        /// <summary>
        /// 会员面值卡支付金额
        /// </summary>
        public decimal faceAmount { get; set; }

        /// <summary>
        /// 支付会员ID
        /// </summary>
        public long memberId { get; set; }

        /// <summary>
        /// 支付会员卡号
        /// </summary>
        public string cardNo { get; set; }

        /// <summary>
        /// 优惠券ID
        /// </summary>
        public long masterCouponId { get; set; }

        /// <summary>
        /// 优惠券码
        /// </summary>
        public string couponNo { get; set; }

        /// <summary>
        /// 礼品卡ID
        /// </summary>
        public long giftCardId { get; set; }

        /// <summary>
        /// 礼品卡号
        /// </summary>
        public string giftCardNo { get; set; }

        /// <summary>
        /// 支付时间
        /// </summary>
        public string payDate { get; set; }

        /// <summary>
        /// 流水号
        /// </summary>
        public string terminalTrace { get; set; }

        /// <summary>
        /// 流水时间
        /// </summary>
        public string terminalTime { get; set; }

        /// <summary>
        /// 第三方平台交易号
        /// </summary>
        public string channelOrderNo { get; set; }

        /// <summary>
        /// 付款标识
        /// 1：第三方在线支付
        /// 2：台牌买单
        /// 3：手动收款
        /// 4：扫码枪聚合支付
        /// 5：系统原有付款方式
        /// 6：门店会员码聚合支付
        /// </summary>
        public string payTypeConvert { get; set; }

        /// <summary>
        /// 标识追款如果没有追款的则为空
        /// </summary>
        public string payStatus { get; set; }
    }

    /// <summary>
    /// 上传服务器的实体类
    /// </summary>
    public class UploadOrderModel
    {
        /// <summary>
        /// 云端退货订单
        /// </summary>
        public const int StereotypeCloudRefund = 2;

        /// <summary>
        /// 折后积分(废弃，目前为总的积分)
        /// </summary>
        public decimal aftPoint { get; set; }

        /// <summary>
        /// 会员消费后金额
        /// </summary>
        public decimal afterCardAmount { get; set; }

        /// <summary>
        /// 总金额
        /// </summary>
        public decimal amount { get; set; }

        /// <summary>
        /// 会员卡号
        /// </summary>
        public string cardFaceNo { get; set; }

        /// <summary>
        /// 找零金额
        /// </summary>
        public decimal changeAmount { get; set; }

        /// <summary>
        /// 收银机名称
        /// </summary>
        public string deviceName { get; set; }

        /// <summary>
        /// 终端ID
        /// </summary>
        public string deviceId { get; set; }

        /// <summary>
        /// 优惠金额
        /// </summary>
        public decimal discountAmount { get; set; }

        /// <summary>
        /// 运费
        /// </summary>
        public decimal freightAmount { get; set; }

        /// <summary>
        /// 用户自增ID
        /// </summary>
        public long id { get; set; }

        /// <summary>
        /// 开票金额
        /// </summary>
        public decimal invoicedAmount { get; set; }

        /// <summary>
        /// Ip地址
        /// </summary>
        public string ipAddress { get; set; }

        /// <summary>
        /// 是否为加价购订单
        /// </summary>
        public int isPlus { get; set; }

        /// <summary>
        /// 抹零金额
        /// </summary>
        public decimal maLingAmount { get; set; }

        /// <summary>
        /// Mac地址
        /// </summary>
        public string macAddress { get; set; }

        /// <summary>
        /// 商城订单ID
        /// </summary>
        public long mallOrderId { get; set; }

        /// <summary>
        /// 商城订单号
        /// </summary>
        public string mallOrderNo { get; set; }

        /// <summary>
        /// 会员ID
        /// </summary>
        public long memberId { get; set; }

        /// <summary>
        /// 会员手机号
        /// </summary>
        public string memberMobileNo { get; set; }

        /// <summary>
        /// 会员名称
        /// </summary>
        public string memberName { get; set; }

        /// <summary>
        /// 会员编码
        /// </summary>
        public string memberNo { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string memo { get; set; }

        /// <summary>
        /// 订单时间
        /// </summary>
        public string orderDateStr { get; set; }

        /// <summary>
        /// 订单号
        /// </summary>
        public string orderNo { get; set; }

        /// <summary>
        /// 订单来源
        /// </summary>
        public int orderSource { get; set; }

        /// <summary>
        /// 原单ID
        /// </summary>
        public long orgTradeId { get; set; }
        
        ///  <summary>
        ///  原单交易单号
        ///  </summary>
        public string orgTradeNo {get;set;}

        /// <summary>
        ///     实付金额
        /// </summary>
        public decimal paidAmount { get; set; }

        /// <summary>
        /// 付款状态
        /// </summary>
        public int paymentStatus { get; set; }

        /// <summary>
        /// 积分
        /// </summary>
        public decimal point { get; set; }

        /// <summary>
        /// 收银机编码
        /// </summary>
        public string posNo { get; set; }

        /// <summary>
        /// 抵消金额
        /// </summary>
        public decimal prePoint { get; set; }

        /// <summary>
        /// 应付金额
        /// </summary>
        public decimal receivableAmount { get; set; }

        /// <summary>
        /// 收货方式
        /// </summary>
        public string receiveType { get; set; }

        /// <summary>
        /// 已收金额
        /// </summary>
        public decimal receivedAmount { get; set; }

        /// <summary>
        /// 退货原因
        /// </summary>
        public string refundCause { get; set; }

        /// <summary>
        /// 售卖订单类型
        /// </summary>
        public int saleOrderType { get; set; }

        /// <summary>
        /// 推荐人编码
        /// </summary>
        public string salesCode { get; set; }

        /// <summary>
        /// 推荐人姓名
        /// </summary>
        public string salesName { get; set; }

        /// <summary>
        /// 收款机班次ID
        /// </summary>
        public long shiftId { get; set; }

        /// <summary>
        /// 班次名称
        /// </summary>
        public string shiftName { get; set; }

        /// <summary>
        /// 班次编码
        /// </summary>
        public string shiftNo { get; set; }

        /// <summary>
        /// 门店ID
        /// </summary>
        public long storeId { get; set; }

        /// <summary>
        /// 门店名称
        /// </summary>
        public string storeName { get; set; }

        /// <summary>
        /// 租户ID
        /// </summary>
        public long tenantId { get; set; }

        /// <summary>
        /// 仓库ID
        /// </summary>
        public long warehouseId { get; set; }

        /// <summary>
        /// 职工名称
        /// </summary>
        public string workerName { get; set; }

        /// <summary>
        /// 收银员编码
        /// </summary>
        public string workerNo { get; set; }

        /// <summary>
        /// 排队叫号
        /// </summary>
        public string queueNumber { get; set; }

        /// <summary>
        /// 订单商品
        /// </summary>
        public List<OrderDetails> orderDetails { get; set; }

        /// <summary>
        /// 订单付款方式
        /// </summary>
        public List<OrderFlows> orderFlows { get; set; }
        
        /// <summary>
        /// Serialized alongside orderDetails and orderFlows as its own list. It stays null unless
        /// it is assigned, in the same way as the other list properties.
        /// </summary>
        public List<UploadOrderItemPay> orderDetailPays { get; set; }

        //加价购活动折扣比例
        public decimal plusRate { get; set; }

        //订单优惠金额
        public decimal plusDiscountAmount { get; set; }

        //参加的加价购活动ID
        public long plusSchemeId { get; set; }

        /// <summary>
        /// 所属门店导购员
        /// </summary>
        public long salesmanId { get; set; }
        /// <summary>
        /// 订单交易流水号
        /// </summary>
        public string orderPayNo { get; set; }

        /// <summary>
        /// 第三方渠道订单交易号
        /// </summary>
        public string channelPayNo { get; set; }

        /// <summary>
        /// 订单退款流水号
        /// </summary>
        public string orderRefundNo { get; set; }
        /// <summary>
        /// 渠道退款单号
        /// </summary>
        public string channelRefundNo { get; set; }

        /// <summary>
        /// 客户端交易类型
        /// </summary>
        public int stereotype => StereotypeCloudRefund;
    }

    /// <summary>
    /// 商品统计实体
    /// </summary>
    public class OrderItemStatisticalModel : BaseModel
    {
        #region EntityModel
        /// <summary>
        /// Backing fields for the statistics row. Set them through the properties so that
        /// PropertyChanged reaches the bound list.
        /// </summary>
        private string _pname;
        private decimal  _price;
        private decimal _quantity;
        private decimal _amount;
        private string _pmsign;
        private long _specID;
        private string _amountstr;

        /// <summary>
        /// 商品名称
        /// </summary>
        public string Pname
        {
            get {return _pname; }
            set {
                // An ordinal, case-sensitive comparison. A null name assigned over a null name
                // raises no notification.
                if (string.Equals(_pname, value, StringComparison.Ordinal))
                {
                    return;
                }

                _pname = value;
                OnPropertyChanged(nameof(Pname));
            }
        }

        /// <summary>
        ///  价格
        /// </summary>
        public decimal Price
        {
            get { return _price; }
            set
            {
                // decimal.Equals ignores scale, so 10 and 10.00 are treated as the same price and
                // no update or notification happens.
                if (decimal.Equals(_price, value))
                {
                    return;
                }

                _price = value;
                OnPropertyChanged(nameof(Price));
            }
        }

        /// <summary>
        ///  数量
        /// </summary>
        public decimal Quantity
        {
            get { return _quantity; }
            set
            {
                if (decimal.Equals(_quantity, value))
                {
                    return;
                }

                _quantity = value;
                OnPropertyChanged(nameof(Quantity));
            }
        }

        /// <summary>
        /// 金额
        /// </summary>
        public decimal Amount
        {
            get { return _amount; }
            set
            {
                // The check compares the incoming unrounded value with the stored rounded value.
                // Storing 3.33 and then assigning 3.333 passes the check, rounds back to 3.33, and
                // still raises PropertyChanged.
                if (decimal.Equals(_amount, value))
                {
                    return;
                }

                // Math.Round(value, 2) uses the default MidpointRounding.ToEven. For example,
                // 2.345 becomes 2.34, 2.355 becomes 2.36 and 1.005 becomes 1.00. Anything
                // displayed or summed from Amount therefore carries at most two decimal places.
                _amount = Math.Round(value,2);
                OnPropertyChanged(nameof(Amount));
            }
        }

        /// <summary>
        /// 约定号
        /// </summary>
        public string Pmsign
        {
            get { return _pmsign; }
            set
            {
                // The payment sign is compared ordinally, so a value that differs only in letter
                // case counts as a change and is notified.
                if (string.Equals(_pmsign, value, StringComparison.Ordinal))
                {
                    return;
                }

                _pmsign = value;
                OnPropertyChanged(nameof(Pmsign));
            }
        }

        /// <summary>
        /// 规格ID
        /// </summary>
        public long SpecID
        {
            get { return _specID; }
            set
            {
                // Only a different SpecID is stored and notified. Assigning 0 over a stored 0 does
                // nothing.
                if (_specID == value)
                {
                    return;
                }

                _specID = value;
                OnPropertyChanged(nameof(SpecID));
            }
        }

        /// <summary>
        /// 处理后的金额
        /// </summary>
        public string AmoutSrt
        {
            get { return _amountstr; }
            set
            {
                // AmoutSrt is independent of Amount. Changing Amount never updates this string, so
                // both must be set when the display text has to follow the number.
                if (string.Equals(_amountstr, value, StringComparison.Ordinal))
                {
                    return;
                }

                _amountstr = value;
                OnPropertyChanged(nameof(AmoutSrt));
            }
        }

        #endregion
    }
}
