namespace Product.Infrastructure.Enums
{
    /// <summary>
    /// 单个商品出入库业务类型
    /// </summary>
    public enum WarehouseBussnissType
    {
        /// <summary>
        /// 入库
        /// </summary>
        InboundOperation = 1,
        /// <summary>
        /// 出库
        /// </summary>
        TakeOutOperation = 2,
        /// <summary>
        /// 盘点
        /// </summary>
        InventoryOperation = 3,
        /// <summary>
        /// 废弃
        /// </summary>
        Abandonment = 4,
        /// <summary>
        /// 同InboundOperation
        /// </summary>
        入库 = InboundOperation,
        /// <summary>
        /// 同TakeOutOperation
        /// </summary>
        出库 = TakeOutOperation,
        /// <summary>
        /// 同InventoryOperation
        /// </summary>
        盘点 = InventoryOperation,
        /// <summary>
        /// 同Abandonment
        /// </summary>
        CancelStock = Abandonment,
        /// <summary>
        /// 入库单据类型，同InboundOperation
        /// </summary>
        Noticket = InboundOperation,
        /// <summary>
        /// 出库单据类型，同TakeOutOperation
        /// </summary>
        Ui = TakeOutOperation,
        /// <summary>
        /// 盘点单据类型，同InventoryOperation
        /// </summary>
        Iowa = InventoryOperation,
        /// <summary>
        /// 废弃单据类型，同Abandonment
        /// </summary>
        Salein = Abandonment,
    }
}
