/*
 * Reacts to connectivity changes and failed-request reports for the cashier. Start wires up three
 * sources: network change notifications, weak-network reports, and a pay-complete hook that reruns
 * a check deferred during a payment. CheckOnce probes the pay server on a pool thread and
 * publishes the result. It then either switches between online and offline mode by itself or shows
 * a prompt, depending on the sale setting. Going online refreshes the login token, falls back to a
 * stored-password login, reloads data and then runs one pending-order pass; going offline cancels
 * that pass. UI navigation always goes through the dispatcher.
 */
using NLog;
using Prism.Events;
using Prism.Regions;
using MiveDor.Cashier.Client.Mask;
using MiveDor.Cashier.Client.ViewModels.Pay.PayVerify;
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Common.Model;
using MiveDor.Cashier.Common.Share;
using MiveDor.Cashier.Common.Util;
using MiveDor.Cashier.Core.Event;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Global;
using MiveDor.Cashier.Infrastructure.Helper;
using MiveDor.Cashier.Infrastructure.Http.Request;
using MiveDor.Cashier.Infrastructure.Security;
using MiveDor.Cashier.Interfaces;
using MiveDor.Cashier.Model.Context;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Model.RequestParam.Login;
using MiveDor.Cashier.Service.Interface;
using MiveDor.Cashier.Service.Sys.Setting;
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace MiveDor.Cashier.Client.Business.Offline
{
    /// <summary>
    /// 触发网络检查策略
    /// </summary>
    public class TriggerNetworkCheckPolicy
    {
        private readonly IDispatcherService dispatcherService;
        private readonly NavManager navManager;
        private readonly PosSettingService posSettingService = new PosSettingService();
        private readonly IEventAggregator eventAggregator;
        private readonly ErrorOrderViewModel errorOrderViewModel;
        /// <summary>
        /// Set when a network change lands during a payment; the PayComplete hook reads and clears
        /// it to run one more check.
        /// </summary>
        private bool _needCheckWhenPayCompelet = false;
        /// <summary>
        /// A new source is created for each pending-order pass, and SetOfflineModel(true) cancels
        /// it. It stays null until the first pass.
        /// </summary>
        private CancellationTokenSource _pendingCto;
        /// <summary>
        /// Guards against running two pending-order passes at once; it is reset once the
        /// awaited pass ends, whether it completes or throws.
        /// </summary>
        private bool _pendingRunning = false;
        /// <summary>
        /// Time of the last weak-network prompt. MinValue means no prompt yet, so the next
        /// qualifying report prompts at once.
        /// </summary>
        private DateTime lastWeakTipTime = DateTime.MinValue;

        /// <summary>
        /// The singleton is built by a static initializer whose constructor resolves services from
        /// GlobalContainer, so the container must be set up before this type is first used.
        /// </summary>
        private static readonly TriggerNetworkCheckPolicy _instance = new TriggerNetworkCheckPolicy();
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        public static TriggerNetworkCheckPolicy Instance
        {
            get { return _instance; }
        }

        private TriggerNetworkCheckPolicy()
        {
            dispatcherService = GlobalContainer.Resolve<IDispatcherService>();
            navManager = GlobalContainer.Resolve<NavManager>();
            posSettingService = GlobalContainer.Resolve<PosSettingService>();
            eventAggregator = GlobalContainer.Resolve<IEventAggregator>();
            errorOrderViewModel = GlobalContainer.Resolve<ErrorOrderViewModel>();
        }

        public void Start()
        {
            // 网络变动通知
            NetworkMonitorManger.Instance.Subscribe(NetworkChange);

            NetworkAccessCounter.Instance.Subscribe(HasWeakNetwork);

            //支付结束后，如果检测到有网络变动了
            PayConfig.PayComplete = () =>
            {
                // The flag is cleared before CheckOnce, so a check deferred during a payment runs
                // only once per pay completion.
                if (_needCheckWhenPayCompelet)
                {
                    _needCheckWhenPayCompelet = false;
                    CheckOnce();
                }
            };
        }



        public void Reset()
        {
            // Clearing the last prompt time lets the next weak-network report show its prompt
            // without the 30-minute wait.
            lastWeakTipTime = DateTime.MinValue;
        }

        /// <summary>
        /// 网络变动
        /// </summary>
        /// <param name="networkState"></param>
        private void NetworkChange(NLM_CONNECTIVITY networkState)
        {
            StringBuilder sb = new StringBuilder();

            // Lists each enum member contained in the state. Any member whose value is zero passes
            // this test for every state and is always listed.
            foreach (NLM_CONNECTIVITY item in Enum.GetValues(typeof(NLM_CONNECTIVITY)))
            {
                if ((networkState & item) == item)
                {
                    sb.AppendLine(item.ToString());
                }
            }

            sb.AppendLine(NetworkMonitorManger.Instance.IsConnected ? "有网络" : "无网络");
            sb.AppendLine(NetworkMonitorManger.Instance.IsConnectedToInternet ? "有外网" : "无外网");

            logger.Info("====NetworkChange====" + sb.ToString());

            // While the user is running a manual network check, the change is only logged.
            if (GlobalData.Instance.IsUserCheckingNet)
            {
                return;
            }

            if (PayConfig.IsPayInProgress)
            {
                // The check below still runs now; the flag only adds a second check once the
                // payment completes.
                _needCheckWhenPayCompelet = true;
            }
            CheckOnce();
        }

        public void CheckOnce()
        {
            // The probe runs on a pool thread so the notifying thread is not blocked. A null
            // result from Start ends the task without publishing anything.
            Task.Factory.StartNew(() =>
            {
                var checkResult = NetworkCheckPolicy.Instance.Start(new NetworkCheckResult()
                {
                    TriggerReson = NetWorkCheckTriggerReson.NetWorkChange
                });
                if (checkResult == null)
                {
                    return;
                }

                bool payServerOK = NetworkCheckPolicy.Instance.Check_PayServerConnect(ref checkResult);

                checkResult = NetworkCheckPolicy.Instance.End();

                // The pay-server result alone decides connectivity. It is stored and published
                // before the user check, so the status updates even when nobody is logged in.
                GlobalData.Instance.IsInternetConnected = payServerOK;
                eventAggregator.GetEvent<NetStatusChangeEvent>().Publish(payServerOK);

                if (Global.UserInfo == null)
                {
                    return;
                }

                if (GlobalObject.SaleConfig.AutoSwitchOffline)
                {
                    // Acts only when measured connectivity and the current mode disagree. The view
                    // is picked from IsOnline when the dispatcher runs the lambda, after
                    // SetOfflineModel has saved and published the new mode.
                    if (GlobalData.Instance.IsInternetConnected != GlobalData.Instance.IsOnline)
                    {
                        // 自动离在线切换  add 2023-06-02
                        SetOfflineModel(!GlobalData.Instance.IsInternetConnected);

                        dispatcherService.BeginInvoke(() =>
                        {
                            if (GlobalData.Instance.IsOnline)
                            {
                                navManager.RequestNavigate<Views.Offline.Message.AutoOnlineView>();
                            }
                            else
                            {
                                navManager.RequestNavigate<Views.Offline.Message.AutoOfflineView>();
                            }
                        });
                    }
                }
                else
                {
                    // 收银台无网时提示切换离线模式  2023-06-02
                    if (GlobalData.Instance.IsOnline)
                    {
                        // With auto switching off, online mode without a pay server gets the
                        // weak-network view with the weak flag set to false.
                        if (!GlobalData.Instance.IsInternetConnected)
                        {
                            NavigationParameters param = new NavigationParameters();
                            param.Add(Consts.IS_WEAK_NETWORK, false);
                            dispatcherService.BeginInvoke(() =>
                            {
                                navManager.RequestNavigate<Views.Offline.Message.WeakNetworkView>(param);
                            });
                        }
                    }
                    else
                    {
                        // In offline mode this prompt appears after every check, whatever the
                        // result.
                        dispatcherService.BeginInvoke(() =>
                        {
                            navManager.RequestNavigate<Views.Offline.Message.UserExitOfflineView>();
                        });
                    }
                }

            });
        }

        /// <summary>
        /// The mode is saved and published first. Going offline then cancels any running
        /// pending-order pass, and going online starts re-authentication on a pool thread.
        /// </summary>
        public void SetOfflineModel(bool isOffline)
        {
            posSettingService.SaveOfflineMode(isOffline);
            eventAggregator.GetEvent<OfflineChangeEvent>().Publish(isOffline);
            if (isOffline)
            {
                _pendingCto?.Cancel();
            }
            else
            {
                // StartNew with an async lambda finishes its outer task at the first await, so
                // exceptions are only seen by the catch inside the lambda.
                Task.Factory.StartNew(async () =>
                {
                    try
                    {
                        // 刷新token
                        Dictionary<string, string> param = new Dictionary<string, string>() {
                            { Consts.MQTT_AUTH_TOKEN, Global.UserInfo.loginToken }
                        };


                        var loginService = GlobalContainer.Resolve<ILoginService>();
                        var ret = await loginService.LoginRefreshJwt(param);
                        var userService = GlobalContainer.Resolve<UserService>();
                        // A refreshed JWT replaces the in-memory token and is persisted. On
                        // failure, the stored credential is used for a full login.
                        if (ret.Success)
                        {
                            Global.UserInfo.loginToken = ret.Data;
                            userService.SaveBussToken(ret.Data);
                        }
                        else
                        {
                            //用token刷新失败 在线登录
                            CredentialHelper credential = new CredentialHelper();
                            //从凭据管理器读取
                            Infrastructure.Helper.Win32Func.Credential c = credential.QueryCredential(Consts.CREDENTIAL_TARGET_NAME);
                            // Without a stored credential blob, neither login is tried, but the
                            // data reload and the pending-order pass below still run.
                            if (!String.IsNullOrEmpty(c.CredentialBlob))
                            {
                                string pwdBase64 = c.CredentialBlob;
                                // A blob that ends with the target name has that suffix removed
                                // before it is passed on.
                                if (c.CredentialBlob.EndsWith(Consts.CREDENTIAL_TARGET_NAME))
                                {
                                    pwdBase64 = c.CredentialBlob.Substring(0, c.CredentialBlob.Length - Consts.CREDENTIAL_TARGET_NAME.Length);
                                }
                                CommonMethods commonMethods = new CommonMethods();
                                // The stored value is passed to SafeDecrypt with the device id and
                                // terminal number, and the result goes through
                                // RsaUtil.EncryptBase64 for the request.
                                string pwd = commonMethods.SafeDecrypt(pwdBase64, ShareData.DeviceInfo.DeviceId, Global.UserInfo.terminalNo);
                                LoginRequest loginReq = new LoginRequest();

                                // The last login history record supplies the user id. After a
                                // successful login it is updated with the returned data and saved
                                // back.
                                pos_user_login_data last = userService.GetLastLoginHistory();
                                loginReq.userName = last.userid;
                                loginReq.password = RsaUtil.EncryptBase64(pwd, Consts.LOGIN_PASSWORD);

                                // Both branches pick JalravelPwd, so a scan login is also renewed
                                // as a password login.
                                if (last.loginType == EnumLoginType.JalravelScan.ToString()) { loginReq.loginType = EnumLoginType.JalravelPwd.ToString(); }
                                else { loginReq.loginType = EnumLoginType.JalravelPwd.ToString(); }

                                var loginRet = await loginService.Login(loginReq);
                                if (loginRet.Success)
                                {
                                    last.system_data = loginRet.Data.systemData.ToJson();
                                    last.user_data = loginRet.Data.ToJson();
                                    last.username = loginRet.Data.accountName;
                                    last.terminalNo = loginRet.Data.terminalNo;
                                    last.merchantNo = loginRet.Data.merchantNo;
                                    last.storeNo = loginRet.Data.storeCode;

                                    userService.AddLoginHistory(last);

                                    Global.UserInfo.loginToken = loginRet.Data.loginToken;
                                    userService.SaveBussToken(Global.UserInfo.loginToken);
                                }
                                else
                                {
                                    logger.Info("token刷新和密码登录均失败");
                                }
                            }
                        }

                        // Runs whether or not either login succeeded, followed by one
                        // pending-order pass.
                        Pos.Instance.LoadData(Global.UserInfo);
                        UpdateJwtAndPendingOrder();
                    }
                    catch (Exception ex)
                    {
                        logger.Error(ex, "刷新MQTT的JWT异常");
                    }

                });
            }
        }
        /// <summary>
        /// The caller does not wait for this method. A new token source is made for each pass, so a
        /// later offline switch cancels only the current one.
        /// </summary>
        private async void UpdateJwtAndPendingOrder()
        {
            if (_pendingRunning) { return; }
            _pendingCto = new CancellationTokenSource();
            _pendingRunning = true;
            try
            {
                await errorOrderViewModel.HandlePendingOrderOnce(_pendingCto.Token);
            }
            catch (Exception ex)
            {
                logger.Error(ex, "处理挂起订单异常");
            }
            finally
            {
                _pendingRunning = false;
            }
        }

        /// <summary>
        /// 通知有无弱网
        /// </summary>
        /// <param name="errorRequestList"></param>
        private void HasWeakNetwork(List<HttpRequestInfo> errorRequestList)
        {
            // A null list is a reset signal, so the next non-null report can prompt at once.
            if (errorRequestList == null)
            {
                lastWeakTipTime = DateTime.MinValue;
                return;
            }

            // Prompts at most once per 30 minutes: a report 10 minutes after the last prompt is
            // ignored, while one 31 minutes after goes on to the next checks.
            if ((DateTime.Now - lastWeakTipTime).TotalMinutes <= 30)
            {
                return;
            }

            if (!GlobalData.Instance.IsOnline)
            {
                return;
            }

            if (!GlobalObject.SaleConfig.IsNoticeWeakNet)
            {
                return;
            }


            // The time is recorded before the prompt is queued, so reports arriving in the
            // meantime are suppressed.
            lastWeakTipTime = DateTime.Now;
            logger.Info("====发现弱网请求====" + errorRequestList.ToJson());
            dispatcherService.BeginInvoke(() =>
            {
                NavigationParameters navPara = new NavigationParameters();
                navPara.Add(Consts.IS_WEAK_NETWORK, true);
                navManager.RequestNavigate<Views.Offline.Message.WeakNetworkView>(navPara);
            });
        }
    }
}
