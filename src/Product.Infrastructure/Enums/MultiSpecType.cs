namespace Product.Infrastructure.Enums
{
    /// <summary>
    /// 多规格关联的添加类型
    /// </summary>
    public enum MultiSpecType
    {
        /// <summary>
        /// 更换主商品
        /// </summary>
        MasterAdd = 0,
        /// <summary>
        /// 添加规格商品
        /// </summary>
        SlaveAdd = 1,
    }
}
