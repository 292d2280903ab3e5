/*
 * Calls the purchase receipt endpoints through ApiRequester and blocks until they return. The list
 * query posts the paging parameters as JSON. The detail query puts the id into the URL path rather
 * than into a query dictionary, then unwraps the data field.
 */
using MiveDor.Cashier.Infrastructure.Http;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.Purchase;
using MiveDor.Cashier.Service.Http;
using MiveDor.Cashier.Service.ServerApi.Model.Purchase;
using MiveDor.Cashier.Service.ServerService;

namespace MiveDor.Cashier.Service.ServerApi.Purchase
{
    /// <summary>
    /// 采购入库单接口：分页查询入库单、查询入库单明细
    /// </summary>
    public class PurchaseApi
    {
        /// <summary>
        /// 分页查询采购入库单
        /// </summary>
        public ApiPagedResponse<PurchaseReceiptOrder> GetPurchaseReceiptOrders(PurchaseReceiptListParam param)
        {
            return ApiRequester.PostJson<ApiPagedResponse<PurchaseReceiptOrder>>(NetUrl.PurchaseReceiptList, param);
        }

        /// <summary>
        /// 查询采购入库单明细
        /// </summary>
        public PurchaseReceiptDetail GetPurchaseReceiptDetail(long id)
        {
            // string.Format inserts the id at the {0} placeholder of the URL template.
            var response = ApiRequester.Get<HttpReturnData<PurchaseReceiptDetail>>(string.Format(NetUrl.PurchaeReceiptDetail, id));
            // A null response yields null, so the caller must handle that.
            return response?.data;
        }
    }
}
