using System;

namespace MiveDor.Cashier.Dtos.Product
{
    /// <summary>
    /// 传秤商品（条码秤上的计重、计数商品）
    /// </summary>
    public class ScaleProductDto
    {
        /// <summary>
        /// PLU编码
        /// </summary>
        public string PluCode { get; set; }

        /// <summary>
        /// 热键
        /// </summary>
        public string HotKey { get; set; }

        public long ProductId { get; set; }

        public long SpecId { get; set; }

        public string BarCode { get; set; }

        /// <summary>
        /// 商品名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 助记码
        /// </summary>
        public string MnemonicCode { get; set; }

        /// <summary>
        /// 称重方式 1 计重 2 计数
        /// </summary>
        public int WeightWay { get; set; }

        /// <summary>
        /// 单位名称
        /// </summary>
        public string UnitName { get; set; }

        /// <summary>
        /// 单价
        /// </summary>
        public decimal UnitPrice { get; set; }

        /// <summary>
        /// 原价
        /// </summary>
        public decimal OriginalPrice { get; set; }

        /// <summary>
        /// 会员价
        /// </summary>
        public decimal VipPrice { get; set; }

        /// <summary>
        /// 有效天数，-1 为不限
        /// </summary>
        public int ValidDays { get; set; }

        /// <summary>
        /// 标签编号
        /// </summary>
        public string labelNo { get; set; }

        public DateTime ModifyDate { get; set; }
    }
}
