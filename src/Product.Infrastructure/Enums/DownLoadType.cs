namespace Product.Infrastructure.Enums
{
    /// <summary>
    /// 商品数据文件下载类型
    /// </summary>
    public enum DownLoadType
    {
        /// <summary>
        /// 未知
        /// </summary>
        Unknown = 0,
        /// <summary>
        /// 全量
        /// </summary>
        Full = 1,
        /// <summary>
        /// 增量（_incrData）
        /// </summary>
        Increment = 2,
        /// <summary>
        /// 服务端按版本区间生成的增量（名称_当前版本_最新版本）
        /// </summary>
        WaitProcess = 3,
        /// <summary>
        /// 同Full
        /// </summary>
        FullData = Full,
        /// <summary>
        /// 同Increment
        /// </summary>
        IncrData = Increment,
    }
}
