/*
 * Looks up Douyin coupons by keyword and exchanges a chosen one for a member coupon through
 * DouyinCouponService, on top of the shared coupon-verify base view model. SearchCoupons turns
 * each service result into a MemberCouponItem and shows the list, and when there is only one
 * usable coupon it confirms that coupon straight away. OnCouponConfirming then takes the
 * DouYinData kept in the item's Tag and asks the service to verify and exchange it for the current
 * member. It hands back the exchanged coupon or throws ServiceException.
 */
using System;
using System.Linq;
using MiveDor.Cashier.Client.ViewModels;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Infrastructure.Invocation;
using MiveDor.Cashier.Infrastructure.Validation;
using MiveDor.Cashier.Model.Member.Coupon;
using MiveDor.Cashier.Model.MemberModel;
using MiveDor.Cashier.Service.Hub.Douyin;
using MiveDor.Cashier.Service.Hub.Douyin.Model;
using MiveDor.Cashier.Infrastructure.Resource;
using MiveDor.Cashier.Model.Enums.Member;

namespace MiveDor.Cashier.Pages.Member.Coupon.Component.CouponVerifyControl
{
    public class DouyinCouponVerifyViewModel : CouponVerifyViewModelBase
    {
        readonly DouyinCouponService _douyinCouponService = new DouyinCouponService();

        public DouyinCouponVerifyViewModel(CouponSelectViewModel couponSelectViewModel)
        {
            SelectViewModel = couponSelectViewModel ?? throw new ArgumentNullException(nameof(couponSelectViewModel));
            CurrentMember = couponSelectViewModel.CurrentMember;
        }

        protected override void SearchCoupons(string searchKeyword)
        {
            _loadingShowExecutor.ExecuteFuncAsync(
                () => _douyinCouponService.PrepareCoupons(searchKeyword),
                (a) =>
                {
                    if (a.Success)
                    {
                        // The service result's Tag is carried over because OnCouponConfirming
                        // expects it to hold the DouYinData to exchange.
                        var coupons = a.Data.Select(c => new MemberCouponItem()
                        {
                            endDate = c.ValidDates,
                            cname = c.Title,
                            faceAmount = c.Amount,
                            cmode = c.Mode,
                            Tag = c.Tag,
                            Channel = CouponChannel.DouYin
                        })
                        .ToList();
                        coupons.ForEach(x => x.InitDisplayInfo());

                        InvocationHelper.DispatchInUiThread(() =>
                        {
                        ShowCoupons(coupons,false);
                        });
                        // A single enabled result is confirmed without user choice; with two or
                        // more results, or a disabled one, the user picks from the shown list.
                        if (coupons.Count == 1 && coupons[0].IsEnabled)
                        {
                            ConfirmCoupon(coupons[0]);
                            return;
                        }
                    }
                    else
                        ShowToast(a.ErrorMessage);
                });
        }

        protected override MemberCouponItem OnCouponConfirming(MemberCouponItem coupon)
        {
            var douYinData = coupon.Tag as DouYinData;
            // A coupon whose Tag is not DouYinData fails here with the Discount_InvalidData
            // message before any service call.
            Assert.NotNull(douYinData, StrResources.Discount_InvalidData);
            string errorMessage = null;
            MemberCouponItem exchangeCoupon = coupon;
            // errorMessage and exchangeCoupon are set inside the callback and read after
            // ExecuteFuncAsync returns, and a member id of 0 is sent when there is no current
            // member.
            _loadingShowExecutor.ExecuteFuncAsync(
                    () => _douyinCouponService.VerifyAndExchange(douYinData, CurrentMember?.id ?? 0),
                    (exchangeResult) =>
                    {
                        if (!exchangeResult.Success)
                        {
                            errorMessage = exchangeResult.ErrorMessage;
                            // A failure without its own message falls back to
                            // Discount_ExchangeFailed, so the throw below still has text to show.
                            if (errorMessage.IsNullOrEmpty())
                            {
                                errorMessage = StrResources.Discount_ExchangeFailed;
                            }
                            return;
                        }
                        if (exchangeResult.Data == null || exchangeResult.Data.coupons.IsNullOrEmpty())
                        {
                            throw new ServiceException(StrResources.Discount_CannotExchange);
                        }

                        // Only the first coupon in the exchange result is used, and it is tagged
                        // as a Douyin coupon before its display info is built.
                        exchangeCoupon = exchangeResult.Data.coupons[0];
                        exchangeCoupon.Channel = CouponChannel.DouYin;
                        exchangeCoupon.InitDisplayInfo();
                    });
            if (errorMessage.IsNotNullAndEmpty())
            {
                throw new ServiceException(errorMessage);
            }
            return exchangeCoupon;
        }
    }
}
