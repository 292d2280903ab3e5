namespace MiveDor.Cashier.Model.Enums
{
    /// <summary>
    /// 旧热键表 pos_hotkey 中按类型清理的热键。取值避开旧热键枚举（enumHotKeyType，0 起按位置
    /// 编号）已用的数值，切换门店时按此类型删除不会误删其它热键。
    /// </summary>
    public enum HotkeyType
    {
        /// <summary>
        /// 对外商品同步
        /// </summary>
        OutwardProductSync = 100
    }
}
