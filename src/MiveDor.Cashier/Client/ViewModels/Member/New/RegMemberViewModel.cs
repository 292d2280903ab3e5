/*
 * Registers a new member from a form of phone, name, sex, birthday and level. Levels are loaded
 * once, in the constructor, from the local pos_member_level table for the logged-in tenant, and
 * the default-flagged level is preselected. Each navigation in fetches the scan-registration QR
 * address and shows the scan button only when it is non-blank. RegisterMember validates the form,
 * builds a SaveMemberModel, signs it in Md5Pwd and calls the service behind a loading window. On
 * success it clears the form and publishes MemberRegisterSuccessEvent with the phone, which
 * LoginMemberViewModel then looks up exactly. Leaving the page resets the form.
 */
using MiveDor.Cashier.Client.Views;
using MiveDor.Cashier.Client.Views.MemberView;
using MiveDor.Cashier.Client.Views.MemberView.New.RegisterLogin;
using MiveDor.Cashier.Common.Share;
using MiveDor.Cashier.Core.Event;
using MiveDor.Cashier.Data.DAL;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Global;
using MiveDor.Cashier.Infrastructure.Helper;
using MiveDor.Cashier.Infrastructure.Http.Request;
using MiveDor.Cashier.Infrastructure.Model;
using MiveDor.Cashier.Interfaces;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Model.Member.Profile;
using MiveDor.Cashier.Model.RegisterModel;
using MiveDor.Cashier.Service.Interface;
using MiveDor.Cashier.UI.Controls;
using MiveDor.Cashier.UI.View.Extensions;
using Prism.Commands;
using Prism.Events;
using Prism.Logging;
using Prism.Regions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Timers;
using System.Windows;
using System.Windows.Input;
using Thread = System.Threading.Thread;
using System.Collections.ObjectModel;
using MiveDor.Cashier.Client.Mask;
using NLog;
using MiveDor.Cashier.DLL;
using System.Windows.Threading;
using IDispatcherService = MiveDor.Cashier.Interfaces.IDispatcherService;
using MiveDor.Cashier.Model.Context;
using System.Net.NetworkInformation;
using System.Management;

namespace MiveDor.Cashier.Client.ViewModels.Member.New
{
    public class RegMemberViewModel : MiveDorViewModelBase, INavigationAware
    {
        #region 绑定属性

        private string memberPhone;
        /// <summary>
        /// 会员手机号
        /// </summary>
        public string MemberPhone
        {
            get { return memberPhone; }
            set
            {
                if (string.Equals(memberPhone, value, StringComparison.Ordinal))
                {
                    return;
                }

                SetProperty(ref memberPhone, value);
            }
        }

        /// <summary>
        /// The two sex flags are independent; RegisterMember decides what happens when both or
        /// neither are set.
        /// </summary>
        private bool memberSexMan;
        /// <summary>
        /// 会员性别男
        /// </summary>
        public bool MemberSexMan
        {
            get { return memberSexMan; }
            set
            {
                if (memberSexMan == value)
                {
                    return;
                }

                SetProperty(ref memberSexMan, value);
            }
        }

        private bool _memberSexWoman;
        /// <summary>
        /// 会员性别女
        /// </summary>
        public bool MemberSexWoman
        {
            get { return _memberSexWoman; }
            set
            {
                if (_memberSexWoman == value)
                {
                    return;
                }

                SetProperty(ref _memberSexWoman, value);
            }
        }

        private string memberName;
        /// <summary>
        /// 会员姓名
        /// </summary>
        public string MemberName
        {
            get { return memberName; }
            set
            {
                if (string.Equals(memberName, value, StringComparison.Ordinal))
                {
                    return;
                }

                SetProperty(ref memberName, value);
            }
        }

        /// <summary>
        /// Passed on unparsed as birthdayStr, so whatever text the view puts here is what is sent.
        /// </summary>
        private string _memberBirthday;
        /// <summary>
        /// 会员生日
        /// </summary>
        public string MemberBirthday
        {
            get { return _memberBirthday; }
            set
            {
                if (string.Equals(_memberBirthday, value, StringComparison.Ordinal))
                {
                    return;
                }

                _memberBirthday = value;
                OnPropertyChanged(nameof(MemberBirthday));
            }
        }

        private ObservableCollection<MemberLevelModel> _memberLevels;
        public ObservableCollection<MemberLevelModel> memberLevels
        {
            get { return _memberLevels; }
            set
            {
                if (Equals(_memberLevels, value))
                {
                    return;
                }

                _memberLevels = value;
                OnPropertyChanged(nameof(memberLevels));
            }
        }

        private MemberLevelModel _selectedMemberLevel;
        /// <summary>
        /// 会员等级
        /// </summary>
        public MemberLevelModel selectedMemberLevel
        {
            get { return _selectedMemberLevel; }
            set
            {
                if (Equals(_selectedMemberLevel, value))
                {
                    return;
                }

                _selectedMemberLevel = value;
                OnPropertyChanged(nameof(selectedMemberLevel));
            }
        }
        #endregion



        #region Command
        private DelegateCommand registerMemberCommand;
        /// <summary>
        /// 会员注册
        /// </summary>
        public ICommand RegisterMemberCommand
        {
            get
            {
                return registerMemberCommand ??
                       (registerMemberCommand = new DelegateCommand(RegisterMember));
            }
        }


        private readonly NavManager _navManager;
        private readonly IDispatcherService _dispatcherService;
        private readonly IMemberService _memberService;
        private readonly IEventAggregator _eventAggregator;

        /// <summary>
        /// 扫码注册会员二维码地址
        /// </summary>
        private string _qrCodeAddress;
        private MiveDor.Cashier.Model.Enums.MemberSource _originType;

        /// <summary>
        /// Hidden at the start of every visit, and shown only after a non-blank QR address arrives.
        /// </summary>
        private bool scanRegVis;
        /// <summary>
        /// 扫码注册按钮可见性
        /// </summary>
        public bool ScanRegVis
        {
            get { return scanRegVis; }
            set
            {
                if (scanRegVis == value)
                {
                    return;
                }
                SetProperty(ref scanRegVis, value);
            }
        }

        private
            DelegateCommand<string>
            jumpOrExitScanRegistePageCommand;

        private DelegateCommand
            scanRegisteMemberCommand;

        private LoadingWindow
            loadingWindow;
        /// <summary>
        /// 扫码注册按钮
        /// </summary>
        public ICommand ScanRegisteMemberCommand
        {
            get
            {
                return scanRegisteMemberCommand ?? (scanRegisteMemberCommand = new DelegateCommand(ScanRegisteMember));
            }
        }

        #endregion

        #region QRCode

        /// <summary>
        /// Set to true when a registration is attempted, and back to false on each navigation in or
        /// out; Clear leaves it unchanged.
        /// </summary>
        private bool isManualValidator;
        /// <summary>
        /// 手动触发验证
        /// </summary>
        public bool IsManualValidator
        {
            get
            {
                return isManualValidator;
            }
            set
            {
                if (isManualValidator == value)
                {
                    return;
                }

                SetProperty(ref isManualValidator, value);
            }
        }

        public IRegionManager TRegionManager { get; }

        #endregion
        public RegMemberViewModel(NavManager navManager,
            IDispatcherService dispatcherService,
            IMemberService memberService,
            IEventAggregator eventAggregator)
        {
            _navManager = navManager;
            _dispatcherService = dispatcherService;
            _memberService = memberService;
            _eventAggregator = eventAggregator;
            // Runs once per instance and reads Pos.Instance.LoginResultInfo, so login must have
            // finished before this view model is built.
            LoadMemberLevels();
        }

        /// <summary>
        /// Hands the stored address to MembeQrCodeRegView in MemberTab under the key its view model
        /// reads.
        /// </summary>
        private void ScanRegisteMember()
        {
            var parameters = new NavigationParameters();
            parameters.Add("QrCodeAddress", _qrCodeAddress);
            _navManager.RequestNavigate<MembeQrCodeRegView>("MemberTab", parameters);
        }

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        /// <summary>
        /// Resets to the first level, not to the default-flagged one LoadMemberLevels chose. For
        /// example, if the default is the second level, the first is selected after leaving.
        /// </summary>
        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            MemberName = string.Empty;
            MemberPhone = string.Empty;
            MemberBirthday = string.Empty;
            if (memberLevels.IsNotNullAndEmpty())
            {
                selectedMemberLevel = memberLevels.FirstOrDefault();
            }

            IsManualValidator = false;
        }

        /// <summary>
        /// If the request fails, _qrCodeAddress keeps any value from an earlier visit, but the
        /// button stays hidden.
        /// </summary>
        public async void OnNavigatedTo(NavigationContext navigationContext)
        {
            MemberSource temp;
            navigationContext.Parameters.TryGetValue("MemberOriginal", out temp);
            _originType = temp;

            ScanRegVis = false;
            //获取会员注册二维码地址
            var res = await _memberService.MemberQrCodeAddress();
            if (res.Success && !string.IsNullOrWhiteSpace(res.Data))
            {
                _qrCodeAddress = res.Data;
                ScanRegVis = true;
            }

            IsManualValidator = false;
        }



        /// <summary>
        /// 加载会员等级列表
        /// </summary>
        private void LoadMemberLevels()
        {
            // Columns are aliased to MemberLevelModel names, and onlineType is read as
            // defaultFlag. LevelName joins code and name with the standard || operator. For
            // example, code V1 and name Gold give [V1 Gold]. Deleted levels are excluded.
            var sql = $@"select id,mlCode,mlName,'[' ||  mlCode || ' ' || mlName ||  ']'  as LevelName ,onlineType as defaultFlag
                            from pos_member_level where tenantId='{Pos.Instance.LoginResultInfo.tenantId}' and deleteFlag=0";
            EntityBaseDAL<MemberLevelModel> memberLevelDal = new EntityBaseDAL<MemberLevelModel>();
            memberLevels = new ObservableCollection<MemberLevelModel>(memberLevelDal.GetList(sql));
            // Prefers the default-flagged level and falls back to the first one. With an empty
            // table the selection stays null, and ValidatorRegister then blocks registration.
            selectedMemberLevel = memberLevels.FirstOrDefault(o => { return o.defaultFlag; });
            if (selectedMemberLevel == null)
            {
                selectedMemberLevel = memberLevels.FirstOrDefault();
            }
        }

        /// <summary>
        /// Validation happens before anything is built or shown. A new loading window is created
        /// for each attempt and closed once the service call returns.
        /// </summary>
        private async void RegisterMember()
        {
            IsManualValidator = true;
            if (!ValidatorRegister())
            {
                return;
            }
            loadingWindow = new LoadingWindow { Tip = "会员注册中" };
            // The sex code is 0 when neither flag is set, 1 for woman and 2 for man. The man check
            // runs last, so it wins when both are set.
            string memberSex = "0";
            if (MemberSexWoman)
            {
                memberSex = "1";
            }
            if (MemberSexMan)
            {
                memberSex = "2";
            }
            // The id is generated on the client. The record's timestamp taken here is also the one
            // used in the signature.
            SaveMemberModel member = new SaveMemberModel
            {
                id = IdWorker.Instance.nextId(),
                mname = memberName,
                sex = memberSex,
                storeId = Pos.Instance.LoginResultInfo.storeId.ToString(),
                mobile = MemberPhone,
                memberLevelId = selectedMemberLevel.id,
                cardMedia = "0",
                cryType = "0",
                ageGroup = "100",
                isSolar = true,
                timestamp = DateTimeUtil.GetTimeStampMilliseconds(),
                birthdayStr = this.MemberBirthday,
            };

            // Signing must follow the initializer, because it reads the model's timestamp and
            // mobile.
            Md5Pwd(member);
            loadingWindow.ShowTopmost();
            var memberInfo = await _memberService.RegisterMember(member);
            loadingWindow.Close();
            if (memberInfo.Success)
            {
                // The phone is captured before Clear empties MemberPhone, and the captured value
                // is published afterwards.
                var query = MemberPhone;
                ShowToast("会员注册成功");
                Clear();
                _eventAggregator.GetEvent<MemberRegisterSuccessEvent>().Publish(query);
            }
            else
            {
                MemberFail(memberInfo);
            }
        }

        /// <summary>
        /// Same reset as OnNavigatedFrom, minus the IsManualValidator reset.
        /// </summary>
        private void Clear()
        {
            MemberName = string.Empty;
            MemberPhone = string.Empty;
            MemberBirthday = string.Empty;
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
        /// Builds a parameter map of an 8-character random nonce and the model's timestamp, adds
        /// mobile and memberNo only when non-empty, and stores the resulting signature in
        /// member.sign. The nonce is local to this call.
        /// </summary>
        private void Md5Pwd(SaveMemberModel member)
        {
            CommonMethods common = new CommonMethods();
            //随机字符串
            var nonce = common.GetRandomString(8, true, true, true, false, "");
            //时间戳
            var timestamp = member.timestamp;
            //参数
            IDictionary<string, string> param = new System.Collections.Generic.Dictionary<string, string>();
            param["nonce"] = nonce;
            param["timestamp"] = timestamp;
            if (!string.IsNullOrEmpty(member.mobile))
            {
                param["mobile"] = member.mobile;
            }
            if (!String.IsNullOrEmpty(member.memberNo))
            {
                param["memberNo"] = member.memberNo;
            }
            member.sign = common.GetSign(param, "<APP_SECRET>", isSkipEmpty: true);
        }
        /// <summary>
        /// Checks only the phone format and that a level is selected, stopping at the first failure
        /// with a toast. Name, sex and birthday are not checked.
        /// </summary>
        public bool ValidatorRegister()
        {
            if (!ValidatorHelper.IsMobile(memberPhone))
            {
                ShowToast("请输入正确的手机号");
                return false;
            }
            if (this.selectedMemberLevel == null)
            {
                ShowToast("请选择会员等级");
                return false;
            }
            return true;
        }
    }
}
