namespace MiveDor.Cashier.Model.Enums
{
    /// <summary>
    /// 单据回填渠道类型
    /// </summary>
    public enum PageBackMode
    {
        // 取消渠道
        None,

        // Wpf渠道
        WpfPage,
    }
}
