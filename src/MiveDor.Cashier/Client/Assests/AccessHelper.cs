/*
 * Applies an online authorization result to the most recent local login record. UpdateLogionInfo
 * loads the last login history through UserService and parses its stored user data. Depending on
 * accessStatus, it either refreshes the global user and POS tokens or only syncs the merchant
 * fields, then writes the record back through the shared DAL. Errors are logged rather than
 * thrown.
 */
using NLog;
using MiveDor.Cashier.Common.Config;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Common.Model;
using MiveDor.Cashier.Data.DAL;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Helper;
using MiveDor.Cashier.Infrastructure.Model.Login;
using MiveDor.Cashier.Model.Context;
using MiveDor.Cashier.Model.DbEntity;

namespace MiveDor.Cashier.Client.Assests
{
    public class AccessHelper
    {

        /// <summary>
        /// Only static members are used, and the private constructor blocks instances.
        /// </summary>
        private AccessHelper() { }

        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        private static readonly UserService userService = new UserService();

        private static readonly EntityBaseDAL<pos_user_login_data> userLoginInfoDal = new EntityBaseDAL<pos_user_login_data>();

        public static void UpdateLogionInfo(MerchantAccessResultData merchantAccess)
        {
            // A null result means there is nothing to apply.
            if (merchantAccess == null)
            {
                return;
            }
            if (merchantAccess.accessStatus == 0)//在线授权码失效时直接退出，无需修改本地登录记录
            {
                return;
            }

            try
            {

                var lastLoginData = userService.GetLastLoginHistory();
                if (lastLoginData != null)
                {
                    var user = lastLoginData.user_data.ToObject<UserInfo>();
                    // If the stored user data does not parse, the method exits without saving
                    // anything.
                    if (user == null)
                    {
                        return;
                    }
                    user.accessStatus = merchantAccess.accessStatus;
                    if (merchantAccess.accessStatus == 1)//在线授权码绑定成功
                    {
                        user.terminalNo = merchantAccess.terminalNo;
                        user.merchantNo = merchantAccess.merchantNo;
                        user.accountName = merchantAccess.merchantName;

                        //在线授权码登录更新全局用户信息
                        Global.UserInfo = user;


                        // PosInfo.Token is derived first because the next line uses it as the key
                        // to encrypt loginToken into terminalToken.
                        PosInfo.Token = new CommonMethods().AESDecrypt(PosInfo.PosToken, merchantAccess.terminalToken);
                        user.terminalToken = new CommonMethods().AESEncrypt(user.loginToken, PosInfo.Token);

                        userLoginInfoDal.UpdateById(lastLoginData);
                    }
                    else if (
                        (merchantAccess.merchantNo ?? string.Empty) != (user.merchantNo ?? string.Empty)
                        || (merchantAccess.merchantName ?? string.Empty) != (user.accountName ?? string.Empty)
                    )
                    {
                        //更新版本需要的字段
                        user.terminalNo = merchantAccess.terminalNo;
                        // This branch is reached only for statuses other than 0 and 1, and only
                        // when the merchant number or name differs, with null counted as empty.
                        // For example, a stored null name and a returned empty name cause no save.
                        user.merchantNo = merchantAccess.merchantNo;
                        user.accountName = merchantAccess.merchantName;

                        userLoginInfoDal.UpdateById(lastLoginData);
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Exceptions thrown inside the try block are only logged, so callers get no error
                // signal.
                logger.Error<System.Exception>(typeof(AccessHelper).Name, ex);
            }
        }
    }
}
