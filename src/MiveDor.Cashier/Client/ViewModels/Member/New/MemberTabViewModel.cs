/*
 * Runs the cashier's member panel: finding and signing in a member to the current order, and
 * registering a new one. Typing into the search box restarts a 500 ms debounce timer. When the
 * timer fires, a fuzzy list search runs, and each result becomes a row whose phone text is split
 * into highlighted pieces. Picking a row or running the search command does an exact lookup. A
 * found member is masked, applied to the order singleton, and the panel is closed; then coupon
 * counts are published and the view moves on based on where the panel was opened from.
 * Registration validates the form, signs the request, sends it, and then logs the new member in by
 * phone.
 */
using Prism.Commands;
using Prism.Events;
using Prism.Regions;
using MiveDor.Cashier.Client.Mask;
using MiveDor.Cashier.Client.Views;
using MiveDor.Cashier.Client.Views.MemberView.New.RegisterLogin;
using MiveDor.Cashier.Client.Views.Pay.Home;
using MiveDor.Cashier.Client.Views.Pay.Quick;
using MiveDor.Cashier.Core.Event;
using MiveDor.Cashier.Data.DAL;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Global;
using MiveDor.Cashier.Infrastructure.Helper;
using MiveDor.Cashier.Infrastructure.Http.Request;
using MiveDor.Cashier.Infrastructure.Model;
using MiveDor.Cashier.Interfaces;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.Context;
using MiveDor.Cashier.Model.Enum;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Model.Member.Profile;
using MiveDor.Cashier.Model.RegisterModel;
using MiveDor.Cashier.Service.Interface;
using MiveDor.Cashier.Service.ServerApi.Member;
using MiveDor.Cashier.UI.Controls;
using MiveDor.Cashier.UI.Manage.Processing;
using MiveDor.Cashier.UI.View.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Windows.Threading;
using NLog;
using System.Collections.ObjectModel;

namespace MiveDor.Cashier.Client.ViewModels.Member.New
{
    /// <summary>
    /// One row of the search dropdown. The matched phone text is split into left, center and right
    /// pieces, and the flags say which piece is emphasised or whether the hit came from the member
    /// number instead.
    /// </summary>
    public class MemberMatchList
    {
        /// <summary>
        /// 搜索匹配值
        /// </summary>
        public string SerachText { get; set; }
        /// <summary>
        /// 左边文本
        /// </summary>
        public string LeftText { get; set; }
        /// <summary>
        /// 左匹配后加粗 可选
        /// </summary>
        public bool LeftMatch { get; set; }
        /// <summary>
        /// 中匹配后加粗 可选
        /// </summary>
        public bool CenterMatch { get; set; }
        /// <summary>
        /// 右匹配加粗 可选
        /// </summary>
        public bool RightMatch { get; set; }
        /// <summary>
        /// 会员登录账号匹配要改变颜色
        /// </summary>
        public bool MemberNoMatch { get; set; }
        /// <summary>
        /// 中
        /// </summary>
        public string CenterText { get; set; }
        /// <summary>
        /// 右
        /// </summary>
        public string RightText { get; set; }
        /// <summary>
        /// 显示横线
        /// </summary>
        public bool LineIsVis { get; set; }
        /// <summary>
        /// SetMemberList fills this with the mobile when it is not blank, otherwise with the member
        /// number. Selecting the row copies it into SearchValue and runs an exact lookup with it.
        /// </summary>
        public string MemberNo { get; set; }
    }
    /// <summary>
    /// Keeps the search text, the result rows, the registration form fields and the navigation
    /// origin. It also remembers the origin between navigations so MemberLoginSuccess can decide
    /// where to go after a login.
    /// </summary>
    public class MemberTabViewModel : MiveDorViewModelBase, INavigationAware
    {
        #region 依赖注入相关字段
        /// <summary>
        /// Used after a login to load the member's coupons, read their filtered count and refresh
        /// the coupon list.
        /// </summary>
        private readonly MorePayViewModel _morePayViewModel;
        #endregion

        #region 会员模块字段

        /// <summary>
        /// 查询会员的API
        /// </summary>
        readonly MemberApi _memberApi = new MemberApi();

        /// <summary>
        /// 展示加载中窗口的窗口管理执行器
        /// </summary>
        readonly LoadingShowExecutor _loadingshowexecutor = new LoadingShowExecutor();

        /// <summary>
        /// Set in MemberLoginSuccess from the filtered coupon count. It is published only in
        /// supermarket mode.
        /// </summary>
        public int MemberCoupons;

        /// <summary>
        /// 主区域的请求连接器
        /// </summary>
        public IRegionManager TRegionManager
        {
            get { return _navManager.IRegionManager; }
        }

        /// <summary>
        /// 返回按钮命令
        /// </summary>
        public ICommand ReturnCommand
        {
            // Each command is created on first access and then reused, so bindings always get the
            // same instance.
            get { return returnCommand ?? (returnCommand = new DelegateCommand(Return)); }
        }

        /// <summary>
        /// 加载数据命令
        /// </summary>
        public ICommand LoadCommand
        {
            get { return loadCommand ?? (loadCommand = new DelegateCommand(LoadData)); }
        }

        /// <summary>
        /// 搜索会员命令
        /// </summary>
        public ICommand SearchMemberCommand
        {
            get
            {
                // The command parameter is the typed key. It goes through the async void wrapper
                // because DelegateCommand needs a void handler.
                return searchMemberCommand ?? (searchMemberCommand =
                    new DelegateCommand<string>(QueryMemberAsync));
            }
        }

        /// <summary>
        /// 注册会员命令
        /// </summary>
        public ICommand RegisterMemberCommand
        {
            get { return registerMemberCommand ?? (registerMemberCommand = new DelegateCommand(RegisterMember)); }
        }

        private bool _isCheckMemberLogin; //tabcontrol的会员登录tab
        private bool _isCheckMemberRegistered; //tabcontrol的会员注册tab

        /// <summary>
        /// tabcontrol的会员登录tab
        /// </summary>
        public bool IsCheckMemberLogin
        {
            get { return _isCheckMemberLogin; }
            set
            {
                if (_isCheckMemberLogin == value) return;
                SetProperty(ref _isCheckMemberLogin, value);
            }
        }
        /// <summary>
        /// tabcontrol的会员注册tab
        /// </summary>
        public bool IsCheckMemberRegistered
        {
            get { return _isCheckMemberRegistered; }
            set
            {
                if (_isCheckMemberRegistered == value) return;
                SetProperty(ref _isCheckMemberRegistered, value);
                // Raises a change notification named after ValidatorRegister whenever the register
                // tab is toggled, as the form field setters below also do.
                OnPropertyChanged(() => ValidatorRegister());
            }
        }

        /// <summary>
        /// Restarted on every SearchValue change, so the list search runs only once typing has
        /// paused for 500 ms.
        /// </summary>
        readonly DispatcherTimer _debounceTimer;
        /// <summary>
        /// Turned off briefly while a selected row writes SearchValue, so that programmatic write
        /// does not start a second, list-style search.
        /// </summary>
        bool _enableDebounce = true;
        /// <summary>
        /// Copied from the navigation parameter on each arrival. Routing after a login uses
        /// _originType instead.
        /// </summary>
        private MemberSource _memberSource;
        /// <summary>
        /// The text that produced the current result set. SetMemberList matches against it rather
        /// than SearchValue, which may have changed while the request was awaited.
        /// </summary>
        private string _searchListValue;


        /// <summary>
        /// 会员搜索内容
        /// </summary>
        string searchValue;
        /// <summary>
        /// 会员搜索内容
        /// </summary>
        public string SearchValue
        {
            get { return searchValue; }
            set
            {
                if (string.Equals(searchValue, value, StringComparison.Ordinal))
                    return;
                // Stop and Start together reset the countdown. For example, keys pressed 200 ms
                // apart give a single tick 500 ms after the last key.
                if (SetProperty(ref searchValue, value) && _enableDebounce)
                {
                    _debounceTimer.Stop();
                    _debounceTimer.Start();
                }

                // Clearing the box empties the rows and returns to mode 0 at once, without waiting
                // for the timer.
                if (string.IsNullOrEmpty(value))
                {
                    MemberList.Clear();
                    ShowMode = 0;
                }
            }
        }
        /// <summary>
        /// 显示模式
        /// </summary>
        private int _showMode;
        /// <summary>
        /// 显示模式
        /// </summary>
        public int ShowMode
        {
            set
            {
                if (_showMode == value)
                    return;
                SetProperty(ref _showMode, value);
            }
            get { return _showMode; }
        }
        /// <summary>
        /// 订单扫码提示文字
        /// </summary>
        private bool _freshTextDescVis; 
        /// <summary>
        /// 订单扫码提示文字
        /// </summary>
        public bool FreshTextDescVis
        {
            set
            {
                if (_freshTextDescVis == value)
                    return;
                SetProperty(ref _freshTextDescVis, value);
            }
            get { return _freshTextDescVis; }
        }
        /// <summary>
        /// Setbox底部间距
        /// </summary>
        private string _spMargin = "0,0,0,8";
        /// <summary>
        /// Setbox底部间距
        /// </summary>
        public string SpMargin
        {
            set
            {
                if (string.Equals(_spMargin, value, StringComparison.Ordinal))
                    return;
                SetProperty(ref _spMargin, value);
            }
            get { return _spMargin; }
        }

        /// <summary>
        /// Cleared and refilled in place by SetMemberList, so the bound collection instance stays
        /// the same.
        /// </summary>
        ObservableCollection<MemberMatchList> memberList = new ObservableCollection<MemberMatchList>();
        public ObservableCollection<MemberMatchList> MemberList
        {
            get { return memberList; }
            set
            {
                if (object.Equals(memberList, value))
                    return;
                SetProperty(ref memberList, value);
            }
        }

        MemberMatchList selectMemberItem;
        public MemberMatchList SelectMemberItem
        {
            get { return selectMemberItem; }
            set
            {
                if (object.Equals(selectMemberItem, value))
                    return;
                if (SetProperty(ref selectMemberItem, value) && value != null)
                {
                    // The sequence is: turn debounce off, write the member's phone or number into
                    // the box, start the exact lookup (failures are only logged), and turn
                    // debounce back on 500 ms later on a continuation.
                    _enableDebounce = false;
                    SearchValue = value.MemberNo;
                    SearchMemberAsync(SearchValue).Await(null, e => _logger.Info("会员查询失败：" + e.ToString()));
                    Task.Delay(500)
                        .ContinueWith(t => { _enableDebounce = true; });
                }
            }
        }

        /// <summary>
        /// 会员二维码地址
        /// </summary>
        string _qrCodeAddress;

        string memberPhone;

        public string MemberPhone
        {
            get { return memberPhone; }
            set
            {
                if (string.Equals(memberPhone, value, StringComparison.Ordinal))
                    return;
                SetProperty(ref memberPhone, value);
                OnPropertyChanged(() => ValidatorRegister());
            }
        }

        bool memberSexMan;

        public bool MemberSexMan
        {
            get { return memberSexMan; }
            set
            {
                if (memberSexMan == value)
                    return;
                SetProperty(ref memberSexMan, value);
                OnPropertyChanged(() => ValidatorRegister());
            }
        }

        bool memberSexWoman;

        public bool MemberSexWoman
        {
            get { return memberSexWoman; }
            set
            {
                if (memberSexWoman == value)
                    return;
                SetProperty(ref memberSexWoman, value);
                OnPropertyChanged(() => ValidatorRegister());
            }
        }

        string memberName;

        public string MemberName
        {
            get { return memberName; }
            set
            {
                if (string.Equals(memberName, value, StringComparison.Ordinal))
                    return;
                SetProperty(ref memberName, value);
                OnPropertyChanged(() => ValidatorRegister());
            }
        }

        string birthday;

        public string MemberBirthday
        {
            get { return birthday; }
            set
            {
                if (string.Equals(birthday, value, StringComparison.Ordinal))
                    return;
                // Assigns the field directly and then raises notifications for both the validator
                // name and the property.
                birthday = value;
                OnPropertyChanged(() => ValidatorRegister());
                OnPropertyChanged(() => MemberBirthday);
            }
        }

        /// <summary>
        /// Set to true when a registration is attempted, and back to false at the end of
        /// InitRegMember.
        /// </summary>
        private bool isManualValidator;

        /// <summary>
        /// 开始主动验证
        /// </summary>
        public bool IsManualValidator
        {
            get { return isManualValidator; }
            set
            {
                if (isManualValidator == value)
                    return;
                SetProperty(ref isManualValidator, value);
            }
        }

        private ObservableCollection<MemberLevelModel> _memberLevels;

        /// <summary>
        /// Filled from the local database by LoadMemberLevels. It is cleared in place when
        /// navigating away, which makes PerformMemberRegCmd reload it next time.
        /// </summary>
        public ObservableCollection<MemberLevelModel> memberLevels
        {
            get { return _memberLevels; }
            set
            {
                if (object.Equals(_memberLevels, value))
                    return;
                _memberLevels = value;
                OnPropertyChanged(() => ValidatorRegister());
                OnPropertyChanged(() => ValidatorRegister());
                OnPropertyChanged(() => memberLevels);
            }
        }

        private MemberLevelModel _selectedMemberLevel;

        /// <summary>
        /// ValidatorRegister requires this to be set. Its id becomes memberLevelId in the
        /// registration request.
        /// </summary>
        public MemberLevelModel selectedMemberLevel
        {
            get { return _selectedMemberLevel; }
            set
            {
                if (object.Equals(_selectedMemberLevel, value))
                    return;
                _selectedMemberLevel = value;
                OnPropertyChanged(() => ValidatorRegister());
                OnPropertyChanged(() => ValidatorRegister());
                OnPropertyChanged(() => selectedMemberLevel);
            }
        }

        /// <summary>
        /// 扫码提示Textbox
        /// </summary>
        private bool scanRegVis;

        /// <summary>
        /// True only after InitRegMember obtained a non-blank QR code address.
        /// </summary>
        public bool ScanRegVis
        {
            get { return scanRegVis; }
            set
            {
                if (scanRegVis == value)
                    return;
                SetProperty(ref scanRegVis, value);
            }
        }

        /// <summary>
        /// 扫码进入注册
        /// </summary>
        public ICommand ScanRegisteMemberCommand
        {
            get { return scanRegisteMemberCommand ?? (scanRegisteMemberCommand = new DelegateCommand(ScanRegisteMember)); }
        }

        #endregion

        private DelegateCommand returnCommand, loadCommand;
        DelegateCommand<string> searchMemberCommand;
        private DelegateCommand registerMemberCommand;
        private NavManager _navManager;
        /// <summary>
        /// 顶层窗口服务
        /// </summary>
        private readonly IDispatcherService _dispatcherService;
        private readonly IMemberService _memberService;
        private IEventAggregator _eventAggregator;
        private static readonly NLog.Logger _logger = LogManager.GetCurrentClassLogger();
      
        /// <summary>
        /// 注册会员时用到的窗口
        /// </summary>
        LoadingWindow loadingWindow;
        /// <summary>
        /// Blocks a second registration while one is in flight. It is reset in the finally block.
        /// </summary>
        private bool isRegistering;
        public MemberTabViewModel( NavManager navManager, IDispatcherService dispatcherService, IMemberService memberService, IEventAggregator eventAggregator, MorePayViewModel morePayViewModel)
            : base(null)
        {
            this._navManager = navManager;
            this._dispatcherService = dispatcherService;
            this._memberService = memberService;
            this._eventAggregator = eventAggregator;
            _morePayViewModel = morePayViewModel;

            // A DispatcherTimer raises Tick on the dispatcher it was created on, so the handler
            // can update the bound collection.
            _debounceTimer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(500) };
            _debounceTimer.Tick += DebounceTimer_Tick;
        }

        public void LoadData()
        {

        }

        /// <summary>
        /// Exceptions from the lookup are caught inside SearchMemberAsync, so nothing escapes this
        /// void method.
        /// </summary>
        private async void QueryMemberAsync(string keyValue)
        {
            await SearchMemberAsync(keyValue);
        }

        /// <summary>
        /// Exact member lookup, used by the search command, by row selection and after a
        /// registration. An empty key shows a prompt. A failed response shows the server message.
        /// Null data returns silently, and only a found member reaches SetMember.
        /// </summary>
        private async Task SearchMemberAsync(string keyValue)
        {
            if (keyValue.IsNullOrEmpty())
            {
                ShowToast("请输入会员手机号");
                return;
            }
            try
            {
                var queryMember = await _memberService.SearchMember(keyValue);
                if (!queryMember.Success)
                {
                    ShowToast(queryMember.ReturnMsg);
                    return;
                }

                if (queryMember.Data == null)
                    return;
                SetMember(queryMember.Data);
            }
            catch (Exception ex)
            {
                ExceptionHandler.Handle(ex, "登录会员出错");
                ShowToast(ex.Message);
            }
        }

        /// <summary>
        /// 设置会员到界面
        /// </summary>
        /// <param name="member"></param>
        void SetMember(QueryMemberModel member)
        {
            // The masked identity is set on the model before it is applied to the order.
            member.MaskedUniqueNo = MemberDataHelper.MaskMemberIdentityAuto(member);
            MemberLoginSuccess(member);
        }

        private void DebounceTimer_Tick(object sender, EventArgs e)
        {
            // Stopping the timer makes each pause produce exactly one search. Blank or whitespace
            // text produces none.
            _debounceTimer.Stop();
            if (string.IsNullOrWhiteSpace(searchValue))
            {
                return;
            }
            SearchMemberListAsync(SearchValue).Await(null, a => _logger.Info("查询会员列表异常：" + a.ToString()));
        }

        /// <summary>
        /// 执行会员搜索
        /// </summary>
        /// <returns></returns>
        private async Task SearchMemberListAsync(string searchValue)
        {
            try
            {
                var queryMembers = await _memberService.SearchMemberList(searchValue);
                if (!queryMembers.Success)
                {
                    ShowToast(queryMembers.ReturnMsg);
                    _logger.Info("查询会员列表失败：" + queryMembers.ReturnMsg);
                    ShowMode = 2;
                    return;
                }

                if (queryMembers.Data == null)
                {
                    ShowMode = 2;
                    return;
                }
                if (queryMembers.Data.Records == null || queryMembers.Data.Records.Count == 0)
                {
                    ShowMode = 2;
                    return;
                }

                // Records with a null or empty mobile are dropped here, so rows are built only
                // from members that have a mobile value.
                queryMembers.Data.Records = queryMembers.Data.Records.Where(x => !x.mobile.IsNullOrEmpty()).ToList();
                _searchListValue = searchValue;
                ShowMode = 1;
                SetMemberList(queryMembers.Data.Records);
            }
            catch (Exception ex)
            {
                _logger.Info("查询会员列表异常：" + ex.ToString());
                ShowToast(ex.Message);
            }
        }



        /// <summary>
        /// Builds the rows by case-insensitive matching of the search text against each phone. For
        /// example, with search "138": phone "138" equals it and is shown whole with LeftMatch.
        /// Phone "13812345678" matches at index 0, giving left "138" and center "12345678". Phone
        /// "15013800000" matches at index 3, giving left "150", center "138" and right "00000".
        /// Phone "13900000138" ends with the match, giving left "13900000" and center "138". A
        /// record that matches only its member number shows the full phone with MemberNoMatch, and
        /// one matching neither is skipped.
        /// </summary>
        void SetMemberList(List<MemberRecord> data)
        {
            MemberList.Clear();
            for (int i = 0; i < data.Count; i++)
            {
                MemberMatchList memberItem = new MemberMatchList();
                string memberPhone = !string.IsNullOrWhiteSpace(data[i].mobile) ? data[i].mobile : data[i].memberNo;
                memberItem.LeftMatch = false;
                memberItem.CenterMatch = false;
                memberItem.RightMatch = false;
                memberItem.MemberNo = memberPhone;
                memberItem.LeftText = string.Empty;
                memberItem.CenterText = string.Empty;
                memberItem.RightText = string.Empty;
                //最后一行不用显示竖线
                memberItem.LineIsVis = i == data.Count - 1 ? false : true;
                //完全匹配展示
                if (_searchListValue.Equals(memberPhone) && !string.IsNullOrWhiteSpace(_searchListValue))
                {
                    memberItem.LeftMatch = true;
                    memberItem.LeftText = memberPhone;
                    MemberList.Add(memberItem);
                }
                else
                {
                    //包含 文案前端赋值，界面上显示颜色
                    int index = memberPhone.IndexOf(_searchListValue, StringComparison.OrdinalIgnoreCase);
                    if (index == -1)
                    {
                        //用会员编号匹配
                        if (!string.IsNullOrWhiteSpace(data[i].memberNo)
                            && data[i].memberNo.IndexOf(_searchListValue, StringComparison.OrdinalIgnoreCase) > -1)
                        {
                            memberItem.LeftText = memberPhone; //赋值手机号
                            memberItem.MemberNoMatch = true;
                            MemberList.Add(memberItem);
                        }
                    }
                    else
                    {
                        if (index == 0)
                        {
                            memberItem.LeftMatch = true;
                            memberItem.LeftText = _searchListValue;
                            memberItem.CenterText = memberPhone.Substring(_searchListValue.Length);
                        }
                        else
                        {
                            memberItem.CenterMatch = true;
                            if (index + _searchListValue.Length == memberPhone.Length)
                            {
                                memberItem.LeftText = memberPhone.Substring(0, index);
                                memberItem.CenterText = _searchListValue;
                            }
                            else if (index > 0 && index < memberPhone.Length)
                            {
                                memberItem.LeftText = memberPhone.Substring(0, index);
                                memberItem.CenterText = _searchListValue;
                                memberItem.RightText = memberPhone.Substring(index + _searchListValue.Length);
                            }
                        }

                        MemberList.Add(memberItem);
                    }
                }
            }
        }

        /// <summary>
        /// 登录成功调用
        /// </summary>
        /// <param name="qmModel"></param>
        public void MemberLoginSuccess(QueryMemberModel qmModel)
        {
            OrderViewModel.Instance.ApplyOrderMember(qmModel);
            CloseMemberTab();

            _morePayViewModel.ShowCurrentMemberCoupons();
            // ShowCurrentMemberCoupons runs first so the filtered collection holds this member's
            // coupons before it is counted.
            MemberCoupons = _morePayViewModel.MemberCouponsFilter.Count.ToInt();
            var serConfig = GlobalObject.SaleConfig;
            if (serConfig.BusinessVersion == BusinessVersion.SuperMarket)//超市版
            {
                //超市会员余额还没有接口，会员券有
                _eventAggregator.GetEvent<MemberCouponsCountEvent>().Publish(MemberCoupons);
            }
            else
            {
                _eventAggregator.GetEvent<MemberMoneyVisEvent>().Publish(false);
            }


            // At most one of these acts, because each returns unless _originType matches its own
            // source.
            ToQuickPay(_originType);
            ContinueMemberPay(_originType);
            _eventAggregator.GetEvent<MainMessageEvent>().Publish(new MessageBase(MessageOpType.CancelMemberLoginTab));
            _morePayViewModel.RefreshCouponList();
        }
        private void ContinueMemberPay(MemberSource type)
        {
            if (type != MemberSource.ContinueMemberPay)
                return;
            // Only for the ContinueMemberPay origin. It signals that the interrupted member
            // payment can go on.
            _eventAggregator.GetEvent<ContinueMemberPayEvent>().Publish();
        }
        private void ToQuickPay(MemberSource type)
        {
            if (type != MemberSource.QuickPayBack)
                return;
            // The payment host is shown in MaskHost first. Then PayMain receives the quick
            // checkout view with the member now on the order and the member-pay flag set, and the
            // pay title is updated.
            _navManager.RequestNavigate<PayMainView>("MaskHost", null);
            NavigationParameters parameter = new NavigationParameters();
            parameter.Add("MemberInfo", OrderViewModel.Instance.CurMemberInfo);
            parameter.Add("IsMemberPay", true);
            _navManager.RequestNavigate<QuickMainView>("PayMain", parameter);
            _eventAggregator.GetEvent<PayTitleChangedEvent>().Publish("快速收银");
        }
        public void LoadMemberLevels()
        {
            // Single quotes in the tenant id are doubled because the value is placed inside a
            // quoted SQL literal.
            string tenantId = (Convert.ToString(Pos.Instance.LoginResultInfo.tenantId) ?? string.Empty).Replace("'", "''");
            // Reads the non-deleted levels of this tenant. LevelName is built as "[code name]",
            // for example code "V1" and name "Gold" give "[V1 Gold]", and onlineType is read as
            // the default flag.
            string sql = $@"select id,mlCode,mlName,'[' ||  mlCode || ' ' || mlName ||  ']'  as LevelName ,onlineType as defaultFlag
                            from pos_member_level where tenantId='{tenantId}' and deleteFlag=0";
            var memberBll = new EntityBaseDAL<MemberLevelModel>();
            memberLevels = new ObservableCollection<MemberLevelModel>(memberBll.GetList(sql));
            // The flagged level is preferred, then the first one. With no rows the selection stays
            // null and ValidatorRegister rejects the form.
            selectedMemberLevel = memberLevels.FirstOrDefault(o => o.defaultFlag);
            if (selectedMemberLevel == null)
            {
                selectedMemberLevel = memberLevels.FirstOrDefault();
            }
        }

        private void ScanRegisteMember()
        {
            // Passes the address cached by InitRegMember to the QR registration view. If no
            // address was fetched, the value passed is null.
            NavigationParameters para = new NavigationParameters();
            para.Add("QrCodeAddress", _qrCodeAddress);
            _navManager.RequestNavigate<MembeQrCodeRegView>("MemberTab", para);
        }
        /// <summary>
        /// Validates the form, builds and signs the request, and sends it behind a topmost loading
        /// window. On success it clears the form and logs the member in by phone; on failure it
        /// shows the server message.
        /// </summary>
        private async void RegisterMember()
        {
            // Set before validating so the view can show errors from this attempt on.
            IsManualValidator = true;
            var flag = ValidatorRegister();
            if (flag == false)
            {
                return;
            }

            //防止快速点击注册多次
            if (isRegistering) 
                return;
            isRegistering = true;

            try
            {
                loadingWindow = new LoadingWindow { Tip = "会员注册中" };
                // Sex is coded "0" when unset, "1" for woman and "2" for man. If both boxes are
                // true, man wins because it is checked last.
                string sex = "0";
                if (this.MemberSexWoman)
                    sex = "1";
                if (this.MemberSexMan)
                    sex = "2";
                SaveMemberModel member = new SaveMemberModel
                {
                    id = Common.Share.IdWorker.Instance.nextId(),
                    mname = memberName,
                    sex = sex,
                    storeId = Pos.Instance.LoginResultInfo.storeId.ToString(),
                    mobile = MemberPhone,
                    memberLevelId = selectedMemberLevel.id,
                    cardMedia = "0",
                    cryType = "0",
                    ageGroup = "100",
                    isSolar = true,
                    timestamp = DateTimeUtil.GetTimeStampMilliseconds(),
                    birthdayStr = MemberBirthday
                };

                // Must run after the model is built, because the signature covers the model's
                // timestamp and mobile.
                Md5Pwd(member);

                loadingWindow.ShowTopmost();
                var registerInfo = await _memberService.RegisterMember(member);

                // The window closes before either branch, so a toast is never hidden behind it.
                loadingWindow.Close();
                if (registerInfo.Success)
                {
                    // The phone is captured before Clear empties MemberPhone. The lookup then logs
                    // the new member in, which closes the panel.
                    string phone = MemberPhone;
                    ShowToast("会员注册成功");
                    Clear();
                    await SearchMemberAsync(phone);
                }
                else
                {
                    MemberFail(registerInfo);
                }
            }
            catch (Exception ex)
            {
                // Closes the loading window if the failure came after it was created.
                loadingWindow?.Close();
                ExceptionHandler.Handle(ex, "会员注册出错");
                ShowToast(ex.Message);
            }
            finally
            {
                isRegistering = false;
            }
        }
        /// <summary>
        /// Resets the form and selects the first level, not the default-flagged one. Because
        /// CheckChange compares the selection against the first level, a cleared form counts as
        /// unchanged.
        /// </summary>
        private void Clear()
        {
            MemberName = string.Empty;
            MemberPhone = string.Empty;
            MemberBirthday = string.Empty;
            MemberSexMan = false;
            MemberSexWoman = false;
            if (memberLevels.IsNotNullAndEmpty())
            {
                selectedMemberLevel = memberLevels.FirstOrDefault();
            }
        }
        private void MemberFail(ResponseBase response)
        {
            ShowToast(response.ReturnMsg);
        }
        /// <summary>
        /// Builds a dictionary of an 8-character random nonce, the timestamp, and the mobile and
        /// member number when they are non-empty. It signs the dictionary with a fixed key through
        /// GetSign and stores the result in member.sign.
        /// </summary>
        private void Md5Pwd(SaveMemberModel member)
        {
            var commonMethods = new CommonMethods();
            string nonce = commonMethods.GetRandomString(8, true, true, true, false, "");
            string timestamp = member.timestamp;

            IDictionary<string, string> dictParm = new Dictionary<string, string>();

            dictParm["nonce"] = nonce;
            // This timestamp is the same value that was set on the model.
            dictParm[nameof(member.timestamp)] = timestamp;
            if (!string.IsNullOrEmpty(member.mobile))
            {
                dictParm[nameof(member.mobile)] = member.mobile;
            }
            if (!string.IsNullOrEmpty(member.memberNo))
            {
                dictParm[nameof(member.memberNo)] = member.memberNo;
            }
            member.sign = commonMethods.GetSign(dictParm, "<API_SIGN_KEY>", true);
        }


        /// <summary>
        /// Checks only the mobile format and the level selection, shows a message for the first
        /// failure, and returns false. Name, birthday and sex are not checked.
        /// </summary>
        public bool ValidatorRegister()
        {
            if (!ValidatorHelper.IsMobile(MemberPhone))
            {
                ShowToast("请输入正确的手机号");
                return false;
            }

            if (selectedMemberLevel == null)
            {
                ShowToast("请选择会员等级");
                return false;
            }

            return true;
        }

        /// <summary>
        /// 注册界面扫码
        /// </summary>
        public async void InitRegMember()
        {
            //获取二维码地址
            ScanRegVis = false;
            try
            {
                var trema = await _memberService.MemberQrCodeAddress();
                if (trema.Success && !string.IsNullOrWhiteSpace(trema.Data))
                {
                    _qrCodeAddress = trema.Data;
                    ScanRegVis = true;
                }
            }
            catch (Exception ex)
            {
                _logger.Info("获取会员二维码地址异常：" + ex.ToString());
            }
            IsManualValidator = false;
        }
        private void Return()
        {
            // A confirmation is asked only on the register tab when the form holds data. Any
            // answer other than yes keeps the panel open.
            if (IsCheckMemberRegistered && CheckChange())
            {
                bool? result = XMessageBox.ShowMiveDorYesCancel("未完成会员注册，请确认是否退出?", "确认退出?");
                if (result != true)
                {
                    return;
                }
            }
            CloseMemberTab();
            _eventAggregator.GetEvent<MainMessageEvent>().Publish(new MessageBase(MessageOpType.CancelMemberLoginTab));
        }

        /// <summary>
        /// Supermarket mode navigates its right pane back to the pay home view. Other modes close
        /// the FreshMember mask and then the main mask host.
        /// </summary>
        private void CloseMemberTab()
        {
            var serConfig = GlobalObject.SaleConfig;
            if (serConfig.BusinessVersion == BusinessVersion.SuperMarket)//超市版
            {
                _navManager.RequestNavigate<PayHomeView>("SuperMarket_Right", null);
            }
            else
            {
                _navManager.CloseMask("FreshMemberMain");
                _navManager.CloseMask("MaskHost");
            }
        }
        /// <summary>
        /// True if any text field is non-empty, if a sex is ticked, or if the level differs from
        /// the first in the list.
        /// </summary>
        private bool CheckChange()
        {
            bool isChange = false;
            if (!string.IsNullOrEmpty(MemberName)) isChange = true;
            if (!string.IsNullOrEmpty(MemberPhone)) isChange = true;
            if (!string.IsNullOrEmpty(MemberBirthday)) isChange = true;
            if (selectedMemberLevel != memberLevels.FirstOrDefault()) isChange = true;
            if (MemberSexMan || MemberSexWoman) isChange = true;
            return isChange;
        }


        #region 导航
        /// <summary>
        /// Reads the MemberOriginal parameter; when it is missing, the enum's default value is
        /// used. The register origin opens the register tab, loads levels and fetches the QR
        /// address, and leaves _originType as it was. Any other origin opens the login tab and
        /// becomes _originType, which later drives routing after a login.
        /// </summary>
        public async void OnNavigatedTo(NavigationContext navigationContext)
        {
            MemberSource memberSource;
            navigationContext.Parameters.TryGetValue("MemberOriginal", out memberSource);
            _memberSource = memberSource;

            //如果是从快捷键进入会员注册界面
            if (memberSource == MemberSource.MemberReg)
            {
                IsCheckMemberRegistered = true;
                IsCheckMemberLogin = false;
                LoadMemberLevels();
                InitRegMember();

            }
            else
            {
                IsCheckMemberLogin = true;
                _originType = memberSource;
                ShowMode = 0;
                if (_originType == MemberSource.FreshMember)
                {
                    FreshTextDescVis = false;
                    SpMargin = "0,0,0,16";
                    _eventAggregator.GetEvent<MemberLoginViewFocusEvent>().Publish();
                }
            }

            // Restaurant mode lets MemberCloseEvent trigger Return. OnNavigatedFrom unsubscribes
            // under the same condition, so the two stay paired.
            if (GlobalObject.SaleConfig.BusinessVersion == BusinessVersion.Restaurant)//餐饮模式
            {
                _eventAggregator.GetEvent<MemberCloseEvent>().Subscribe(Return);

            }
        }
        /// <summary>
        /// Always true, so Prism reuses this instance and its state on every navigation here.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        /// <summary>
        /// Resets the form and the search. Emptying SearchValue also clears the rows and restarts
        /// the timer, whose tick then skips the blank text.
        /// </summary>
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            Clear();
            SearchValue = string.Empty;
            ShowMode = 0;
            if (memberLevels != null && memberLevels.Any())
            {
                // Emptied in place so that PerformMemberRegCmd reloads the levels the next time
                // the register tab is used.
                memberLevels.Clear();
            }
            var serConfig = GlobalObject.SaleConfig;
            if (serConfig.BusinessVersion == BusinessVersion.Restaurant)//餐饮模式
            {
                _eventAggregator.GetEvent<MemberCloseEvent>().Unsubscribe(Return);
            }
        }
        #endregion

        #region 注册/登录切换
        /// <summary>
        /// The login origin, set in OnNavigatedTo and read by ToQuickPay and ContinueMemberPay.
        /// </summary>
        private MemberSource _originType;
        private DelegateCommand memberRegCmd;

        /// <summary>
        /// 会员Fresh注册命令
        /// </summary>
        public ICommand MemberRegCmd
        {
            get { return memberRegCmd ?? (memberRegCmd = new DelegateCommand(PerformMemberRegCmd)); }
        }
        /// <summary>
        /// Switches to the register tab. Levels load only when none are held, but the QR address is
        /// fetched again on every switch.
        /// </summary>
        private void PerformMemberRegCmd()
        {
            IsCheckMemberLogin = false;
            if (memberLevels == null || !memberLevels.Any())
            {
                LoadMemberLevels();
            }
            InitRegMember();
        }
        DelegateCommand memberLoginCmd;

        /// <summary>
        /// 会员Fresh登录命令
        /// </summary>
        public ICommand MemberLoginCmd
        {
            get { return memberLoginCmd ?? (memberLoginCmd = new DelegateCommand(PerformMemberLoginCmd)); }
        }

        /// <summary>
        /// Switches to the login tab and publishes an event named for focusing the login view.
        /// </summary>
        private void PerformMemberLoginCmd()
        {
            IsCheckMemberLogin = true;
            _eventAggregator.GetEvent<MemberLoginViewFocusEvent>().Publish();
        }
        #endregion
        /// <summary>
        /// Backing field for ScanRegisteMemberCommand, which is created on first access.
        /// </summary>
        private DelegateCommand scanRegisteMemberCommand;
    }
}
