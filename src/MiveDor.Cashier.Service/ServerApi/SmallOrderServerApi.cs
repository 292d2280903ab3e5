/*
 * Calls the server for delivery data: the platform delivery bindings, adding a delivery order and
 * the delivery detail of one order, each through ApiRequester with the reply unwrapped.
 */
using MiveDor.Cashier.Model.MallOrder;
using MiveDor.Cashier.Service.Http;
using MiveDor.Cashier.Service.ServerApi.Model;
using MiveDor.Cashier.Service.ServerService;
using System.Collections.Generic;

namespace MiveDor.Cashier.Service.ServerApi
{
    public class SmallOrderServerApi
    {
        /// <summary>
        /// 获取平台配送方式
        /// </summary>
        /// <returns>所有平台配送方式</returns>
        public List<SmallPlatformPicModel> GetPlatformDelivery()
        {
            string url = "/deliveryBinding/getBinding";
            var result = ApiRequester.Get<HttpReturnData<List<SmallPlatformPicModel>>>(url);
            // The reply is dereferenced directly, so a null result from ApiRequester ends in a
            // NullReferenceException.
            return result.data;
        }

        /// <summary>
        /// 新增外卖订单
        /// </summary>
        /// <param name="body">新增外卖订单实体</param>
        /// <returns>是否新增成功</returns>
        public bool AddDeliveryOrder(object body)
        {
            string url = "/deliveryOrder/deliveryOrder/addOrder";
            var result = ApiRequester.PostJson<ApiResponse>(url, body);
            // Success is judged by the reply message exactly equalling a fixed literal, not by its
            // code; any other text returns false.
            return result.msg == "成功";
        }

        /// <summary>
        /// 获取平台配送
        /// </summary>
        /// <param name="orderId">订单Id</param>
        public PlatformDeliveryDetailModel GetDeliveryDetail(long orderId)
        {
            string url = "/order/getDeliveryOrder";
            // The order id travels as a request parameter named orderId.
            IDictionary<string, object> body = new Dictionary<string, object>() { { "orderId", orderId } };
            var result = ApiRequester.Get<HttpReturnData<PlatformDeliveryDetailModel>>(url, body, -1);
            return result.data;
        }
    }
}
