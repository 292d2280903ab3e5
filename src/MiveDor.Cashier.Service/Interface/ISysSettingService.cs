using MiveDor.Cashier.Infrastructure.Http.Request;
using MiveDor.Cashier.Model.Sys;
using System.Threading.Tasks;

namespace MiveDor.Cashier.Service.Interface
{
    /// <summary>
    /// 系统设置接口
    /// </summary>
    public interface ISysSettingService
    {
        /// <summary>
        /// 是否启用备用金功能
        /// </summary>
        /// <returns></returns>
        bool GetAmountOfImprest();


        /// <summary>
        /// 获取储值配信设置
        /// </summary>
        /// <returns></returns>
        Task<SaasResponseBase<ServerSetting>> GetStoreConfig();
    }
}
