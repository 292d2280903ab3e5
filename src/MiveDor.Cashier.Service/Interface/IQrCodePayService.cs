using MiveDor.Cashier.Model.RequestParam.Pay;
using System.Threading.Tasks;

namespace MiveDor.Cashier.Service.Interface
{
    /// <summary>
    /// 二维码支付服务
    /// </summary>
    public interface IQrCodePayService : IService
    {
        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="obj">请求查询参数</param>
        /// <returns></returns>
        Task<string> QueryAsync(RequestQueryPay obj);
    }
}
