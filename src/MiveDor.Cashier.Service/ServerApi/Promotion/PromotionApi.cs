/*
 * Wraps the promotion order endpoints as blocking calls through ApiRequester. The list query posts
 * the filter object, including paging, as JSON and returns the paged envelope unchanged. The
 * detail query passes the id as a query-string parameter and returns only the data field of the
 * HttpReturnData envelope.
 */
using System.Collections.Generic;
using MiveDor.Cashier.Infrastructure.Http;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Service.Http;
using MiveDor.Cashier.Service.ServerApi.Model.Promotion;
using MiveDor.Cashier.Service.ServerService;

namespace MiveDor.Cashier.Service.ServerApi.Promotion
{
    /// <summary>
    /// 促销单接口：分页查询促销单、查询促销单详情
    /// </summary>
    public class PromotionApi
    {
        /// <summary>
        /// 分页查询促销单
        /// </summary>
        public ApiPagedResponse<PromotionOrder> SearchPromotionOrders(PromotionListApiParam param)
        {
            return ApiRequester.PostJson<ApiPagedResponse<PromotionOrder>>(NetUrl.PromotionList, param);
        }

        /// <summary>
        /// 查询促销单详情（含促销商品明细）
        /// </summary>
        public PromotionOrderDetail GetPromotionOrderDetail(long id)
        {
            var response = ApiRequester.Get<HttpReturnData<PromotionOrderDetail>>(NetUrl.PromotionDetail,
                new Dictionary<string, string> { { "id", id.ToString() } });
            // A null response gives null, not an exception, so callers must check the result.
            return response?.data;
        }
    }
}
