/*
 * Verifies a single coupon against the Douyin coupon service in two Enter presses. The first Enter
 * with a code asks the service to pre-check it, keeps the first result as Coupon, sets
 * HasPreChecked and switches the input hint. A second Enter with an empty box after a pre-check
 * verifies that coupon, clears the state and shows a toast. After every Enter, including one that
 * throws, the code box is emptied, and this is what lets the next empty Enter reach the verify
 * branch. The platform command stores the chosen coupon channel as an int.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Prism.Commands;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Helper;
using MiveDor.Cashier.Infrastructure.Validation;
using MiveDor.Cashier.Model.Enums.Member;
using MiveDor.Cashier.Model.Member.Coupon;
using MiveDor.Cashier.Service.Hub.Douyin;
using MiveDor.Cashier.Service.Hub.Douyin.Model;
using MiveDor.Cashier.Common.Toast;

namespace MiveDor.Cashier.Client.ViewModels
{
    /// <summary>
    /// 单张券核销
    /// </summary>
    public class CouponSimpleVerifyViewModel : MiveDorViewModelBase
    {
        /// <summary>
        /// 优惠券平台
        /// </summary>
        public int CouponPlatformValue
        {
            get => _couponPlatformValue;
            set
            {
                if (_couponPlatformValue == value)
                    return;
                _couponPlatformValue = value;
                OnPropertyChanged(nameof(CouponPlatformValue));
            }
        }

        /// <summary>
        /// 券码(编码)
        /// </summary>
        public string Code
        {
            get => _code;
            set
            {
                if (string.Equals(_code, value, StringComparison.Ordinal))
                    return;
                _code = value;
                OnPropertyChanged(nameof(Code));
                // Also raises a notification under the name IsSearchButtonVisible, so anything
                // bound to that name re-reads when the code changes.
                OnPropertyChanged("IsSearchButtonVisible");
            }
        }

        /// <summary>
        /// 是否核销预审通过
        /// </summary>
        public bool HasPreChecked
        {
            get => _hasPreChecked;
            set
            {
                if (_hasPreChecked == value)
                    return;
                _hasPreChecked = value;
                OnPropertyChanged(nameof(Code));
                OnPropertyChanged(nameof(HasPreChecked));
            }
        }

        /// <summary>
        /// 券
        /// </summary>
        public SimpleVerifyCouponInfo Coupon
        {
            get => _coupon;
            set
            {
                if (Equals(_coupon, value))
                    return;
                _coupon = value;
                OnPropertyChanged(nameof(Coupon));
                // Also notifies SubmitEnable, so bindings to it re-read whenever the pre-checked
                // coupon is set or cleared.
                OnPropertyChanged("SubmitEnable");
            }
        }

        /// <summary>
        /// 输入框提示文案
        /// </summary>
        public string InputTips
        {
            get => _inputTips;
            set
            {
                if (string.Equals(_inputTips, value, StringComparison.Ordinal))
                    return;
                _inputTips = value;
                OnPropertyChanged(nameof(InputTips));
            }
        }

        private const string InputTipsPrepare = "扫描券码或输入优惠券号";
        private const string InputTipsConfirm = "回车直接核销当前券";

        /// <summary>
        /// Both commands are built anew on every read of the property.
        /// </summary>
        public ICommand PlatformSelectCommand => new DelegateCommand<string>(SelectCouponPlatform);
        public ICommand EnterCommand => new DelegateCommand(DoEnter);

        private void DoEnter()
        {
            try
            {
                var code = Code?.Trim() ?? "";
                // A non-blank code always starts a fresh pre-check and replaces any coupon already
                // pre-checked. Only a blank box after a pre-check goes on to verify. For example,
                // typing a code and pressing Enter pre-checks it and clears the box, and pressing
                // Enter again verifies it.
                if (code.IsNotNullAndEmpty() || !HasPreChecked)
                {
                    PrepareDouYinCoupon(code);
                }
                else
                {
                    Assert.NotNull(Coupon, "未找到验券结果");
                    // The as cast gives null when Tag holds some other type.
                    var douYinData = Coupon.Tag as DouYinData;
                    _douyinCouponService.VerifyCoupon(douYinData);
                    HasPreChecked = false;
                    Coupon = null;
                    InputTips = InputTipsPrepare;
                    Toast.Show("核销成功");
                }
            }
            finally
            {
                // Runs even when the pre-check or the verify throws, so a failed code is not left
                // in the box.
                Reset();
            }
        }

        private void Reset()
        {
            Code = "";
        }

        private void PrepareDouYinCoupon(string code)
        {
            List<SimpleVerifyCouponInfo> coupons = _douyinCouponService.PrepareCoupons(code);
            // First throws on an empty list, and in that case HasPreChecked and the hint keep
            // their earlier values.
            Coupon = coupons.First();
            HasPreChecked = true;
            InputTips = InputTipsConfirm;
        }

        private void SelectCouponPlatform(string platformTypeString)
        {
            // The default CouponChannel value is passed to EnumUtil.Parse along with the string,
            // and the result is stored as its integer value.
            var id = EnumUtil.Parse(platformTypeString, default(CouponChannel));
            CouponPlatformValue = (int)id;
        }

        private readonly DouyinCouponService _douyinCouponService = new DouyinCouponService();
        /// <summary>
        /// The platform value starts at 1 before any selection is made.
        /// </summary>
        private int _couponPlatformValue = 1;
        private string _code;
        private bool _hasPreChecked;
        private SimpleVerifyCouponInfo _coupon;
        private string _inputTips = InputTipsPrepare;

        public CouponSimpleVerifyViewModel() : base()
        {
        }
    }
}
