namespace Product.Model
{
    /// <summary>
    /// slaveNum is an int here but a decimal in ProductSlaveVo. Copying between the two can drop a
    /// fractional quantity. slaveType is a long, not an enum.
    /// </summary>
    public class ProductPackageVo
    {
        /// <summary>
        /// 备注
        /// </summary>
        public string memo { get; set; }

        /// <summary>
        /// 包装类型
        /// </summary>
        public int packageType { get; set; }

        /// <summary>
        /// 子商品Id
        /// </summary>
        public long slaveId { get; set; }

        /// <summary>
        /// 子产品名称
        /// </summary>
        public string slaveName { get; set; }

        /// <summary>
        /// 组合数量
        /// </summary>
        public int slaveNum { get; set; }

        /// <summary>
        /// 子商品规格id
        /// </summary>
        public long slaveSpecId { get; set; }

        /// <summary>
        /// 商品类型 可用type枚举
        /// </summary>
        public long slaveType { get; set; }
    }
}
