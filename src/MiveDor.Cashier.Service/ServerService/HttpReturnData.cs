/*
 * Adds a data payload of type T to the shared ApiResponse fields.
 */
using MiveDor.Cashier.Service.ServerApi.Model;

namespace MiveDor.Cashier.Service.ServerService
{
    public class HttpReturnData<T> : ApiResponse
    {
        public T data { get; set; }
    }
}
