/*
 * Holds a paged order query reply: a list of rows of type T, one summary of the same type and the
 * total row count, beside the ApiResponse fields.
 */
using MiveDor.Cashier.Service.ServerApi.Model;
using System.Collections.Generic;

namespace MiveDor.Cashier.Service.ServerApi.Model.SaleOrder
{
    /// <summary>
    /// 订单查询响应体
    /// </summary>
    public class SaleOrderInfoResponse<T> : ApiResponse
    {
        /// <summary>
        /// 数据
        /// </summary>
        public List<T> data { get; set; }

        public T summary { get; set; }

        /// <summary>
        /// 数据总数
        /// </summary>
        public int total { get; set; }
    }
}
