/*
 * Runs the cashier login window. It loads local login history into bindable lists, checks input
 * for account/password, SMS-code and offline logins, and sends online requests through the login
 * service on pool threads, passing UI work back through the dispatcher service. Every successful
 * path ends in LoginSuccess, or in DirectOpen when the last session was not logged out. Both fill
 * the global user context, start token refresh and role loading, and open the main cashier view.
 * LoadedCmdMethod must run first, because it sets the host window, loads history and resolves the
 * sub-views that share this view model. OnNavigatedTo supplies the journal that BackCmdMethod
 * uses.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Prism.Commands;
using Prism.Events;
using Prism.Ioc;
using Prism.Mvvm;
using Prism.Regions;
using Product.Core.Interfaces;
using MiveDor.Cashier.Client.Business.Menu;
using MiveDor.Cashier.Client.Business.Pay;
using MiveDor.Cashier.Client.Mask;
using MiveDor.Cashier.Client.ViewModels.NavigationBar;
using MiveDor.Cashier.Client.Views;
using MiveDor.Cashier.Common.Config;
using MiveDor.Cashier.Common.Event;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Common.Model;
using MiveDor.Cashier.Common.Share;
using MiveDor.Cashier.Common.Util;
using MiveDor.Cashier.Core.Event;
using MiveDor.Cashier.Infrastructure.DesignPatterns;
using MiveDor.Cashier.Infrastructure.Enums;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Global;
using MiveDor.Cashier.Infrastructure.Helper;
using MiveDor.Cashier.Infrastructure.Http.Request;
using MiveDor.Cashier.Infrastructure.Invocation;
using MiveDor.Cashier.Infrastructure.Logging;
using MiveDor.Cashier.Infrastructure.Model;
using MiveDor.Cashier.Infrastructure.Security;
using MiveDor.Cashier.Interfaces;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.Context;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Enum;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Model.Login;
using MiveDor.Cashier.Model.RequestParam.Login;
using MiveDor.Cashier.Service.DataSync;
using MiveDor.Cashier.Service.ElectronicPriceTag;
using MiveDor.Cashier.Service.Interface;
using MiveDor.Cashier.Service.Sys.Setting;
using MiveDor.Cashier.UI.Controls;
using MiveDor.Cashier.Common.Toast;
using MiveDor.Cashier.UI.View.Extensions;
using TKeyboard.Main.Views;
using PasswordBox = HandyControl.Controls.PasswordBox;

namespace MiveDor.Cashier.Client.ViewModels
{
    /// <summary>
    /// 登录界面
    /// </summary>
    public class NewLoginViewModel : BindableBase, INavigationAware
    {
        #region 变量
        /// <summary>
        /// 登录密码加密公钥，取自程序配置LoginRsaPublicKey，未配置时用程序自带的公钥
        /// </summary>
        public static string RsaPublicKey
        {
            get
            {
                // The setting is looked up on every access, so each encryption uses whatever is
                // configured at that moment. A null or empty setting falls back to the built-in
                // key.
                var key = ConfigUtils.GetConfig("LoginRsaPublicKey");
                return string.IsNullOrEmpty(key) ? "MIIBIjANBgkqhkiG9w0BAQEFAAOCAQ8AMIIBCgKCAQEAhPY3q+IEZDRfW4IN8OSMqdZf+lOWJECJYBad2S6nZQ1rMLMbq2Wze6yx5JTveJ4Zy4T0OvcdlEA/y5LfJZOS6rLJiaZfL67FIYAUwrXJddxEgox1YRSXEL4V5jakQPf+KKqsiB/841DHouqmiVhLUTNP0T8xdDRF5xYLoig+FvQz425DGN6v/gHcBu4ty3C5plvTbY9sSALGlJQc39A3WVehxTgOIix4GvFdPTnAFsGE3+C+4BKzu1ed7LOKu8BRsluBtbGA/shXVYuM+g+MHCCq9OMnmsdvYl8GR5kPbIYy2snSXaKi835HV7chK/KKwZAiEHnDrFDyZyWB1PDPkQIDAQAB" : key;
            }
        }

        /// <summary>
        /// The host window passed to LoadedCmdMethod. It is hidden when a login succeeds and shown
        /// again only when a silent token login fails.
        /// </summary>
        System.Windows.Window loginView = null;
        /// <summary>
        /// Both services are created directly, not taken from the container. The user service holds
        /// login history, the remember-account flag, the stored business token and the activation
        /// status.
        /// </summary>
        private readonly MiveDor.Cashier.Model.Context.UserService _userService = new MiveDor.Cashier.Model.Context.UserService();
        private readonly PosSettingService _posSettingService = new PosSettingService();

        /// <summary>
        /// 忘记密码中返回的token
        /// </summary>
        string ForgetToken = "";

        /// <summary>
        /// 当前登录类型
        /// </summary>
        EnumLoginType loginType = EnumLoginType.Account;
        /// <summary>
        /// 密码框
        /// </summary>
        PasswordBox pswBox = null;
        /// <summary>
        /// 新密码框
        /// </summary>
        PasswordBox newPswBox = null;
        /// <summary>
        /// 密码确认框
        /// </summary>
        PasswordBox confirmPswBox = null;

        /// <summary>
        /// Offline-view password box, captured by PasswordBoxLoadedCmdMethod from the tag
        /// "OfflinePsw". It stays null until that view has loaded, so every read of it falls back
        /// to an empty string.
        /// </summary>
        PasswordBox offlinePswBox = null;

        /// <summary>
        /// 账号
        /// </summary>
        public string _account = string.Empty;

        /// <summary>
        /// Sub-views of the right-hand login region. RegistRegionManager resolves them and sets
        /// this view model as their DataContext.
        /// </summary>
        LoginUserPasswordView loginUserPasswordView = null;
        LoginSelectAccount loginSelectAccount = null;
        LoginMessageView loginMessageView = null;
        LoginFirstNoNetView loginFirstNoNetView = null;
        LoginChangeStoreView loginChangeStoreView = null;
        LoginForgetPasswordView loginForgetPasswordView = null;
        LoginOfflineView loginOfflineView = null;

        /// <summary>
        /// Shared by every asynchronous flow. Each flow replaces it with a new instance through the
        /// dispatcher, and the close calls act on whichever instance is current when they run.
        /// </summary>
        LoadingWindow loadingWindow = null;

        readonly NavManager _navManager;
        /// <summary>
        /// Set in OnNavigatedTo. BackCmdMethod needs it, so going back before the first navigation
        /// would dereference null.
        /// </summary>
        IRegionNavigationJournal _journal;
        private readonly IContainerExtension _container;
        private readonly IEventAggregator _eventAggregator;
        private readonly IRegionManager _regionManager;
        private readonly IDispatcherService _dispatcherService;
        private readonly ILoginService _loginService;
        private readonly IVersionCheckService _versionCheck;
        private readonly IPosUpdateCheck _posUpdateCheck;

        private IContainerProvider _containerProvider;
        /// <summary>
        /// The user data of the first history entry, which is treated as the latest login. A new
        /// merchant number is compared against it to detect a merchant change, and its non-null
        /// value allows DirectOpen at window load.
        /// </summary>
        private UserInfo _lastLoginResult = null;
        /// <summary>
        /// The history row behind _lastLoginResult. LoginSilent takes its user id and login type
        /// from it.
        /// </summary>
        private pos_user_login_data _lastLoginHistory = null;
        /// <summary>
        /// Set true when the change-store prompt is confirmed. It is set false when the prompt is
        /// cancelled or opened.
        /// </summary>
        bool agreeChangeStore = false;
        /// <summary>
        /// Response of the latest successful Login call. ChangeStoreOkMethod finishes a login from
        /// its Data, and LoginConfirm copies its systemData into the confirmed user.
        /// </summary>
        SaasResponseBase<UserInfo> _firstLoginResult = null;
        /// <summary>
        /// Cleared at each successful Login response and set by LoginConfirm. When it is non-null,
        /// ChangeStoreOkMethod prefers it over _firstLoginResult.Data.
        /// </summary>
        UserInfo _confirmLoginResult = null;
        /// <summary>
        /// Set by DirectOpen just before ShowMainWindow. There it selects offline mode when
        /// GlobalData reports not online, and ShowMainWindow then clears it.
        /// </summary>
        bool isDirectOpen = false;

        #region 绑定

        /// <summary>
        /// 验证码是否OK
        /// </summary>
        bool _isVerifyCodeOK;
        /// <summary>
        /// True only while PhoneNum passes ValidatorHelper.IsMobile. The PhoneNum setter and
        /// OnNavigatedTo recompute it.
        /// </summary>
        public bool IsVerifyCodeOK
        {
            get { return _isVerifyCodeOK; }
            set
            {
                if (_isVerifyCodeOK == value)
                    return;

                _isVerifyCodeOK = value;
                RaisePropertyChanged(nameof(IsVerifyCodeOK));
            }
        }

        /// <summary>
        /// 验证码是否OK
        /// </summary>
        bool _isForgetVerifyCodeOK;
        /// <summary>
        /// True only while ForgetPhoneNum passes ValidatorHelper.IsMobile. The ForgetPhoneNum
        /// setter and OnNavigatedTo recompute it.
        /// </summary>
        public bool IsForgetVerifyCodeOK
        {
            get { return _isForgetVerifyCodeOK; }
            set
            {
                if (_isForgetVerifyCodeOK == value)
                    return;

                _isForgetVerifyCodeOK = value;
                RaisePropertyChanged(nameof(IsForgetVerifyCodeOK));
            }
        }

        string _ver;
        public string Ver
        {
            get { return _ver; }
            set
            {
                if (string.Equals(_ver, value, StringComparison.Ordinal))
                    return;

                _ver = value;
                RaisePropertyChanged(nameof(Ver));
            }
        }

        string _devInfo;
        public string DevInfo
        {
            get { return _devInfo; }
            set
            {
                if (string.Equals(_devInfo, value, StringComparison.Ordinal))
                    return;

                _devInfo = value;
                RaisePropertyChanged(nameof(DevInfo));
            }
        }


        /// <summary>
        /// Typing an account selects the matching account-type history row, so the
        /// remember-password state follows the typed text. For example, if "ab" is in history,
        /// typing "ab" selects that row. An unknown name selects null, which blanks the password.
        /// </summary>
        public string Account
        {
            get { return _account; }
            set
            {
                if (string.Equals(_account, value, StringComparison.Ordinal))
                    return;

                _account = value;
                RaisePropertyChanged(nameof(Account));
                #region 下拉框元素改变
                // The lookup matches userid exactly and considers only account-type rows. When
                // nothing matches, FirstOrDefault gives null and AccountItem is cleared.
                if (AccountList != null && !string.IsNullOrEmpty(_account))
                {
                    var item = AccountList.Where(x => x.userid == _account && x.loginType == EnumLoginType.Account.ToString()).FirstOrDefault();
                    AccountItem = item;
                }
                else
                {
                    // Runs only when the list is missing or the account is empty. A blank account
                    // must not keep a previously restored password or placeholder.
                    if (pswBox != null)
                        pswBox.Password = "";
                }

                #endregion
            }
        }

        /// <summary>
        /// 原始登录历史
        /// </summary>
        List<pos_user_login_data> _oriAccountList;
        /// <summary>
        /// The full history as returned by GetAllLoginHistory. Index 0 is taken as the latest
        /// login, and several methods read stored hashes and terminal numbers from it.
        /// </summary>
        List<pos_user_login_data> oriAccountList
        {
            get { return _oriAccountList; }
            set
            {
                if (object.Equals(_oriAccountList, value))
                    return;

                _oriAccountList = value;
                RaisePropertyChanged(nameof(oriAccountList));
            }
        }
        /// <summary>
        /// The account-type rows of oriAccountList, in their original order. The entries are the
        /// same objects, so Remove in DeletUserMethod can match them by reference.
        /// </summary>
        ObservableCollection<pos_user_login_data> _accountList;
        public ObservableCollection<pos_user_login_data> AccountList
        {
            get { return _accountList; }
            set
            {
                if (object.Equals(_accountList, value))
                    return;

                _accountList = value;
                RaisePropertyChanged(nameof(AccountList));
            }
        }

        pos_user_login_data _accountItem;
        /// <summary>
        /// After the change is raised, AccountItemChanged restores or clears the password box for
        /// the new selection. Because the setter skips equal values, re-selecting the same row does
        /// nothing.
        /// </summary>
        public pos_user_login_data AccountItem
        {
            get { return _accountItem; }
            set
            {
                if (object.Equals(_accountItem, value))
                    return;

                _accountItem = value;
                RaisePropertyChanged(nameof(AccountItem));
                AccountItemChanged();
            }
        }

        /// <summary>
        /// 记住账号
        /// </summary>
        bool _isRememberAccount;
        public bool IsRememberAccount
        {
            get { return _isRememberAccount; }
            set
            {
                if (_isRememberAccount == value)
                    return;

                _isRememberAccount = value;
                RaisePropertyChanged(nameof(IsRememberAccount));
            }
        }

        pos_user_login_data _offlineSelectedItem;
        /// <summary>
        /// The history row that offline login checks. LoadLastUserAccount fills the offline list
        /// with the latest row only.
        /// </summary>
        public pos_user_login_data OfflineSelectedItem
        {
            get { return _offlineSelectedItem; }
            set
            {
                if (object.Equals(_offlineSelectedItem, value))
                    return;

                _offlineSelectedItem = value;
                RaisePropertyChanged(nameof(OfflineSelectedItem));
            }
        }
        ObservableCollection<pos_user_login_data> _offlineAccountList;
        public ObservableCollection<pos_user_login_data> OfflineAccountList
        {
            get { return _offlineAccountList; }
            set
            {
                if (object.Equals(_offlineAccountList, value))
                    return;

                _offlineAccountList = value;
                RaisePropertyChanged(nameof(OfflineAccountList));
            }
        }
        /// <summary>
        /// 忘记密码中的手机号
        /// </summary>
        private string _forgetPhoneNum;
        /// <summary>
        /// Each change updates IsForgetVerifyCodeOK from the mobile-number check.
        /// </summary>
        public string ForgetPhoneNum
        {
            get { return _forgetPhoneNum; }
            set
            {
                if (string.Equals(_forgetPhoneNum, value, StringComparison.Ordinal))
                    return;

                _forgetPhoneNum = value;
                RaisePropertyChanged(nameof(ForgetPhoneNum));
                IsForgetVerifyCodeOK = ValidatorHelper.IsMobile(_forgetPhoneNum);
            }
        }

        /// <summary>
        /// 忘记密码中的验证码
        /// </summary>
        string _forgetVerifyCode;
        public string ForgetVerifyCode
        {
            get { return _forgetVerifyCode; }
            set
            {
                if (string.Equals(_forgetVerifyCode, value, StringComparison.Ordinal))
                    return;

                _forgetVerifyCode = value;
                RaisePropertyChanged(nameof(ForgetVerifyCode));
            }
        }
        /// <summary>
        /// 手机号
        /// </summary>
        private string _phoneNum;
        /// <summary>
        /// Each change updates IsVerifyCodeOK from the mobile-number check.
        /// </summary>
        public string PhoneNum
        {
            get { return _phoneNum; }
            set
            {
                if (string.Equals(_phoneNum, value, StringComparison.Ordinal))
                    return;

                _phoneNum = value;
                RaisePropertyChanged(nameof(PhoneNum));
                IsVerifyCodeOK = ValidatorHelper.IsMobile(_phoneNum);
            }
        }

        /// <summary>
        /// 验证码
        /// </summary>
        string _verifyCode;
        public string VerifyCode
        {
            get { return _verifyCode; }
            set
            {
                if (string.Equals(_verifyCode, value, StringComparison.Ordinal))
                    return;

                _verifyCode = value;
                RaisePropertyChanged(nameof(VerifyCode));
            }
        }

        /// <summary>
        /// Cleared when an online login starts. The response handlers of login, confirm, SMS and
        /// reset requests set it back to true.
        /// </summary>
        bool _btnLoginEnable = true;

        /// <summary>
        /// 登录按钮是否可用
        /// </summary>
        public bool BtnLoginEnable
        {
            get { return _btnLoginEnable; }
            set
            {
                if (_btnLoginEnable == value)
                    return;

                _btnLoginEnable = value;
                RaisePropertyChanged(nameof(BtnLoginEnable));
            }
        }

        /// <summary>
        /// 错误消息1
        /// </summary>
        string _errMsg1;
        public string ErrMsg1
        {
            get { return _errMsg1; }
            set
            {
                if (string.Equals(_errMsg1, value, StringComparison.Ordinal))
                    return;

                _errMsg1 = value;
                RaisePropertyChanged(nameof(ErrMsg1));
            }
        }
        /// <summary>
        /// 错误消息2
        /// </summary>
        string _errMsg2;
        public string ErrMsg2
        {
            get { return _errMsg2; }
            set
            {
                if (string.Equals(_errMsg2, value, StringComparison.Ordinal))
                    return;
                _errMsg2 = value;
                RaisePropertyChanged(nameof(ErrMsg2));
            }
        }
        /// <summary>
        /// 上次登录加盟店号
        /// </summary>
        string _lastMerchantNo;
        /// <summary>
        /// A masked copy of the last merchant number, built in LoadLastUserAccount.
        /// </summary>
        public string LastMerchantNo
        {
            get { return _lastMerchantNo; }
            set
            {
                if (string.Equals(_lastMerchantNo, value, StringComparison.Ordinal))
                    return;
                _lastMerchantNo = value;
                RaisePropertyChanged(nameof(LastMerchantNo));
            }
        }
        /// <summary>
        /// 是否显示眼睛
        /// </summary>
        bool _showEye = true;
        /// <summary>
        /// AccountItemChanged sets this false when the eight-asterisk placeholder fills the
        /// password box and true whenever the box is cleared.
        /// </summary>
        public bool ShowEye
        {
            get { return _showEye; }
            set
            {
                if (_showEye == value)
                    return;

                _showEye = value;
                RaisePropertyChanged(nameof(ShowEye));
            }
        }
        #endregion
        #endregion

        #region 命令
        /// <summary>
        /// The bound parameter is the history row to delete. The handler matches it by userid among
        /// account-type rows.
        /// </summary>
        private DelegateCommand<pos_user_login_data> _deletUserCmd;
        /// <summary>
        /// 删除登录历史账号
        /// </summary>
        public DelegateCommand<pos_user_login_data> DeletUserCmd
        {
            get { return _deletUserCmd; }
            set
            {
                if (object.Equals(_deletUserCmd, value))
                    return;
                _deletUserCmd = value;
                RaisePropertyChanged(nameof(DeletUserCmd));
            }
        }
        /// <summary>
        /// Receives the login window itself. It must fire before any login path, because those
        /// paths hide loginView.
        /// </summary>
        public DelegateCommand<Window> LoadedCmd { get; private set; }
        public DelegateCommand ReconnectNetCmd { get; private set; }

        public DelegateCommand ChangeStoreOk { get; private set; }
        public DelegateCommand ChangeStoreCancel { get; private set; }


        public DelegateCommand<PasswordBox> PasswordBoxLoadedCmd { get; private set; }
        public DelegateCommand GetVerifyCodeCmd { get; private set; }
        public DelegateCommand ForgetGetVerifyCodeCmd { get; private set; }

        /// <summary>
        /// 更新密码
        /// </summary>
        public DelegateCommand UpdatePasswordCmd { get; private set; }

        /// <summary>
        /// The parameter is the type name of a view to show in "LoginRightRegion", such as the
        /// names registered in RegistRegionManager.
        /// </summary>
        public DelegateCommand<string> JumpCmd { get; private set; }
        public DelegateCommand ExitCommand { get; private set; }


        /// <summary>
        /// 登陆命令（0账号,1短信登录,2离线）
        /// </summary>
        public DelegateCommand<string> LoginCmd { get; private set; }

        public DelegateCommand BackCmd { get; private set; }

        /// <summary>
        /// Exposes the injected region manager to bindings.
        /// </summary>
        public IRegionManager TRegionManager
        {
            get { return _regionManager; }
        }
        #endregion

        /// <summary>
        /// Everything is injected except the two services built in field initializers.
        /// </summary>
        public NewLoginViewModel(IContainerExtension container, IRegionManager regionManager
            , IEventAggregator eaAggregator, IDispatcherService dispatcherService, ILoginService loginService, IVersionCheckService versionCheck, IPosUpdateCheck posUpdateCheck, IContainerProvider containerProvider, NavManager navManager)
        {
            _navManager = navManager;
            _regionManager = regionManager;
            _container = container;
            _eventAggregator = eaAggregator;
            _dispatcherService = dispatcherService;
            _loginService = loginService;
            _versionCheck = versionCheck;
            // This can run before the last two fields are assigned, because it only creates
            // delegates; none of them runs until a command fires.
            InitCommand();
            _posUpdateCheck = posUpdateCheck;
            _containerProvider = containerProvider;
            // Tells subscribers whether keyboard mode is on. Only the exact string "1" gives true,
            // and any other value gives false.
            _eventAggregator.GetEvent<ConfigLoadedEvent>().Publish(GlobalObject.SaleConfig.KeyboardMode == "1" ? true : false);
        }
        /// <summary>
        /// Wires each command to its private handler. None has a CanExecute predicate, so enabling
        /// is left to bindings such as BtnLoginEnable.
        /// </summary>
        private void InitCommand()
        {
            LoadedCmd = new DelegateCommand<Window>(LoadedCmdMethod);
            JumpCmd = new DelegateCommand<string>(JumpCmdMethod);


            PasswordBoxLoadedCmd = new DelegateCommand<PasswordBox>(PasswordBoxLoadedCmdMethod);
            GetVerifyCodeCmd = new DelegateCommand(GetVerifyCodeCmdMethod);
            ForgetGetVerifyCodeCmd = new DelegateCommand(ForgetGetVerifyCodeCmdMethod);

            UpdatePasswordCmd = new DelegateCommand(UpdatePasswordCmdMethod);

            BackCmd = new DelegateCommand(BackCmdMethod);

            LoginCmd = new DelegateCommand<string>(LoginCmdMethod);

            ExitCommand = new DelegateCommand(ExitCommandMethod);
            ChangeStoreOk = new DelegateCommand(ChangeStoreOkMethod);
            ChangeStoreCancel = new DelegateCommand(ChangeStoreCancelMethod);

            ReconnectNetCmd = new DelegateCommand(ReconnectNetMethod);
            DeletUserCmd = new DelegateCommand<pos_user_login_data>(DeletUserMethod);
        }

        /// <summary>
        /// Runs at window load and again after each successful login. The second run reloads
        /// history, so the lists and _lastLoginResult then reflect the login just saved.
        /// </summary>
        public void Init()
        {
            VerifyCode = "";
            LoadLastUserAccount();
        }

        /// <summary>
        /// 账户选择改变
        /// </summary>
        private void AccountItemChanged()
        {
            // The password box may not have loaded yet when the selection changes. Every write to
            // it is guarded, and PasswordBoxLoadedCmdMethod replays the selection once the box
            // exists.
            bool hasPswTag = pswBox != null;
            if (hasPswTag)
            {
                pswBox.ShowPassword = false;
            }
            // Only rows with apiver 122 or higher restore the remember state.
            // SaveCurrentUserAccount writes 133, so its rows qualify. A null selection or an older
            // row clears the box.
            if (_accountItem != null && _accountItem.apiver >= 122)
            {
                // If no row in the full history matches the userid and login type, nothing
                // changes. The remember flag, the password box and ShowEye keep their current
                // state.
                var item = oriAccountList.Where(x => x.userid == _accountItem.userid && x.loginType == _accountItem.loginType).FirstOrDefault();
                if (item != null)
                {
                    IsRememberAccount = item.rememberAccount == 1;
                    if (IsRememberAccount)
                    {
                        if (hasPswTag)
                        {
                            // This exact eight-asterisk string acts as a marker. LoginOnline and
                            // SaveCurrentUserAccount compare against it and use the stored
                            // credential for the account instead of the typed text.
                            pswBox.Password = "********";
                            ShowEye = false;
                        }
                    }
                    else
                    {
                        if (hasPswTag)
                        {
                            pswBox.Password = "";
                            ShowEye = true;
                        }
                    }
                }
            }
            else
            {
                if (hasPswTag)
                {
                    pswBox.Password = "";
                    ShowEye = true;
                }
            }


        }

        /// <summary>
        /// Rebuilds every bound list from local history and builds the device info line. With no
        /// history, the lists keep their earlier values and _lastLoginResult stays as it was.
        /// </summary>
        private void LoadLastUserAccount()
        {
            // Restores the global remember flag. AccountItemChanged may later override it per
            // account from the selected row.
            IsRememberAccount = _userService.IsRememberAccount();


            oriAccountList = _userService.GetAllLoginHistory();
            DevInfo = "";
            if (ShareData.DeviceInfo != null && !string.IsNullOrEmpty(ShareData.DeviceInfo.DeviceId))
            {
                DevInfo += ("设备唯一码：" + ShareData.DeviceInfo.DeviceId);
            }
            if (oriAccountList != null && oriAccountList.Count > 0)
            {
                // The row's user_data is the UserInfo JSON that SaveCurrentUserAccount stored, so
                // this gives back the user of the latest login.
                _lastLoginResult = oriAccountList[0].user_data.ToObject<UserInfo>();
                _lastLoginHistory = oriAccountList[0];

                AccountList = new ObservableCollection<pos_user_login_data>();
                OfflineAccountList = new ObservableCollection<pos_user_login_data>();
                // The offline list holds only the latest row, whatever its login type. Offline
                // login is therefore possible only for the account used last.
                OfflineAccountList.Add(_lastLoginHistory);
                foreach (var item in this.oriAccountList)
                {
                    if (item.loginType == EnumLoginType.Account.ToString())
                        AccountList.Add(item);
                }
                if (AccountList.Count > 0)
                {
                    // Setting Account already selects the matching row. The explicit assignment
                    // after it re-selects the same row and so has no further effect.
                    Account = AccountList[0].userid;
                    AccountItem = AccountList[0];
                }
                if (OfflineAccountList.Count > 0)
                {
                    OfflineSelectedItem = OfflineAccountList[0];
                }

                // Pre-fills the SMS login with the first phone-type row, which is the latest one
                // in history order.
                var phoneItem = this.oriAccountList.Where(x => x.loginType == EnumLoginType.PhoneNumber.ToString()).FirstOrDefault();
                if (phoneItem != null)
                {
                    PhoneNum = phoneItem.userid;
                }

                // Numbers longer than eight characters keep their first four and last four
                // characters. For example, "1234567890" becomes "1234*****7890". Numbers of eight
                // characters or fewer give an empty string.
                if (_lastLoginResult.merchantNo != null && _lastLoginResult.merchantNo.Length > 8)
                {
                    LastMerchantNo = _lastLoginResult.merchantNo.Substring(0, 4) + "*****" + _lastLoginResult.merchantNo.Substring(_lastLoginResult.merchantNo.Length - 4, 4);
                }
                else
                {
                    LastMerchantNo = "";
                }

                // Adds the Chinese comma only when a device id is already present. Without one,
                // the line holds just the terminal part.
                if (DevInfo.Length > 0)
                {
                    DevInfo += "，";
                }
                DevInfo += "上次登录终端号：" + _lastLoginResult.terminalNo;
            }

        }
        #region 方法
        /// <summary>
        /// Shows a toast without an icon. Success notices such as "发送短信成功" go through it as well.
        /// </summary>
        private void ShowError(string message)
        {
            Toast.Show(message, System.Windows.MessageBoxImage.None);
        }
        /// <summary>
        /// An empty number and a malformed number both produce the same message and a false result.
        /// </summary>
        private bool ValidatorPhoneNum(string phoneNum)
        {
            if (string.IsNullOrEmpty(PhoneNum))
            {
                ShowError("请输入正确手机号！");

                return false;
            }
            if (!ValidatorHelper.IsMobile(PhoneNum))
            {
                ShowError("请输入正确手机号！");

                return false;
            }
            return true;
        }
        /// <summary>
        /// 验证修改密码
        /// </summary>
        /// <returns></returns>
        private bool ValidateUpdatePassword()
        {
            // Checks run in order and stop at the first failure, so only one message appears.
            // newPswBox and confirmPswBox must have been captured by PasswordBoxLoadedCmdMethod
            // first.
            if (string.IsNullOrEmpty(ForgetPhoneNum))
            {
                ShowError("请输入手机号/商户号！");

                return false;
            }
            if (string.IsNullOrEmpty(ForgetVerifyCode))
            {
                ShowError("请输入验证码！");

                return false;
            }
            if (string.IsNullOrEmpty(newPswBox.Password))
            {
                ShowError("请输入新密码！");

                return false;
            }
            if (string.IsNullOrEmpty(confirmPswBox.Password))
            {
                ShowError("请输入确认密码！");

                return false;
            }
            // The comparison is ordinal and case-sensitive. For example, "Abc1" and "abc1" are
            // rejected as different.
            if (newPswBox.Password != confirmPswBox.Password)
            {
                ShowError("新密码与确认密码须保持一致！");
                return false;
            }
            return true;
        }
        /// <summary>
        /// 修改密码
        /// </summary>
        private void UpdatePasswordCmdMethod()
        {
            // Resets the password with the code and token from the forgot-password SMS step. The
            // loading window is shown and closed on the UI thread while the request runs on a pool
            // thread.
            if (!ValidateUpdatePassword())
                return;

            loadingWindow = new LoadingWindow { Tip = "修改密码中" };

            // Read on the UI thread before Task.Run, because a WPF control cannot be read from the
            // background task.
            string psw = newPswBox.Password;

            Task.Run(async () =>
            {
                LoginResetpwdRequest request = new LoginResetpwdRequest();
                // The token that ForgetGetVerifyCodeCmdMethod stored. It is empty if JumpCmdMethod
                // navigated after the code was requested.
                request.authCode = ForgetVerifyCode;
                // Uses the same scheme as account login: an MD5 of the plain password, encrypted
                // with the RSA public key and sent as Base64.
                request.password = RsaUtil.EncryptBase64(Md5Util.Md5(psw, false), RsaPublicKey);
                request.token = ForgetToken;
                _dispatcherService.BeginInvoke(new Action(() =>
                {
                    loadingWindow = new LoadingWindow { Tip = "修改密码中" };
                    loadingWindow.ShowTopmost();

                }));
                var result = await _loginService.LoginResetpwd(request);
                _dispatcherService.BeginInvoke(new Action(() =>
                {
                    loadingWindow.Close();

                    BtnLoginEnable = true;
                }));
                // The server message is shown on failure and a fixed message on success. The login
                // window stays where it is either way.
                if (result.Success)
                {
                    ShowError("修改密码成功");
                }
                else
                {
                    ShowError(result.ReturnMsg);
                }
            });
        }
        /// <summary>
        /// 获取忘记密码的验证码
        /// </summary>
        private void ForgetGetVerifyCodeCmdMethod()
        {
            // Requests a reset code for ForgetPhoneNum with no local check of the number. On
            // success it keeps the returned token for UpdatePasswordCmdMethod.
            loadingWindow = new LoadingWindow { Tip = "短信发送中" };
            Task.Run(async () =>
            {
                LoginResetpwdAuthCodeRequest request = new LoginResetpwdAuthCodeRequest();
                request.smsCodeInfo = ForgetPhoneNum;
                var result = await _loginService.LoginResetpwdAuthCode(request);
                _dispatcherService.BeginInvoke(new Action(() =>
                {
                    loadingWindow.Close();
                    BtnLoginEnable = true;

                }));
                if (result.Success)
                {
                    // Must stay set until the reset is sent. Any later JumpCmdMethod call clears
                    // it.
                    ForgetToken = result.Data.token;
                    ShowError("发送短信成功");
                }
                else
                {
                    ShowError(result.ReturnMsg);
                }
            });
        }
        /// <summary>
        /// 获取验证码
        /// </summary>
        private void GetVerifyCodeCmdMethod()
        {
            // Sends the SMS login code only after the number passes both the empty check and the
            // mobile-format check.
            if (!ValidatorPhoneNum(PhoneNum))
                return;

            loadingWindow = new LoadingWindow { Tip = "短信发送中" };
            Task.Run(async () =>
            {
                LoginSendSmsCodeRequest request = new LoginSendSmsCodeRequest();
                request.phone = PhoneNum;
                _dispatcherService.BeginInvoke(new Action(() =>
                {
                    loadingWindow = new LoadingWindow { Tip = "短信发送中" };
                    loadingWindow.ShowTopmost();
                }));

                var result = await _loginService.LoginSendSmsCode(request);
                _dispatcherService.BeginInvoke(new Action(() =>
                {
                    loadingWindow.Close();
                    BtnLoginEnable = true;
                }));
                if (result.Success)
                {
                    ShowError("发送短信成功");
                }
                else
                {
                    ShowError(result.ReturnMsg);
                }
            });
        }

        /// <summary>
        /// Password boxes identify themselves by their Tag. A box without a Tag, or with an unknown
        /// Tag, is ignored.
        /// </summary>
        private void PasswordBoxLoadedCmdMethod(PasswordBox passwordBox)
        {
            if (passwordBox.Tag == null)
                return;
            if (passwordBox.Tag.ToString() == "Psw")
            {
                pswBox = passwordBox;

                // Setting null and then the old value forces AccountItemChanged to run again now
                // that pswBox exists, because the setter ignores equal values. The null step
                // clears the box first, and the second step restores the placeholder if the
                // account is remembered.
                var tempItem = _accountItem;
                AccountItem = null;

                AccountItem = tempItem;

                return;
            }
            if (passwordBox.Tag.ToString() == "newPsw")
            {
                newPswBox = passwordBox;

                return;
            }

            if (passwordBox.Tag.ToString() == "confirmPsw")
            {
                confirmPswBox = passwordBox;

                return;
            }

            if (passwordBox.Tag.ToString() == "OfflinePsw")
            {
                offlinePswBox = passwordBox;

                return;
            }


        }

        /// <summary>
        /// 验证登录
        /// </summary>
        /// <returns></returns>
        private bool ValidateLogin()
        {
            // Validates only the fields of the current login type. The LoginToken type has no case
            // and passes.
            switch (loginType)
            {
                case EnumLoginType.Account:
                    {
                        if (string.IsNullOrEmpty(Account))
                        {
                            ShowError("请输入账号！");

                            return false;
                        }
                        if (string.IsNullOrEmpty(pswBox.Password))
                        {
                            ShowError("请输入密码！");

                            return false;
                        }
                        break;
                    }
                case EnumLoginType.PhoneNumber:
                    {
                        if (string.IsNullOrEmpty(PhoneNum))
                        {
                            ShowError("请输入正确手机号！");

                            return false;
                        }
                        if (!ValidatorHelper.IsMobile(PhoneNum))
                        {
                            ShowError("请输入正确手机号！");

                            return false;
                        }
                        if (string.IsNullOrEmpty(VerifyCode))
                        {
                            ShowError("请输入验证码！");
                            return false;
                        }
                        break;
                    }
                case EnumLoginType.OffLine:
                    {
                        // Only the user id of the selected row is checked here. LoginOffline
                        // compares the password itself.
                        if (string.IsNullOrEmpty(OfflineSelectedItem.userid))
                        {
                            ShowError("请输入账号！");
                            return false;
                        }
                        break;
                    }
            }

            return true;
        }
        private void ExitCommandMethod()
        {
            // Shuts the application down through Pos.
            Pos.Instance.Exit();
        }

        /// <summary>
        /// Confirms the merchant change. It first goes back in the journal to leave the
        /// change-store view, then finishes the login that was waiting on it.
        /// </summary>
        private void ChangeStoreOkMethod()
        {
            agreeChangeStore = true;
            BackCmdMethod();
            // True when IsChangeMerchantNo raised the prompt for a single-user login, which is
            // finished with the stored result. False when it came from the multi-account picker,
            // which still needs a confirm request.
            if (isFirstLogin)
            {
                SaveActiveStatus(_confirmLoginResult == null ? _firstLoginResult.Data : _confirmLoginResult);
                LoginSuccess(_confirmLoginResult == null ? _firstLoginResult.Data : _confirmLoginResult);
            }
            else
            {
                LoginConfirm(selectedUserInfo.userId, _firstLoginResult.Data.loginToken, true);
            }

        }
        /// <summary>
        /// Leaves the change-store view without logging in. The user stays on the login screen.
        /// </summary>
        private void ChangeStoreCancelMethod()
        {
            agreeChangeStore = false;
            BackCmdMethod();
        }
        /// <summary>
        /// Checks internet connectivity on a pool thread. Only when connected does it return to the
        /// message view, and the loading window is closed either way.
        /// </summary>
        private void ReconnectNetMethod()
        {
            Task.Run(() =>
            {
                _dispatcherService.BeginInvoke(new Action(() =>
                {
                    loadingWindow = new LoadingWindow { Tip = "登录中" };
                    loadingWindow.ShowTopmost();
                }));
                // The three dispatcher calls are queued in order, so the window is shown before
                // any navigation and closed after it.
                if (NetworkMonitorManger.Instance.IsConnectedToInternet)
                {
                    _dispatcherService.BeginInvoke(new Action(() =>
                    {
                        JumpCmdMethod(typeof(LoginMessageView).Name);
                    }));
                }
                _dispatcherService.BeginInvoke(new Action(() =>
                {
                    loadingWindow?.Close();
                }));
            });
        }
        /// <summary>
        /// Steps back in the region journal captured in OnNavigatedTo.
        /// </summary>
        private void BackCmdMethod()
        {
            _journal.GoBack();

        }
        private void JumpCmdMethod(string str)
        {
            // Navigation is queued on the dispatcher, so it runs after the current handler
            // finishes. The reset token is cleared at once, before the new view appears.
            _dispatcherService.BeginInvoke(new Action(() => { _regionManager.RequestNavigate("LoginRightRegion", str); }));
            ForgetToken = "";
        }
        /// <summary>
        /// 窗体初始化
        /// </summary>
        /// <param name="window"></param>
        private void LoadedCmdMethod(Window window)
        {
            // The order matters. loginView must be set before DirectOpen hides it, Init must load
            // history before the DirectOpen check reads _lastLoginResult, and the views must be
            // resolved before the first navigation.
            loginView = window;
            Init();
            RegistRegionManager();
            JumpCmdMethod(typeof(LoginMessageView).Name);
            // In keyboard mode (the flag ConfigLoadedEvent carries) the on-screen keyboard sits
            // under the login form.
            if (GlobalObject.SaleConfig.KeyboardMode == "1")
            {
                // Puts the on-screen keyboard into its own region of the login window. This
                // happens only when the keyboard-mode setting is exactly "1".
                _navManager.RequestNavigate<KeyboardView>(RegionNames.LoginMivedorKeyBoardRegion);
            }

            // Skips the login form only when the last session did not log out and a previous login
            // exists in history.
            if (new UserService().IsLoginOut() == false && _lastLoginResult != null)
            {
                DirectOpen(_lastLoginResult);
            }

        }

        /// <summary>
        /// Resolves each sub-view and binds it to this view model. It then registers the view types
        /// under their type names, which is how JumpCmdMethod finds them, and registers the
        /// resolved instances in the global container.
        /// </summary>
        private void RegistRegionManager()
        {
            loginUserPasswordView = _container.Resolve<LoginUserPasswordView>();
            loginUserPasswordView.DataContext = this;

            loginSelectAccount = _container.Resolve<LoginSelectAccount>();
            loginSelectAccount.DataContext = this;

            loginMessageView = _container.Resolve<LoginMessageView>();
            loginMessageView.DataContext = this;

            loginFirstNoNetView = _container.Resolve<LoginFirstNoNetView>();
            loginFirstNoNetView.DataContext = this;

            loginChangeStoreView = _container.Resolve<LoginChangeStoreView>();
            loginFirstNoNetView.DataContext = this;

            loginForgetPasswordView = _container.Resolve<LoginForgetPasswordView>();
            loginForgetPasswordView.DataContext = this;

            loginOfflineView = _container.Resolve<LoginOfflineView>();
            loginOfflineView.DataContext = this;

            GlobalContainer.ContainerRegistry.Register(typeof(LoginUserPasswordView), typeof(LoginUserPasswordView).Name);
            GlobalContainer.ContainerRegistry.Register(typeof(LoginSelectAccount), typeof(LoginSelectAccount).Name);
            GlobalContainer.ContainerRegistry.Register(typeof(LoginMessageView), typeof(LoginMessageView).Name);
            GlobalContainer.ContainerRegistry.Register(typeof(LoginFirstNoNetView), typeof(LoginFirstNoNetView).Name);
            GlobalContainer.ContainerRegistry.Register(typeof(LoginChangeStoreView), typeof(LoginChangeStoreView).Name);

            GlobalContainer.ContainerRegistry.Register(typeof(LoginForgetPasswordView), typeof(LoginForgetPasswordView).Name);
            GlobalContainer.ContainerRegistry.Register(typeof(LoginOfflineView), typeof(LoginOfflineView).Name);

            GlobalContainer.RegisterInstance(loginUserPasswordView);
            GlobalContainer.RegisterInstance(loginSelectAccount);
            GlobalContainer.RegisterInstance(loginMessageView);
            GlobalContainer.RegisterInstance(loginFirstNoNetView);
            GlobalContainer.RegisterInstance(loginChangeStoreView);

            GlobalContainer.RegisterInstance(loginForgetPasswordView);
            GlobalContainer.RegisterInstance(loginOfflineView);
        }

        /// <summary>
        /// Prepares the database before anything else in the navigation, then captures the journal
        /// for BackCmdMethod. The method is async but awaits nothing, so it runs synchronously.
        /// </summary>
        public async void OnNavigatedTo(NavigationContext navigationContext)
        {
            _containerProvider.Resolve<IDatabaseVersionService>().PrepareDb();
            _journal = navigationContext.NavigationService.Journal;
            // Recomputed here because the setters only update these flags when the phone numbers
            // change.
            IsVerifyCodeOK = ValidatorHelper.IsMobile(_phoneNum);
            IsForgetVerifyCodeOK = ValidatorHelper.IsMobile(_forgetPhoneNum);
            Ver = PosInfo.AppVersion;
        }

        /// <summary>
        /// Always reuses this view model for navigation requests.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }

        /// <summary>
        /// 登录
        /// </summary>
        /// <param name="str"></param>
        private void LoginCmdMethod(string str)
        {
            // The parameter picks the login type as listed in the LoginCmd summary. An unknown
            // value keeps the previous type. Both login methods are called, but each returns at
            // once unless the type matches, so only one of them acts.
            SetLoginType(str);
            if (!ValidateLogin())
            {
                return;
            }
            LoginOffline();
            LoginOnline();

        }

        /// <summary>
        /// Deletes only account-type history rows, after a yes/cancel prompt. The row is removed
        /// from the bound lists only when the database delete reports success.
        /// </summary>
        private void DeletUserMethod(pos_user_login_data user)
        {
            var item = oriAccountList.Where(x => x.userid == user.userid && x.loginType == EnumLoginType.Account.ToString()).FirstOrDefault();
            if (item == null)
                return;
            bool? result = XMessageBox.ShowMiveDorYesCancel("", "从列表中删除此账号？", "是", "否", MessageType.Information);
            if (result == true)
            {
                if (_userService.DeleteLoginHistory(item) == true)
                {
                    this.AccountList.Remove(item);
                    this.OfflineAccountList.Remove(item);
                    // If deleting cleared the selection, the first remaining account is selected.
                    // When none remain the selection stays empty, which blanks the password box
                    // through AccountItemChanged.
                    if (_accountItem == null)
                    {
                        if (this.AccountList.Count > 0)
                        {
                            AccountItem = this.AccountList[0];
                        }
                        else
                        {
                            AccountItem = null;
                        }
                    }
                }
            }
        }
        #region 登录
        /// <summary>
        /// 设置登录类型
        /// </summary>
        /// <param name="str"></param>
        private void SetLoginType(string str)
        {
            // Maps the command parameter to a login type. A "2" selects offline, for example.
            switch (str)
            {
                //账号登录
                case "0":
                    {
                        loginType = EnumLoginType.Account;
                        break;
                    }
                //短信登录
                case "1":
                    {
                        loginType = EnumLoginType.PhoneNumber;
                        break;
                    }
                //离线登录
                case "2":
                    {
                        loginType = EnumLoginType.OffLine;
                        break;
                    }
                // Any other string leaves loginType as it was, including LoginToken if a silent
                // login set it earlier.
                default:
                    break;
            }
        }


        /// <summary>
        /// 离线登录
        /// </summary>
        private void LoginOffline()
        {
            // Checks the password locally against the stored hash of the selected row. On a match
            // it logs in with the UserInfo saved in that row, without any network call.
            if (loginType != EnumLoginType.OffLine)
                return;

            string offlinePwd = offlinePswBox?.Password ?? "";
            // Fails when the row has no stored hash, the box is empty, or the Md5ForPassword hash
            // of the input differs. The hex comparison ignores case, so "AB12" matches "ab12".
            if (string.IsNullOrEmpty(OfflineSelectedItem.verifyTxt) || string.IsNullOrEmpty(offlinePwd)
                || !string.Equals(Md5Util.Md5ForPassword(offlinePwd, false), OfflineSelectedItem.verifyTxt, StringComparison.OrdinalIgnoreCase))
            {
                ShowError("密码错误！");
                return;
            }

            LoginSuccess(OfflineSelectedItem.user_data.ToObject<UserInfo>());

        }

        /// <summary>
        /// Logs in again with the decrypted refresh credential used as the password. The credential
        /// is only RSA-encrypted, with no MD5 step. Its loginType mirrors the last history row, and
        /// a failure shows the login window that DirectOpen hid.
        /// </summary>
        private async void LoginSilent(string pwd)
        {
            // LoginToken matches neither the Account nor the PhoneNumber branch. So the
            // LoginSuccess that follows stores no new credentials and takes the account name from
            // the Account field.
            loginType = EnumLoginType.LoginToken;
            LoginRequest request = new LoginRequest();
            request.userName = _lastLoginHistory.userid;
            request.password = RsaUtil.EncryptBase64(pwd, RsaPublicKey);
            if (_lastLoginHistory.loginType == EnumLoginType.PhoneNumber.ToString())
            {
                request.loginType = "2";
            }
            else
            {
                request.loginType = "1";
            }
            var result = await _loginService.Login(request);
            if (result.Success)
            {
                LoginSuccess(result.Data);

            }
            else
            {
                loginView.Show();
            }
        }
        /// <summary>
        /// 在线登录
        /// </summary>
        private void LoginOnline()
        {
            // Builds the request on the UI thread, then sends it from a pool thread. On success
            // the next steps are a multi-account choice, a merchant-change prompt, or
            // LoginSuccess, in that order.
            if (loginType == EnumLoginType.OffLine)
                return;
            // Marked online before the request is sent, so later steps such as ShowMainWindow and
            // the version check treat this session as online.
            GlobalData.Instance.IsOnline = true;
            LoginRequest request = new LoginRequest();

            try
            {
                BtnLoginEnable = false;
                switch (loginType)
                {
                    case EnumLoginType.Account:
                        {
                            request.userName = Account;
                            request.loginType = "1";
                            // Uses the typed password: its MD5, encrypted with the RSA key. The
                            // block below replaces this when the box holds the placeholder.
                            request.password = RsaUtil.EncryptBase64(Md5Util.Md5(pswBox.Password, false), RsaPublicKey);
                            #region 获得配置文件里的密码
                            // When the box shows the placeholder, the value stored in the
                            // credential store is used instead. SaveCurrentUserAccount stored the
                            // MD5 of the real password there, so after decryption only the RSA
                            // step is applied, matching the typed-password path.
                            if ("********" == pswBox.Password)
                            {
                                var item = oriAccountList.Where(x => x.userid == Account && x.loginType == loginType.ToString()).FirstOrDefault();
                                if (item != null)
                                {
                                    //检索密码
                                    CredentialHelper ch = new CredentialHelper();
                                    var credential = ch.QueryCredential(Account);
                                    if (!string.IsNullOrEmpty(credential.CredentialBlob))
                                    {
                                        string enStr = credential.CredentialBlob;
                                        // The stored text may end with the account name. That
                                        // suffix is removed before decrypting, so for account
                                        // "abc" the text "XYZabc" becomes "XYZ".
                                        if (credential.CredentialBlob.EndsWith(Account))
                                        {
                                            enStr = credential.CredentialBlob.Substring(0, credential.CredentialBlob.Length - Account.Length);
                                        }
                                        // Decrypts with the device id and the terminal number of
                                        // the matching history row. These must be the same values
                                        // SaveCurrentUserAccount used when it stored the
                                        // credential.
                                        string decPass = new CommonMethods().SafeDecrypt(enStr, ShareData.DeviceInfo.DeviceId, item.terminalNo);
                                        request.password = RsaUtil.EncryptBase64(decPass, RsaPublicKey);
                                    }
                                }

                            }
                            #endregion
                            break;
                        }
                    case EnumLoginType.PhoneNumber:
                        {
                            request.loginType = "2";
                            request.userName = PhoneNum;
                            request.password = VerifyCode;
                            break;
                        }
                    default:
                        break;
                }
                Task.Run(async () =>
                {
                    _dispatcherService.BeginInvoke(new Action(() =>
                    {
                        loadingWindow = new LoadingWindow { Tip = "登录中" };
                        loadingWindow.ShowTopmost();
                    }));
                    try
                    {
                        var result = await _loginService.Login(request);
                        _dispatcherService.BeginInvoke(new Action(() =>
                        {
                            loadingWindow?.Close();
                            BtnLoginEnable = true;
                        }));
                        if (result.Success)
                        {
                            // Handled on the UI thread, because the next steps navigate and open
                            // windows. The response is kept first so the change-store and
                            // multi-account handlers can finish this login later.
                            _dispatcherService.BeginInvoke(new Action(() =>
                            {
                                _firstLoginResult = result;
                                _confirmLoginResult = null;

                                // With more than one user in the response, the account picker
                                // takes over. MultiAccount_LoginEvent then continues the login.
                                if (InitAccoutSelectWin(result) == true)
                                    return;

                                // A merchant change diverts to the change-store prompt.
                                // ChangeStoreOkMethod then completes the login.
                                if (!IsChangeMerchantNo(result.Data?.merchantNo))
                                    return;
                                SaveActiveStatus(result.Data);
                                LoginSuccess(result.Data);
                                _eventAggregator.GetEvent<PayTypeN7ReloadEvent>().Publish();
                            }));
                        }
                        else
                        {
                            // Only this exact message, combined with an empty account history,
                            // leads to the first-run no-network view. With history, it is shown as
                            // a normal login error.
                            if (result.ReturnMsg == "网络异常")
                            {
                                if (AccountList == null || AccountList.Count == 0)
                                {
                                    JumpCmdMethod(typeof(LoginFirstNoNetView).Name);
                                    return;
                                }
                            }
                            LoginFail(result);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Errors from the request or its handling are only logged. The finally
                        // block closes the loading window even when the success branch did not.
                        _logger.Error(ex, "登录出错");
                    }
                    finally
                    {
                        _dispatcherService.BeginInvoke(new Action(() =>
                        {
                            loadingWindow?.Close();
                        }));
                    }


                });

            }
            catch (Exception ex)
            {
                // Catches only errors raised while building the request on the calling thread.
                // Errors inside the background task are handled by the inner catch.
                LogManager.WriteError("登录出错", ex);
            }



        }

        /// <summary>
        /// 保存激活状态
        /// </summary>
        /// <param name="loginResult"></param>
        private void SaveActiveStatus(UserInfo loginResult)
        {
            // Publishes the user globally before anything else reads Global.UserInfo. It then
            // persists activation, where activationStatus 1 means active and carries the expiry
            // date, and tells the top bar to refresh its activation display.
            Global.UserInfo = loginResult;


            var activeInfo = new DeviceActiveInfo
            {
                activeStatus = loginResult.activationStatus == 1,
                deviceExpireDate = Global.UserInfo.deviceExpireDate
            };
            _userService.SaveActiveStatus(activeInfo);
            GlobalContainer.Resolve<MainTopBarViewModel>().ActivationStatusChange();

        }

        /// <summary>
        /// 终端账号登录二次确认
        /// </summary>
        /// <param name="useid"></param>
        /// <param name="loginToken"></param>
        /// <param name="isChangeMerchant"></param>
        private void LoginConfirm(string useid, string loginToken, bool isChangeMerchant)
        {
            // Confirms the user chosen in the multi-account picker. The first login's token is
            // sent as the Authorization header, and on success the confirmed user goes through the
            // same steps as a single-user login.
            LoginConfirmRequest request = new LoginConfirmRequest();
            request.userId = useid;
            Dictionary<string, string> header = new Dictionary<string, string>
            {
                { "Authorization",loginToken }
            };
            Task.Run(async () =>
            {
                _dispatcherService.BeginInvoke(new Action(() =>
                {
                    loadingWindow = new LoadingWindow { Tip = "登录中" };
                    loadingWindow.ShowTopmost();
                }));
                var result = await _loginService.LoginConfirm(request, header);
                _dispatcherService.BeginInvoke(new Action(() =>
                {
                    loadingWindow.Close();
                    BtnLoginEnable = true;
                }));

                if (result.Success)
                {
                    _dispatcherService.BeginInvoke(new Action(() =>
                    {
                        UserInfo loginResult = new UserInfo();
                        // Converts the response data to UserInfo by a JSON round trip. systemData
                        // is then taken from the first login response.
                        loginResult = result.Data.ToJson().ToObject<UserInfo>();
                        loginResult.systemData = _firstLoginResult.Data.systemData;
                        _confirmLoginResult = loginResult;
                        SaveActiveStatus(loginResult);
                        LoginSuccess(loginResult);
                        BackCmdMethod();
                    }));
                }
                else
                {
                    LoginFail(result);
                }
            });

        }

        /// <summary>
        /// 判断是否切换商户，提示切换成功
        /// </summary>
        /// <param name="merchantNo"></param>
        private bool IsChangeMerchantNo(string merchantNo)
        {
            // Returns true when the login may go on. An empty merchant number, or no previous
            // login, counts as no change. A different merchant number opens the change-store
            // prompt and returns false, which stops the caller.
            if (string.IsNullOrEmpty(merchantNo))
                return true;
            
            if (_lastLoginResult != null && _lastLoginResult.merchantNo != merchantNo)
            {
                isFirstLogin = true;
                agreeChangeStore = false;
                JumpCmdMethod(typeof(LoginChangeStoreView).Name);
                return false;
            }
            return true;
        }
        /// <summary>
        /// Fills the global state from a login result. This covers the access status, the
        /// activation state stored earlier, the POS tokens, and the server addresses. LoginSuccess
        /// and DirectOpen call it before anything that makes requests.
        /// </summary>
        private void InitUserContext(UserInfo loginResult)
        {
            Global.UserInfo = loginResult;
            // Access status codes: 1 means success, 2 means the agreement must be signed again,
            // and 3 means basic service access is denied. Any other value maps to None.
            switch (loginResult.accessStatus)
            {
                //登录成功
                case 1:
                    {
                        ShareData.AccessStatus = AccessStatus.Success;
                        break;
                    }
                //协议需要重新签
                case 2:
                    {
                        ShareData.AccessStatus = AccessStatus.NotSign;
                        break;
                    }
                //禁止基础服务接入
                case 3:
                    {
                        ShareData.AccessStatus = AccessStatus.Prohibit;
                        break;
                    }
                default:
                    {
                        ShareData.AccessStatus = AccessStatus.None;
                        break;
                    }
            }
            //激活状态
            DeviceActiveInfo activeInfo = _userService.GetActiveStatus();
            if (activeInfo != null)
            {
                ShareData.IsActivation = activeInfo.activeStatus;
                ShareData.DeviceExpireDate = activeInfo.deviceExpireDate.ToDateTime();
            }
            PosInfo.PosNo = loginResult.user_info?.posNo;
            // Both tokens are decrypted with AES using loginToken as the key. PosToken stays null
            // when the result carries no user_info.
            PosInfo.Token = new CommonMethods().AESDecrypt(loginResult.loginToken, loginResult.terminalToken);
            PosInfo.PosToken = loginResult.user_info == null ? null : new CommonMethods().AESDecrypt(loginResult.loginToken, loginResult.user_info.posToken);
            var aticalServerAddress = ConfigUtils.GetConfig("BusinessAddress");
            var aticalStatisticsAddress = ConfigUtils.GetConfig("StatisticsAddress");
            // A configured BusinessAddress overrides the server's apiUrl. Otherwise apiUrl gets a
            // slash appended, so "X" becomes "X/".
            Consts.ServerAddress = string.IsNullOrWhiteSpace(aticalServerAddress) ? loginResult.systemData.apiUrl+"/" : aticalServerAddress;
            Consts.StatisticsAddress = string.IsNullOrWhiteSpace(aticalStatisticsAddress) ? ApplicationConfig.StatisticalAddress : aticalStatisticsAddress;
            if ("1".Equals(ConfigUtils.GetConfig("IsHttp")))
            {
                // Only with IsHttp set to "1" and an address containing "uat" in any case. Replace
                // changes every "https" in the address, not just the scheme.
                if(Consts.ServerAddress.Contains("uat", StringComparison.OrdinalIgnoreCase))
                {
                    Consts.ServerAddress = Consts.ServerAddress.Replace("https", "http");
                }
                
            }
            string isCGsql = ConfigUtils.GetConfig("IsCGsql");
            // False only when IsCGsql is set and parses as false. An empty setting or "true" gives
            // true, and text that is not a boolean makes Convert.ToBoolean throw.
            Consts.IsCGsql = !string.IsNullOrEmpty(isCGsql) && !Convert.ToBoolean(isCGsql) ? false : true;
        }

        /// <summary>
        /// 窗体直接打开
        /// </summary>
        /// <param name="loginResult"></param>
        private async void DirectOpen(UserInfo loginResult)
        {
            // Restores the previous session without the form: it hides the window, rebuilds the
            // context from history and prefers the stored business token. When online, a token
            // that cannot be refreshed is replaced by a silent login if a refresh credential is
            // stored.
            loginView.Hide();
            InitUserContext(loginResult);
            if (!string.IsNullOrEmpty(_userService.BussToken()))
            {
                Global.UserInfo.loginToken = _userService.BussToken();
            }
            try
            {
                if (GlobalData.Instance.IsOnline)
                {
                    Dictionary<string, string> header = new Dictionary<string, string>
                    {
                        { "Authorization", Global.UserInfo.loginToken }
                    };
                    // A refresh is accepted only when it succeeds and a POS token was decrypted.
                    // Otherwise the code falls back to the stored refresh credential.
                    var loginRefreshJwtResult = await _loginService.LoginRefreshJwt(header);
                    //刷新主token
                    if (loginRefreshJwtResult.Success && !string.IsNullOrEmpty(PosInfo.PosToken))
                    {
                        Global.UserInfo.loginToken = loginRefreshJwtResult.Data;
                        _userService.SaveBussToken(loginRefreshJwtResult.Data);

                    }
                    else
                    {
                        CredentialHelper ch = new CredentialHelper();
                        var credential = ch.QueryCredential("MiveDorLoginSilent");
                        // Without a stored refresh credential, the code falls through and opens
                        // the main window with the token it already has.
                        if (!string.IsNullOrEmpty(credential.CredentialBlob))
                        {
                            string enStr = credential.CredentialBlob;
                            if (credential.CredentialBlob.EndsWith("MiveDorLoginSilent"))
                            {
                                enStr = credential.CredentialBlob.Substring(0, credential.CredentialBlob.Length - "MiveDorLoginSilent".Length);
                            }
                            string decPass = new CommonMethods().SafeDecrypt(enStr, ShareData.DeviceInfo.DeviceId, loginResult.terminalNo);
                            LoginSilent(decPass);
                            return;
                        }
                    }
                }



                // A refresh was just tried or skipped, so the loop waits five hours before its
                // first request.
                RefreshToken(false);
                Task.Run(async () =>
               {
                   await GetRoles();
               });
                // Makes ShowMainWindow choose offline mode when GlobalData reports not online.
                isDirectOpen = true;
                ShowMainWindow(loginResult, false);
            }
            catch (Exception ex)
            {
                ExceptionHandler.Handle(ex, "登录成功后初始化出错");
            }
        }



        /// <summary>
        /// 登录成功
        /// </summary>
        /// <param name="loginResult"></param>
        private void LoginSuccess(UserInfo loginResult)
        {

            // The context is set first, because saving history and fetching roles rely on
            // Global.UserInfo. The account, the password and the remember choice are then taken
            // from the inputs of the current login type.
            InitUserContext(loginResult);
            loginView.Hide();
            try
            {
                string pwd = pswBox?.Password;
                string account = Account;
                bool rememberAccount = IsRememberAccount;
                if (loginType == EnumLoginType.OffLine)
                {
                    // Offline logins always count as remembered and use the offline box's
                    // password. That password is hashed again into the new history row's check
                    // value.
                    account = OfflineSelectedItem.userid;
                    pwd = offlinePswBox?.Password ?? "";
                    rememberAccount = true;
                }
                else if (loginType == EnumLoginType.PhoneNumber)
                {
                    // SMS logins have no password to store, so the phone number becomes the
                    // history user id.
                    pwd = "";
                    account = PhoneNum;
                }
                bool storeChanged = SaveCurrentUserAccount(loginResult, rememberAccount, account, pwd);
                RefreshToken();
                Task.Run(async () =>
                {
                    await GetRoles();
                });
                if (storeChanged)
                {
                    // A store change wipes store data, downloaded products and the inventory cache
                    // before the main window opens, so the new store's data is downloaded fresh.
                    GlobalContainer.Resolve<ClearStoreDataService>().ClearStoreDataAll();
                    _containerProvider.Resolve<IProductDownloadService>().DeleteAllData();
                    _containerProvider.Resolve<ISystemSetting>().ClearInventoryCache();
                }
                // Reloads history after saving, so _lastLoginResult now holds this login for later
                // merchant and store comparisons.
                Init();
                ShowMainWindow(loginResult, storeChanged);
            }
            catch (Exception ex)
            {
                ExceptionHandler.Handle(ex, "登录成功后初始化出错");
            }
        }

        /// <summary>
        /// Loads the permission lists for the current token. It is skipped offline, and a failed
        /// response leaves the earlier permissions in place.
        /// </summary>
        private async Task GetRoles()//只能在登录后调用，因为有Token
        {
            if (loginType == EnumLoginType.OffLine)
            {
                return;
            }

            Dictionary<string, string> header = new Dictionary<string, string>
            {
                { "Authorization", Global.UserInfo.loginToken }
            };
            var result = await _loginService.LoginFindAuthList(header);
            if (result.Success)
            {
                // Persists the resource ids joined with commas and the function list as JSON. The
                // same lists are also kept in ShareData for the running session.
                _userService.UpdateUserAuthorities(string.Join(",", result.Data.resource_list), result.Data.function_list.ToJson());

                ShareData.CurUserAuthorities = result.Data.resource_list;
                ShareData.CurSpecialAuths = result.Data.function_list;

            }

        }

        /// <summary>
        /// Starts a loop that never ends and refreshes the login token every five hours. A failed
        /// refresh keeps the old token and tries again five hours later. Each call starts another
        /// loop of its own.
        /// </summary>
        private void RefreshToken(bool requestRightnow = true)
        {
            Task.Run(async () =>
              {
                  if (!requestRightnow)
                  {
                      await Task.Delay(TimeSpan.FromHours(5));
                  }
                  while (true)
                  {
                      Dictionary<string, string> header = new Dictionary<string, string>
                    {
                        { "Authorization", Global.UserInfo.loginToken }
                    };
                      var loginRefreshJwtResult = await _loginService.LoginRefreshJwt(header);
                      if (loginRefreshJwtResult.Success)
                      {
                          Global.UserInfo.loginToken = loginRefreshJwtResult.Data;
                          _userService.SaveBussToken(loginRefreshJwtResult.Data);
                      }
                      await Task.Delay(TimeSpan.FromHours(5));
                  }
              });
        }

        /// <summary>
        /// 保存账号信息
        /// </summary>
        /// <param name="result"></param>
        /// <param name="rememberAccount"></param>
        /// <param name="account"></param>
        /// <param name="psw"></param>
        private bool SaveCurrentUserAccount(UserInfo result, bool rememberAccount, string account, string psw)
        {
            // Writes the history row for this login and the stored credentials, and reports
            // whether the store changed. Any exception is reported and counted as a store change.
            try
            {
                // True when there is no previous login or either side lacks user_info. Otherwise
                // the store ids are compared, so stores 10 and 10 give false and 10 and 11 give
                // true.
                bool storeChanged = _lastLoginResult == null || _lastLoginResult.user_info == null || result.user_info == null ? true : _lastLoginResult.user_info.storeId != result.user_info.storeId;
                if (loginType == EnumLoginType.Account || loginType == EnumLoginType.PhoneNumber)
                {
                    // The refresh token goes into the credential store, encrypted with the device
                    // id and terminal number. Once stored it is blanked, so the user_data JSON
                    // saved below does not contain it.
                    if (!string.IsNullOrEmpty(result.refreshToken))
                    {
                        string safeEncryptStr = new CommonMethods().SafeEncrypt(result.refreshToken, ShareData.DeviceInfo.DeviceId, result.terminalNo);
                        CredentialHelper ch = new CredentialHelper();
                        ch.DeleteCredential("MiveDorLoginSilent");
                        if (ch.AddCredential("MiveDorLoginSilent", result.userId, safeEncryptStr))
                        {
                            result.refreshToken = "";
                        }
                    }




                }
                var item = oriAccountList.Where(x => x.userid == account && x.loginType == loginType.ToString()).FirstOrDefault();
                #region 处理密码
                {
                    //手动选择记住密码
                    if (loginType == EnumLoginType.Account)
                    {
                        // Only account logins manage a per-account password credential. It holds
                        // the MD5 of the password, encrypted with the device id and the new
                        // terminal number. When the account is not remembered, the existing
                        // credential is left as it is.
                        CredentialHelper ch = new CredentialHelper();
                        if (rememberAccount)
                        {
                            string enPass = Md5Util.Md5(psw, false);
                            //尝试读取
                            if (psw == "********")
                            {
                                // For the placeholder, the stored value is decrypted instead of
                                // hashing the asterisks. If nothing is stored, the account is not
                                // marked as remembered.
                                var credential = ch.QueryCredential(account);
                                if (string.IsNullOrEmpty(credential.CredentialBlob))
                                {
                                    rememberAccount = false;
                                }
                                else
                                {
                                    string enStr = credential.CredentialBlob;
                                    if (credential.CredentialBlob.EndsWith(account))
                                    {
                                        enStr = credential.CredentialBlob.Substring(0, credential.CredentialBlob.Length - account.Length);
                                    }
                                    enPass = new CommonMethods().SafeDecrypt(enStr, ShareData.DeviceInfo.DeviceId, item.terminalNo);


                                }
                            }
                            // The old credential is deleted before the add, so the re-encrypted
                            // value replaces it. If the add fails, the row is saved as not
                            // remembered.
                            ch.DeleteCredential(account);
                            string safeEncryptStr = new CommonMethods().SafeEncrypt(enPass, ShareData.DeviceInfo.DeviceId, result.terminalNo);

                            if (!ch.AddCredential(account, result.userId, safeEncryptStr))
                            {
                                rememberAccount = false;
                            }
                        }

                    }

                }
                #endregion
                pos_user_login_data itemAdd = new pos_user_login_data();
                itemAdd.userid = account;
                itemAdd.update_date = DateTimeHelper.GetDateTimeNowf();
                // 133 is above the 122 threshold in AccountItemChanged, so rows written here
                // restore their remember state.
                itemAdd.apiver = 133;
                itemAdd.system_data = result.systemData.ToJson();
                itemAdd.user_data = result.ToJson();
                itemAdd.username = result.accountName;
                itemAdd.terminalNo = result.terminalNo;
                itemAdd.merchantNo = result.merchantNo;
                itemAdd.storeNo = result.storeCode;
                itemAdd.verifyTxt = Md5Util.Md5ForPassword(psw, false);

                itemAdd.rememberAccount = (short)(rememberAccount ? 1 : 0);
                itemAdd.loginType = loginType.ToString();
                // A placeholder login keeps the previous check value, because hashing the
                // asterisks would break later offline password checks. Any other login stores the
                // hash of the password it used.
                if (item != null && psw == "********")
                {
                    itemAdd.verifyTxt = item.verifyTxt;
                }
                else
                {
                    itemAdd.verifyTxt = Md5Util.Md5ForPassword(psw, false);
                }
                _userService.AddLoginHistory(itemAdd);

                _userService.SaveRememberAccount(rememberAccount);
                // Marks the session as logged in, which lets the next window load go through
                // DirectOpen.
                _userService.SaveIsLoginOut(false);


                return storeChanged;
            }
            catch (Exception ex)
            {
                ExceptionHandler.Handle(ex, "记忆账号出错");
                return true;
            }

        }

        /// <summary>
        /// 显示新的收银界面
        /// </summary>
        /// <param name="loginResult"></param>
        /// <param name="storeChanged"></param>
        private void ShowMainWindow(UserInfo loginResult, bool storeChanged)
        {
            // Opens the main cashier view. Online sessions download data; offline and
            // offline-restored sessions use local data. Loading of session data, preloading and
            // the version check follow on pool threads.
            HaimaPayManger.Instance.Open();
            LoadLocalDownloadDependentData(loginResult);
            InvocationHelper.DispatchInUiThread(() =>
            {
                _containerProvider.Resolve<LeftNavigation>().NavatagionTo(MenuType.Sale);

                RegionManager.SetRegionManager(Pos.Instance.MainView, _container.Resolve<IRegionManager>());

                Pos.Instance.MainView.Show();
                // Offline mode applies to offline logins and to direct restores while GlobalData
                // reports not online. Both load server-side data from local storage and refresh
                // products instead of downloading.
                if (loginType == EnumLoginType.OffLine || (isDirectOpen && !GlobalData.Instance.IsOnline))
                {
                    isDirectOpen = false;
                    _posSettingService.SaveOfflineMode(true);
                    Pos.Instance.LoadServerSideData();
                    _eventAggregator.GetEvent<RefreshProductEvent>().Publish();
                }
                else
                {
                    _posSettingService.SaveOfflineMode(false);
                    try
                    {
                        // This return only leaves the dispatched lambda, so just the download is
                        // skipped. The main view is already shown.
                        if (ApplicationConfig.Debug.BreakDownData)//离线模式下断点
                            return;
                        _containerProvider.Resolve<Business.DownData.DownData>().DownLoadData(false, storeChanged, true, true);
                    }
                    catch (Exception exce)
                    {
                        ExceptionHandler.Handle(exce, "程序启动时下载数据出错");
                        Toast.Show(exce);
                    }
                }
            });

            // Runs on a pool thread. The main window is brought to the front after loading,
            // whether it succeeded or not.
            var loadDataTask = Task.Factory.StartNew(() =>
            {
                try
                {
                    Pos.Instance.LoadData(loginResult);
                }
                catch (Exception ex)
                {
                    ExceptionHandler.Handle(ex, "登录成功后加载数据出错");
                }
                finally
                {
                    Pos.Instance.BringMainWindowToForeground("数据加载完毕后");
                }
            });

            _eventAggregator.GetEvent<ShellMessageEvent>().Publish(new MessageBase(MessageOpType.SetShellViewVisibility, true));
            // Runs after LoadData finishes, whether it succeeded or not. Preloading and the
            // version check happen only then, on a pool thread.
            loadDataTask.ContinueWith(t =>
            {
                //一开始就加载所有打开收银界面的耗时操作
                GlobalContainer.Resolve<ILoadData>().PreLoadData();
                StartNewVersionCheck();
            });
        }

        /// <summary>
        /// 加载登录后收银要用的本地设置：AI设置（开启时也作AI识别配置）、价签设置
        /// </summary>
        public static void LoadLocalDownloadDependentData(UserInfo loginResult)
        {
            // Each block swallows its own errors under the label "发生错误", so a failed AI setting
            // does not stop the price-tag setting. The store id is taken from Global.UserInfo,
            // which InitUserContext has set.
            PosSettingService _posSettingService = new PosSettingService();
            InvocationHelper.ExecuteSuppressing(() =>
            {
                Pos.Instance.Data.AiSetting = _posSettingService.GetAiSetting(true);
                // The AI setting is read a second time. The recognition setting is replaced only
                // when that read is enabled, and otherwise keeps its earlier value.
                var aiRecognizeSetting = _posSettingService.GetAiSetting(true);
                if (aiRecognizeSetting.Enabled)
                {
                    Pos.Instance.Data.AiRecognizeSetting = aiRecognizeSetting;
                }
            }, "发生错误");
            InvocationHelper.ExecuteSuppressing(() =>
            {
                PriceTagSetting priceTagSetting = _posSettingService.GetPriceTagSetting(Global.UserInfo.user_info.storeId, true);
                Pos.Instance.Data.PriceTagSetting = priceTagSetting;
                Singleton<PriceTagManager>.Instance.Setting = priceTagSetting;
            }, "发生错误");
        }

        /// <summary>
        /// Shows the server's message for a failed login response.
        /// </summary>
        void LoginFail(ResponseBase loginResult)
        {
            ShowError(loginResult.ReturnMsg);
        }


        /// <summary>
        /// Returns true when the response lists more than one user, after filling the picker with
        /// one entry per user. All entries share the response's login token. With zero or one user,
        /// or missing data, it returns false and the normal flow goes on.
        /// </summary>
        private bool InitAccoutSelectWin(SaasResponseBase<UserInfo> loginResult)
        {
            if (loginResult == null || loginResult.Data == null || loginResult.Data.userList == null)
            {
                return false;
            }
            if (loginResult.Data.userList.Count > 1)
            {
                JumpCmdMethod(loginSelectAccount.GetType().Name);

                loginSelectAccount.mainWork.Children.Clear();
                for (int i = 0; i < loginResult.Data.userList.Count; i++)
                {
                    var accountView = new MultiAccountView(loginResult.Data.userList[i], loginResult.Data.loginToken);
                    accountView.LoginEvent += MultiAccount_LoginEvent;

                    // Each entry after the first gets a 16-unit top margin to space the entries
                    // apart.
                    if (i > 0)
                    {
                        accountView.Margin = new Thickness(0, 16, 0, 0);
                    }
                    loginSelectAccount.mainWork.Children.Add(accountView);
                }
                return true;
            }
            else
            {
                return false;
            }

        }

        /// <summary>
        /// Tells ChangeStoreOkMethod which flow raised the prompt. True comes from
        /// IsChangeMerchantNo, false from the account picker.
        /// </summary>
        bool isFirstLogin = true;//区分下是第一次登录，切换商户，还是
        LoginResultData_UserInfo selectedUserInfo;
        /// <summary>
        /// Handles a pick in the multi-account view. Picking the same merchant as the last login
        /// confirms at once. A different merchant first opens the change-store prompt and keeps the
        /// choice for ChangeStoreOkMethod.
        /// </summary>
        private void MultiAccount_LoginEvent(LoginResultData_UserInfo userInfo, string loginToken)
        {
            bool isChange = false;
            if (_lastLoginResult != null && _lastLoginResult.merchantNo != userInfo.merchantNo)
            {
                isChange = true;
            }
            if (isChange)
            {
                isFirstLogin = false;
                agreeChangeStore = false;
                selectedUserInfo = userInfo;
                JumpCmdMethod(typeof(LoginChangeStoreView).Name);
            }
            else
            {
                LoginConfirm(userInfo.userId, loginToken, false);
            }
        }

        /// <summary>
        /// Runs in the continuation after data loading and waits synchronously for the update
        /// check. Offline sessions skip it and log why.
        /// </summary>
        private void StartNewVersionCheck()
        {
            if (!GlobalData.Instance.IsOnline)
            {
                _logger.Info("非在线，不请求更新");
                return;
            }

            var checkModel = _versionCheck.PC_CheckUpdate(PosInfo.AppVersionCode.ToString(), Pos.Instance.LocalInfo.DeviceId).GetAwaiter().GetResult();
            _posUpdateCheck.CheckUpdate(checkModel);
        }
        /// <summary>
        /// Copies a login result into the LoginResultModel shape. When user_info is missing, the
        /// store fields become zero or empty but posNo is left unset.
        /// </summary>
        public LoginResultModel Trans2OldData(UserInfo loginResult)
        {
            LoginResultModel result = new LoginResultModel();
            result.agentId = loginResult.agentId.ToLong();
            result.IsOnlineMode = loginType == EnumLoginType.OffLine ? false : true;
            result.LastLoginTimeOffline = System.DateTime.Now;
            // The login name starts as the merchant number. The first user in userList replaces it
            // when that list is not empty.
            result.loginName = loginResult.merchantNo;
            result.isAdmin = true;
            result.roleType = loginResult.roleType.ToInt();

            if (loginResult.user_info != null)
            {
                result.storeType = loginResult.user_info.storeType.ToInt();
                result.tenantId = loginResult.user_info.tenantId;
                result.tenantCode = loginResult.user_info.tenantCode;
                result.tenantName = loginResult.user_info.tenantName;
                result.storeCode = loginResult.user_info.storeCode;
                result.storeId = loginResult.user_info.storeId;
                result.storeName = loginResult.user_info.storeName;
                result.posNo = loginResult.user_info.posNo;
            }
            else
            {
                result.storeType = 0;
                result.tenantId = 0;
                result.tenantCode = "";
                result.tenantName = "";
                result.storeCode = "";
                result.storeId = 0;
                result.storeName = "";
            }
            if (loginResult.userList != null && loginResult.userList.Count > 0)
            {
                result.loginName = loginResult.userList[0].userId;
            }
            result.token = loginResult.loginToken;
            result.userId = loginResult.userId.ToLong();
            result.userName = loginResult.accountName;
            result.shortName = loginResult.merchantName;




            result.mqttClientId = loginResult.systemData.mqttClientId;
            result.mqttPassword = loginResult.systemData.mqttPassword;
            result.mqttUser = loginResult.systemData.mqttUser;
            result.ossUrl = loginResult.systemData.ossUrl;
            result.apiUrl = loginResult.systemData.apiUrl;
            result.homeUrl = loginResult.systemData.homeUrl;
            return result;
        }
        /// <summary>
        /// 退出登录
        /// </summary>
        /// <returns></returns>
        public void PosLoginOut()
        {
            // Sends the logout request on a pool thread without waiting. The continuation clears
            // Global.UserInfo after the request ends, whether it succeeded or failed. The catch
            // covers only errors raised before the task starts.
            try
            {
                if (Global.UserInfo != null)
                {
                    Dictionary<string, string> header = new Dictionary<string, string>
                        {
                            { "Authorization", Global.UserInfo.loginToken }
                        };
                    Task.Run(async () =>
                    {
                        var result = await _loginService.LoginOut(header);
                    }).ContinueWith(t =>
                    {
                        Global.UserInfo = null;
                    });
                }
            }
            catch (Exception ex)
            {
                LogManager.WriteLog(string.Format("退出登录接口异常:{0}", ex));
            }
        }
        #endregion
        #endregion

        /// <summary>
        /// The NLog logger for this class, used by the login error handler and the version check.
        /// </summary>
        private static readonly NLog.Logger _logger = NLog.LogManager.GetCurrentClassLogger();
    }
}
