namespace Product.Core.Interfaces.Stock
{
    /// <summary>
    /// Callers ask NeedHangOrder first and call HangOrder only when it returns true.
    /// </summary>
    public interface IHangOrder
    {
        /// <summary>
        /// 是否需要挂单
        /// </summary>
        /// <returns></returns>
        bool NeedHangOrder();
        /// <summary>
        /// 挂单
        /// </summary>
        void HangOrder();
    }
}
