namespace MiveDor.Cashier.Print.ReceiptPrint
{
    /// <summary>
    /// 热敏打印机品牌Id
    /// </summary>
    public class ReceiptPrintBrandIds
    {
        /// <summary>
        /// 托里多
        /// </summary>
        public const long TuoLiDuoNormal = 7;
        /// <summary>
        /// 托里多，加大字体，打印报表
        /// </summary>
        public const long TuoLiDuoBigFont = 20221213;

    }
}
