using System.Threading.Tasks;
using MiveDor.Cashier.Model.N7HD;

namespace MiveDor.Cashier.Service.Interface
{
    /// <summary>
    /// Pre-authorised payment against the N7HD code. Send, query and cancel all take the same
    /// N7HDSendModel, so the request built for a send can be reused to query or cancel it.
    /// </summary>
    public interface IN7Service : IService
    {
        /// <summary>
        /// 查询N7HD码
        /// </summary>
        /// <returns></returns>
        Task<N7HDResponse> QueryN7HDCode();
    
        
        /// <summary>
        /// 发起预授权支付
        /// </summary>
        /// <returns></returns>
        Task<PayBaseResponse> SendPrePay(N7HDSendModel request);
     
        /// <summary>
        /// 查询预授权支付
        /// </summary>
        /// <returns></returns>
        Task<N7Query> QueryPrePay(N7HDSendModel request);
        
        /// <summary>
        /// 取消预授权支付
        /// </summary>
        /// <returns></returns>
        Task<N7Query> CancelPrePay(N7HDSendModel request);
    }
}
