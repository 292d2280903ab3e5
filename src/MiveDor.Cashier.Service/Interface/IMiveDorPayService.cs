/*
 * Declares the payment calls. Barcode pay, query and close return the reply as a plain string. The
 * campus-card query and the authorization query return typed product responses, and enabling
 * campus-card pay returns nothing. PostAsync is inherited from IService.
 */
using System.Threading.Tasks;
using MiveDor.Cashier.Infrastructure.Http.Request;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.RequestParam.Pay;

namespace MiveDor.Cashier.Service.Interface
{
    /// <summary>
    /// 支付服务
    /// </summary>
    public interface IMiveDorPayService : IService
    {
        Task<string> BarcodePaAsync(RequestPay obj);

        Task<string> QueryAsync(RequestQueryPay obj);
        /// <summary>
        /// Close takes the same query parameter type as QueryAsync.
        /// </summary>
        Task<string> Close(RequestQueryPay obj);
        Task<SaasProductResponseBase<SchoolPayResponseQuery>> SchoolQueryAsync(SchoolPayQueryParam param);

        /// <summary>
        /// 开启校园卡支付
        /// </summary>
        /// <returns></returns>
        Task OpenSchoolPay();
        /// <summary>
        /// 查询授权结果
        /// </summary>
        /// <returns></returns>
        Task<SaasProductResponseBase<MobilePayAuthResult>> QueryAuthentication(MobilePayAuthReq model);
    }
}
