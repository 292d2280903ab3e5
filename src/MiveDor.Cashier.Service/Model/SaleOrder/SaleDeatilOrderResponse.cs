/*
 * Wraps a single server payload of type T alongside the shared ApiResponse fields.
 */
using MiveDor.Cashier.Service.ServerApi.Model;
namespace MiveDor.Cashier.Service.ServerApi.Model.SaleOrder
{
    public class SaleDeatilOrderResponse<T> : ApiResponse

    {
        /// <summary>
        /// 数据
        /// </summary>
        public T data { get; set; }
    }
}
