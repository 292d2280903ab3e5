using System.Threading.Tasks;
using MiveDor.Cashier.Infrastructure.Http.Request;

namespace MiveDor.Cashier.Service.Interface
{
    /// <summary>
    /// Base contract: posts an object and deserialises the reply into a new T derived from
    /// ResponseBase.
    /// </summary>
    public interface IService
    {
        /// <summary>
        /// 请求接口
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="obj"></param>
        /// <returns></returns>
        Task<T> PostAsync<T>(object obj) where T : ResponseBase, new();
    }
}
