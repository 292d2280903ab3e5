namespace Product.Model
{
    /// <summary>
    /// slaveNum is a decimal, so a child quantity may be fractional.
    /// </summary>
    public class ProductSlaveVo
    {
        /// <summary>
        /// 子商品Id
        /// </summary>
        public long slaveId { get; set; }

        /// <summary>
        /// 子商品数量
        /// </summary>
        public decimal slaveNum { get; set; }

        /// <summary>
        /// 子产品规格id
        /// </summary>
        public long slaveSpecId { get; set; }
    }
}
