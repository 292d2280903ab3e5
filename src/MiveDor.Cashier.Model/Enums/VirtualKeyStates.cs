namespace MiveDor.Cashier.Model.Enums
{
    /// <summary>
    /// 虚拟键码（Win32 VK_*）
    /// </summary>
    public enum VirtualKeyStates
    {
        /// <summary>
        /// 大写锁定键
        /// </summary>
        VK_CAPITAL = 0x14
    }
}
