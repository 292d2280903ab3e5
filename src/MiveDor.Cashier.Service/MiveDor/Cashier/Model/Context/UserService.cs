/*
 * Logs cashier users in and keeps their local session, history and settings. Login trims the
 * inputs, then runs one of two paths. LoginOnline posts a signed request to the login server.
 * LoginLocal checks the user against a previous login result, such as one saved by
 * SaveLastLoginInfo and read by GetLastLoginInfo, and against the local worker table. Both paths
 * throw on failure, and Login turns the exception into a failed InvokeResult. Most settings are
 * strings in the dictionary config: flags are written as "1" or "0" and read back with ToBoolean.
 * The device activation record is AES-encrypted and is returned only when it matches the current
 * device and terminal or pos number.
 */
using MiveDor.Cashier.Common.Config;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Data.DAL;
using MiveDor.Cashier.Data.Provider;
using MiveDor.Cashier.Device;
using MiveDor.Cashier.Device.Transport.Model;
using MiveDor.Cashier.Infrastructure;
using MiveDor.Cashier.Infrastructure.Enums;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Global;
using MiveDor.Cashier.Infrastructure.Helper;
using MiveDor.Cashier.Infrastructure.Interop.SysHosting;
using MiveDor.Cashier.Infrastructure.Invocation;
using MiveDor.Cashier.Infrastructure.Model;
using MiveDor.Cashier.Infrastructure.Model.RequestModel;
using MiveDor.Cashier.Infrastructure.Validation;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Model.Login;
using MiveDor.Cashier.Model.Order;
using MiveDor.Cashier.Model.SaleOrder.Search;
using MiveDor.Cashier.Service.Common.Db;
using MiveDor.Cashier.Service.Http;
using MiveDor.Cashier.Service.ServerApi;
using MiveDor.Cashier.Service.ServerApi.Model;
using MiveDor.Cashier.Service.ServerService;
using MiveDor.Cashier.Service.Sys;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;

namespace MiveDor.Cashier.Model.Context
{
    /// <summary>
    /// 用户相关服务
    /// </summary>
    public class UserService
    {
        /// <summary>
        /// Role table, read only by GetAllWorkerRoles.
        /// </summary>
        private readonly EntityBaseDAL<WorkerRole> _userRoleDal = new EntityBaseDAL<WorkerRole>();
        /// <summary>
        /// Local worker table, used for the offline password check and for lookups by card or by
        /// current user id.
        /// </summary>
        private readonly EntityBaseDAL<PosWorker> _userDal = new EntityBaseDAL<PosWorker>();
        /// <summary>
        /// Key/value config store behind every setting, flag and JSON blob in this class.
        /// </summary>
        private readonly DictionaryService _dictionaryService = new DictionaryService();
        private readonly CommonMethods _commonMethods = new CommonMethods();
        private readonly UserApi _userApi = new UserApi();
        /// <summary>
        /// Login history rows, kept to one row per user id and login type by AddLoginHistory.
        /// </summary>
        private readonly EntityBaseDAL<pos_user_login_data> _userLoginHistoryDal = new EntityBaseDAL<pos_user_login_data>();

        /// <summary>
        /// 用户登录
        /// </summary>
        /// <param name="loginName">登录名</param>
        /// <param name="pwd">密  码</param>
        /// <returns></returns>
        public InvokeResult<LoginResultModel> Login(
            bool isOnlineMode,
            string tenantCode,
            string loginName,
            string pwd,
            LocalInfo localInfo,
            LoginResultModel lastLoginResult,
            bool allowLastStoreOnly)
        {
            // The checks run on the raw values, and the trimmed values below are what both login
            // paths and the password hash receive.
            ValidationUtil.RequireNotEmpty(tenantCode, "商户编号不能为空");
            ValidationUtil.RequireNotEmpty(loginName, "账号不能为空");
            ValidationUtil.RequireNotEmpty(pwd, "密码不能为空");
            //登录名和密码前后空格去除
            tenantCode = tenantCode.Trim();
            loginName = loginName.Trim();
            pwd = pwd.Trim();

            // A WebException, which includes the one LoginOnline throws for an unreadable
            // response, becomes ERROR_LOGIN with its message. Any other exception, including each
            // ServiceException from LoginLocal, becomes a generic failure with a friendly message.
            try
            {
                // The online path asks the server. The offline path can only succeed when
                // lastLoginResult is non-null and matches tenant and store.
                var loginResult = isOnlineMode ? LoginOnline(tenantCode, loginName, pwd, localInfo, allowLastStoreOnly, lastLoginResult) : LoginLocal(tenantCode, loginName, pwd, lastLoginResult);
                return InvokeResult<LoginResultModel>.Ok(loginResult);
            }
            catch (WebException e)
            {
                //中间层返回的错误
                return InvokeResult<LoginResultModel>.FromCodeMessage(ErrorCode.ERROR_LOGIN, e.Message);
            }
            catch (Exception e)
            {
                //系统错误
                return InvokeResult<LoginResultModel>.Failed(ExceptionHandler.GetFriendlyMessage(e));
            }
        }

        /// <summary>
        /// Builds and signs the login request, posts it to "account/poslogin" on
        /// ServerLoginAddress, and returns the server's data flagged as an online login.
        /// </summary>
        public LoginResultModel LoginOnline(
            string tenantCode,
            string loginName,
            string pwd,
            LocalInfo localInfo,
            bool allowLastStoreOnly,
            LoginResultModel lastLoginResult)
        {
            // An 8-character random nonce. With the millisecond timestamp it makes every signed
            // request different.
            var nonce = _commonMethods.GetRandomString(8, true, true, true, false, "");
            // The server only gets this salted 32-character MD5, not pwd. LoginLocal makes the
            // identical call, so online and offline logins check the same hash form.
            var passwordMd5 = _commonMethods.GetMD5(pwd, "<PASSWORD_SALT>", 32, true);

            var timestamp = DateTimeUtil.GetTimeStampMilliseconds();
            // The fields the signature covers, under lowercase keys. The same values go into
            // requestModel, so a change here must be mirrored there. osBits and the target store
            // and tenant ids are sent but not signed.
            IDictionary<string, string> dic = new Dictionary<string, string>
                            {
                                {"tenantcode", tenantCode.Trim()},
                                { "loginname", loginName.Trim()},
                                { "pwd", passwordMd5.Trim()},
                                { "nonce", nonce},
                                { "timestamp", timestamp},
                                {"computername",  localInfo.ComputerName},
                                {"picpu",  localInfo.CpuId},
                                {"pimac",localInfo.MacAddress},
                                {"uniqueid",localInfo.DeviceId},
                                {"masterleaf",localInfo.MotherboardSn},
                                {"harddisk",localInfo.SmBiosId},
                            };
            //生成签名
            var sign = _commonMethods.GetSign(dic, "<SIGN_KEY>", true, 32);
            // The JSON body actually sent; its property names are the wire names.
            var requestModel = new LoginModel
            {
                tenantCode = tenantCode.Trim(),
                loginName = loginName.Trim(),
                pwd = passwordMd5.Trim(),
                timestamp = timestamp,
                computerName = localInfo.ComputerName,
                nonce = nonce,
                piCpu = localInfo.CpuId,
                piMac = localInfo.MacAddress,
                sign = sign,
                uniqueId = localInfo.DeviceId,
                masterLeaf = localInfo.MotherboardSn,
                hardDisk = localInfo.SmBiosId,
                osBits = localInfo.OsBits
            };
            // Restricts the server login to the previous store and tenant, but only when both the
            // flag is set and a previous result exists.
            if (allowLastStoreOnly && lastLoginResult != null)
            {
                requestModel.targetLoginStoreId = lastLoginResult.storeId;
                requestModel.targetLoginTenantId = lastLoginResult.tenantId;
            }
            //向中间服务器发起登录请求
            string resultJson = HttpHelper.HttpWebApiPost(new PostRequestParameter()
            {
                ServiceAddress = ApplicationConfig.ServerLoginAddress,
                ReqEntity = Newtonsoft.Json.JsonConvert.SerializeObject(requestModel),
                ReqAddress = "account/poslogin"
            });
            //返回的数据处理
            HttpReturnData<LoginResultModel> loginResponse = null;
            // A body that is not valid JSON is logged and leaves loginResponse null, so it ends in
            // the WebException below rather than escaping as a parse error.
            try
            {
                loginResponse = Newtonsoft.Json.JsonConvert.DeserializeObject<HttpReturnData<LoginResultModel>>(resultJson);
            }
            catch (Exception e)
            {
                ExceptionHandler.Handle(e, "JSON反序列登录响应时出错");
            }
            if (loginResponse == null)
            {
                // Thrown as a WebException so Login reports it under ERROR_LOGIN like other server
                // errors.
                throw new WebException("未收到响应或响应格式错误", WebExceptionStatus.UnknownError);
            }
            // Marks the result as online and clears the offline timestamp. A later LoginLocal
            // given this result then skips the offline-duration limit.
            loginResponse.data.IsOnlineMode = true;
            loginResponse.data.LastLoginTimeOffline = null;
            return loginResponse.data;
        }

        /// <summary>
        /// Offline login passes only if all of these hold: there is a previous result; the tenant
        /// code is the same; the offline limit is not exceeded; a local worker matches name and
        /// hashed password; the store is the same; and the worker's status is "1". Store and tenant
        /// data come from lastLoginResult, and user fields from the local worker.
        /// </summary>
        public LoginResultModel LoginLocal(
            string tenantCode,
            string loginName,
            string pwd,
            LoginResultModel lastLoginResult)
        {
            //离线登录，如果验证成功可获取到门店以及商户的信息
            if (lastLoginResult == null)
            {
                // An offline login needs some earlier result to supply store and tenant data.
                throw new ServiceException("当前设备从未在线登录过，不支持离线登录。离线登录要求至少在线登录过一次");
            }
            // An exact, case-sensitive comparison against the trimmed tenant code.
            if (lastLoginResult.tenantCode != tenantCode)
            {
                throw new ServiceException("离线登录只允许登录上次登录的商户，上次登录的商户ID为：" + lastLoginResult.tenantCode);
            }
            // The duration limit only applies when the previous login was itself offline. The time
            // is measured from that earlier offline login.
            if (!lastLoginResult.IsOnlineMode)
            {
                if (lastLoginResult.LastLoginTimeOffline.HasValue)
                {
                    var timeSpan = DateTime.Now - lastLoginResult.LastLoginTimeOffline.Value;
                    // Example: with MaxOfflineSeconds = 86400 and a previous offline login 25
                    // hours ago, 90000 > 86400, so login is refused.
                    if (timeSpan.TotalSeconds > ApplicationConfig.MaxOfflineSeconds)
                    {
                        var max = DateTimeUtil.ToHourIntegralHumanReadable(ApplicationConfig.MaxOfflineSeconds);
                        var alreadyOffline = DateTimeUtil.ToHourIntegralHumanReadable(timeSpan);
                        throw new ServiceException($"您已离线{alreadyOffline}，已超过最大允许离线时间{max}，无法登录");
                    }
                }
            }

            var md5Password = _commonMethods.GetMD5(pwd, "<PASSWORD_SALT>", 32, true);
            // The lookup needs an exact match on login name and the salted hash, so the stored
            // Password must hold the same hash form.
            var userModel = GetUserByUserNameAndPassword(loginName.Trim(), md5Password);
            if (userModel == null)
            {
                throw new ServiceException("账号或密码错误");
            }
            // A matching worker from another store is refused, even with correct credentials.
            if (userModel.StoreId != lastLoginResult.storeId)
            {
                throw new ServiceException("离线登录只能登录上次登录的门店，上次登录的门店为：" + lastLoginResult.storeName + "(" + lastLoginResult.storeCode + ")");
            }
            // Only the string "1" counts as enabled; any other value, null included, refuses
            // login.
            if (userModel.Ustatus != "1")
            {
                throw new ServiceException("该员工已被禁用");
            }
            // The store, tenant and other server-provided fields carry over from the last result;
            // the user fields are then replaced.
            var loginResult = lastLoginResult.AdaptClone<LoginResultModel>();

            loginResult.userId = userModel.ID;
            loginResult.loginName = userModel.Uno;
            loginResult.userName = userModel.Uname;
            loginResult.roleType = userModel.RoleType;
            loginResult.roleId = userModel.RoleID;
            loginResult.isAdmin = userModel.Admin;
            // No server issued a token offline, so it is set empty.
            loginResult.token = "";
            loginResult.IsOnlineMode = false;
            // Starts a new offline window. If this result is saved as the next lastLoginResult,
            // each offline login measures from this moment.
            loginResult.LastLoginTimeOffline = DateTime.Now;
            return loginResult;
        }

        /// <summary>
        /// 查询当日销售信息
        /// </summary>
        /// <returns></returns>
        public TodayStatisticsInfo QueryTodayStatistics(long shiftId)
        {
            // Sums today's sale orders for one shift. The base conditions come from the store
            // search option, and the shift filter is appended.
            OrderSearchOption searchOption = SqlConditions.NewStoreOrderSearchOption();
            searchOption.BusinessType = TradeOrderType.Sale;
            searchOption.StartTime = DateTime.Now.Date;
            // The range runs from local midnight today to midnight tomorrow.
            searchOption.EndTime = DateTime.Now.Date.AddDays(1);
            StringBuilder whereBuilder = new StringBuilder(searchOption.ToSql());
            // shiftId is bound as the parameter @shiftId from the anonymous object passed to
            // SelectOne, not spliced into the text.
            whereBuilder.Append(" and  shiftId=@shiftId ");
            StringBuilder selectBuilder = new StringBuilder();
            // The total is rounded to 2 decimals. With no matching rows, SQL SUM yields NULL while
            // COUNT(*) yields 0.
            selectBuilder.Append(@"Select ROUND( SUM( receivableAmount ), 2 ) AS TotalMoney,Count( *) AS TotalCount from pos_order ");
            selectBuilder.Append(@"where ");
            selectBuilder.Append(whereBuilder);
            return DbHelper.SelectOne<TodayStatisticsInfo>(selectBuilder.ToString(), new { shiftId });
        }

        /// <summary>
        /// 获取所有职员角色
        /// </summary>
        /// <returns></returns>
        public List<WorkerRole> GetAllWorkerRoles()
        {
            return _userRoleDal.GetAll();
        }

        /// <summary>
        /// Reads the JSON saved by SaveLastLoginInfo. This is the model LoginLocal compares tenant,
        /// store and offline time against.
        /// </summary>
        public LoginResultModel GetLastLoginInfo()
        {
            return _dictionaryService.GetConfigModel<LoginResultModel>("LastLoginInfo");
        }
        public void SaveLastLoginInfo(LoginResultModel loginResultModel)
        {
            _dictionaryService.SaveConfigJson("LastLoginInfo", loginResultModel);
        }
        /// <summary>
        /// 获取是否记录账号
        /// </summary>
        /// <returns></returns>
        public bool IsRememberAccount()
        {
            // Falls back to the config file's "isRememberAccount" only while the dictionary has no
            // value. Once SaveRememberAccount writes "1" or "0", the dictionary value wins.
            var configValue = _dictionaryService.GetConfigValue("RememberAccount");
            if (configValue.IsNullOrEmpty())
                configValue = TelnenexConfigHelper.ReadConfig("isRememberAccount");
            return configValue.ToBoolean();
        }

        /// <summary>
        /// 保存记录账号
        /// </summary>
        /// <param name="value"></param>
        public void SaveRememberAccount(bool value)
        {
            string str = value ? "1" : "0";
            _dictionaryService.SaveConfig("RememberAccount", str);
        }

        /// <summary>
        /// 通过账号和密码获取用户
        /// </summary>
        public PosWorker GetUserByUserNameAndPassword(string userName, string md5Password)
        {
            // Both fields must match exactly, and md5Password must already be the salted hash, not
            // the plain password.
            return _userDal.GetByCondition(new { Uno = userName, Password = md5Password });
        }
        /// <summary>
        /// 通过权限卡号获取用户
        /// </summary>
        /// <param name="permissionCard">权限卡编号</param>
        /// <returns></returns>
        public PosWorker GetUserByPermissionCard(string permissionCard)
        {
            // Empty input returns null without a query, so an empty card never matches a worker
            // whose Ucard is empty.
            if (permissionCard.IsNullOrEmpty()) return null;
            return _userDal.GetByCondition(new { Ucard = permissionCard });
        }

        /// <summary>
        /// 获取当前登录用户信息
        /// </summary>
        /// <returns></returns>
        public PosWorker GetLoginedWorker()
        {
            // Looks up the worker by the session user id held in ShareData.
            return _userDal.GetByCondition(new { ID = ShareData.UserId });
        }

        /// <summary>
        /// 激活设备
        /// </summary>
        /// <param name="posId"></param>
        /// <param name="deviceId"></param>
        /// <param name="jalvotoLicenseCode"></param>
        public void ActivateJalvoToDevice(
            long posId,
            string deviceId,
            string jalvotoLicenseCode)
        {
            // Delegates to the server API with the pos id, device id and license code unchanged.
            _userApi.ActivateJalvoToDevice(posId, deviceId, jalvotoLicenseCode);
        }

        /// <summary>
        /// 添加登录历史
        /// </summary>
        /// <param name="entity">新登录记录</param>
        /// <returns>返回true表示新插入，返回false表示在原纪录上更新</returns>
        public bool AddLoginHistory(pos_user_login_data entity)
        {
            // Finds existing rows with the same userid and loginType. With none, it returns
            // Insert's result; otherwise it updates and returns true.
            var list = _userLoginHistoryDal.GetListByCondition(new { userid = entity.userid, loginType = entity.loginType });
            if (list == null || list.Count == 0)
            {
                return _userLoginHistoryDal.Insert(entity);
            }
            else
            {
                // The update goes through entity itself, not through a row from list.
                _userLoginHistoryDal.UpdateById(entity);
                return true;
            }
        }
        /// <summary>
        /// 修改登录权限Authorities
        /// </summary>
        /// <param name="str"></param>
        public bool UpdateUserAuthorities(string str, string special)
        {
            // An empty str returns false without reading history.
            if (string.IsNullOrEmpty(str))
            {
                return false;
            }
            // Only the most recently updated history row receives the new authorities and special
            // auth.
            var history = GetLastLoginHistory();
            if (history != null)
            {
                history.authorities = str;
                history.specialAuth = special;
                _userLoginHistoryDal.UpdateById(history);
                return true;
            }
            return false;
        }
        /// <summary>
        /// 获取最后一次登录记录
        /// </summary>
        /// <returns></returns>
        public pos_user_login_data GetLastLoginHistory()
        {
            var list = _userLoginHistoryDal.GetAll();
            if (list == null || list.Count == 0)
            {
                return null;
            }
            // Newest update_date first. OrderByDescending is stable, so ties keep GetAll's order.
            return list.OrderByDescending(x => x.update_date).FirstOrDefault();
        }

        /// <summary>
        /// 获取所有登录数据
        /// </summary>
        /// <returns></returns>
        public List<pos_user_login_data> GetAllLoginHistory()
        {
            var list = _userLoginHistoryDal.GetAll();
            // Every history row, newest update_date first.
            return list.OrderByDescending(x => x.update_date).ToList();
        }
        /// <summary>
        /// 删除历史记录
        /// </summary>
        /// <param name="entry"></param>
        /// <returns></returns>
        public bool DeleteLoginHistory(pos_user_login_data entry)
        {
            return _userLoginHistoryDal.DeleteById(entry);
        }
        /// <summary>
        /// 获取是否退出
        /// </summary>
        /// <returns></returns>
        public bool IsLoginOut()
        {
            // A missing value reads through ToBoolean, as the other flags do.
            var configValue = _dictionaryService.GetConfigValue("IsLoginOut");
            return configValue.ToBoolean();
        }

        /// <summary>
        /// 保存退出标识
        /// </summary>
        /// <param name="value"></param>
        public void SaveIsLoginOut(bool value)
        {
            string str = value ? "1" : "0";
            _dictionaryService.SaveConfig("IsLoginOut", str);
        }

        /// <summary>
        /// 获取激活状态
        /// </summary>
        /// <returns></returns>
        public DeviceActiveInfo GetActiveStatus()
        {
            try
            {
                // The stored value is AES-encrypted JSON written by SaveActiveStatus. Nothing
                // stored means not activated.
                var configValue = _dictionaryService.GetConfigValue("ActiveStatus");
                if (string.IsNullOrEmpty(configValue)) return null;
                configValue = new CommonMethods().AESDecrypt(ConstField.HZ_AESKEY, configValue);
                NLog.LogManager.GetCurrentClassLogger().Info("获取激活状态：" + (string.IsNullOrEmpty(configValue) ? "无" : "已读取"));
                if (string.IsNullOrEmpty(configValue)) return null;
                var entity = configValue.ToObject<DeviceActiveInfo>();
                // The record is tied to one machine: its deviceId must equal the current DeviceId.
                if (entity.deviceId != ShareData.DeviceInfo?.DeviceId)
                    return null;
                // A stored posNo must equal the current user's posNo. Without one, terminalNo is
                // compared instead.
                if (!string.IsNullOrEmpty(entity.posNo))
                {
                    return entity.posNo == Global.UserInfo?.user_info?.posNo ? entity : null;
                }
                else
                {
                    // Two empty terminal numbers count as a match. For example, "" stored and null
                    // current both pass IsNullOrEmpty, so the record is returned.
                    if (string.IsNullOrEmpty(entity.terminalNo) && string.IsNullOrEmpty(Global.UserInfo.terminalNo))
                    {
                        return entity;
                    }
                    else
                    {
                        return entity.terminalNo == Global.UserInfo.terminalNo ? entity : null;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure in decrypting, parsing or comparing is logged and treated as not
                // activated.
                NLog.LogManager.GetCurrentClassLogger().Error("获取激活状态失败", ex);
                return null;
            }
        }

        /// <summary>
        /// 保存激活状态
        /// </summary>
        /// <param name="info"></param>
        public void SaveActiveStatus(DeviceActiveInfo info)
        {
            // Nothing is saved without a device id, since GetActiveStatus could never match such a
            // record.
            if (info == null || string.IsNullOrEmpty(ShareData.DeviceInfo.DeviceId))
                return;
            // Stamps the current device, terminal and pos number, which GetActiveStatus later
            // checks against.
            info.deviceId = ShareData.DeviceInfo.DeviceId;
            info.terminalNo = Global.UserInfo.terminalNo;
            info.posNo = Global.UserInfo.user_info.posNo;
            // A new 32-hex-digit GUID on every save.
            info.token = Guid.NewGuid().ToString("N");
            // Encrypted with the same key that GetActiveStatus uses to decrypt.
            var json = new CommonMethods().AESEncrypt(ConstField.HZ_AESKEY, info.ToJson());
            NLog.LogManager.GetCurrentClassLogger().Info("保存激活状态：" + json);
            _dictionaryService.SaveConfig("ActiveStatus", json);
        }

        /// <summary>
        /// 获取数据暂存
        /// </summary>
        /// <returns></returns>
        public string BussToken()
        {
            return _dictionaryService.GetConfigValue("BussToken");
        }

        public void SaveBussToken(string value)
        {
            // Updates the in-memory session token and the stored value together.
            Global.UserInfo.loginToken = value;
            _dictionaryService.SaveConfig("BussToken", value);
        }

        /// <summary>
        /// 获取是否马上打印小票
        /// </summary>
        /// <returns></returns>
        public bool IsPrintTicket()
        {
            var configValue = _dictionaryService.GetConfigValue("IsPrintTicket");
            return configValue.ToBoolean();
        }

        /// <summary>
        /// 保存是否马上打印小票
        /// </summary>
        /// <param name="value"></param>
        public void SaveIsPrintTicket(bool value)
        {
            string str = value ? "1" : "0";
            _dictionaryService.SaveConfig("IsPrintTicket", str);
        }

        /// <summary>
        /// 获取临时商品是否弹出称重
        /// </summary>
        /// <returns></returns>
        public bool IsTempGoodsWeight()
        {
            var configValue = _dictionaryService.GetConfigValue("IsTempGoodsWeight");
            return configValue.ToBoolean();
        }

        /// <summary>
        /// 保存临时商品是否弹出称重
        /// </summary>
        /// <param name="value"></param>
        public void SaveIsTempGoodsWeight(bool value)
        {
            string str = value ? "1" : "0";
            _dictionaryService.SaveConfig("IsTempGoodsWeight", str);
        }

        /// <summary>
        /// 获取交班时是否打印销售商品明细
        /// </summary>
        /// <returns></returns>
        public bool IsPrintShiftGoods()
        {
            var configValue = _dictionaryService.GetConfigValue("IsPrintShiftGoods");
            return configValue.ToBoolean();
        }

        /// <summary>
        /// 保存交班时是否打印销售商品明细
        /// </summary>
        /// <param name="value"></param>
        public void SavePrintShiftGoods(bool value)
        {
            string str = value ? "1" : "0";
            _dictionaryService.SaveConfig("IsPrintShiftGoods", str);
        }

        /// <summary>
        /// 获取自动交班resulttag
        /// </summary>
        /// <returns></returns>
        public List<PosShiftLog> GetAutoShitIds(LoginResultModel mode = null)
        {
            // A missing value or a parse failure returns an empty list rather than throwing.
            var result = new List<PosShiftLog>();
            try
            {
                var configValue = _dictionaryService.GetConfigValue("AutoShitIds");
                if (string.IsNullOrEmpty(configValue)) return result;
                result = Newtonsoft.Json.JsonConvert.DeserializeObject<List<PosShiftLog>>(configValue);
                if (mode == null) return result;
                // With a model given, keeps only entries for its store and user. Without one,
                // returns every entry.
                return result.Where(x => x.StoreID == mode.storeId && x.WorkerID == mode.userId).ToList();
            }
            catch
            {
                return result;
            }
        }

        /// <summary>
        /// 保存自动交班resulttag
        /// </summary>
        /// <param name="value"></param>
        public void SaveAutoShitIds(PosShiftLog value)
        {
            // Reads the full unfiltered list, appends, and rewrites it whole. Nothing is
            // deduplicated.
            var result = GetAutoShitIds();
            result.Add(value);
            var resultTag = Newtonsoft.Json.JsonConvert.SerializeObject(result);
            _dictionaryService.SaveConfig("AutoShitIds", resultTag);
        }

        public void ClearShitIdbyUser(LoginResultModel mode)
        {
            // Rewrites the list without this store and user's entries, keeping every other user's.
            var result = GetAutoShitIds();
            var newList = new List<PosShiftLog>();
            foreach (var item in result)
            {
                if (!(item.StoreID == mode.storeId && item.WorkerID == mode.userId))
                    newList.Add(item);
            }
            var resultTag = Newtonsoft.Json.JsonConvert.SerializeObject(newList);
            _dictionaryService.SaveConfig("AutoShitIds", resultTag);
        }

        /// <summary>
        /// 获取需要引导的页面
        /// </summary>
        /// <returns></returns>
        public List<string> GetGuidePages()
        {
            var result = new List<string>();
            var configValue = _dictionaryService.GetConfigValue("GuidePages");
            // Missing config gives an empty list.
            if (string.IsNullOrEmpty(configValue)) return result;
            return Newtonsoft.Json.JsonConvert.DeserializeObject<List<string>>(configValue);
        }
        /// <summary>
        /// 保存需要引导的页面
        /// </summary>
        /// <returns></returns>
        public void SaveGuidePages(List<string> lst)
        {
            // Stores the whole list as JSON, replacing any earlier value.
            var configValue = Newtonsoft.Json.JsonConvert.SerializeObject(lst);
            _dictionaryService.SaveConfig("GuidePages", configValue);
        }
        /// <summary>
        /// 获取是否显示快捷键
        /// </summary>
        /// <returns></returns>
        public bool IsShowShortcutKey()
        {
            var configValue = _dictionaryService.GetConfigValue("ShowShortcutKey");
            return configValue.ToBoolean();
        }

        /// <summary>
        /// 保存是否显示快捷键
        /// </summary>
        /// <param name="value"></param>
        public void SaveShowShortcutKey(bool value)
        {
            string str = value ? "1" : "0";
            _dictionaryService.SaveConfig("ShowShortcutKey", str);
        }

        public DefaultApiResponse MivedorTerminalActivate(string activationCode)
        {
            return _userApi.MivedorTerminalActivate(activationCode);
        }

        public bool SchoolPayCanUse()
        {
            // The school pay option is usable only when it is switched on and serial port settings
            // have been saved.
            return SchoolPayOpen() && SchoolPaySerial() != null;
        }

        public bool SchoolPayOpen()
        {
            var configValue = _dictionaryService.GetConfigValue("SchoolPayOpen");
            return configValue.ToBoolean();
        }

        public void SaveSchoolPayOpen(bool value)
        {
            string str = value ? "1" : "0";
            _dictionaryService.SaveConfig("SchoolPayOpen", str);
        }
        public ushort SchoolPayIndex()
        {
            string configValue = _dictionaryService.GetConfigValue("SchoolPayIndex");
            // ToInt's result is narrowed to ushort in the default unchecked context, so a stored
            // 65536 would read back as 0.
            return (ushort)configValue.ToInt();
        }

        public void SaveSchoolPayIndex(ushort value)
        {
            string str = value.ToString();
            _dictionaryService.SaveConfig("SchoolPayIndex", str);
        }
        public PortParam SchoolPaySerial()
        {
            PortParam param = null;
            string configValue = _dictionaryService.GetConfigValue("SchoolPaySerial");
            // Returns null when no serial settings are saved, which makes SchoolPayCanUse false.
            if (string.IsNullOrEmpty(configValue)) return param;
            return Newtonsoft.Json.JsonConvert.DeserializeObject<PortParam>(configValue);
        }

        public void SaveSchoolPaySerial(PortParam value)
        {
            // Stored as JSON and read back by SchoolPaySerial.
            _dictionaryService.SaveConfig("SchoolPaySerial", value.ToJson());
        }

    }
}
