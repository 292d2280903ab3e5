/*
 * Service contract with one asynchronous call that returns an AI code string.
 */
using System.Threading.Tasks;

namespace MiveDor.Cashier.Service.Interface
{
    /// <summary>
    /// AI服务
    /// </summary>
    public interface IAIService : IService
    {
        Task<string> GetAICode();
    }
}
