using MiveDor.Cashier.Infrastructure.Http.Request;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.Member.Consumption;
using MiveDor.Cashier.Model.Member.Profile;
using MiveDor.Cashier.Model.RegisterModel;
using System.Threading.Tasks;

namespace MiveDor.Cashier.Service.Interface
{
    /// <summary>
    /// Member lookup and registration for the till. Modify and register both take a SaveMemberModel
    /// and return the server's string payload. Search returns one match while SearchMemberList
    /// returns every member matching the same keyword; callers pick by whether a single member is
    /// expected.
    /// </summary>
    public interface IMemberService : IService
    {
        /// <summary>
        /// 修改会员
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        Task<SaasResponseBase<string>> ModifyMember(SaveMemberModel param);

        /// <summary>
        /// 搜索会员
        /// </summary>
        /// <param name="keyword">关键字</param>
        /// <returns></returns>
        Task<SaasResponseBase<QueryMemberModel>> SearchMember(string keyword);

        /// <summary>
        /// 会员列表
        /// </summary>
        /// <param name="keyword">关键字</param>
        /// <returns></returns>
        Task<SaasResponseBase<QueryMemberModelList>> SearchMemberList(string keyword);

        /// <summary>
        /// 注册会员
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        Task<SaasResponseBase<string>> RegisterMember(SaveMemberModel param);

        /// <summary>
        /// 获取会员支付二维码地址
        /// </summary>
        Task<SaasResponseBase<string>> MemberQrCodeAddress();

        /// <summary>
        /// 获取会员消费明细
        /// </summary>
        /// <param name="memberId"></param>
        /// <returns></returns>
        Task<SaasResponseBase<ConsumptionDetail>> GetConsumptionDetail(string memberId);
    }
}
