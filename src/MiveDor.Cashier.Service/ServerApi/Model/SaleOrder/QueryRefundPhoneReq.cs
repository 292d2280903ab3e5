/*
 * Request and reply shapes for refund phone lookups, which use a lastId and pageSize request and a
 * hasNext result, and for sale order returns with a typed reply.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace MiveDor.Cashier.Service.ServerApi.Model.SaleOrder
{
    public class QueryRefundPhoneReq
    {
        public string lastId { get; set; }
        public int pageSize { get; set; }
    }

    public class RefundPhoneResult
    {
        /// <summary>
        /// NullValueHandling.Ignore skips a null hasNext when reading, leaving HasNext false.
        /// </summary>
        [JsonProperty(PropertyName = "hasNext", NullValueHandling = NullValueHandling.Ignore)]
        public bool HasNext { get; set; }

        [JsonProperty(PropertyName = "refundPhoneBeanList", NullValueHandling = NullValueHandling.Ignore)]
        public List<RefundPhoneBean> RefundPhoneBeanList { get; set; }
    }

    public class RefundPhoneBean
    {
        [JsonProperty(PropertyName = "authPhone", NullValueHandling = NullValueHandling.Ignore)]
        public string AuthPhone { get; set; }

        [JsonProperty(PropertyName = "id", NullValueHandling = NullValueHandling.Ignore)]
        public string Id { get; set; }

        [JsonProperty(PropertyName = "authName", NullValueHandling = NullValueHandling.Ignore)]
        public string AuthName { get; set; }

        /// <summary>
        /// Get-only, so Newtonsoft.Json writes it but never fills it when reading; it is never
        /// null.
        /// </summary>
        [JsonProperty(PropertyName = "authPhoneName", NullValueHandling = NullValueHandling.Ignore)]
        public string AuthPhoneName
        {
            get
            {
                // A phone with a null name still gives the phone followed by " ()"; only when both
                // parts are empty is the result empty.
                return !string.IsNullOrEmpty(AuthPhone) || !string.IsNullOrEmpty(AuthName) ? AuthPhone + " (" + AuthName + ")" : string.Empty;
            }
        }
    }

    public class ReturnSaleOrderParam
    {
        public string orderId { get; set; }
        public string deviceId { get; set; }

        /// <summary>
        /// 1-零售订单  2-预约订单
        /// </summary>
        public Int32 OrderType { get; set; }

        public string orderNo { get; set; }
    }

    /// <summary>
    /// Adds a typed data payload to ApiResponse.
    /// </summary>
    public class ReturnSaleOrderResponse<T> : ApiResponse
    {
        public T data { get; set; }
    }
}
