namespace MiveDor.Cashier.Model.Sys.BarcodeScale
{
    /// <summary>
    /// 条码秤设置，以Json保存在本地配置"AutoWeighing"中
    /// </summary>
    public class BarcodeScaleSetting
    {
        /// <summary>
        /// 是否自动传秤
        /// </summary>
        public bool Enabled { get; set; }
    }
}
