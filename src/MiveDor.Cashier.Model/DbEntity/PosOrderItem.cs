/*
 * Holds one product line of a sales order. It covers the parent order, product, category, brand
 * and supplier details, prices including Vipprice and five numbered VIP tiers, operator and time
 * strings, quantities and amounts, points, and flags and values for promotions, member and PLUS
 * prices, coupons and packaging barcodes. The last region holds working values that its comment
 * marks as not persisted, such as shared preferential allocations and stock figures for the line
 * and its master product. ShowQuantity just returns Quantity, and ShowWeightUnitName returns
 * UnitName only when Weightway is 1, otherwise an empty string. Other lines are referenced through
 * OrgitemID for returns and ParentID for split child items.
 */
using System.Collections.Generic;
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Dtos.Enums;
using MiveDor.Cashier.Dtos.Product;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Model.Enums.Member;

namespace MiveDor.Cashier.Model.DbEntity
{
    /// <summary>
    /// 销售订单商品明细（pos_order_item）
    /// </summary>
    public class PosOrderItem
    {
        #region 主键与订单

        /// <summary>
        /// Id is the line's own key; a return line's OrgitemID and a split child's ParentID hold
        /// values of this kind that point at another line.
        /// </summary>
        public long Id { get; set; }

        //租户ID
        public long TenantID { get; set; }

        //门店ID
        public long StoreId { get; set; }

        //订单ID
        public long OrderID { get; set; }

        //订单号
        public string Orderno { get; set; }

        //订单类型
        public SaleOrderType OrderType { get; set; }

        /// <summary>
        /// 当前订单类型（界面显示用，不存库）
        /// </summary>
        public SaleOrderType CurrentOrderType { get; set; }

        //原订单明细ID（退货）
        public long OrgitemID { get; set; }

        //父明细ID（子商品拆分）
        public long ParentID { get; set; }

        //商城订单明细ID
        public long MallOrderItemId { get; set; }

        //排序
        public int SortOrder { get; set; }

        #endregion

        #region 商品信息

        /// <summary>
        /// ProductID is paired with SpecID to say what was sold, the same product-plus-spec pair
        /// that PosProductCode maps a barcode to.
        /// </summary>
        public long ProductID { get; set; }

        //商品名称
        public string Productname { get; set; }

        /// <summary>
        /// 显示名称（不存库）
        /// </summary>
        public string showName { get; set; }

        /// <summary>
        /// 全称（不存库）
        /// </summary>
        public string FullName { get; set; }

        //条码
        public string Barcode { get; set; }

        //子单位条码
        public string Subno { get; set; }

        //规格ID
        public long SpecID { get; set; }

        //规格名称
        public string Specname { get; set; }

        //商品类型
        public int Producttype { get; set; }

        /// <summary>
        /// CategoryID, Categoryname, Categoryno and CategoryPath are held on the line itself rather
        /// than looked up, so they keep whatever values were set when the line was filled.
        /// </summary>
        public long CategoryID { get; set; }

        public string Categoryname { get; set; }

        public string Categoryno { get; set; }

        //分类路径
        public string CategoryPath { get; set; }

        public long BrandID { get; set; }

        public string Brandname { get; set; }

        /// <summary>
        /// SupplierID and Suppliername, like the brand pair above, are independent values with
        /// nothing in this class keeping them consistent.
        /// </summary>
        public long SupplierID { get; set; }

        public string Suppliername { get; set; }

        //单位ID
        public long UID { get; set; }

        //单位名称
        public string UnitName { get; set; }

        //计重方式 0 计件 1 计重
        public int Weightway { get; set; }

        //经营方式
        public ManagerType Managertype { get; set; }

        //是否积分 1 积分
        public int Pointflag { get; set; }

        //积分值
        public decimal Pointvalue { get; set; }

        //是否时价商品
        public bool PriceVolatile { get; set; }

        //是否管理库存
        public int Stockflag { get; set; }

        //是否无码商品
        public bool IsNoBarCodeProduct { get; set; }

        //后厨打印
        public bool kitchenPrinting { get; set; }

        #endregion

        #region 价格

        //商品的原始售价
        public decimal RawSalePrice { get; set; }

        //售价
        public decimal Saleprice { get; set; }

        //单价
        public decimal Price { get; set; }

        /// <summary>
        /// Vipprice and VipPrice1 to VipPrice5 are separate stored prices; nothing in this class
        /// chooses among them, and IsMemberPrice, MemberPriceType and MemberDiscount only record
        /// which member pricing was applied.
        /// </summary>
        public decimal Vipprice { get; set; }

        public decimal VipPrice1 { get; set; }

        public decimal VipPrice2 { get; set; }

        public decimal VipPrice3 { get; set; }

        public decimal VipPrice4 { get; set; }

        public decimal VipPrice5 { get; set; }

        #endregion

        #region 操作员

        /// <summary>
        /// The date fields below are strings, not DateTime values, so their format depends on
        /// whoever fills them and comparisons between them are textual.
        /// </summary>
        public long WorkerId { get; set; }

        public string Salesname { get; set; }

        public string Saledate { get; set; }

        public string Finishdate { get; set; }

        public string Createdate { get; set; }

        public string Createuser { get; set; }

        public string Modifydate { get; set; }

        public string Modifyuser { get; set; }

        #endregion

        #region 数量与金额

        //总数量（数量+赠送数量）
        public decimal TotalQuantity { get; set; }

        //数量
        public decimal Quantity { get; set; }

        //赠送数量
        public decimal Giftquantity { get; set; }

        //已退数量
        public decimal Rquantity { get; set; }

        //小计（原价）
        public decimal Totalamount { get; set; }

        //金额
        public decimal Amount { get; set; }

        //应收金额
        public decimal Receivableamount { get; set; }

        //实际应收
        public decimal ActualReceivable { get; set; }

        //优惠金额
        public decimal Discountamount { get; set; }

        //赠送金额
        public decimal Giftamount { get; set; }

        //优惠券金额
        public decimal CouponAmount { get; set; }

        //抹零金额
        public decimal Malingamount { get; set; }

        //已退金额
        public decimal Ramount { get; set; }

        //子商品重量
        public decimal SubItemWeight { get; set; }

        #endregion

        #region 积分

        //赠送积分
        public decimal Addpoint { get; set; }

        //已退积分
        public decimal Refundpoint { get; set; }

        //是否可积分
        public bool CanRewardPoint { get; set; }

        #endregion

        #region 营销活动与优惠

        /// <summary>
        /// ActivityId, ActivityProductId and ActivityType describe the marketing activity on the
        /// line; IsActivity and IsPromotion are separate flags and are not derived from these ids.
        /// </summary>
        public long ActivityId { get; set; }

        public long ActivityProductId { get; set; }

        public MarketingActivityType ActivityType { get; set; }

        //加购来源
        public OrderItemAddSource AddSource { get; set; }

        public bool IsActivity { get; set; }

        public bool IsPromotion { get; set; }

        //促销方式
        public PromotionMode PromotionMode { get; set; }

        //促销信息
        public string Promotioninfo { get; set; }

        //整单促销类型
        public PreferentialType WholePromotionType { get; set; }

        //第一个优惠类型
        public PreferentialType FirstPreferentialType { get; set; }

        //优惠次数
        public int PreferentialCount { get; set; }

        /// <summary>
        /// TotalQuantity is a stored value, not computed here, so it equals Quantity plus
        /// Giftquantity (for example 2 + 1 = 3) only if the code that sets these fields keeps it
        /// so.
        /// </summary>
        public bool IsGive { get; set; }

        public bool IsPreferential { get; set; }

        //隐含式优惠
        public bool IsImplicitPreferential { get; set; }

        //附属于其他商品的优惠
        public bool IsPreferentialAffiliated { get; set; }

        //等价折扣
        public decimal EquivalentDiscount { get; set; }

        //改价
        public bool IsManualPrice { get; set; }

        //单品手工优惠
        public PreferentialType ManualItemPreferentialType { get; set; }

        /// <summary>
        /// ManualItemPreferentialValue only has meaning together with ManualItemPreferentialType;
        /// this class does not state its unit.
        /// </summary>
        public decimal ManualItemPreferentialValue { get; set; }

        //整单手工优惠
        public PreferentialType ManualWholePreferentialType { get; set; }

        /// <summary>
        /// The whole-order manual value pairs with ManualWholePreferentialType in the same way,
        /// independent of the per-item pair above.
        /// </summary>
        public decimal ManualWholePreferentialValue { get; set; }

        //会员价
        public bool IsMemberPrice { get; set; }

        /// <summary>
        /// MemberDiscount and MemberPriceType sit beside IsMemberPrice; nothing here clears them
        /// when IsMemberPrice is false.
        /// </summary>
        public decimal MemberDiscount { get; set; }

        public MemberLevelPriceType MemberPriceType { get; set; }

        //PLUS会员价
        public bool IsPlusPrice { get; set; }

        //PLUS会员特价
        public bool IsPlusSepcialPrice { get; set; }

        /// <summary>
        /// PlusDiscount, PlusDiscountAmount and PlusPriceType are stored separately, so changing
        /// one does not update the others.
        /// </summary>
        public decimal PlusDiscount { get; set; }

        public decimal PlusDiscountAmount { get; set; }

        public PlusVipPriceType PlusPriceType { get; set; }

        //PLUS会员赠送商品
        public bool isPlus { get; set; }

        /// <summary>
        /// plusSchemeId goes with isPlus, which marks the line as a PLUS member gift.
        /// </summary>
        public long plusSchemeId { get; set; }

        //是否可用券
        public bool CanUseCoupon { get; set; }

        /// <summary>
        /// UseCouponId and UseCouponCode record the coupon actually applied, while CanUseCoupon
        /// only says whether a coupon may be used on the line.
        /// </summary>
        public long UseCouponId { get; set; }

        public string UseCouponCode { get; set; }

        //半斤价
        public bool isHalfKilogram { get; set; }

        public string Ext1 { get; set; }

        public string Remark { get; set; }

        #endregion

        #region 包装条码

        /// <summary>
        /// PackingCode and PackingCodeType describe the packaging barcode scanned; PackingPrice,
        /// PackingQuantity and PackingAmount hold that barcode's price, quantity and amount and are
        /// not persisted.
        /// </summary>
        public string PackingCode { get; set; }

        public BarCodeType PackingCodeType { get; set; }

        //按金额计价
        public bool IsPricedByAmount { get; set; }

        /// <summary>
        /// 包装条码单价（不存库）
        /// </summary>
        public decimal PackingPrice { get; set; }

        /// <summary>
        /// 包装条码数量（不存库）
        /// </summary>
        public decimal PackingQuantity { get; set; }

        /// <summary>
        /// 包装条码金额（不存库）
        /// </summary>
        public decimal PackingAmount { get; set; }

        #endregion

        #region 不存库

        /// <summary>
        /// 是否显示售价
        /// </summary>
        public bool IsShowSalePrice { get; set; }

        /// <summary>
        /// 分摊到本明细的优惠
        /// </summary>
        public List<OrderItemPreferential> PreferentialShareds { get; set; }

        /// <summary>
        /// 剩余待分摊的支付金额
        /// </summary>
        public decimal RemainingPayShareAmount { get; set; }

        /// <summary>
        /// 时价商品最终会员价
        /// </summary>
        public decimal FinalVolatileMemberPrice { get; set; }

        /// <summary>
        /// 时价商品会员价对应的会员等级
        /// </summary>
        public long VolatileMemberLevelId { get; set; }

        /// <summary>
        /// maxPrice and minPrice are plain values; this class does not check that minPrice is at
        /// most maxPrice or that Price lies between them.
        /// </summary>
        public decimal maxPrice { get; set; }

        public decimal minPrice { get; set; }

        /// <summary>
        /// allowDecimal is an int rather than a bool, and this class does not say which values
        /// permit fractional quantities.
        /// </summary>
        public int allowDecimal { get; set; }

        /// <summary>
        /// 是否已按斤显示价格
        /// </summary>
        public bool IsJinPrice { get; set; }

        /// <summary>
        /// 历次退货数量
        /// </summary>
        public List<decimal> ReturnedQuantities { get; set; }

        /// <summary>
        /// 显示数量
        /// </summary>
        public decimal ShowQuantity => Quantity;

        /// <summary>
        /// 显示的称重单位，非计重商品为空
        /// </summary>
        public string ShowWeightUnitName => Weightway == 1 ? UnitName : "";

        /// <summary>
        /// StockQuantity and OverSellFlag describe stock for this line's product, while the Master
        /// fields below hold the corresponding figures for its master product.
        /// </summary>
        public decimal StockQuantity { get; set; }

        public string OverSellFlag { get; set; }

        /// <summary>
        /// ChildProduct, like PreferentialShareds and ReturnedQuantities, has no initializer and so
        /// starts as null; check it before use.
        /// </summary>
        public ChildrenContactedProductDto ChildProduct { get; set; }

        public string StorageAddress { get; set; }

        public int PackageType { get; set; }

        public int SpecType { get; set; }

        public decimal MasterInvQuantity { get; set; }

        /// <summary>
        /// MasterId and MasterSpecId name the master product and spec in the same form as the
        /// MasterId and MasterSpecId pair in PosProductContact.
        /// </summary>
        public long MasterId { get; set; }

        public long MasterSpecId { get; set; }

        public string MasterOverSellFlag { get; set; }

        public string MasterPuName { get; set; }

        #endregion
    }
}
