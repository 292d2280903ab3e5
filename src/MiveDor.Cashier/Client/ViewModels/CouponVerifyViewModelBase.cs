/*
 * Base class for coupon verification pages. SearchCommand passes the trimmed Keyword to the
 * derived SearchCoupons, which shows its results through ShowCoupons. ConfirmCommand runs the
 * OnCouponConfirming hook, writes the coupon it returns into SelectViewModel.SelectedCoupon and
 * closes the window with OK. A ServiceException becomes a toast and the window stays open. Derived
 * classes set SelectViewModel and CurrentMember, which is why their setters are protected.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Prism.Commands;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.MemberModel;
using MiveDor.Cashier.UI.Manage.Processing;

namespace MiveDor.Cashier.Client.ViewModels
{
    /// <summary>
    /// 券核销页的基类：查券、列出券、确认用券。查券和确认前的处理由各渠道实现
    /// </summary>
    public abstract class CouponVerifyViewModelBase : MiveDorViewModelBase
    {
        protected readonly LoadingShowExecutor _loadingShowExecutor = new LoadingShowExecutor();

        protected CouponVerifyViewModelBase()
        {
            // A null Keyword reaches SearchCoupons as null, and a blank one as an empty string.
            SearchCommand = new DelegateCommand(() => SearchCoupons(Keyword?.Trim()));
            ConfirmCommand = new DelegateCommand<MemberCouponItem>(ConfirmCoupon);
        }

        /// <summary>
        /// 选券页面
        /// </summary>
        public CouponSelectViewModel SelectViewModel { get; protected set; }

        /// <summary>
        /// 当前会员
        /// </summary>
        public QueryMemberModel CurrentMember { get; protected set; }

        /// <summary>
        /// 是否已登录会员
        /// </summary>
        public bool IsMember => CurrentMember != null;

        /// <summary>
        /// 已选的券
        /// </summary>
        public MemberCouponItem SelectedCoupon => SelectViewModel?.SelectedCoupon;

        private string _keyword;

        /// <summary>
        /// 券号或券码
        /// </summary>
        public string Keyword
        {
            get { return _keyword; }
            set { SetProperty(ref _keyword, value); }
        }

        private ObservableCollection<MemberCouponItem> _coupons = new ObservableCollection<MemberCouponItem>();

        /// <summary>
        /// 列出的券
        /// </summary>
        public ObservableCollection<MemberCouponItem> Coupons
        {
            get { return _coupons; }
            set { SetProperty(ref _coupons, value); }
        }

        public DelegateCommand SearchCommand { get; }

        public DelegateCommand<MemberCouponItem> ConfirmCommand { get; }

        /// <summary>
        /// 按输入查券
        /// </summary>
        protected abstract void SearchCoupons(string searchKeyword);

        /// <summary>
        /// 确认用券前的处理（如核销兑换），返回最终使用的券
        /// </summary>
        protected virtual MemberCouponItem OnCouponConfirming(MemberCouponItem coupon)
        {
            return coupon;
        }

        /// <summary>
        /// 列出券
        /// </summary>
        /// <param name="coupons">券</param>
        /// <param name="isMemberCoupons">是否为会员自己的券，是则同时记到选券页面</param>
        protected void ShowCoupons(List<MemberCouponItem> coupons, bool isMemberCoupons = true)
        {
            // A null list shows as an empty collection.
            Coupons = new ObservableCollection<MemberCouponItem>(coupons ?? new List<MemberCouponItem>());
            if (isMemberCoupons && SelectViewModel != null)
            {
                // The list passed in is stored as given, possibly null, rather than the collection
                // built above. Only a member's own coupons are stored, not coupons found by
                // keyword.
                SelectViewModel.MemberCoupons = coupons;
            }
        }

        /// <summary>
        /// 确认用券：处理后记为选中的券并关闭页面
        /// </summary>
        protected void ConfirmCoupon(MemberCouponItem coupon)
        {
            if (coupon == null)
                return;

            try
            {
                var confirmed = OnCouponConfirming(coupon);
                // SelectViewModel must already be set by the derived class when a coupon is
                // confirmed.
                SelectViewModel.SelectedCoupon = confirmed;
                // SelectedCoupon is computed from SelectViewModel and has no setter, so its change
                // is raised by hand.
                RaisePropertyChanged(nameof(SelectedCoupon));
                CloseWindowOk();
            }
            catch (ServiceException ex)
            {
                ShowToast(ex.Message);
            }
        }
    }
}
