using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using MiveDor.Cashier.Infrastructure.Model;

namespace MiveDor.Cashier.Model
{
    public class ProductCategoryAddReq
    {        
        /// <summary>
        /// With NullValueHandling.Ignore, a null list is left out of the request body rather than
        /// sent as JSON null. An empty list is still sent as [].
        /// </summary>
        [JsonProperty("categoryVoList", NullValueHandling = NullValueHandling.Ignore)]
        public List<ProductCategoryVo> CategoryVoList { get; set; }
        
        [JsonProperty("level1Id", NullValueHandling = NullValueHandling.Ignore)]
        public string Level1Id { get; set; }
        
        /// <summary>
        /// The nullable long lets the level be left out entirely: a null value drops the key from
        /// the JSON.
        /// </summary>
        [JsonProperty("pcLevel", NullValueHandling = NullValueHandling.Ignore)]
        public long? PcLevel { get; set; }
    }
    
    
    public class ProductCategoryVo
    {
        [JsonProperty("pcName", NullValueHandling = NullValueHandling.Ignore)]
        public   string PcName { get; set; }
        
        [JsonProperty("showNumber", NullValueHandling = NullValueHandling.Ignore)]
        public long? ShowNumber { get; set; }
    }
    
    /// <summary>
    /// Ids is a non-nullable long list. Null leaves the key out, but an empty list is serialised
    /// and sent.
    /// </summary>
    public class ProductCategoryDelReq
    {
        [JsonProperty("ids", NullValueHandling = NullValueHandling.Ignore)]
        public List<long> Ids { get; set; }
    }
    
    public class ProductCategoryPutReq
    {
        [JsonProperty("id", NullValueHandling = NullValueHandling.Ignore)]
        public long? Id { get; set; }
        
        [JsonProperty("pcName", NullValueHandling = NullValueHandling.Ignore)]
        public string PcName { get; set; }
        
        [JsonProperty("showNumber", NullValueHandling = NullValueHandling.Ignore)]
        public long? ShowNumber { get; set; }
        
        /// <summary>
        /// DataStatus is a non-nullable int, so Ignore never takes effect here. It is always
        /// serialised, and sent as 0 when unset.
        /// </summary>
        [JsonProperty("dataStatus", NullValueHandling = NullValueHandling.Ignore)]
        public int DataStatus { get; set; }
        
        [JsonProperty("logo", NullValueHandling = NullValueHandling.Ignore)]
        public string Logo { get; set; }
    }
    
    public class ProductCategorySortReq
    {
        [JsonProperty("level", NullValueHandling = NullValueHandling.Ignore)]
        public List<ProductCategorySortBean> Level { get; set; }
    }
    
    
    /// <summary>
    /// Id, ShowNumber and DataStatus are value types, so every sort entry always carries them, with
    /// 0 for unset fields. Only Logo can be left out.
    /// </summary>
    public class ProductCategorySortBean
    {
        [JsonProperty("dataStatus", NullValueHandling = NullValueHandling.Ignore)]
        public int DataStatus { get; set; }
        
        [JsonProperty("id", NullValueHandling = NullValueHandling.Ignore)]
        public long Id { get; set; }
        
        [JsonProperty("logo", NullValueHandling = NullValueHandling.Ignore)]
        public string Logo { get; set; }
        
        [JsonProperty("showNumber", NullValueHandling = NullValueHandling.Ignore)]
        public long ShowNumber { get; set; }
    }

    #region 收银机订单实体
    /// <summary>
    /// This class carries no JsonProperty attributes, so serialisation uses the C# member names as
    /// written. StereoType and stereotype both exist and serialise as two separate keys.
    /// </summary>
    public class CashierOrder
    {
        /// <summary>
        /// 销售订单编码
        /// </summary>
        public string OrderNo { get; set; }
        /// <summary>
        /// 订单日期
        /// </summary>
        public string OrderDate { get; set; }
        /// <summary>
        /// 订单ID
        /// </summary>
        public long Id { get; set; }
        /// <summary>
        /// 店铺ID
        /// </summary>
        public long StoreId { get; set; }
        /// <summary>
        /// 店铺编码
        /// </summary>
        public string StoreNo { get; set; }
        /// <summary>
        /// 店铺名称
        /// </summary>
        public string StoreName { get; set; }
        /// <summary>
        /// 订单来源（0:cashier 1:erp 2:app 3:pad 4:pms 5:快餐 6:机器人 7:双屏异显 8:mallSoleOrder 9:mallStoreOrderPoint20:业绩统计的调用 21:组合收银功能 22:会员系统 88:收银规则）
        /// </summary>
        public int OrderSource { get; set; }
        /// <summary>
        /// 订单类型（1普通销售单）
        /// </summary>
        public int SaleOrderType { get; set; }
        /// <summary>
        /// 机台号
        /// </summary>
        public string PosNo { get; set; }
        /// <summary>
        /// 营业员
        /// </summary>
        public string WorkerName { get; set; }
        /// <summary>
        /// 金额
        /// </summary>
        public decimal Amount { get; set; }
        /// <summary>
        /// 运费金额
        /// </summary>
        public decimal FreightAmount { get; set; }
        /// <summary>
        /// 优惠金额
        /// </summary>
        public decimal DiscountAmount { get; set; }
        /// <summary>
        /// 实收金额
        /// </summary>
        public decimal PaidAmount { get; set; }
        /// <summary>
        /// 会员编码
        /// </summary>
        public string MemberNo { get; set; }
        /// <summary>
        /// 会员名称
        /// </summary>
        public string MemberName { get; set; }
        /// <summary>
        /// 使用总积分
        /// </summary>
        public decimal Point { get; set; }
        /// <summary>
        /// 赠送积分
        /// </summary>
        public int AftPoint { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string Memo { get; set; }
        /// <summary>
        /// 订单数量
        /// </summary>
        public string OrderCount { get; set; }
        /// <summary>
        /// 交易类型(0-正常单据，1-计算器，2-报价单，3-退货单，5-非会员价，6-预售单，7-组合消费+储值，8-反结账)
        /// </summary>
        public int StereoType { get; set; }
        /// <summary>
        /// 前端订单Id
        /// </summary>
        public string  DeviceId { get; set; }
        /// <summary>
        /// 当前支付单号
        /// </summary>
        public string channelPayNo { get; set; }
        /// <summary>
        /// 当前退款单号
        /// </summary>
        public string channelRefundNo { get; set; }
        /// <summary>
        /// 订单支付单号
        /// </summary>
        public string  orderPayNo { get; set; }
        /// <summary>
        /// 订单退款单号
        /// </summary>
        public string  orderRefundNo { get; set; }
        /// <summary>
        /// 用餐号
        /// </summary>
        public string queueNumber { get; set; }
        /// <summary>
        /// 接单方式(0：机台确认用餐)
        /// </summary>
        public int receiveType { get; set; }
        /// <summary>
        /// 交易类型(0-正常单据，1-计算器，2-报价单，3-退货单，5-非会员价，6-预售单，7-组合消费+储值，8-反结账)
        /// </summary>
        public int stereotype { get; set; }
    }
    /// <summary>
    /// Lowercase member names match the JSON keys directly. Several amounts use double while others
    /// use decimal, so sums that mix them need an explicit conversion.
    /// </summary>
    public class CashierReceiptDetailOrder
    {
        /// <summary>
        /// 消费后积分
        /// </summary>
        public decimal aftPoint { get; set; }
        /// <summary>
        /// 会员消费后余额
        /// </summary>
        public decimal afterCardAmount { get; set; }
        /// <summary>
        /// 订单应收金额
        /// </summary>
        public decimal amount { get; set; }
        /// <summary>
        /// 当前支付单号
        /// </summary>
        public string  channelPayNo { get; set; }
        /// <summary>
        /// 当前退货订单号
        /// </summary>
        public string  channelRefundNo { get; set; }
        /// <summary>
        /// 找零
        /// </summary>
        public decimal changeAmount { get; set; }
        /// <summary>
        /// 前端订单ID
        /// </summary>
        public string  deviceId { get; set; }
        /// <summary>
        /// 优惠金额
        /// </summary>
        public decimal discountAmount { get; set; }
        /// <summary>
        /// 积分抵现金额
        /// </summary>
        public double ext { get; set; }
        /// <summary>
        /// 运费
        /// </summary>
        public decimal freightAmount { get; set; }
        /// <summary>
        /// 订单ID
        /// </summary>
        public long id { get; set; }
        /// <summary>
        /// 会员积分数据
        /// </summary>
        public MemberCardPointRecord memberCardPointRecord { get; set; }
        /// <summary>
        /// 手机号
        /// </summary>
        public string  memberMobileNo { get; set; }
        /// <summary>
        /// 会员姓名
        /// </summary>
        public string  memberName { get; set; }
        /// <summary>
        /// 会员编号
        /// </summary>
        public string  memberNo { get; set; }
        /// <summary>
        /// 会员ID
        /// </summary>
        public long memberId { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string  memo { get; set; }
        /// <summary>
        /// 订单行数
        /// </summary>
        public int orderCount { get; set; }
        /// <summary>
        /// 订单日期
        /// </summary>
        public string  orderDate { get; set; }
        /// <summary>
        /// 销售订单明细
        /// </summary>
        public List<OrderDetailListItem> orderDetailList { get; set; }
        /// <summary>
        /// 销售订单支付流水
        /// </summary>
        public List<OrderFlowlListItem> orderFlowlList { get; set; }
        /// <summary>
        /// 	销售订单明细支付
        /// </summary>
        public List<OrderDetailPaysItem> orderDetailPays { get; set; }
        /// <summary>
        /// 单据编号
        /// </summary>
        public string  orderNo { get; set; }
        /// <summary>
        /// 订单来源（0:cashier 1:erp 2:app 3:pad 4:pms 5:快餐）
        /// </summary>
        public int orderSource { get; set; }
        /// <summary>
        /// 订单支付单号
        /// </summary>
        public string orderPayNo { get; set; }
        /// <summary>
        /// 订单退货单号
        /// </summary>
        public string  orderRefundNo { get; set; }
        /// <summary>
        /// 实收
        /// </summary>
        public decimal paidAmount { get; set; }
        /// <summary>
        /// 赠送积分
        /// </summary>
        public decimal point { get; set; }
        /// <summary>
        /// 积分抵现
        /// </summary>
        public decimal pointAmount { get; set; }
        /// <summary>
        /// 使用积分
        /// </summary>
        public int pointPaid { get; set; }
        /// <summary>
        /// 机器号
        /// </summary>
        public string  posNo { get; set; }
        /// <summary>
        /// 用餐号
        /// </summary>
        public string queueNumber { get; set; }
        /// <summary>
        /// 退货金额
        /// </summary>
        public double refundAmount { get; set; }
        /// <summary>
        /// 退货数量
        /// </summary>
        public int refundCount { get; set; }
        /// <summary>
        /// 销售金额
        /// </summary>
        public double saleAmount { get; set; }
        /// <summary>
        /// 销售数量
        /// </summary>
        public int saleCount { get; set; }
        /// <summary>
        /// 订单类型（0-正常订单，1-计算器，2-报价单，3-退货单，5-非会员价，6-预售单）
        /// </summary>
        public int saleOrderType { get; set; }
        /// <summary>
        /// 营业员编码
        /// </summary>
        public string  salesCode { get; set; }
        /// <summary>
        /// 营业员姓名
        /// </summary>
        public string  salesName { get; set; }
        /// <summary>
        /// 店铺ID
        /// </summary>
        public long storeId { get; set; }
        /// <summary>
        /// 店铺名称
        /// </summary>
        public string  storeName { get; set; }
        /// <summary>
        /// 店铺编号
        /// </summary>
        public string  storeNo { get; set; }
        /// <summary>
        /// 总数量
        /// </summary>
        public decimal totalQuantity { get; set; }
        /// <summary>
        /// 营业员
        /// </summary>
        public string  workerName { get; set; }
        /// <summary>
        /// 营业员编码
        /// </summary>
        public string  workerNo { get; set; }
        /// <summary>
        /// 交易类型(0-正常单据，1-计算器，2-报价单，3-退货单，5-非会员价，6-预售单，7-组合消费+储值，8-反结账)
        /// </summary>
        public int stereoType { get; set; }
    }
     #region

    /// <summary>
    /// 会员积分数据
    /// </summary>
    public class MemberCardPointRecord
    {
        /// <summary>
        /// 消费后积分
        /// </summary>
        public double aftPoint { get; set; }
        /// <summary>
        /// 创建时间
        /// </summary>
        public string createDate { get; set; }
        /// <summary>
        /// 创建人
        /// </summary>
        public string createUser { get; set; }
        /// <summary>
        /// 过期日期
        /// </summary>
        public string expiryDate { get; set; }
        /// <summary>
        /// ID
        /// </summary>
        public long id { get; set; }
        /// <summary>
        /// 快捷卡ID
        /// </summary>
        public long memberCardId { get; set; }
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
        /// 订单金额(只要订单)
        /// </summary>
        public double orderAmount { get; set; }
        /// <summary>
        /// 来源订单ID
        /// </summary>
        public double orderId { get; set; }
        /// <summary>
        /// 来源订单号
        /// </summary>
        public string orderNo { get; set; }
        /// <summary>
        /// 积分数
        /// </summary>
        public double point { get; set; }
        /// <summary>
        /// 积分类型
        /// </summary>
        public string pointType { get; set; }
        /// <summary>
        /// 消费前积分
        /// </summary>
        public double prePoint { get; set; }
        /// <summary>
        /// 积分来源活动id
        /// </summary>
        public long sourceActivityId { get; set; }
        /// <summary>
        /// 积分来源门店
        /// </summary>
        public long sourceStoreId { get; set; }
        /// <summary>
        /// 积分来源类型
        /// </summary>
        public string sourceType { get; set; }
        /// <summary>
        /// 打标租户ID
        /// </summary>
        public long tenantId { get; set; }
    }
    #endregion

    #region 订单明细
    /// <summary>
    /// Line item of a receipt. The flag fields promotion, priceVolatile and isPlus are strings
    /// rather than bools, and their values are compared as text.
    /// </summary>
    public class OrderDetailListItem
    {
        /// <summary>
        /// 活动
        /// </summary>
        public string activity { get; set; }
        /// <summary>
        /// 活动ID
        /// </summary>
        public long activityId { get; set; }
        /// <summary>
        /// 活动商品ID
        /// </summary>
        public long activityProductId { get; set; }
        /// <summary>
        /// 活动商品类型
        /// </summary>
        public int activityType { get; set; }
        /// <summary>
        /// 金额
        /// </summary>
        public decimal amount { get; set; }
        /// <summary>
        /// 商品条码
        /// </summary>
        public string  barCode { get; set; }
        /// <summary>
        /// 议价原因
        /// </summary>
        public string  bargainReason { get; set; }
        /// <summary>
        /// 品牌ID
        /// </summary>
        public long brandId { get; set; }
        /// <summary>
        /// 品牌名称
        /// </summary>
        public string  brandName { get; set; }
        /// <summary>
        /// 商品分类ID
        /// </summary>
        public long categoryId { get; set; }
        /// <summary>
        /// 商品分类名称
        /// </summary>
        public string  categoryName { get; set; }
        /// <summary>
        /// 客户端orderdetail的Id
        /// </summary>
        public long clientOrderDetailId { get; set; }
        /// <summary>
        /// 成本金额
        /// </summary>
        public double costAmount { get; set; }
        /// <summary>
        /// 成本价
        /// </summary>
        public double costPrice { get; set; }
        /// <summary>
        /// 成本率
        /// </summary>
        public decimal costRate { get; set; }
        /// <summary>
        /// 成本比例金额
        /// </summary>
        public decimal costRateAmount { get; set; }
        /// <summary>
        /// 创建时间
        /// </summary>
        public string  createDate { get; set; }
        /// <summary>
        /// 创建人
        /// </summary>
        public string  createUser { get; set; }
        /// <summary>
        /// 折扣金额
        /// </summary>
        public decimal discountAmount { get; set; }
        /// <summary>
        /// 单个商品应参与的优惠（0：优先参与第一优惠，1：优先参与最优优惠）
        /// </summary>
        public int firstPreferentialType { get; set; }
        /// <summary>
        /// 赠送金额
        /// </summary>
        public decimal giftAmount { get; set; }
        /// <summary>
        /// 赠送数量
        /// </summary>
        public decimal giftQuantity { get; set; }
        /// <summary>
        /// 赠送原因
        /// </summary>
        public string  giftReason { get; set; }
        /// <summary>
        /// ID
        /// </summary>
        public long id { get; set; }
        /// <summary>
        /// 是否可叠加
        /// </summary>
        public string  isPaymentList { get; set; }
        /// <summary>
        /// 是否允许加料
        /// </summary>
        public string  isPlus { get; set; }
        /// <summary>
        /// 是否厨打
        /// </summary>
        public string  kitchenPrinting { get; set; }
        /// <summary>
        /// 商城订单商品Id
        /// </summary>
        public long mallOrderItemId { get; set; }
        /// <summary>
        /// 折扣类型
        /// </summary>
        public int managerType { get; set; }
        /// <summary>
        /// 手动折扣金额
        /// </summary>
        public decimal manualDiscountAmount { get; set; }
        /// <summary>
        /// 手动折扣折扣比（2-15）000， 手工折扣策略需要传
        /// </summary>
        public int manualDiscountRate { get; set; }
        /// <summary>
        /// 主项目ID
        /// </summary>
        public long masterId { get; set; }
        /// <summary>
        /// 商品会员价
        /// </summary>
        public string  memberVipPrice { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string  memo { get; set; }
        /// <summary>
        /// 修改时间
        /// </summary>
        public string modifyDate { get; set; }
        /// <summary>
        /// 修改人
        /// </summary>
        public string modifyUser { get; set; }
        /// <summary>
        /// 订单日期
        /// </summary>
        public string  orderDate { get; set; }
        /// <summary>
        /// 原明细行ID
        /// </summary>
        public long orgItemId { get; set; }
        /// <summary>
        /// 原始金额
        /// </summary>
        public decimal originalAmount { get; set; }
        /// <summary>
        /// 原始销售价
        /// </summary>
        public decimal originalPrice { get; set; }
        /// <summary>
        /// 应付金额
        /// </summary>
        public decimal paidAmount { get; set; }
        /// <summary>
        /// 父项目ID
        /// </summary>
        public long parentId { get; set; }
        /// <summary>
        /// 挂账ID
        /// </summary>
        public long paymentListId { get; set; }
        /// <summary>
        /// 商品挂单号
        /// </summary>
        public string  paymentListNo { get; set; }
        /// <summary>
        /// 加料方案Id
        /// </summary>
        public long plusSchemeId { get; set; }
        /// <summary>
        /// 积分计算基准字段
        /// </summary>
        public decimal pointValue { get; set; }
        /// <summary>
        /// 折后价
        /// </summary>
        public decimal price { get; set; }
        /// <summary>
        /// 是否贱卖、议价商品（0：是；1：否）
        /// </summary>
        public string  priceVolatile { get; set; }
        /// <summary>
        /// 商品ID
        /// </summary>
        public long productId { get; set; }
        /// <summary>
        /// 商品名
        /// </summary>
        public string  productName { get; set; }
        /// <summary>
        /// 商品类型（1:授码商品，2:扫码商品，3:组合商品，5:套餐）
        /// </summary>
        public int productType { get; set; }
        /// <summary>
        /// 利润金额
        /// </summary>
        public double profitAmount { get; set; }
        /// <summary>
        /// 利润率
        /// </summary>
        public double profitRate { get; set; }
        /// <summary>
        /// 是否是赠品(0--是 其他--否)
        /// </summary>
        public string   promotion { get; set; }
        /// <summary>
        /// 活动详细ID
        /// </summary>
        public long promotionDetailId { get; set; }
        /// <summary>
        /// 活动信息
        /// </summary>
        public string  promotionInfo { get; set; }
        /// <summary>
        /// 活动模式 (0: 微品牌 1: 商城小程序)
        /// </summary>
        public int promotionMode { get; set; }
        /// <summary>
        /// 活动ID
        /// </summary>
        public long promotionOrderId { get; set; }
        /// <summary>
        /// 数量
        /// </summary>
        public decimal quantity { get; set; }
        /// <summary>
        /// 环保提成
        /// </summary>
        public double reRoyaltyAmount { get; set; }
        /// <summary>
        /// 应收
        /// </summary>
        public decimal receivableAmount { get; set; }
        /// <summary>
        /// 提成
        /// </summary>
        public double royaltyAmount { get; set; }
        /// <summary>
        /// 销售价格类型
        /// </summary>
        public int salePriceType { get; set; }
        /// <summary>
        /// 税额
        /// </summary>
        public double saleTaxAmount { get; set; }
        /// <summary>
        /// 税率
        /// </summary>
        public double saleTaxRate { get; set; }
        /// <summary>
        /// 商品简称
        /// </summary>
        public string  shortName { get; set; }
        /// <summary>
        /// 排序
        /// </summary>
        public int showNumber { get; set; }
        /// <summary>
        /// 规格ID
        /// </summary>
        public long specId { get; set; }
        /// <summary>
        /// 规格名
        /// </summary>
        public string  specName { get; set; }
        /// <summary>
        /// 店铺ID
        /// </summary>
        public long storeId { get; set; }
        /// <summary>
        /// 明细编号
        /// </summary>
        public string  subNo { get; set; }
        /// <summary>
        /// 供应商Id
        /// </summary>
        public long supplierId { get; set; }
        /// <summary>
        /// 供应商名称
        /// </summary>
        public string  supplierName { get; set; }
        /// <summary>
        /// 打标租户ID
        /// </summary>
        public long tenantId { get; set; }
        /// <summary>
        /// 单位ID
        /// </summary>
        public long unitId { get; set; }
        /// <summary>
        /// 单位名称
        /// </summary>
        public string  unitName { get; set; }
        /// <summary>
        /// 仓库ID
        /// </summary>
        public long warehouseId { get; set; }

        /// <summary>
        /// 称重取重规则(0-智能模式，1-原始模式)
        /// </summary>
        public int weightWay { get; set; }
    }

    public class OrderDetailPaysItem
    {
        /// <summary>
        /// 客户端ID
        /// </summary>
        public long clientsideId { get; set; }
        /// <summary>
        /// 创建时间
        /// </summary>
        public string  createDate { get; set; }
        /// <summary>
        /// 创建人
        /// </summary>
        public string  createUser { get; set; }
        /// <summary>
        /// 创建人ID
        /// </summary>
        public long createUserId { get; set; }
        /// <summary>
        /// ID
        /// </summary>
        public long id { get; set; }

        /// <summary>
        /// 修改时间
        /// </summary>
        public string modifyDate { get; set; }
        /// <summary>
        /// 订单日期
        /// </summary>
        public string  orderDate { get; set; }
        /// <summary>
        /// 销售明细ID
        /// </summary>
        public long orderDetailId { get; set; }
        /// <summary>
        /// 支付流水ID
        /// </summary>
        public long orderFlowId { get; set; }

        /// <summary>
        /// 销售订单ID
        /// </summary>
        public long orderId { get; set; }
        /// <summary>
        /// 支付方式
        /// </summary>
        public long payMethodId { get; set; }
        /// <summary>
        /// 支付方式名称
        /// </summary>
        public string  payMethodName { get; set; }
        /// <summary>
        /// 支付方式标记
        /// </summary>
        public string  payMethodSign { get; set; }
        /// <summary>
        /// 商品ID
        /// </summary>
        public long productId { get; set; }
        /// <summary>
        /// 分摊金额
        /// </summary>
        public decimal sharedAmount { get; set; }
        /// <summary>
        /// 分摊比例
        /// </summary>
        public decimal sharedPercent { get; set; }
        /// <summary>
        /// 本金分摊积分
        /// </summary>
        public int sharedPoint { get; set; }
        /// <summary>
        /// 规格ID
        /// </summary>
        public long specId { get; set; }
        /// <summary>
        /// 店铺ID
        /// </summary>
        public long storeId { get; set; }
        /// <summary>
        /// 供应商ID
        /// </summary>
        public long supplierId { get; set; }
        /// <summary>
        /// 打标租户ID
        /// </summary>
        public long tenantId { get; set; }
    }
    #endregion

    #region 订单支付流水
    /// <summary>
    /// The snake_case third_* members keep the exact key spelling used by the aggregated payment
    /// fields.
    /// </summary>
    public class OrderFlowlListItem
    {
        /// <summary>
        /// 支付金额
        /// </summary>
        public decimal amount { get; set; }
        /// <summary>
        /// 卡号
        /// </summary>
        public string  cardNo { get; set; }
        /// <summary>
        /// 找零金额
        /// </summary>
        public decimal changeAmount { get; set; }
        /// <summary>
        /// 支付流水号
        /// </summary>
        public string  channelPayNo { get; set; }
        /// <summary>
        /// 客户端支付单id
        /// </summary>
        public long clientOrderFlowId { get; set; }
        /// <summary>
        /// 优惠券号
        /// </summary>
        public string  couponNo { get; set; }
        /// <summary>
        /// 创建时间
        /// </summary>
        public string  createDate { get; set; }
        /// <summary>
        /// 创建人
        /// </summary>
        public string  createUser { get; set; }
        /// <summary>
        /// 券面额
        /// </summary>
        public decimal faceAmount { get; set; }
        /// <summary>
        /// 礼品卡ID
        /// </summary>
        public long giftCardId { get; set; }
        /// <summary>
        /// 礼品卡号
        /// </summary>
        public string  giftCardNo { get; set; }
        /// <summary>
        /// ID
        /// </summary>
        public long id { get; set; }

        /// <summary>
        /// 母券ID
        /// </summary>
        public long masterCouponId { get; set; }
        /// <summary>
        /// 销售单ID
        /// </summary>
        public long masterId { get; set; }
        /// <summary>
        /// 会员ID
        /// </summary>
        public long memberId { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string  memo { get; set; }
        /// <summary>
        /// 修改时间
        /// </summary>
        public string modifyDate { get; set; }
        /// <summary>
        /// 修改人
        /// </summary>
        public string modifyUser { get; set; }
        /// <summary>
        /// 订单支付单号(原通道支付单号)
        /// </summary>
        public string  orderPayNo { get; set; }
        /// <summary>
        /// 支付方式ID
        /// </summary>
        public long pmId { get; set; }
        /// <summary>
        /// 支付方式名称
        /// </summary>
        public string  pmName { get; set; }
        /// <summary>
        /// 支付方式标记（XJ、WX 、ZFB等）
        /// </summary>
        public string  pmSign { get; set; }
        /// <summary>
        /// 积分抵现
        /// </summary>
        public int pointPaid { get; set; }
        /// <summary>
        /// 排序
        /// </summary>
        public int showNumber { get; set; }
        /// <summary>
        /// 店铺ID
        /// </summary>
        public long storeId { get; set; }
        /// <summary>
        /// 店铺名称
        /// </summary>
        public string  storeName { get; set; }
        /// <summary>
        /// 打标租户ID
        /// </summary>
        public long tenantId { get; set; }

        /// <summary>
        /// 聚合支付渠道编号（WCP：逸刷微信 QCP：逸刷千寻）
        /// </summary>
        public string  third_pay_platform { get; set; }
        /// <summary>
        /// 聚合支付，收款方指定
        /// </summary>
        public string  third_payee_merchant { get; set; }
        /// <summary>
        /// 门店好、收银机号
        /// </summary>
        public string  third_payee_shop { get; set; }
        /// <summary>
        /// 聚合支付，付款方指定
        /// </summary>
        public string  third_payer { get; set; }
        /// <summary>
        /// 会员账户资金消费金额
        /// </summary>
        public decimal walletAmount { get; set; }
        /// <summary>
        /// 支付时间
        /// </summary>
        public string payDate { get; set; }
    }
    #endregion
    #endregion

    #region 公共实体
    public class IdNameModel : BaseModel
    {
        private int _Index;
        //显示第几位数
        public int Index
        {
            get
            {
                return _Index;
            }
            set
            {

                // Setter returns early when the value is unchanged, so PropertyChanged fires only
                // on a real change; bound controls are not refreshed and no re-entrant update
                // loops start when a binding writes back the same value.
                if (_Index == value)
                {

                    return;
                }
                _Index = value;
                OnPropertyChanged(nameof(Index));
            }
        }
        private string _Name;
        public string Name
        {
            get
            {
                return _Name;
            }
            set
            {

                // Ordinal comparison treats names that differ only in case or culture rules as
                // different, so such an edit still raises PropertyChanged. Two nulls compare equal
                // and raise nothing.
                if (string.Equals(_Name, value, StringComparison.Ordinal))
                {

                    return;
                }
                _Name = value;
                OnPropertyChanged(nameof(Name));
            }
        }
    }

    public class KeyValueModel : BaseModel
    {
        private string _Key;
        //数据库的KEY
        public string Key
        {
            get
            {
                return _Key;
            }
            set
            {

                // Key is compared ordinally, so a key that differs only in case counts as a change
                // and is notified. Setting null over null is a no-op.
                if (string.Equals(_Key, value, StringComparison.Ordinal))
                {

                    return;
                }


                _Key = value;
                OnPropertyChanged(nameof(Key));
            }
        }
        private string _value;
        //数据库的Value
        public string value
        {
            get
            {
                return _value;
            }
            set
            {

                // The left side reads the stored field and the right side reads the incoming
                // setter argument. Swapping _value for value would compare the argument with
                // itself, and no change would ever be stored.
                if (string.Equals(_value, value, StringComparison.Ordinal))
                {

                    return;
                }


                _value = value;
                // nameof(value) yields the text "value", which matches this property's name, so
                // bindings to the property still get notified. The match holds only while the
                // property keeps that exact spelling.
                OnPropertyChanged(nameof(value));
            }
        }
    }

    /// <summary>
    /// Adds a per-row delete-button flag and a numeric Id to a key/value entry. Every property
    /// notifies through the same BaseModel change event.
    /// </summary>
    public class StatusKeyValueModel : KeyValueModel
    {
        //是否显示删除按钮
        private bool _IsDelKey;
        public bool IsDelKey
        {
            get
            {
                return _IsDelKey;
            }
            set
            {

                // Same change guard as the other setters: toggling to the current state raises no
                // notification.
                if (_IsDelKey == value)
                {

                    return;
                }
                _IsDelKey = value;
                OnPropertyChanged(nameof(IsDelKey));
            }
        }

        private long _Id;
        public long Id
        {
            get
            {
                return _Id;
            }
            set
            {

                // Id is a long, so the guard compares by value. Zero is the default before any
                // assignment, and setting 0 on a new instance raises nothing.
                if (_Id == value)
                {

                    return;
                }
                _Id = value;
                OnPropertyChanged(nameof(Id));
            }
        }
    }
    /// <summary>
    /// 汇总的实体对象
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class SummarizedList<T> where T : class, new()
    {
        public List<T> DataList { get; set; }
        public T Summary { get; set; }
    }

    /// <summary>
    /// Generic order holder: T is the line-item type, W the line-payment type and S the
    /// order-header type. Only OrderItems and OrderItemPays are initialised, to empty lists, so
    /// callers can Add without a null check. MemberInfo and OrderInfo start out null.
    /// </summary>
    public class OrderModelLegary<T, W, S>
    {
        public OrderStateEnum OrderState { get; set; }  //主订单状态
        public QueryMemberModel MemberInfo { get; set; }
        public S OrderInfo { get; set; }
        public long OrderID { get; set; } //订单ID
        public long OrderFlowCode { get; set; } //订单支付流水ID
        public string OrderNo { get; set; }  //订单编号
        public decimal ReceviableAmount { get; set; }  //应收金额
        public decimal DiscountAmount { get; set; }  //优惠金额
        public decimal ReceivedAmount { get; set; }  //实收金额
        public decimal TotalQuantity { get; set; }  //订单数量
        public decimal UnpayedReceivableAmount { get; set; }  //未支付的订单金额
        public decimal MaillingAmount { get; set; }  //邮费
        public decimal PointAmount { get; set; }  //积分金额
        public decimal DeliveryAmount { get; set; }  //配送费
        public string ContactName { get; set; }  //客户姓名
        public string ContactMobile { get; set; }  //客户电话
        public string ConsigneeDetailAddress { get; set; }  //客户地址
        public string StrReceiveType { get; set; }  //接单方式
        public string DeliveryTime { get; set; }  //送达时间
        /// <summary>
        /// The property initialiser gives each instance its own list, so two orders never share the
        /// same item collection.
        /// </summary>
        public List<T> OrderItems { get; set; } = new List<T>();
        public List<W> OrderItemPays { get; set; } = new List<W>();
    }
    #endregion

    #region 要货单
    /// <summary>
    /// Stock request order. Every date and status field is a string, so ordering or comparing dates
    /// needs explicit parsing.
    /// </summary>
    public class AskGoodOrder
    {
        public string address {get;set;}
        public string approvalDate {get;set;}
        public string approvalStatus {get;set;}
        public string approvalUser {get;set;}
        public List<AskGoodsOrderDetailsItem> askGoodsOrderDetails {get;set;}
        public string confirmDate {get;set;}
        public string confirmStatus {get;set;}
        public string confirmUser {get;set;}
        public string createDate {get;set;}
        public string createUser {get;set;}
        public long deliveryStoreId {get;set;}
        public string deliveryStoreName {get;set;}
        public string deliveryStoreNo {get;set;}
        public string effectiveDate {get;set;}
        public string endDate {get;set;}
        public string endUser {get;set;}
        public string expireDate {get;set;}
        public long id {get;set;}
        public string memo {get;set;}
        public string modifyDate {get;set;}
        public string modifyUser {get;set;}
        public string orderNo {get;set;}
        public int printNum {get;set;}
        public string refStatus {get;set;}
        public long storeId {get;set;}
        public string storeName {get;set;}
        public string storeNo {get;set;}
        public long tenantId {get;set;}
        public decimal totalAmount {get;set;}
        public long warehouseId {get;set;}
        public string warehouseName {get;set;}
        public string warehouseNo {get;set;}
        public string strApprovalStatus {get;set;}
    }
    #endregion
}
