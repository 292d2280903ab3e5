namespace MiveDor.Cashier.Model.Enums
{
    /// <summary>
    /// 门店范围
    /// </summary>
    public enum StoreScope
    {
        /// <summary>
        /// 线下门店，以及SkuId不为空，且库存为0的线上门店
        /// </summary>
        Offline,

        /// <summary>
        /// 线上门店，以及SkuId不为空，库存大于0的线下门店
        /// </summary>
        Online,

        /// <summary>
        /// 促销方案：指定门店
        /// </summary>
        StoreDefined = 0,

        /// <summary>
        /// 促销方案：全部门店
        /// </summary>
        AllStore = 1
    }
}
