/*
 * Query parameters for listing limited cards on sale. By default it asks for page 1 with 2000
 * rows, limited to the current store's cards.
 */
namespace MiveDor.Cashier.Model.Member.OnceCard
{
    public class LimitedCardBuyListReq
    {
        /// <summary>
        /// 不填则默认查询第一页
        /// </summary>
        public int pageNum { get; set; } = 1;
        public int pageSize { get; set; } = 2000;

        /// <summary>
        /// true：返回当前门店可售卡类型。不传或者false表示返回全部卡类型（销售端不传或者传false，上传机器码）
        /// </summary>
        public bool storesAreAvailable { get; set; } = true;
    }
}
