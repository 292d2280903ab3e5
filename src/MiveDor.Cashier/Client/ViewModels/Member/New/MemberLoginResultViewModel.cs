/*
 * Shows the member currently attached to the order, OrderViewModel.Instance.CurMemberInfo, inside
 * the mask host. It displays the name, the masked identity in the phone field, the level name from
 * the local cache, the balance, the points and the coupon count taken from MorePayViewModel. Its
 * commands close the mask, open member details in OverlayRegion, or detach the member from the
 * order. In the Pull business version, detaching also publishes FreshMemberLogOutEvent.
 * OperationCloseEvent is subscribed while the screen is shown and unsubscribed when it is left, so
 * an outside close request closes the mask only during that time.
 */
using NLog.LayoutRenderers;
using MiveDor.Cashier.Business.Context;
using MiveDor.Cashier.Client.Mask;
using MiveDor.Cashier.Client.Views;
using MiveDor.Cashier.Core.Event;
using MiveDor.Cashier.Infrastructure.Global;
using MiveDor.Cashier.Infrastructure.Model;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Member.Profile;
using MiveDor.Cashier.UI.View.Extensions;
using Prism.Commands;
using Prism.Events;
using Prism.Regions;
using System;
using System.Windows.Input;

namespace MiveDor.Cashier.Client.ViewModels.Member.New
{
    public class MemberLoginResultViewModel : MiveDorViewModelBase, INavigationAware
    {
        private readonly NavManager _navManager;
        private readonly IEventAggregator _eventAggregator;
        private readonly MorePayViewModel _morePayViewModel;
        /// <summary>
        /// Snapshot of CurMemberInfo taken at navigation; the detail command reads the live value
        /// instead.
        /// </summary>
        private MiveDor.Cashier.Model.QueryMemberModel _memberInfo;
        #region 绑定属性
        private string memberNick;
        /// <summary>
        /// 会员昵称
        /// </summary>
        public string MemberNick
        {
            get { return memberNick; }
            set
            {
                if (string.Equals(memberNick, value, StringComparison.Ordinal))
                {
                    return;
                }

                SetProperty(ref memberNick, value);
            }
        }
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
        private string memberLevelNick;
        /// <summary>
        /// 会员等级昵称
        /// </summary>
        public string MemberLevelNick
        {
            get { return memberLevelNick; }
            set
            {
                if (string.Equals(memberLevelNick, value, StringComparison.Ordinal))
                {
                    return;
                }

                SetProperty(ref memberLevelNick, value);
            }
        }
        private decimal memberBalance;
        /// <summary>
        /// 会员余额
        /// </summary>
        public decimal MemberBalance
        {
            get { return memberBalance; }
            set
            {
                if (decimal.Equals(memberBalance, value))
                {
                    return;
                }

                SetProperty(ref memberBalance, value);
            }
        }
        private int memberScore;
        /// <summary>
        /// 会员积分
        /// </summary>
        public int MemberScore
        {
            get { return memberScore; }
            set
            {
                if (memberScore == value)
                {
                    return;
                }
                SetProperty(ref memberScore, value);
            }
        }
        private int couponListCount;
        /// <summary>
        /// 优惠券数量
        /// </summary>
        public int CouponListCount
        {
            get { return couponListCount; }
            set
            {
                if (couponListCount == value)
                {
                    return;
                }
                SetProperty(ref couponListCount, value);
            }
        }
        #endregion

        #region Command
        private
            DelegateCommand
            closeCmd;

        public ICommand CloseCmd
        {
            get
            {
                return closeCmd ?? (closeCmd = new DelegateCommand(PerformCloseCmd));
            }
        }
        private
            DelegateCommand
            memberDetailCommand;

        public ICommand MemberDetailCommand
        {
            get
            {
                return memberDetailCommand ?? (memberDetailCommand = new DelegateCommand(PreformMemberDetailCommand));
            }
        }
        private DelegateCommand
            exitMemberLoginCommand;

        public ICommand ExitMemberLoginCommand
        {
            get
            {
                return exitMemberLoginCommand ?? (exitMemberLoginCommand = new DelegateCommand(PreformExitMemberLoginCommand));
            }
        }
        #endregion

        public MemberLoginResultViewModel(NavManager navManager, IEventAggregator eventAggregator, MorePayViewModel morePayViewModel)
        {
            _navManager = navManager;
            _eventAggregator = eventAggregator;
            // Subscribing here covers the first showing; OnNavigatedTo re-adds the subscription
            // after each OnNavigatedFrom removed it.
            _eventAggregator.GetEvent<OperationCloseEvent>().Subscribe(OnCloseChanged);
            _morePayViewModel = morePayViewModel;
        }

        private void OnCloseChanged()
        {
            PerformCloseCmd();
        }

        /// <summary>
        /// Shared by the close command, OperationCloseEvent and the other two commands, which all
        /// end by closing the mask host named MaskHost.
        /// </summary>
        private void PerformCloseCmd()
        {
            _navManager.CloseMask("MaskHost");
        }

        /// <summary>
        /// Passes the current order member together with IsMember = true to the detail view. The
        /// view is navigated to first, and the mask is closed afterwards.
        /// </summary>
        private void PreformMemberDetailCommand()
        {
            var parameter = new NavigationParameters();
            parameter.Add("MemberInfo", OrderViewModel.Instance.CurMemberInfo);
            parameter.Add("IsMember", true);
            _navManager.RequestNavigate<MiveDorMemberInfoView>("OverlayRegion",parameter);
            PerformCloseCmd();
        }

        /// <summary>
        /// The member is detached from the order before the mask closes. The logout event is
        /// published last, and only in the Pull business version.
        /// </summary>
        private void PreformExitMemberLoginCommand()
        {
            OrderViewModel.Instance.CancelOrderMember();
            PerformCloseCmd();
            if (GlobalObject.SaleConfig.BusinessVersion == BusinessVersion.Pull)
            {
                _eventAggregator.GetEvent<FreshMemberLogOutEvent>().Publish();
            }
        }

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
            // Removing the handler here keeps close requests from reaching this screen while it is
            // not shown.
            _eventAggregator.GetEvent<OperationCloseEvent>().Unsubscribe(OnCloseChanged);
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            var closeEvent = _eventAggregator.GetEvent<OperationCloseEvent>();
            // The Contains check keeps the handler registered once, so a close request does not
            // run PerformCloseCmd twice.
            if (!closeEvent.Contains(OnCloseChanged))
            {
                closeEvent.Subscribe(OnCloseChanged);
            }

            // With no current member, the bound fields keep the values from the previous visit.
            if (OrderViewModel.Instance.CurMemberInfo != null)
            {
                _memberInfo = OrderViewModel.Instance.CurMemberInfo;
                // The level is found by id in the cache. If it is not cached, MemberLevelNick
                // becomes null.
                PosMemberLevel levelEntity = CacheDataProvider.GetMemberLevel(_memberInfo.memberLevelId);
                MemberLevelNick = levelEntity?.Mlname;
                MemberNick = _memberInfo.mname;
                // MaskedUniqueNo is the field LoginMemberViewModel.SetMember fills before it
                // publishes the login event.
                MemberPhone = _memberInfo.MaskedUniqueNo;
                MemberBalance = _memberInfo.totalBalanceAmount;
                MemberScore = _memberInfo.totalPoint;
                // The coupon count comes from MorePayViewModel's running sum, not from the member
                // record.
                CouponListCount = _morePayViewModel.MemberCouponsSum;
            }
        }
    }
}
