namespace MiveDor.Cashier.Model.Enums
{
    /// <summary>
    ///服务项目抹零模式
    /// </summary>
    public enum ServerRoundingType
    {
        /// <summary>
        /// 不做抹零
        /// </summary>
        Disabled = 0,

        /// <summary>
        /// 分单舍零
        /// </summary>
        DownwardMaLing = 1,

        /// <summary>
        /// 分单舍零到元
        /// </summary>
        DownwardMaLingToYuan = 2,

        /// <summary>
        /// 分单进零
        /// </summary>
        UpwardMaLing = 3,

        /// <summary>
        /// 四舍五入
        /// </summary>
        RoundedMaLing = 4
    }
}
