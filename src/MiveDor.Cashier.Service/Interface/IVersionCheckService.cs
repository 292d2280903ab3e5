/*
 * Declares one update check that takes the current version and a MAC string and returns an update
 * description, alongside the inherited PostAsync.
 */
using MiveDor.Cashier.Infrastructure.Http.Request;
using MiveDor.Cashier.Model.CheckUpdate;
using System.Threading.Tasks;

namespace MiveDor.Cashier.Service.Interface
{
    public interface IVersionCheckService : IService
    {
        /// <summary>
        /// 检查更新
        /// </summary>
        /// <param name="version"></param>
        /// <param name="mac"></param>
        /// <returns></returns>
        Task<UpdateInfoModel> PC_CheckUpdate(string version,string mac);
    }
}
