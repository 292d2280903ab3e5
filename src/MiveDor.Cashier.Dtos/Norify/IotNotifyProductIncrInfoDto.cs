namespace MiveDor.Cashier.Dtos.Norify
{
    /// <summary>
    /// 商品增量文件的更新通知
    /// </summary>
    public class IotNotifyProductIncrInfoDto
    {
        /// <summary>
        /// 下载数据的标签名（数据类型）
        /// </summary>
        public string downloadDataTagName { get; set; }

        /// <summary>
        /// 增量文件名
        /// </summary>
        public string fileName { get; set; }

        /// <summary>
        /// 最新版本
        /// </summary>
        public long latestVersion { get; set; }

        /// <summary>
        /// 最低版本
        /// </summary>
        public long minVersion { get; set; }
    }
}
