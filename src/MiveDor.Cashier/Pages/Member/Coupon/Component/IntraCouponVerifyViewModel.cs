/*
 * Finds in-house coupons for the coupon-select screen through CouponApi, either by a typed coupon
 * number or by listing the current member's unused coupons. A keyword search confirms the found
 * coupon on the UI thread. InitData runs only for members and shows either the coupons the select
 * view model already holds or those fetched from the server, with the currently selected one
 * pre-checked.
 */
using System;
using System.Collections.Generic;
using MiveDor.Cashier.Client.ViewModels;
using MiveDor.Cashier.Infrastructure.Invocation;
using MiveDor.Cashier.Model.MemberModel;
using MiveDor.Cashier.Service.ServerApi.Member;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Model.Member.Coupon;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Infrastructure.Logging;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Infrastructure.Validation;
using MiveDor.Cashier.Infrastructure.Resource;

namespace MiveDor.Cashier.Pages.Member.Coupon.Component
{
    public class IntraCouponVerifyViewModel : CouponVerifyViewModelBase
    {
        readonly CouponApi _couponApi = new CouponApi();

        public IntraCouponVerifyViewModel(CouponSelectViewModel couponSelectViewModel)
        {
            SelectViewModel = couponSelectViewModel ?? throw new ArgumentNullException(nameof(couponSelectViewModel));
            CurrentMember = couponSelectViewModel.CurrentMember;
        }

        protected override void SearchCoupons(string searchKeyword)
        {
            SearchCouponsByKeyword(searchKeyword);
        }

        void SearchCouponsByKeyword(string keyword)
        {
            // The search is scoped to the current member, or to id 0 when there is none, and a
            // successful call that returns no coupon shows a toast naming the keyword.
            _loadingShowExecutor.ExecuteFuncAsync(
                () => _couponApi.GetCouponByNoAndMemberId(keyword, CurrentMember?.id ?? 0),
                (coupon) =>
                {
                    if (coupon.Success)
                    {
                        var selectCoupon = coupon.Data;
                        if (selectCoupon != null)
                        {
                            InvocationHelper.DispatchInUiThread(() =>
                            {
                                ConfirmCoupon(selectCoupon);
                            });
                        }
                        else
                        {
                            ShowToast(StrResources.EmptyDiscountCoupon + keyword + StrResources.MemberInvalidOrDisabled);
                        }
                    }
                    else
                    {
                        ShowToast(coupon.ErrorMessage);
                    }
                });
        }

        public override void InitData()
        {
            if (IsMember)
            {
                SearchCouponsByMember();
            }
        }

        void SearchCouponsByMember()
        {
            // When the select view model already holds input coupons, they are shown as they are,
            // with no server call and no pre-checking.
            if (SelectViewModel.UseInputCoupons)
            {
                ShowCoupons(SelectViewModel.MemberCoupons);
                return;
            }
            _loadingShowExecutor.ExecuteFuncAsync(
                () => _couponApi.GetMemberNotUsedCoupons(CurrentMember.id),
                (b) =>
                {
                    if (b.Success)
                    {
                        // A null list is treated as empty, so ShowCoupons still runs.
                        var coupons = b.Data ?? new List<MemberCouponItem>();
                        coupons.ForEach(SetCouponChecked);
                        ShowCoupons(coupons);
                    }
                    else
                        ShowToast(b.ErrorMessage);
                });
        }

        void SetCouponChecked(MemberCouponItem coupon)
        {
            // Sets the flag only on the coupon whose id matches the selected one and leaves the
            // others as they came.
            if (SelectedCoupon != null && SelectedCoupon.id == coupon.id)
            {
                coupon.IsChecked = true;
            }
        }
    }
}
