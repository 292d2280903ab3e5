/*
 * Backs the main window's top bar: clock and greeting, staff role, a device-activation countdown,
 * and the visibility of the menu button and the fresh-goods search box. Most commands forward
 * keyboard and entry actions to the PayMentViewModel resolved in the constructor, or open views
 * through NavManager, mostly into the "MaskHost" region. LoadedCmd is the entry point: it
 * subscribes to event-aggregator messages, fills the role fields and starts a one-minute
 * DispatcherTimer that refreshes the time and activation state. The search control arrives through
 * FreshSearchLoadedCmd and is kept in a field, so the focus and exit-search helpers do nothing
 * until it has loaded.
 */
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using MiveDor.Cashier.Client.Assests;
using MiveDor.Cashier.Client.Mask;
using MiveDor.Cashier.Client.Views;
using MiveDor.Cashier.Client.Views.Activation;
using MiveDor.Cashier.Client.Views.Head;
using MiveDor.Cashier.Client.Views.NavigationBar;
using MiveDor.Cashier.Client.Views.Offline.Message;
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Common.Event;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Common.Model;
using MiveDor.Cashier.Core.Event;
using MiveDor.Cashier.Data;
using MiveDor.Cashier.Infrastructure.Global;
using MiveDor.Cashier.Infrastructure.Helper;
using MiveDor.Cashier.Infrastructure.Invocation;
using MiveDor.Cashier.Infrastructure.Model;
using MiveDor.Cashier.Interfaces;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.Enum;
using MiveDor.Cashier.UI.Controls.CustomText;
using MiveDor.Cashier.UI.View.Extensions;
using Prism.Commands;
using Prism.Events;
using Prism.Ioc;
using Prism.Mvvm;
using Prism.Regions;
using TKeyboard.Share;
using NLog;

namespace MiveDor.Cashier.Client.ViewModels.NavigationBar
{
    /// <summary>
    /// 主界面顶部导航栏
    /// </summary>
    public class MainTopBarViewModel : BindableBase
    {
        /// <summary>
        /// Exposes the region manager owned by NavManager; this class keeps no region manager of
        /// its own.
        /// </summary>
        public IRegionManager TRegionManager => _navManager.IRegionManager;
        # region 属性

        private readonly PayMentViewModel _payMentViewModel;
        private readonly IContainerProvider _containerProvider;
        private readonly IEventAggregator _eventAggregator;

        /// <summary>
        /// 导航
        /// </summary>
        private readonly NavManager _navManager;

        /// <summary>
        /// The live search text control. It is null until FreshSearchLoadedCmd runs, and it is
        /// replaced whenever the control loads again, so every use must go through this field
        /// rather than a cached copy.
        /// </summary>
        FreshSearchText freshSearchText;
        /// <summary>
        /// 自动打开
        /// </summary>
        private bool _isAutoOpen;

        public bool IsAutoOpen
        {
            get { return _isAutoOpen; }
            set
            {
                // Every setter in this class follows the same pattern: an unchanged value returns
                // early so no PropertyChanged event is raised.
                if (_isAutoOpen == value)
                {
                    return;
                }
                _isAutoOpen = value;
                OnPropertyChanged(nameof(IsAutoOpen));
            }
        }
        private bool _isAiMode;
        public bool IsAiMode
        {
            get { return _isAiMode; }
            set
            {
                if (_isAiMode == value)
                {
                    return;
                }
                _isAiMode = value;
                OnPropertyChanged(nameof(IsAiMode));
            }
        }

        /// <summary>
        /// 当前月日
        /// </summary>
        private string _monthDay;

        public string MonthDay
        {
            get { return _monthDay; }
            set
            {
                // An ordinal comparison treats two nulls as equal and differs on case, so "abc" to
                // "ABC" counts as a change.
                if (string.Equals(_monthDay, value, StringComparison.Ordinal))
                {
                    return;
                }
                _monthDay = value;
                OnPropertyChanged(nameof(MonthDay));
            }
        }
        /// <summary>
        /// Set to Visible only when the sale configuration is the Fresh business version, both on
        /// load and after a 点餐 member-select message; otherwise it is Collapsed.
        /// </summary>
        private Visibility _freshSearchVisibility;

        public Visibility FreshSearchVisibility
        {
            get { return _freshSearchVisibility; }
            set
            {
                if (_freshSearchVisibility == value)
                {
                    return;
                }
                _freshSearchVisibility = value;
                OnPropertyChanged(nameof(FreshSearchVisibility));
            }
        }

        /// <summary>
        /// 当前小时分钟
        /// </summary>
        private string _hourMin;

        public string HourMin
        {
            get { return _hourMin; }
            set
            {
                if (string.Equals(_hourMin, value, StringComparison.Ordinal))
                {
                    return;
                }
                _hourMin = value;
                OnPropertyChanged(nameof(HourMin));
            }
        }

        /// <summary>
        /// 职位
        /// </summary>
        private string _position;

        public string Position
        {
            get { return _position; }
            set
            {
                if (string.Equals(_position, value, StringComparison.Ordinal))
                {
                    return;
                }
                _position = value;
                OnPropertyChanged(nameof(Position));
            }
        }

        /// <summary>
        /// 是否为管理员
        /// </summary>
        private bool _isManager;

        public bool IsManager
        {
            get { return _isManager; }
            set
            {
                if (_isManager == value)
                {
                    return;
                }
                _isManager = value;
                OnPropertyChanged(nameof(IsManager));
            }
        }

        /// <summary>
        /// 收银台名称
        /// </summary>
        private string _storeName;

        public string StoreName
        {
            get { return _storeName; }
            set
            {
                if (string.Equals(_storeName, value, StringComparison.Ordinal))
                {
                    return;
                }
                _storeName = value;
                OnPropertyChanged(nameof(StoreName));
            }
        }

        /// <summary>
        /// 员工ID
        /// </summary>
        private string _staffID;

        public string StaffID
        {
            get { return _staffID; }
            set
            {
                if (string.Equals(_staffID, value, StringComparison.Ordinal))
                {
                    return;
                }
                _staffID = value;
                OnPropertyChanged(nameof(StaffID));
            }
        }

        /// <summary>
        /// 日期
        /// </summary>
        private string _showDate;

        public string ShowDate
        {
            get { return _showDate; }
            set
            {
                if (string.Equals(_showDate, value, StringComparison.Ordinal))
                {
                    return;
                }
                _showDate = value;
                OnPropertyChanged(nameof(ShowDate));
            }
        }

        /// <summary>
        /// 重打小票命令
        /// </summary>
        public DelegateCommand DownCommand { get; }

        /// <summary>
        /// 通知中心界面命令
        /// </summary>
        private DelegateCommand _navShowModelCommand;

        public DelegateCommand NavShowModelCommand
        {
            get => _navShowModelCommand;
            set
            {
                if (object.Equals(_navShowModelCommand, value)) return;
                _navShowModelCommand = value;
                OnPropertyChanged(nameof(NavShowModelCommand));
            }
        }

        /// <summary>
        /// Hidden at load, which keeps the button's layout space; a MenuShow message switches it
        /// between Visible and Hidden.
        /// </summary>
        private Visibility _menuBtnVisibility;

        public Visibility MenuBtnVisibility
        {
            get { return _menuBtnVisibility; }
            set
            {
                if (_menuBtnVisibility == value)
                {
                    return;
                }
                _menuBtnVisibility = value;
                OnPropertyChanged(nameof(MenuBtnVisibility));
            }
        }

        private Visibility _searchVisibilityValue;

        /// <summary>
        /// A private backing property; its setter also raises the change for SearchVisibility so
        /// bindings on the public name see writes made here.
        /// </summary>
        private Visibility _searchVisibility
        {
            get { return _searchVisibilityValue; }
            set
            {
                if (_searchVisibilityValue == value)
                {
                    return;
                }
                _searchVisibilityValue = value;
                OnPropertyChanged(nameof(SearchVisibility));
                // The private name is notified as well, although WPF bindings only see public
                // properties.
                OnPropertyChanged(nameof(_searchVisibility));
            }
        }

        private Visibility _goodsSearchVisibility;
        public Visibility SearchVisibility
        {
            get
            {
                return _searchVisibility;
            }
            set
            {
                // The comparison reads through the getter, so it checks the same backing value the
                // private property guards.
                if (SearchVisibility == value)
                {
                    return;
                }
                _searchVisibility = value;
                // The goods-search panel follows the search box only when the control exists and
                // already holds text. For example, setting Visible with the box empty, or setting
                // Collapsed, both collapse the goods panel.
                if(freshSearchText!=null&&!string.IsNullOrEmpty(freshSearchText.Text)&& value== Visibility.Visible)
                {
                    GoodsSearchVisibility = Visibility.Visible;
                }
                else
                {
                    GoodsSearchVisibility = Visibility.Collapsed;
                }
                OnPropertyChanged(nameof(SearchVisibility));
            }
        }
        public Visibility GoodsSearchVisibility
        {
            get { return _goodsSearchVisibility; }
            set
            {
                if (_goodsSearchVisibility == value)
                {
                    return;
                }
                _goodsSearchVisibility = value;
                OnPropertyChanged(nameof(GoodsSearchVisibility));
            }
        }

        public DelegateCommand MenuCommand { get; }
        public DelegateCommand LoadedCmd { get; }
        public DelegateCommand ChangeAccountCmd { get; }
        public DelegateCommand LockScreenCommand { get; }
        public DelegateCommand MinCommand { get; }
        public DelegateCommand LabelPrintCommand { get; }
        public DelegateCommand ExitCommand { get; }

        /// <summary>
        /// Each read builds a new DelegateCommand around Delete, so a binding gets a different
        /// instance every time it reads the property.
        /// </summary>
        public DelegateCommand DeleteCommand
        {
            get { return new DelegateCommand(Delete); }
        }

        #endregion

        /// <summary>
        /// This and the following ICommand properties have private setters and are assigned once in
        /// the constructor.
        /// </summary>
        private ICommand _activationCmd;

        public ICommand ActivationCmd
        {
            get { return _activationCmd; }
            private set
            {
                if (object.Equals(_activationCmd, value))
                    return;
                _activationCmd = value;
                OnPropertyChanged(nameof(ActivationCmd));
            }
        }

        private ICommand _doEnterCommand;

        public ICommand DoEnterCommand
        {
            get { return _doEnterCommand; }
            private set
            {
                if (object.Equals(_doEnterCommand, value))
                    return;
                _doEnterCommand = value;
                OnPropertyChanged(nameof(DoEnterCommand));
            }
        }

        private ICommand _realSearchCommand;

        public ICommand RealSearchCommand
        {
            get { return _realSearchCommand; }
            private set
            {
                if (object.Equals(_realSearchCommand, value))
                    return;
                _realSearchCommand = value;
                OnPropertyChanged(nameof(RealSearchCommand));
            }
        }

        private ICommand _freshSearchLoadedCmd;

        public ICommand FreshSearchLoadedCmd
        {
            get { return _freshSearchLoadedCmd; }
            private set
            {
                if (object.Equals(_freshSearchLoadedCmd, value))
                    return;
                _freshSearchLoadedCmd = value;
                OnPropertyChanged(nameof(FreshSearchLoadedCmd));
            }
        }

        private ICommand _closeCheckCommand;

        public ICommand CloseCheckCommand
        {
            get { return _closeCheckCommand; }
            private set
            {
                if (object.Equals(_closeCheckCommand, value))
                    return;
                _closeCheckCommand = value;
                OnPropertyChanged(nameof(CloseCheckCommand));
            }
        }

        private ICommand _netCheckCommand;

        public ICommand NetCheckCommand
        {
            get { return _netCheckCommand; }
            private set
            {
                if (object.Equals(_netCheckCommand, value))
                    return;
                _netCheckCommand = value;
                OnPropertyChanged(nameof(NetCheckCommand));
            }
        }

        private ICommand _switchOffline;

        public ICommand SwitchOfflineCommand
        {
            get { return _switchOffline; }
            private set
            {
                if (object.Equals(_switchOffline, value))
                    return;
                _switchOffline = value;
                OnPropertyChanged(nameof(SwitchOfflineCommand));
            }
        }

        private ICommand _moveUpCommand;

        public ICommand MoveUpCommand
        {
            get { return _moveUpCommand; }
            private set
            {
                if (object.Equals(_moveUpCommand, value))
                    return;
                _moveUpCommand = value;
                OnPropertyChanged(nameof(MoveUpCommand));
            }
        }

        private ICommand _moveDownCommand;

        public ICommand MoveDownCommand
        {
            get { return _moveDownCommand; }
            private set
            {
                if (object.Equals(_moveDownCommand, value))
                    return;
                _moveDownCommand = value;
                OnPropertyChanged(nameof(MoveDownCommand));
            }
        }

        private ICommand _moveLeftCommand;

        public ICommand MoveLeftCommand
        {
            get { return _moveLeftCommand; }
            private set
            {
                if (object.Equals(_moveLeftCommand, value))
                    return;
                _moveLeftCommand = value;
                OnPropertyChanged(nameof(MoveLeftCommand));
            }
        }

        private ICommand _moveRightCommand;

        public ICommand MoveRightCommand
        {
            get { return _moveRightCommand; }
            private set
            {
                if (object.Equals(_moveRightCommand, value))
                    return;
                _moveRightCommand = value;
                OnPropertyChanged(nameof(MoveRightCommand));
            }
        }

        /// <summary>
        /// True when the device is activated, and also while local time has not yet been checked.
        /// ActivationMethod uses it to skip the activation screen.
        /// </summary>
        private bool _isActivation;

        public bool IsActivation
        {
            get { return _isActivation; }
            set
            {
                if (_isActivation == value)
                {
                    return;
                }
                _isActivation = value;
                OnPropertyChanged(nameof(IsActivation));
            }
        }

        /// <summary>
        /// Empty when activated, "去激活" when expired, "剩余N天" when at least a day remains, otherwise
        /// an hours:minutes countdown.
        /// </summary>
        private string _remainingTime;

        public string RemainingTime
        {
            get { return _remainingTime; }
            set
            {
                if (string.Equals(_remainingTime, value, StringComparison.Ordinal))
                    return;
                _remainingTime = value;
                OnPropertyChanged(nameof(RemainingTime));
            }
        }

        private ActivationStatus _activationStatus;

        public ActivationStatus ActivationStatus
        {
            get { return _activationStatus; }
            set
            {
                if (_activationStatus == value)
                {
                    return;
                }
                _activationStatus = value;
                OnPropertyChanged(nameof(ActivationStatus));
            }
        }

        /// <summary>
        /// 菜品面板
        /// </summary>
        /// <param name="containerProvider"></param>
        /// <param name="eaAggregator"></param>
        /// <param name="navManager"></param>
        public MainTopBarViewModel(IContainerProvider containerProvider,
                   IEventAggregator eaAggregator, NavManager navManager)
        {
            _navManager = navManager;
            // Resolved once from GlobalContainer, not from the injected container; the move,
            // delete, enter and close-result commands all act on this instance.
            _payMentViewModel = GlobalContainer.Resolve<PayMentViewModel>();
            _containerProvider = containerProvider;
            _eventAggregator = eaAggregator;

            LoadedCmd = new DelegateCommand(LoadedCmdMethod);
            MenuCommand = new DelegateCommand(MenuCommandMethod);
            ChangeAccountCmd = new DelegateCommand(ChangeAccountMethod);
            LockScreenCommand = new DelegateCommand(LockScreenMethod);
            LabelPrintCommand = new DelegateCommand(LabelPrintMethod);
            ActivationCmd = new DelegateCommand(ActivationMethod);
            // Generic commands receive the binding's CommandParameter, here the search box text.
            DoEnterCommand = new DelegateCommand<string>(DoEnterMethod);
            RealSearchCommand = new DelegateCommand<string>(RealSearchMethod);
            FreshSearchLoadedCmd = new DelegateCommand<FreshSearchText>(FreshSearchLoadedMethod);
            CloseCheckCommand = new DelegateCommand(CloseMaskViewMethod);
            MinCommand = new DelegateCommand(MinMethod);
            ExitCommand = new DelegateCommand(ExitMethod);
            NetCheckCommand = new DelegateCommand(NetCheckMethod);
            SwitchOfflineCommand = new DelegateCommand(SwitchOfflineMethod);
            MoveUpCommand = new DelegateCommand(MoveUpMethod);
            MoveDownCommand = new DelegateCommand(MoveDownMethod);
            MoveLeftCommand = new DelegateCommand(MoveLeftMethod);
            MoveRightCommand = new DelegateCommand(MoveRightMethod);
        }

        private void MoveLeftMethod()
        {
            // A null ModifyNumCommand makes the key a no-op through the null-conditional call;
            // left passes "0" and right passes "1".
            _payMentViewModel.ModifyNumCommand?.Execute("0");
        }

        private void MoveRightMethod()
        {
            _payMentViewModel.ModifyNumCommand?.Execute("1");
        }

        private void MoveUpMethod()
        {
            _payMentViewModel.MoveUpMethod();
        }

        private void MoveDownMethod()
        {
            _payMentViewModel.MoveDownMethod();
        }

        private void SwitchOfflineMethod()
        {
            // The only navigation here that targets the "OfflineNotice" region instead of
            // "MaskHost".
            _navManager.RequestNavigate<UserExitOfflineView>("OfflineNotice");
        }

        private void NetCheckMethod()
        {
            _navManager.RequestNavigate<NetworkCheckView>("MaskHost");
        }

        /// <summary>
        /// A true argument always shows the search box. A false one collapses it only when the
        /// control exists and its text is exactly one character long; for example "a" collapses it,
        /// while "" or "ab" leave it as it is.
        /// </summary>
        private void OnMainSearch(bool obj)
        {
            // 如果界面限制查询框则显示
            if (obj == true)
            {
                freshSearchText.SearchVisibility = Visibility.Visible;
            }
            else if (!(freshSearchText == null || string.IsNullOrEmpty(freshSearchText.Text)) && freshSearchText.Text.Length <= 1)
            {
                freshSearchText.SearchVisibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// 关闭遮罩
        /// </summary>
        private void CloseMaskViewMethod()
        {
            // Forwards to PayMentViewModel to close its pay-result mask.
            _payMentViewModel.ClosePayResultView();
        }

        public void Delete()
        {
            // 菜品面板删除
            _payMentViewModel.DeleteCommand.Execute();
        }

        /// <summary>
        /// 商品查询快速搜索初始化加载
        /// </summary>
        /// <param name="text"></param>
        private void FreshSearchLoadedMethod(FreshSearchText text)
        {
            // 断网之后原controls控件没有销毁
            // 断网重新连接之后,交班对象text是新的控件指针，赋值新控件指针后，需要重新聚焦，否则扫码聚焦不了
            // 更换选中的控件后重新聚焦
            freshSearchText = text;
            // Focus is set again right away so that scanner input reaches the newly assigned
            // control.
            SetFreshSearchTextFocus();
        }

        /// <summary>
        /// 设置查询框，用于扫码设置对焦状态
        /// </summary>
        public void SetFreshSearchTextFocus()
        {
            // Focus is skipped while no control has loaded yet.
            if (freshSearchText != null)
            {
                freshSearchText.SetFocus();
            }
        }

        public void SetIsAiMode(bool isAiMode)
        {
            IsAiMode = isAiMode;
        }

        /// <summary>
        /// 退出查询模式
        /// </summary>
        public void ExitSearch()
        {
            if (freshSearchText != null)
            {
                // The search is cleared first, then focus returns to the box so the next scan
                // lands there.
                freshSearchText.ExitSearch();

                SetFreshSearchTextFocus();
            }
        }


        /// <summary>
        /// 商品查询编辑框回车事件
        /// </summary>
        private void DoEnterMethod(string str)
        {
            //提示框弹出时候不能点击led 对应商品
            if (SearchVisibility != Visibility.Visible)
            {
                // The work is queued on the UI thread. The activation check is awaited before the
                // entry reaches PayMentViewModel.DoEnter, and ExitSearch then clears the box and
                // refocuses it.
                InvocationHelper.DispatchInUiThreadAsync(async () =>
                    {
                        var ai = _containerProvider.Resolve<IOperationCheck>();
                        await ai.ActivetionCheck();
                        _payMentViewModel.DoEnter(str);
                        ExitSearch();
                    });
            }
        }

        /// <summary>
        /// 商品查询编辑框改变事件
        /// </summary>
        /// <param name="str"></param>
        private async void RealSearchMethod(string str)
        {
            // Shows the goods-search panel for any non-empty text and collapses it for null or "".
            // It then awaits SearchReal on a PayMentViewModel resolved from GlobalContainer at
            // call time.
            if (!string.IsNullOrEmpty(str))
            {
                GoodsSearchVisibility = Visibility.Visible;
            }
            else
            {
                GoodsSearchVisibility = Visibility.Collapsed;
            }
            // 商品查询编辑框改变
            await GlobalContainer.Resolve<PayMentViewModel>().SearchReal(str);
        }

        /// <summary>
        /// 快捷激活功能
        /// </summary>
        private async void ActivationMethod()
        {
            // Already activated, or not yet checked, means there is nothing to activate.
            if (IsActivation == true) return;


            // The activation check is awaited before the activation view opens, and the current
            // ActivationStatus is passed to it under the key "Status".
            var ai = GlobalContainer.Resolve<IOperationCheck>();
            await ai.ActivetionCheck();
            var param = new NavigationParameters();
            param.Add("Status", ActivationStatus);
            _navManager.RequestNavigate<ActivatMainView>("MaskHost", param);
        }

        /// <summary>
        /// 打印标签功能
        /// </summary>
        private void LabelPrintMethod()
        {
            // 打印标签功能
            var dialog = new SelectLabelPrintView();
            // The label-printing selection dialog is shown modally above a topmost mask.
            dialog.ShowDialogTopmostMask();
        }

        public void MinMethod()
        {
            // Resolves the main window from the container and minimizes it only if resolution
            // returned a window.
            var mw = _containerProvider.Resolve<MainView>();
            if (mw != null)
                mw.WindowState = WindowState.Minimized;
        }

        private void ExitMethod()
        {
            // 退出应用程序
            var dialog = new ExitConfirmDialog();
            // Only an explicit true confirms; false or null from the dialog leaves the application
            // running.
            var confirm = dialog.ShowDialogTopmostMask();
            if (confirm == true)
            {
                var mw = _containerProvider.Resolve<MainView>();
                if (mw != null)
                    mw.WindowState = WindowState.Minimized;
                // The window is minimized before Pos.Instance.Exit runs.
                Pos.Instance.Exit();
            }
        }

        private void LockScreenMethod()
        {
            // Calls the Win32 LockWorkStation function, which locks the Windows session rather
            // than just this application.
            Win32Func.LockWorkStation();
        }

        private void LoadedCmdMethod()
        {
            // Starts as activated; the ShowCurrentTimer call at the end of this method computes
            // the real state.
            this.IsActivation = true;
            MenuBtnVisibility = Visibility.Hidden;
            // 普通模式不支持扫商品条码
            if (GlobalObject.SaleConfig.BusinessVersion == BusinessVersion.Fresh)
            {
                // Only the Fresh business version shows the search box for scanning goods
                // barcodes.
                FreshSearchVisibility = Visibility.Visible;
            }
            else
            {
                FreshSearchVisibility = Visibility.Collapsed;
            }

            SetFreshSearchTextFocus();
            SearchVisibility = Visibility.Collapsed;
            // All three events route to OnHideMenu, which branches on the message's OpType.
            _eventAggregator.GetEvent<HideLeftNavMessageEvent>().Subscribe(OnHideMenu);
            _eventAggregator.GetEvent<ShellMessageEvent>().Subscribe(OnHideMenu);
            _eventAggregator.GetEvent<LeftMenuEvent>().Subscribe(OnHideMenu);

            _eventAggregator.GetEvent<MainMessageEvent>().Subscribe(OnGetFocus);
            _eventAggregator.GetEvent<MainGetFocusEvent>().Subscribe(OnModulesGetFocus);

            // The role name and admin flag come from the global user info; ChapterSuccess messages
            // refresh them later.
            Position = Global.UserInfo.cashierRoleName;
            IsManager = Global.UserInfo.IsAdmin();

            // 每分钟刷新时间和激活状态
            if (_showTimeTimer == null)
            {
                // The null check creates the timer once, so repeated Loaded commands do not add
                // extra Tick handlers or timers.
                _showTimeTimer = new DispatcherTimer();
                _showTimeTimer.Tick += ShowCurrentTimer;
                // 60 * 1000 ms is one minute, so the clock shows minute resolution and can lag by
                // up to a minute.
                _showTimeTimer.Interval = TimeSpan.FromMilliseconds(60 * 1000);
                _showTimeTimer.Start();
            }
            // Runs once immediately so the clock, greeting and activation state are filled before
            // the first tick.
            ShowCurrentTimer(null, null);
        }

        private void ChangeAccountMethod()
        {
            _navManager.RequestNavigate<ChangeAccountView>("MaskHost");
        }

        private void MenuCommandMethod()
        {
            _navManager.RequestNavigate<CategoryMenuView>("MaskHost");
        }

        #region 计算当前时间

        /// <summary>
        /// 更改时间
        /// </summary>
        private void ShowTime()
        {
            // Chooses the greeting from the current hour: 6-8, 9-11, 12-13, 14-17, and everything
            // else (18-5).
            var date = DateTime.Now;
            var hour = date.Hour;
            if (hour >= 6 && hour < 9)
            {
                _payMentViewModel.GreetText = "早上好";
            }
            else if (hour >= 9 && hour < 12)
            {
                _payMentViewModel.GreetText = "上午好";
            }
            else if (hour >= 12 && hour < 14)
            {
                _payMentViewModel.GreetText = "中午好";
            }
            else if (hour >= 12 && hour < 18)
            {
                // Hours 12 and 13 are caught by the previous branch, so this one only handles 14
                // to 17; for example hour 15 gives "下午好", while hour 3 falls to the else.
                _payMentViewModel.GreetText = "下午好";
            }
            else
            {
                _payMentViewModel.GreetText = "晚上好";
            }
            // Both fields are zero-padded to two digits; on 3 May at 9:07 this gives "05月03日" and
            // "09:07".
            MonthDay = date.Month.ToString().PadLeft(2, '0') + "月" + date.Day.ToString().PadLeft(2, '0') + "日";
            HourMin = date.Hour.ToString().PadLeft(2, '0') + ":" + date.Minute.ToString().PadLeft(2, '0');
        }

        /// <summary>
        /// Created lazily in LoadedCmdMethod; its Tick runs ShowCurrentTimer on the dispatcher
        /// thread.
        /// </summary>
        DispatcherTimer _showTimeTimer;

        /// <summary>
        /// Timer Tick handler; also called directly with null arguments on load.
        /// </summary>
        private void ShowCurrentTimer(object sender, EventArgs e)
        {
            ShowTime();
            ActivationStatusChange();
        }

        /// <summary>
        /// Derives ActivationStatus, RemainingTime and IsActivation from ShareData. It uses elapsed
        /// Environment.TickCount since the local time check, not DateTime.Now, so changing the
        /// system clock does not move the countdown.
        /// </summary>
        public void ActivationStatusChange()
        {
            // 尚未校验本地时间时先按激活处理，校验完成后重新计算
            if (ShareData.CheckStartTickCount == 0)
            {
                IsActivation = true;

                // CheckLoaclTime is given this method as its callback, so the calculation runs
                // again once the check has completed.
                DateTimeUtil.CheckLoaclTime(() => { ActivationStatusChange(); });
                return;
            }

            // Elapsed milliseconds since the local time check; int.MaxValue marks an overflowed
            // span.
            int ticktimespan = 0; // 设置一个需要同步的timespan预留值
            if (ShareData.AppUsetimeOver24day)
            {
                // 过24天
                ticktimespan = int.MaxValue;
            }
            else
            {
                //checker计算
                ticktimespan = Environment.TickCount
                    - ShareData.CheckStartTickCount;
                // Environment.TickCount is a signed int of milliseconds that wraps negative after
                // about 24.9 days of uptime. A negative difference therefore sets the persistent
                // over-24-days flag.
                if (ticktimespan < 0)
                {
                    // 过24天了
                    ShareData.AppUsetimeOver24day = true;
                    ticktimespan = int.MaxValue;
                }
            }

            // 按照设备是否激活来更新组件的状态
            if (ShareData.IsActivation == true)
            {
                // 更改为激活状态 跳过计算
                this.ActivationStatus = ActivationStatus.Activated;
                // An activated device skips the expiry maths; the status shows no countdown.
                this.RemainingTime = "";
                IsActivation = true;

                return;
            }

            // From here on the device is not activated, so the activation button becomes
            // available.
            IsActivation = false;

            // 识别超时
            if (ShareData.AppUsetimeOver24day)
            {
                // Past the 24-day limit, elapsed time can no longer be measured, so a
                // non-activated device is treated as expired.
                this.ActivationStatus = ActivationStatus.Expired;
                this.RemainingTime = "去激活";

                return;
            }

            // Estimated current time: the verified start time plus the elapsed ticks.
            var tickDateTime = ShareData.CheckStartDateTime.AddMilliseconds(ticktimespan);

            var dateSpan = ShareData.DeviceExpireDate - tickDateTime;

            // Zero or negative time left means expired, so an expiry at exactly this moment
            // already counts.
            if (dateSpan.TotalMilliseconds <= 0)
            {
                this.ActivationStatus = ActivationStatus.Expired;
                this.RemainingTime = "去激活";

                return;
            }

            if (dateSpan.TotalDays >= 1)
            {
                this.ActivationStatus = ActivationStatus.Warning;
                // Days are rounded up: 2.3 days left shows "剩余3天", and exactly 1.0 day shows
                // "剩余1天".
                this.RemainingTime = $"剩余{Math.Ceiling(dateSpan.TotalDays).ToString("N0")}天";

                return;
            }

            this.ActivationStatus = ActivationStatus.Middle;
            // Under a day the hours are floored and the minutes within the hour are ceiled, both
            // padded to two digits; 5 h 20.4 min left shows "05:21".
            this.RemainingTime =
                $"{Math.Floor(dateSpan.TotalHours).ToString("N0").PadLeft(2, '0')}:{Math.Ceiling(dateSpan.TotalMinutes % 60).ToString("N0").PadLeft(2, '0')}";
        }

        #endregion

        /// <summary>
        /// 获取最外层【主界面】得到输入焦点
        /// </summary>
        private void OnModulesGetFocus()
        {
            // 只有生鲜模式设置查询框对焦状态
            if (GlobalObject.SaleConfig.BusinessVersion == BusinessVersion.Normal)
            {
                // Only the Normal business version skips refocusing; any other version clears the
                // search and focuses the box.
                return;
            }

            ExitSearch();
            SetFreshSearchTextFocus();
        }

        /// <summary>
        /// 子控件传递消息让【主界面】得到输入焦点
        /// </summary>
        /// <param name="message"></param>
        private void OnGetFocus(MessageBase message)
        {
            // Other MainMessageEvent operation types are ignored.
            if (message.OpType == MessageOpType.MainSetFocus)
            {
                OnModulesGetFocus();
            }
        }

        /// <summary>
        /// 处理菜单显示、交班成功和会员选择消息
        /// </summary>
        /// <param name="message"></param>
        private void OnHideMenu(MessageBase message)
        {
            // 设置菜单按钮show或者hidden
            if (message.OpType == MessageOpType.MenuShow)
            {
                // A null Params or an array of the wrong length is ignored.
                var isHideMenu = message.Params;
                if (isHideMenu != null && isHideMenu.Length == 1)
                {
                    // Params[0] is cast to bool; true shows the menu button and false hides it.
                    if ((bool)isHideMenu[0])
                    {
                        MenuBtnVisibility = Visibility.Visible;
                    }
                    else
                    {
                        // Hidden rather than Collapsed keeps the button's space in the layout.
                        MenuBtnVisibility = Visibility.Hidden;
                    }
                }
            }

            // 交班成功
            if (message.OpType == MessageOpType.ChapterSuccess)
            {
                var isSuccess = message.Params;
                if (isSuccess != null && isSuccess.Length == 1)
                {
                    // After a successful shift handover, the role and admin flag are read again
                    // and the activation display is recomputed.
                    if ((bool)isSuccess[0])
                    {
                        Position = Global.UserInfo.cashierRoleName;
                        IsManager = Global.UserInfo.IsAdmin();
                        // 用户信息改变后更新组件状态
                        ActivationStatusChange();
                    }
                }
            }
            // 会员id更新了之后显示商品查询界面
            if (message.OpType == MessageOpType.MemberSelect)
            {
                var isHideMenu = message.Params;
                if (isHideMenu != null && isHideMenu.Length == 1 && isHideMenu[0] != null)
                {
                    // Params[0] is cast to MenuType. Only the 点餐 menu can show the search box, and
                    // then only in the Fresh version, where ExitSearch also clears and refocuses
                    // it.
                    if ((MenuType)isHideMenu[0] == MenuType.点餐)
                    {
                        if (GlobalObject.SaleConfig.BusinessVersion == BusinessVersion.Fresh)
                        {
                            FreshSearchVisibility = Visibility.Visible;
                            ExitSearch();
                        }
                        else
                        {
                            FreshSearchVisibility = Visibility.Collapsed;
                        }
                    }
                    else
                    {
                        // Any other menu type hides the search box regardless of business version.
                        FreshSearchVisibility = Visibility.Collapsed;
                    }
                }
            }
        }

        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
    }
}
