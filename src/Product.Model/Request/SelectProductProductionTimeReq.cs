/*
 * Looks up a product's production time by batch number.
 */
namespace Product.Model.Request
{
    public class SelectProductProductionTimeReq
    {
        /// <summary>
        /// 批次号
        /// </summary>
        public string batchNo { get; set; }
    }    
}
