/*
 * Makes two server calls for price adjustment orders: a paged list, posted as JSON with paging and
 * filters taken from the param, and a detail lookup by id that unwraps the data field.
 */
using System.Collections.Generic;
using MiveDor.Cashier.Infrastructure.Http;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Service.Http;
using MiveDor.Cashier.Service.ServerApi.Model.PriceAdjusting;
using MiveDor.Cashier.Service.ServerService;

namespace MiveDor.Cashier.Service.ServerApi.Product
{
    /// <summary>
    /// 调价单接口：分页查询调价单、查询调价单详情
    /// </summary>
    public class PriceAdjustingService
    {
        /// <summary>
        /// 分页查询调价单
        /// </summary>
        public ApiPagedResponse<PriceAdjustingOrder> SearchPricingOrders(PriceAdjustingListParam param)
        {
            return ApiRequester.PostJson<ApiPagedResponse<PriceAdjustingOrder>>(NetUrl.PriceAdjustingOrders, param);
        }

        /// <summary>
        /// 查询调价单详情（含调价商品明细）
        /// </summary>
        public PriceAdjustingOrderDetail GetPriceAdjustingOrderDetail(long id)
        {
            // The id is sent as text under the key "id" in a GET request.
            var response = ApiRequester.Get<HttpReturnData<PriceAdjustingOrderDetail>>(NetUrl.PriceAdjustingDetail,
                new Dictionary<string, string> { { "id", id.ToString() } });
            // Null when no response comes back or its data is missing.
            return response?.data;
        }
    }
}
