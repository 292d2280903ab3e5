/*
 * Drives the member registration form, optionally binding a physical card. InitRegisterMember
 * resets the form and loads member levels from the local database. EntityCardCheck loads card
 * batches from the server, and InitCardMediaInfo copies the chosen batch's media, card id and
 * level into the form and fetches a card number. RegisterMember validates, fills fixed fields,
 * signs the request, sends it, and on success resets the form and publishes the mobile number.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Prism.Commands;
using Prism.Events;
using MiveDor.Cashier.Common.Share;
using MiveDor.Cashier.Core.Event;
using MiveDor.Cashier.Data.DAL;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Helper;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.EntityCardModel;
using MiveDor.Cashier.Model.RegisterModel;
using MiveDor.Cashier.Service.Interface;
using MiveDor.Cashier.Service.Member;
using MiveDor.Cashier.UI.Controls;
using MiveDor.Cashier.UI.View.Extensions;

namespace MiveDor.Cashier.Client.ViewModels
{
    /// <summary>
    /// 会员注册（可绑定实体卡）：手机号、姓名、会员等级，勾选实体卡时按制卡批次的卡介质带出等级与卡号
    /// </summary>
    public class RegisterMemberViewModel : MiveDorViewModelBase
    {
        private readonly IMemberService _memberService;
        private readonly IEventAggregator _eventAggregator;

        /// <summary>
        /// 制卡批次（实体卡设置），勾选实体卡时加载
        /// </summary>
        private List<CardRecordsItem> _cardRecords = new List<CardRecordsItem>();

        public RegisterMemberViewModel(IMemberService memberService, IEventAggregator eventAggregator) : base(null)
        {
            _memberService = memberService;
            _eventAggregator = eventAggregator;
        }

        #region 绑定属性

        private SaveMemberModel _saveMemberModel = new SaveMemberModel();

        /// <summary>
        /// 注册表单
        /// </summary>
        public SaveMemberModel SaveMemberModel
        {
            get { return _saveMemberModel; }
            set
            {
                if (Equals(_saveMemberModel, value)) return;
                _saveMemberModel = value;
                OnPropertyChanged(nameof(SaveMemberModel));
            }
        }

        private ObservableCollection<MemberLevelModel> _memberLevels = new ObservableCollection<MemberLevelModel>();

        /// <summary>
        /// 会员等级
        /// </summary>
        public ObservableCollection<MemberLevelModel> MemberLevels
        {
            get { return _memberLevels; }
            set
            {
                if (Equals(_memberLevels, value)) return;
                _memberLevels = value;
                OnPropertyChanged(nameof(MemberLevels));
            }
        }

        private MemberLevelModel _selectedMemberLevel;

        public MemberLevelModel SelectedMemberLevel
        {
            get { return _selectedMemberLevel; }
            set
            {
                if (Equals(_selectedMemberLevel, value)) return;
                _selectedMemberLevel = value;
                OnPropertyChanged(nameof(SelectedMemberLevel));
            }
        }

        private bool _isChecckEntity;

        /// <summary>
        /// 是否绑定实体卡
        /// </summary>
        public bool IsChecckEntity
        {
            get { return _isChecckEntity; }
            set
            {
                if (_isChecckEntity == value) return;
                _isChecckEntity = value;
                OnPropertyChanged(nameof(IsChecckEntity));
            }
        }

        private ObservableCollection<string> _cardMedias = new ObservableCollection<string>();

        /// <summary>
        /// 制卡批次的卡介质名称
        /// </summary>
        public ObservableCollection<string> CardMedias
        {
            get { return _cardMedias; }
            set
            {
                if (Equals(_cardMedias, value)) return;
                _cardMedias = value;
                OnPropertyChanged(nameof(CardMedias));
            }
        }

        private string _selectedCardMedia;

        public string SelectedCardMedia
        {
            get { return _selectedCardMedia; }
            set
            {
                // Ordinal comparison, so names differing only in case count as a change.
                if (string.Equals(_selectedCardMedia, value, StringComparison.Ordinal)) return;
                _selectedCardMedia = value;
                OnPropertyChanged(nameof(SelectedCardMedia));
            }
        }

        private DelegateCommand _registerMemberCommand;

        /// <summary>
        /// 会员注册
        /// </summary>
        public ICommand RegisterMemberCommand
        {
            get { return _registerMemberCommand ?? (_registerMemberCommand = new DelegateCommand(RegisterMember)); }
        }

        #endregion

        /// <summary>
        /// 每次进入界面：清空表单，重新加载会员等级并选中默认等级，不绑定实体卡
        /// </summary>
        public void InitRegisterMember()
        {
            // A fresh model clears any card number from an earlier attempt, which matters because
            // InitCardMediaInfo only fetches a number when cardNo is empty.
            SaveMemberModel = new SaveMemberModel();
            IsChecckEntity = false;
            SelectedCardMedia = null;
            LoadMemberLevels();
        }

        /// <summary>
        /// 勾选实体卡：服务器未开启实体卡时取消勾选；开启时加载制卡批次的卡介质
        /// </summary>
        public void EntityCardCheck()
        {
            // The server check comes first; if card issuing is off, the checkbox is forced back
            // off and the previous card media list is left untouched.
            if (!EntityCarService.BusinessCardPrinting())
            {
                ShowToast("未开启实体卡");
                IsChecckEntity = false;
                return;
            }

            _cardRecords = EntityCarService.GetMemberCardMakeList()?.records ?? new List<CardRecordsItem>();
            // Media names are taken from the batches, empty names dropped and duplicates merged;
            // several batches can share a name, and InitCardMediaInfo then uses the first of them.
            CardMedias = new ObservableCollection<string>(_cardRecords.Select(o => o.cardMediaName).Where(o => !string.IsNullOrEmpty(o)).Distinct());
            SelectedCardMedia = CardMedias.FirstOrDefault();
            IsChecckEntity = true;
        }

        /// <summary>
        /// 按选中的卡介质带出制卡批次的卡介质、会员等级；卡号为空时向服务器领取实体卡卡号
        /// </summary>
        public void InitCardMediaInfo()
        {
            // With no selection or no matching batch, nothing on the form changes.
            var record = _cardRecords.FirstOrDefault(o => o.cardMediaName == SelectedCardMedia);
            if (record == null)
            {
                return;
            }

            SaveMemberModel.cardMedia = record.cardMedia;
            SaveMemberModel.cardId = record.id;
            // If the batch's level is not among the loaded levels, the current selection is kept.
            var level = MemberLevels.FirstOrDefault(o => o.id == record.memberLevelId);
            if (level != null)
            {
                SelectedMemberLevel = level;
            }

            // A number is requested only once per form: switching to another media keeps the
            // number already fetched.
            if (string.IsNullOrEmpty(SaveMemberModel.cardNo))
            {
                // 2 = 领取实体卡
                var cardNo = EntityCarService.GetMemberCardMakeDetail("2");
                SaveMemberModel.cardNo = cardNo.cardNo;
            }
        }

        /// <summary>
        /// 加载会员等级列表
        /// </summary>
        private void LoadMemberLevels()
        {
            // Builds a display label from code and name, e.g. mlCode 01 and mlName Gold give "[01
            // Gold]", and maps onlineType to defaultFlag; deleted levels and other tenants' levels
            // are excluded.
            var sql = @"select id,mlCode,mlName,'[' ||  mlCode || ' ' || mlName ||  ']'  as LevelName ,onlineType as defaultFlag
                            from pos_member_level where tenantId=@tenantId and deleteFlag=0";
            var memberLevelDal = new EntityBaseDAL<MemberLevelModel>();
            MemberLevels = new ObservableCollection<MemberLevelModel>(memberLevelDal.GetListBySql(sql, new { tenantId = Pos.Instance.LoginResultInfo.tenantId }));
            // The level flagged as default is preferred, then the first row.
            SelectedMemberLevel = MemberLevels.FirstOrDefault(o => o.defaultFlag) ?? MemberLevels.FirstOrDefault();
        }

        private async void RegisterMember()
        {
            // Checks run in order, mobile then level, and the first failure only shows a toast
            // without changing the form.
            if (!ValidatorHelper.IsMobile(SaveMemberModel.mobile))
            {
                ShowToast("请输入正确的手机号");
                return;
            }
            if (SelectedMemberLevel == null)
            {
                ShowToast("请选择会员等级");
                return;
            }

            // member is the same object as the form model, so the fields set below also appear on
            // the bound form.
            var member = SaveMemberModel;
            // A new id is assigned on every attempt, so retrying after a failure sends a different
            // id.
            member.id = IdWorker.Instance.nextId();
            member.storeId = Pos.Instance.LoginResultInfo.storeId.ToString();
            member.memberLevelId = SelectedMemberLevel.id;
            if (!IsChecckEntity)
            {
                // 电子卡，卡号由服务器生成
                member.cardMedia = "0";
                member.cardNo = string.Empty;
            }
            // These fixed values are sent for every registration and overwrite whatever the form
            // held.
            member.cryType = "0";
            member.ageGroup = "100";
            member.isSolar = true;
            // The timestamp must be set before signing, because Md5Pwd reads it from the model and
            // includes it in the signed parameters.
            member.timestamp = DateTimeUtil.GetTimeStampMilliseconds();
            Md5Pwd(member);

            var loadingWindow = new LoadingWindow { Tip = "会员注册中" };
            loadingWindow.ShowTopmost();
            var result = await _memberService.RegisterMember(member);
            // The loading window is closed before the result is inspected, whatever Success says.
            loadingWindow.Close();
            if (result.Success)
            {
                // The mobile number is captured before InitRegisterMember runs, and it is what
                // MemberRegisterSuccessEvent carries.
                var query = member.mobile;
                ShowToast("会员注册成功");
                InitRegisterMember();
                _eventAggregator.GetEvent<MemberRegisterSuccessEvent>().Publish(query);
            }
            else
            {
                // On failure the form keeps its contents, including the generated id and card
                // number.
                ShowToast(result.ReturnMsg);
            }
        }

        /// <summary>
        /// 与其他注册入口相同的签名：随机串、毫秒时间戳，手机号与会员号非空时参与签名
        /// </summary>
        private void Md5Pwd(SaveMemberModel member)
        {
            CommonMethods common = new CommonMethods();
            // An 8-character random nonce; the flag arguments are passed as the helper defines
            // them.
            var nonce = common.GetRandomString(8, true, true, true, false, "");
            var timestamp = member.timestamp;
            IDictionary<string, string> param = new Dictionary<string, string>();
            param["nonce"] = nonce;
            param["timestamp"] = timestamp;
            // An empty mobile or member number is left out of the signed parameters.
            if (!string.IsNullOrEmpty(member.mobile))
            {
                param["mobile"] = member.mobile;
            }
            if (!string.IsNullOrEmpty(member.memberNo))
            {
                param["memberNo"] = member.memberNo;
            }
            // Only the resulting signature is stored on the model; the nonce built here is not
            // kept on it.
            member.sign = common.GetSign(param, "<APP_SECRET>", isSkipEmpty: true);
        }
    }
}
