namespace MiveDor.Cashier.Model.Enums
{
    /// <summary>
    /// 读卡器设置，以Json保存在本地配置"CardReaderBrand"中
    /// </summary>
    public class CardReadItemSetting
    {
        /// <summary>
        /// 读卡器品牌，CardReadBrandEnum的名称
        /// </summary>
        public string BrandName { get; set; }

        /// <summary>
        /// 端口名，如COM1、USB1
        /// </summary>
        public string PortName { get; set; }
    }
}
