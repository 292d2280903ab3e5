/*
 * Carries the one barcode used for a cloud goods library lookup.
 */
namespace MiveDor.Cashier.Dtos.Param
{
    /// <summary>
    /// 按条码查询云商品库
    /// </summary>
    public class CloudGoodsLibraryReqDto
    {
        /// <summary>
        /// Stays null until set; no format check here.
        /// </summary>
        public string BarCode { get; set; }
    }
}
