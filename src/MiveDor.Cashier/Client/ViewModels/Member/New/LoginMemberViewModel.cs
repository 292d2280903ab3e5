/*
 * Looks up members to log them in, in two ways. Each edit of SearchValue restarts a 500 ms
 * DispatcherTimer. When it fires, SearchMemberListAsync runs a fuzzy search, and SetMemberList
 * turns the records into MemberMatchList rows whose text is split around the matched term for
 * highlighting. Picking a row, running SearchMemberCommand, or receiving
 * MemberRegisterSuccessEvent runs the exact lookup SearchMemberAsync instead. A found member is
 * masked and published in MemberLoginEvent together with the source read at navigation. Both paths
 * share ShowMode, which switches the view between the scan image, the result list and the
 * no-member state.
 */
using NLog;
using MiveDor.Cashier.Client.Mask;
using MiveDor.Cashier.Client.ViewModels.Pay.Home;
using MiveDor.Cashier.Core.Event;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Http.Request;
using MiveDor.Cashier.Interfaces;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.Member.Profile;
using MiveDor.Cashier.Service.Interface;
using Prism.Commands;
using Prism.Events;
using Prism.Logging;
using Prism.Regions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Windows.Threading;
using MiveDor.Cashier.Model.Context;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;

namespace MiveDor.Cashier.Client.ViewModels.Member.New
{
    public class LoginMemberViewModel : MiveDorViewModelBase, INavigationAware
    {
        #region Command

        private DelegateCommand<string> searchMemberCommand;
        /// <summary>
        /// One-shot debounce timer. Each edit of SearchValue stops and restarts it, and the tick
        /// handler stops it again, so one list search runs per 500 ms pause in typing. It ticks on
        /// the dispatcher of the thread that created it.
        /// </summary>
        private readonly DispatcherTimer _debounceTimer;

        public ICommand SearchMemberCommand
        {
            get
            {
                // Created on first read and reused afterwards. The command parameter is the key
                // handed to the exact lookup, and an empty key only shows a toast.
                return searchMemberCommand ?? (searchMemberCommand = new DelegateCommand<string>(QueryMemberAsync));
            }
        }
        #endregion

        private readonly NavManager _navManager;
        private readonly IDispatcherService _dispatcherService;
        private readonly IMemberService _memberService;
        private readonly IEventAggregator _eventAggregator;
        public enum ShowType
        {
            SacnImage,
            MemberList,
            NotMember
        }

        /// <summary>
        /// 显示模式
        /// 0 扫码
        /// 1 列表
        /// 2 无会员
        /// </summary>
        private int _showMode;
        /// <summary>
        /// Every assignment in this class writes a ShowType value cast to int.
        /// </summary>
        public int ShowMode
        {
            get { return _showMode; }
            set
            {
                if (_showMode == value)
                {
                    return;
                }

                SetProperty(ref _showMode, value);
            }
        }

        /// <summary>
        /// Source of the current visit, read from the MemberOriginal navigation parameter. It
        /// travels with the member in MemberLoginEvent, and FaceMemberQuery also turns on the face
        /// description text.
        /// </summary>
        private MiveDor.Cashier.Model.Enums.MemberSource _originType;

        #region 绑定属性
        private string searchValue;
        /// <summary>
        /// 会员手机号
        /// </summary>
        public string SearchValue
        {
            get { return searchValue; }
            set
            {
                if (string.Equals(searchValue, value, StringComparison.Ordinal))
                {
                    return;
                }

                // Restarting the timer makes the search run 500 ms after the last change. For
                // example, typing 138 and then 1381 within 300 ms gives a single search for 1381.
                // While _enableDebounce is false, as right after a row is picked, the text changes
                // without scheduling a list search.
                if (SetProperty(ref searchValue, value) && _enableDebounce) 
                {
                    // 重置计时器
                    _debounceTimer.Stop();
                    _debounceTimer.Start();
                }

                // Emptying the box drops the old rows and returns to the scan image. The timer may
                // still have been started above, but its tick returns early on blank text.
                if (string.IsNullOrEmpty(value))
                {
                    MemberList.Clear();
                    ShowMode = (int)ShowType.SacnImage;
                }
            }
        }
        /// <summary>
        /// Term of the last list search that returned records. SetMemberList splits rows around
        /// this value rather than around the current text, which may have changed while the request
        /// was running.
        /// </summary>
        private string _searchListValue;

        private ObservableCollection<MemberMatchList> memberList;

        public ObservableCollection<MemberMatchList> MemberList
        {
            get { return memberList; }
            set
            {
                if (Equals(memberList, value))
                {
                    return;
                }

                SetProperty(ref memberList, value);
            }
        }

        private MemberMatchList selectMemberItem;

        public MemberMatchList SelectMemberItem
        {
            get { return selectMemberItem; }
            set
            {
                if (Equals(selectMemberItem, value))
                {
                    return;
                }

                if (SetProperty(ref selectMemberItem, value))
                {
                    // A picked row writes its display value into the box and runs the exact lookup
                    // on it. Debounce is switched off first so this write does not start another
                    // list search, and it is switched back on 500 ms later. The lookup is not
                    // awaited; the second callback passed to Await logs any exception it receives.
                    if (value != null)
                    {
                        _enableDebounce = false;
                        SearchValue = value.MemberNo;
                        SearchMemberAsync(SearchValue).Await(null, (ex) =>
                         {
                             _logger.Info("会员查询失败：" + ex.ToString());
                         });
                        Task.Delay(500).ContinueWith(t => { _enableDebounce = true; });
                    }
                }
            }
        }

        private bool _freshTextDescVis;

        /// <summary>
        /// 刷脸信息描述可见性
        /// </summary>
        public bool FreshTextDescVis
        {
            get { return _freshTextDescVis; }
            set
            {
                if (_freshTextDescVis == value)
                {
                    return;
                }

                SetProperty(ref _freshTextDescVis, value);
            }
        }

        #endregion I

        private readonly MiveDor.Cashier.Client.ViewModels.Pay.Home.PayHomeViewModel _payHomeViewModel;

        public LoginMemberViewModel(NavManager navManager,
            IDispatcherService dispatcherService,
            IMemberService memberService,
            IOperationCheck operationCheck,
            PayHomeViewModel payHomeViewModel,
            IEventAggregator eventAggregator)
        {
            _navManager = navManager;
            _dispatcherService = dispatcherService;
            _memberService = memberService;
            _payHomeViewModel = payHomeViewModel;
            _eventAggregator = eventAggregator;
            // A registration elsewhere publishes the new phone number, and OnRegisterSuccess looks
            // it up exactly so the member is found without typing.
            _eventAggregator.GetEvent<MemberRegisterSuccessEvent>().Subscribe(OnRegisterSuccess);
            _debounceTimer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(500) };
            _debounceTimer.Tick += DebounceTimer_Tick;
        }

        /// <summary>
        /// The handler unsubscribes itself while handling and subscribes again afterwards, so one
        /// registration success is handled at a time. The phone passed in is used for an exact lookup.
        /// </summary>
        private async void OnRegisterSuccess(string obj)
        {
            _eventAggregator.GetEvent<MemberRegisterSuccessEvent>().Unsubscribe(OnRegisterSuccess);
            try
            {
                await SearchMemberAsync(obj);
            }
            finally
            {
                // Because this is in finally, the subscription is restored even if the lookup
                // throws.
                _eventAggregator.GetEvent<MemberRegisterSuccessEvent>().Subscribe(OnRegisterSuccess);
            }
        }

        private bool _enableDebounce = true;
        private static readonly NLog.Logger _logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Stops the timer first so it fires once per restart, and skips blank text. The list
        /// search is started without awaiting.
        /// </summary>
        private void DebounceTimer_Tick(object sender, EventArgs e)
        {
            _debounceTimer.Stop();
            if (string.IsNullOrWhiteSpace(searchValue))
            {
                return;
            }
            SearchMemberListAsync(SearchValue).Await(null, (ex) => _logger.Info("查询会员列表异常：" + ex.ToString()));
        }

        /// <summary>
        /// Fuzzy list search. An unsuccessful response toasts its message and switches to the
        /// no-member view, and so does missing data or an empty record list. On success, records
        /// without a mobile are dropped, the term is kept and the list view is filled. A thrown
        /// exception is logged and toasted, and ShowMode and the rows are left as they were.
        /// </summary>
        private async Task SearchMemberListAsync(string searchValue)
        {
            try
            {
                var response = await _memberService.SearchMemberList(searchValue);
                if (!response.Success)
                {
                    ShowToast(response.ReturnMsg);
                    _logger.Info("查询会员列表失败：" + response.ReturnMsg);
                    ShowMode = (int)ShowType.NotMember;
                    return;
                }
                if (response.Data == null)
                {
                    ShowMode = (int)ShowType.NotMember;
                    return;
                }
                if (response.Data.Records == null || response.Data.Records.Count == 0)
                {
                    ShowMode = (int)ShowType.NotMember;
                    return;
                }
                // If every record lacks a mobile, the list view is still shown, with no rows.
                response.Data.Records = response.Data.Records.Where(x => !x.mobile.IsNullOrEmpty()).ToList();
                // This must be set before SetMemberList, which reads it for every row.
                _searchListValue = searchValue;
                ShowMode = (int)ShowType.MemberList;
                SetMemberList(response.Data.Records);
            }
            catch (System.Exception ex)
            {
                _logger.Info("查询会员列表异常：" + ex.ToString());
                ShowToast(ex.Message);
            }
        }

        /// <summary>
        /// Rebuilds the bound list in place. Each record is shown by its mobile, or by its member
        /// number when the mobile is blank. The matched part goes into LeftText, CenterText or
        /// RightText, and a flag marks which part is highlighted. Records whose display text and
        /// member number both miss the term are left out.
        /// </summary>
        private void SetMemberList(List<MemberRecord> data)
        {
            this.MemberList.Clear();
            for (int i = 0; i < data.Count; i++)
            {
                MemberMatchList member = new MemberMatchList();
                string memberString = !string.IsNullOrWhiteSpace(data[i].mobile) ? data[i].mobile : data[i].memberNo;
                member.LeftMatch = false;
                member.CenterMatch = false;
                member.RightMatch = false;
                member.MemberNo = memberString;
                member.LeftText = string.Empty;
                member.CenterText = string.Empty;
                member.RightText = string.Empty;
                member.LineIsVis = i != data.Count - 1 ? true : false;
                if (_searchListValue.Equals(memberString) && !string.IsNullOrWhiteSpace(_searchListValue))
                {
                    member.LeftMatch = true;
                    member.LeftText = memberString;
                }
                else
                {
                    // Case-insensitive position of the term. For mobile 13812345678, term 138
                    // gives 0, so Left is 138 and Center is 12345678. Term 5678 gives 7, and 7 + 4
                    // equals the length 11, so Left is 1381234 and the matched Center is 5678.
                    // Term 234 gives 4, so Left is 1381, the matched Center is 234 and Right is
                    // 5678.
                    int indexCount = memberString.IndexOf(_searchListValue, StringComparison.OrdinalIgnoreCase);
                    if (indexCount == -1)
                    {
                        // 比较会员号
                        if (!string.IsNullOrWhiteSpace(data[i].memberNo) &&
                            data[i].memberNo.IndexOf(_searchListValue, StringComparison.OrdinalIgnoreCase) > -1)
                        {
                            member.LeftText = memberString;
                            member.MemberNoMatch = true;
                            MemberList.Add(member);
                        }
                        continue;
                    }
                    else if (indexCount == 0)
                    {
                        member.LeftMatch = true;
                        // The term is shown as typed, not as the substring taken from the text.
                        member.LeftText = _searchListValue;
                        member.CenterText = memberString.Substring(_searchListValue.Length);
                    }
                    else
                    {
                        member.CenterMatch = true;
                        if (indexCount + _searchListValue.Length == memberString.Length)
                        {
                            member.LeftText = memberString.Substring(0, indexCount);
                            member.CenterText = _searchListValue;
                        }
                        else if (indexCount > 0 && indexCount < memberString.Length)
                        {
                            member.LeftText = memberString.Substring(0, indexCount);
                            member.CenterText = _searchListValue;
                            member.RightText = memberString.Substring(indexCount + _searchListValue.Length);
                        }
                    }
                    MemberList.Add(member);
                }
            }
        }

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        /// <summary>
        /// Clearing SearchValue also empties the list through its setter.
        /// </summary>
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            SearchValue = string.Empty;
            ShowMode = (int)ShowType.SacnImage;
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            MiveDor.Cashier.Model.Enums.MemberSource temp;
            // If the parameter is absent, temp keeps the enum's default value, and that value
            // becomes the source.
            navigationContext.Parameters.TryGetValue("MemberOriginal", out temp);
            _originType = temp;
            // A fresh collection on each visit, so rows from an earlier visit are gone before
            // anything is typed.
            MemberList = new ObservableCollection<MemberMatchList>();
            ShowMode = (int)ShowType.SacnImage;
            // Only ever set to true; a later visit from another source leaves it on.
            if (_originType == MiveDor.Cashier.Model.Enums.MemberSource.FaceMemberQuery)
            {
                FreshTextDescVis = true;
            }
        }

        /// <summary>
        /// DelegateCommand&lt;string&gt; needs a void method, so this async void wrapper awaits the
        /// lookup.
        /// </summary>
        private async void QueryMemberAsync(string keyValue)
        {
            await SearchMemberAsync(keyValue);
        }

        /// <summary>
        /// Exact lookup. An unsuccessful response toasts its message, and a successful one without
        /// data does nothing. Otherwise the member is published. Exceptions go to ExceptionHandler,
        /// and their message is toasted.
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
                var response = await _memberService.SearchMember(keyValue);
                if (!response.Success)
                {
                    ShowToast(response.ReturnMsg);
                    return;
                }
                if (response.Data == null)
                {
                    return;
                }
                SetMember(response.Data);
            }
            catch (System.Exception ex)
            {
                ExceptionHandler.Handle(ex, "登录会员出错");
                ShowToast(ex.Message);
            }
        }

        /// <summary>
        /// Fills MaskedUniqueNo before publishing. Subscribers receive the member and _originType
        /// together as one tuple.
        /// </summary>
        private
            void
            SetMember(MiveDor.Cashier.Model.QueryMemberModel member)
        {
            member.MaskedUniqueNo = Model.Context.MemberDataHelper.MaskMemberIdentityAuto(member);
            _eventAggregator.GetEvent<MemberLoginEvent<Model.QueryMemberModel, MiveDor.Cashier.Model.Enums.MemberSource>>()
                  .Publish(new Tuple<Model.QueryMemberModel, MiveDor.Cashier.Model.Enums.MemberSource>(member, _originType));
        }
    }
}
