using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Product.Model
{
    /// <summary>
    /// 标准商品库商品模型
    /// </summary>
    public class ProductLibary
    {
        /// <summary>
        /// 条形码
        /// </summary>
        public string barcode { get; set; }

        /// <summary>
        /// 品牌
        /// </summary>
        public string brand { get; set; }

        /// <summary>
        /// 对照的是否正确
        /// </summary>
        public bool checkCorrect { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime created_at { get; set; }

        /// <summary>
        /// id
        /// </summary>
        public long id { get; set; }

        /// <summary>
        /// 产地
        /// </summary>
        public string made_in { get; set; }

        /// <summary>
        /// 商品名称
        /// </summary>
        public string name { get; set; }

        /// <summary>
        /// 售价
        /// </summary>
        public decimal price { get; set; } 

        /// <summary>
        /// 规格
        /// </summary>
        public string spec { get; set; }

        /// <summary>
        /// 供应商
        /// </summary>
        public string supplier { get; set; }

        /// <summary>
        /// 单位
        /// </summary>
        public string unit { get; set; }

        /// <summary>
        /// 更新时间
        /// </summary>
        public DateTime updated_at { get; set; }
    }

    /// <summary>
    /// 价格历史
    /// </summary>
    public class ProductPriceChangeModel
    {
        /// <summary>
        /// Parameterless constructor so a deserializer can create the object before filling its
        /// properties.
        /// </summary>
        public ProductPriceChangeModel() { }
        #region 字段与属性
        /// <summary>
        /// 计算总数的 ID
        /// </summary>
        public string countId { get; set; }
        /// <summary>
        /// 当前页
        /// </summary>
        public long current { get; set; }
        /// <summary>
        /// 命中计算缓存
        /// </summary>
        public bool hitCount { get; set; }
        /// <summary>
        /// 单页分页条数限制
        /// </summary>
        public long maxLimit { get; set; }
        /// <summary>
        /// 是否优化COUNT SQL
        /// </summary>
        public bool optimizeCountSql { get; set; }
        /// <summary>
        /// 排序信息
        /// </summary>
        public List<OrderItems> orders { get; set; }
        /// <summary>
        /// 分页总页数
        /// </summary>
        public string pages { get; set; }
        /// <summary>
        /// 查询数据列表
        /// </summary>
        public List<ProductPriceHistoryPageResp> Records { get; set; }
        /// <summary>
        /// 是否进行 count 查询
        /// </summary>
        public bool searchCount { get; set; }
        /// <summary>
        /// 每页显示条数，默认 10
        /// </summary>
        public long size { get; set; }
        /// <summary>
        /// 总数
        /// </summary>
        public long total { get; set; }

        #endregion
    }
    /// <summary>
    /// One sort instruction in a paged query: the column name and whether it sorts ascending.
    /// </summary>
    public class OrderItems
    {
        #region 属性与字段

        /// <summary>
        /// 是否正序排列，默认 true
        /// </summary>
        public bool asc { get; set; }
        /// <summary>
        /// 需要进行排序的字段
        /// </summary>
        public string column { get; set; }

        #endregion

    }
    /// <summary>
    /// One price change in the paged history. diffPrice is supplied by the service, not calculated
    /// here from beforePrice and afterPrice. createDate is kept as text, so it is not parsed as a
    /// date on read.
    /// </summary>
    public class ProductPriceHistoryPageResp
    {
        #region 字段与属性
        /// <summary>
        /// 变动后价格
        /// </summary>
        public decimal afterPrice { get; set; }
        /// <summary>
        /// 变动前价格
        /// </summary>
        public decimal beforePrice { get; set; }
        /// <summary>
        /// 变动时间
        /// </summary>
        public string createDate { get; set; }
        /// <summary>
        /// 操作人
        /// </summary>
        public string createUser { get; set; }
        /// <summary>
        /// 变动金额
        /// </summary>
        public decimal diffPrice { get; set; }
        /// <summary>
        /// 页码
        /// </summary>
        public int pageNum { get; set; }
        /// <summary>
        /// 分页条数
        /// </summary>
        public int pageSize { get; set; }
        /// <summary>
        /// 变更原因
        /// </summary>
        public string priceHistoryReason { get; set; }
        /// <summary>
        /// 变动类型
        /// </summary>
        public string priceHistoryType { get; set; }
        /// <summary>
        /// 商品ID
        /// </summary>
        public long productId { get; set; }


        #endregion

    }
}
