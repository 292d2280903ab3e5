using System.Collections.Generic;
using MiveDor.Cashier.Dtos.Enums;

namespace MiveDor.Cashier.Dtos.Param
{
    /// <summary>
    /// 商品搜索条件，未设置的条件不参与过滤
    /// </summary>
    public class ProductSearchParam
    {
        /// <summary>
        /// 不带任何条件的搜索（每次取得新的实例）
        /// </summary>
        public static ProductSearchParam Default => new ProductSearchParam();

        /// <summary>
        /// 关键字：条码、名称、助记码
        /// </summary>
        public string Keyword { get; set; }

        /// <summary>
        /// 关键字匹配精度
        /// </summary>
        public SearchAccuracy KeywordAccuracy { get; set; }

        /// <summary>
        /// 模糊查询时是否同时查多条码表
        /// </summary>
        public bool IsQueryProductCode { get; set; }

        /// <summary>
        /// 分类路径（左匹配）
        /// </summary>
        public string CategoryPath { get; set; }

        /// <summary>
        /// 分类Id（辅营品类）
        /// </summary>
        public long CategoryId { get; set; }

        /// <summary>
        /// 品类类型，1代表辅营
        /// </summary>
        public int PcType { get; set; }

        /// <summary>
        /// 是否查询全部二级分类（为true时不按分类路径过滤）
        /// </summary>
        public bool SecondAll { get; set; }

        public long BrandId { get; set; }

        public long SupplierId { get; set; }

        /// <summary>
        /// 限定的规格Id
        /// </summary>
        public List<long> SpecIds { get; set; }

        /// <summary>
        /// true：只查计重和计数商品
        /// </summary>
        public bool? WeightOrCount { get; set; }

        /// <summary>
        /// true：只查计重商品；false：只查普通商品
        /// </summary>
        public bool? IsWeightWay { get; set; }

        /// <summary>
        /// 是否过滤组合商品
        /// </summary>
        public bool FilterCombination { get; set; }

        /// <summary>
        /// 是否管理库存
        /// </summary>
        public bool? StockFlag { get; set; }

        /// <summary>
        /// 是否快速盘点
        /// </summary>
        public bool? QuickInventoryFlag { get; set; }

        /// <summary>
        /// 只查可销售状态的商品
        /// </summary>
        public bool OnlySalableStatus { get; set; }

        /// <summary>
        /// 只查可采购状态的商品
        /// </summary>
        public bool OnlyPurchasable { get; set; }

        /// <summary>
        /// 排序：0 显示序号和创建时间，1 创建时间升序，2 创建时间降序，3 拼音升序，4 拼音降序，5 售价升序，6 售价降序
        /// </summary>
        public int Sort { get; set; }
    }
}
