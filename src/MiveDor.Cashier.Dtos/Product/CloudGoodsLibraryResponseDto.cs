/*
 * Holds a cloud goods library reply, with the product JSON in data and its parsed form in ObjData.
 */
namespace MiveDor.Cashier.Dtos.Product
{
    /// <summary>
    /// 云商品库查询返回；data为商品信息的Json，解析后放在ObjData
    /// </summary>
    public class CloudGoodsLibraryResponseDto
    {
        /// <summary>
        /// Defaults to false until set.
        /// </summary>
        public bool Success { get; set; }

        /// <summary>
        /// Null until set.
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// 商品信息的Json
        /// </summary>
        public string data { get; set; }

        /// <summary>
        /// 由data解析的商品信息
        /// </summary>
        public QueryCloudGoodsLibDto ObjData { get; set; }
    }
}
