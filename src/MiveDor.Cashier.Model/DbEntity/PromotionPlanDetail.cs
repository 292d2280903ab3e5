 using MiveDor.Cashier.Infrastructure.Attr;
 using MiveDor.Cashier.Infrastructure.Model;

namespace MiveDor.Cashier.Model.DbEntity
{
    /// <summary>
    ///     促销方案详情
    /// </summary>
    [DownloadDataMeta(DataCode = "PlanDetail", DataName = "促销方案详情")]
    public class PromotionPlanDetail : PosBase
    {
        /// <summary>
        ///    购满金额
        /// </summary>
        public decimal buyAmount { get; set; }
        /// <summary>
        ///  分类编号
        /// </summary>
        public long categoryId { get; set; }

        /// <summary>
        ///    是否有效 移除变更状态
        /// </summary>
        public bool effectiveFlag { get; set; }

        /// <summary>
        ///   优惠截止日期
        /// </summary>
        public string endDate { get; set; }

        /// <summary>
        ///   限购数量： 不限量 0
        /// </summary>
        public decimal limitQty { get; set; }

        /// <summary>
        ///   妻表编号
        /// </summary>
        public long masterId { get; set; }

        /// <summary>
        ///  子表上级对象编号，或非商品类
        /// </summary>
        public long parentId { get; set; }

        /// <summary>
        ///   商品优惠折扣
        /// </summary>
        public decimal ppDiscount { get; set; }

        /// <summary>
        ///   商品编号
        /// </summary>
        public long productId { get; set; }

        /// <summary>
        ///   减免金额
        /// </summary>
        public decimal reduceAmount { get; set; }

        /// <summary>
        ///   包赠产品的销售价
        /// </summary>
        public decimal salePrice { get; set; }

        /// <summary>
        ///    规格编号
        /// </summary>
        public long specId { get; set; }

        /// <summary>
        ///    特价 无则为0
        /// </summary>
        public decimal specialPrice { get; set; }

        /// <summary>
        ///    优惠实效开始日期
        /// </summary>
        public string startDate { get; set; }

        /// <summary>
        ///   ID
        /// </summary>
        public long id { get; set; }

        /// <summary>
        ///   商家ID
        /// </summary>
        public string tenantID { get; set; }

        /// <summary>
        ///   备注 保留字段
        /// </summary>
        public string memo { get; set; }

        /// <summary>
        ///   购物数量,为 0时表示满购买数量将赠送
        /// </summary>
        public decimal buyQuantity { get; set; }

        /// <summary>
        ///      品牌编号
        /// </summary>
        public long brandId { get; set; }

        /// <summary>
        /// 是否删除，已移除的字段
        /// </summary>
        public bool deleteFlag { get; set; }
    }
}
