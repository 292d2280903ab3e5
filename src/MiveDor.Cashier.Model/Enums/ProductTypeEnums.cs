namespace MiveDor.Cashier.Model.Enums
{
    /// <summary>
    /// 商品的 ptype 数值，取值与商品类型 ProductType 相同（0 普通商品，1 可拆零即规格商品）
    /// </summary>
    public enum ProductTypeEnums
    {
        /// <summary>
        /// 普通商品
        /// </summary>
        Common = 0,

        /// <summary>
        /// 规格（可拆零）商品
        /// </summary>
        Spec = 1
    }
}
