namespace MiveDor.Cashier.Infrastructure.Model.Algorithm
{
    /// <summary>
    /// 表明以哪一金额来计算分配比例
    /// </summary>
    public class WeightedItem
    {
        /// <summary>
        /// Links the share back to its source item; AssignedValue gets a portion of a total in
        /// proportion to WeightedValue, so weights 1 and 3 split 100 into 25 and 75.
        /// </summary>
        public string Id { get; set; }
        /// <summary>
        /// 权重值
        /// </summary>
        public decimal WeightedValue { get; set; }

        /// <summary>
        /// 分配的值
        /// </summary>
        public decimal AssignedValue { get; set; }
    }
}
