namespace MiveDor.Cashier.Common.Consts
{
    /// <summary>
    /// 升级检测返回的must_update取值：Y、N，为Y时需强制更新
    /// </summary>
    public static class MajorVersion
    {
        /// <summary>
        /// 强制更新
        /// </summary>
        public const string Yes = "Y";
    }
}
