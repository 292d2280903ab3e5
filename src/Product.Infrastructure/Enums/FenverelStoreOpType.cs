namespace Product.Infrastructure.Enums
{
    /// <summary>
    /// 出入库操作类型
    /// </summary>
    public enum FenverelStoreOpType
    {
        /// <summary>
        /// 入库
        /// </summary>
        InStore = 0,
        /// <summary>
        /// 出库
        /// </summary>
        OutStore = 1,
        /// <summary>
        /// 盘点
        /// </summary>
        PandianStore = 2,
        /// <summary>
        /// 废弃
        /// </summary>
        AbandonStore = 3,
        /// <summary>
        /// 单个入库，同InStore
        /// </summary>
        Make = InStore,
        /// <summary>
        /// 单个出库，同OutStore
        /// </summary>
        Remove = OutStore,
        /// <summary>
        /// 单个盘点，同PandianStore
        /// </summary>
        Check = PandianStore,
        /// <summary>
        /// 单个废弃，同AbandonStore
        /// </summary>
        Abnormal = AbandonStore,
        /// <summary>
        /// 批量入库，同InStore
        /// </summary>
        BatchInbound = InStore,
        /// <summary>
        /// 批量出库，同OutStore
        /// </summary>
        Out = OutStore,
        /// <summary>
        /// 库存盘点，同PandianStore
        /// </summary>
        StockCheck = PandianStore,
        /// <summary>
        /// 批量废弃，同AbandonStore
        /// </summary>
        CancelStock = AbandonStore,
    }
}
