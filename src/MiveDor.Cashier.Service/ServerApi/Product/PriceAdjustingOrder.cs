namespace MiveDor.Cashier.Service.ServerApi.Product
{
    /// <summary>
    /// 调价单（列表中的一项）
    /// </summary>
    public class PriceAdjustingOrder
    {
        /// <summary>
        /// 调价单id
        /// </summary>
        public long id { get; set; }
    }
}
