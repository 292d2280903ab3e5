using MiveDor.Cashier.Common.Model;
using MiveDor.Cashier.Infrastructure.Http.Request;
using MiveDor.Cashier.Infrastructure.Model;
using MiveDor.Cashier.Infrastructure.Model.Login;
using MiveDor.Cashier.Model.RequestParam.Login;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MiveDor.Cashier.Service.Interface
{
    /// <summary>
    /// 登录服务
    /// </summary>
    public interface ILoginService:IService
    {

        /// <summary>
        /// 登录
        /// </summary>
        /// <param name="login"></param>
        /// <returns></returns>
        Task<SaasResponseBase<UserInfo>> Login(LoginRequest login);


        /// <summary>
        /// 登录确认
        /// </summary>
        /// <param name="login"></param>
        /// <param name="headers"></param>
        /// <returns></returns>
        Task<SaasResponseBase<LoginConfirmResultData>> LoginConfirm(LoginConfirmRequest login,
            Dictionary<string, string> headers);

        /// <summary>
        /// 退出登录
        /// </summary>
        /// <param name="headers"></param>
        /// <returns></returns>
        Task<SaasResponseBase> LoginOut(Dictionary<string, string> headers);

        /// <summary>
        /// 发送登录短信
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        Task<SaasResponseBase> LoginSendSmsCode(LoginSendSmsCodeRequest request);

        /// <summary>
        /// 重置密码验证码
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        Task<SaasResponseBase<LoginResetpwdAuthCodeData>> LoginResetpwdAuthCode(LoginResetpwdAuthCodeRequest request);

        /// <summary>
        /// 重置密码提交
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        Task<SaasResponseBase> LoginResetpwd(LoginResetpwdRequest request);

        /// <summary>
        /// 刷新Jwt
        /// </summary>
        /// <param name="headers"></param>
        /// <returns></returns>
        Task<SaasResponseBase<string>> LoginRefreshJwt(Dictionary<string, string> headers);

        /// <summary>
        /// 获取授权方式
        /// </summary>
        /// <param name="headers"></param>
        /// <returns></returns>
        Task<SaasResponseBase<LoginFindAuthListData>> LoginFindAuthList(Dictionary<string, string> headers);

        /// <summary>
        /// 修改密码 
        /// </summary>
        /// <param name="request"></param>
        /// <param name="headers"></param>
        Task<SaasResponseBase> LoginUpdatepwd(LoginUpdatepwdRequest request, Dictionary<string, string> headers);

  /// <summary>
        /// 查询商户信息
        /// </summary>
        /// <param name="request"></param>
        Task<SaasProductResponseBase<MerchantAccessResultData>> MerchantAccessQuery(
            MerchantAccessRequest request);


        /// <summary>
        /// 发送短信验证码
        /// </summary>
        /// <returns></returns>
        Task<SaasProductResponseBase> SendSMS(string Id);
        /// <summary>
        /// 绑定商户信息
        /// </summary>
        /// <param name="merchant"></param>
        /// <returns></returns>
        Task<MerchantAccessResultData> BindMerchant(BindingMerchant merchant);

    }
}
