/*
 * Holds the member shown in the member detail overlay. Navigation sets MemberInfo from the
 * "MemberInfo" parameter, and other screens call NotifyMemberAssetsChanged after a top-up or sale
 * to update the member and notify subscribers of OnMemberAssetsChanged.
 */
using System;
using Prism.Commands;
using Prism.Regions;
using MiveDor.Cashier.Client.Mask;
using MiveDor.Cashier.Model;

namespace MiveDor.Cashier.Client.ViewModels
{
    /// <summary>
    /// 会员资产信息：会员详情页（导航参数MemberInfo）；余额、积分变化后通知关心的页面
    /// </summary>
    public class MemberInfoViewModel : MiveDorViewModelBase, INavigationAware
    {
        public MemberInfoViewModel()
        {
            // Resolves NavManager when the command runs and closes the mask shown in
            // "OverlayRegion".
            CloseCommand = new DelegateCommand(() => GlobalContainer.Resolve<NavManager>().CloseMask("OverlayRegion"));
        }

        /// <summary>
        /// 关闭会员详情
        /// </summary>
        public DelegateCommand CloseCommand { get; }

        private QueryMemberModel _memberInfo;

        /// <summary>
        /// 会员
        /// </summary>
        public QueryMemberModel MemberInfo
        {
            get { return _memberInfo; }
            set { SetProperty(ref _memberInfo, value); }
        }

        /// <summary>
        /// 会员资产变化（充值、消费后）
        /// </summary>
        public event Action<QueryMemberModel> OnMemberAssetsChanged;

        /// <summary>
        /// 会员资产已变化：更新会员并通知
        /// </summary>
        public void NotifyMemberAssetsChanged(QueryMemberModel newMemberInfo)
        {
            // Updated before the event is raised, so handlers that read MemberInfo see the new
            // values.
            MemberInfo = newMemberInfo;
            OnMemberAssetsChanged?.Invoke(newMemberInfo);
        }

        public bool IsNavigationTarget(NavigationContext navigationContext)
        {
            // Always true, so navigation reuses the existing instance and OnNavigatedTo replaces
            // the member.
            return true;
        }

        public void OnNavigatedFrom(NavigationContext navigationContext)
        {
        }

        public void OnNavigatedTo(NavigationContext navigationContext)
        {
            // The navigating caller must pass the member under this same "MemberInfo" key.
            MemberInfo = navigationContext.Parameters.GetValue<QueryMemberModel>("MemberInfo");
        }
    }
}
