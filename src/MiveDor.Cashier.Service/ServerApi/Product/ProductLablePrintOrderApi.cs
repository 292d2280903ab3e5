/*
 * Wraps the two label print order endpoints as blocking calls through ApiRequester. The list query
 * posts the paging and filter object as JSON and returns the paged envelope unchanged. The detail
 * query sends the id as a query-string parameter and unwraps the data field of the HttpReturnData
 * envelope.
 */
using System.Collections.Generic;
using MiveDor.Cashier.Infrastructure.Http;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Service.Http;
using MiveDor.Cashier.Service.ServerApi.Model.LablePrintOrder;
using MiveDor.Cashier.Service.ServerService;

namespace MiveDor.Cashier.Service.ServerApi.Product
{
    /// <summary>
    /// 标签打印单接口：分页查询标签打印单、查询标签打印单明细
    /// </summary>
    public class ProductLablePrintOrderApi
    {
        /// <summary>
        /// 分页查询标签打印单
        /// </summary>
        public ApiPagedResponse<LabelPrintOrder> SearchOrders(LabelPrintOrderListParam param)
        {
            return ApiRequester.PostJson<ApiPagedResponse<LabelPrintOrder>>(NetUrl.ProductLabelPrintOrderList, param);
        }

        /// <summary>
        /// 查询标签打印单明细
        /// </summary>
        public LabelPrintOrderDetail GetLabelPrintOrderDetail(long id)
        {
            var response = ApiRequester.Get<HttpReturnData<LabelPrintOrderDetail>>(NetUrl.ProductLabelPrintOrderDetail,
                new Dictionary<string, string> { { "id", id.ToString() } });
            // When the requester yields null, this returns null instead of throwing, so callers
            // must check for null.
            return response?.data;
        }
    }
}
