namespace MiveDor.Cashier.Model.Enums.PickEnum
{
    /// <summary>
    /// CHECKED (1) and REVIEWED (4) carry the same summary text but are distinct values. A match on
    /// one does not match the other.
    /// </summary>
    public enum PickConfirmStatusEnum
    {
        /// <summary>
        /// 未复核
        /// </summary>
        UNCHECKED = 0,
        /// <summary>
        /// 已复核
        /// </summary>
        CHECKED = 1,
        /// <summary>
        /// 拒绝复核
        /// </summary>
        TURN_DOWN = 2,
        /// <summary>
        /// 无效单
        /// </summary>
        INVALID = 3,
        /// <summary>
        /// 已复核
        /// </summary>
        REVIEWED = 4

    }
}
