namespace MiveDor.Cashier.Device.BarcodeScale.Models
{
    /// <summary>
    /// Product row as stored per scale; WeightWay is held as an int here rather than an enum.
    /// </summary>
    public class BarcodeScaleItemProduct
    {
        /// <summary>
        /// 电子秤表BARCODE_SCALE_ITEM的ID
        /// </summary>
        public string ScaleItemId { get; set; }

        /// <summary>
        /// 商品主键
        /// </summary>
        public string ProductId { get; set; }
        /// <summary>
        /// 规格主键
        /// </summary>
        public string SpecId { get; set; }
        /// <summary>
        /// 条码
        /// </summary>
        public string BarCode { get; set; }
        /// <summary>
        /// 商品名称
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 助记码
        /// </summary>
        public string ShortName { get; set; }
        /// <summary>
        /// 单位
        /// </summary>
        public string UnitName { get; set; }
        /// <summary>
        /// 秤计量方式
        /// </summary>
        public int WeightWay { get; set; }
        /// <summary>
        /// 有效天数
        /// </summary>
        public decimal ValidDays { get; set; }

        /// <summary>
        /// 单价
        /// </summary>
        public decimal TransPrice { get; set; }
        /// <summary>
        /// 条码秤的plu编码（冗余字段，可暂不使用），以最终收银是否使用条码秤的plu为准
        /// </summary>
        public string SteelyardCode { get; set; }
        /// <summary>
        /// 是否手称商品
        /// </summary>
        public int HandCodeFlag { get; set; }
        /// <summary>
        /// 已下传计数，未量产使用，未完全量产时可以标记商品是否已经传成功了
        /// </summary>
        public int TransCount { get; set; }
        /// <summary>
        /// 扩展字段
        /// </summary>
        public string Ext1 { get; set; }
    }
}
