namespace MiveDor.Cashier.Client.Business
{
    /// <summary>
    /// 本地字典配置键
    /// </summary>
    public static class ConfigureKeyConfig
    {
        /// <summary>
        /// 是否启用快捷键（快捷键设置页保存的键）
        /// </summary>
        public const string HOTKEY_ENABLE = "IsEnableShortcutKeys";
    }
}
