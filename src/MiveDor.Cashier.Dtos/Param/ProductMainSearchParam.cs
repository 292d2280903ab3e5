using MiveDor.Cashier.Dtos.Enums;

namespace MiveDor.Cashier.Dtos.Param
{
    /// <summary>
    /// 商品管理列表的搜索条件
    /// </summary>
    public class ProductMainSearchParam
    {
        /// <summary>
        /// 启用或禁用
        /// </summary>
        public ProductStatus ProductStatus { get; set; }

        /// <summary>
        /// 商品类型过滤
        /// </summary>
        public PrudouctDefultType PrudouctDefultType { get; set; }

        /// <summary>
        /// 分类Id
        /// </summary>
        public long TypeId { get; set; }

        /// <summary>
        /// 分类层级
        /// </summary>
        public int CategoryLevel { get; set; }

        public string CategoryPath { get; set; }

        /// <summary>
        /// 标签Id
        /// </summary>
        public string LabelId { get; set; }

        /// <summary>
        /// 搜索文本：名称、条码、助记码
        /// </summary>
        public string SearchText { get; set; }

        /// <summary>
        /// 排序字段
        /// </summary>
        public int SortName { get; set; }

        /// <summary>
        /// 升序为true，降序为false，null为默认排序
        /// </summary>
        public bool? Sort { get; set; }
    }
}
