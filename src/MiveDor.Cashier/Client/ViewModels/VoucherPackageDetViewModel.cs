/*
 * Turns the coupons of a coupon package into styled toggle buttons and places them in a
 * UniformGrid supplied by the view. ShowCurrentMemberCoupons reads couponPackageDetail, labels
 * each coupon's scope and face value, builds one CustomToggleButton per coupon with the coupon
 * item in Tag, orders the buttons and replaces the panel's children with them. couponPackageDetail
 * and MemberCouponPanel must be set before the call. Because the method creates WPF controls and
 * looks up application resources, it has to run on the UI thread.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Model.Product;
using MiveDor.Cashier.UI.Controls;

namespace MiveDor.Cashier.Client.ViewModels
{
    public class VoucherPackageDetViewModel : MiveDorViewModelBase
    {
        private UniformGrid _memberCouponPanel;
        public UniformGrid MemberCouponPanel
        {
            get { return _memberCouponPanel; }
            set
            {
                if (Equals(_memberCouponPanel, value)) return;
                _memberCouponPanel = value;
                OnPropertyChanged(nameof(MemberCouponPanel));
            }
        }

        private CouponPackageDetail _couponPackageDetail;
        public CouponPackageDetail couponPackageDetail
        {
            get { return _couponPackageDetail; }
            set
            {
                if (Equals(_couponPackageDetail, value)) return;
                _couponPackageDetail = value;
                OnPropertyChanged(nameof(couponPackageDetail));
            }
        }

        private int _totalquality;
        public int TotalQuality
        {
            get { return _totalquality; }
            set
            {
                if (_totalquality == value) return;
                _totalquality = value;
                OnPropertyChanged(nameof(TotalQuality));
            }
        }
        private string _couponPackageName;
        public string CouponPackageName
        {
            get { return _couponPackageName; }
            set
            {
                if (string.Equals(_couponPackageName, value, System.StringComparison.Ordinal)) return;
                _couponPackageName = value;
                OnPropertyChanged(nameof(CouponPackageName));
            }
        }

        /// <summary>
        /// This public list holds the buttons from the latest call, so callers can reach them after
        /// display.
        /// </summary>
        public List<CustomToggleButton> couponElements = new List<CustomToggleButton>();
        public VoucherPackageDetViewModel() : base()
        {

        }
        public void ShowCurrentMemberCoupons()
        {
            // A new list is assigned here, so a list a caller kept from an earlier call is left
            // unchanged.
            couponElements = new List<CustomToggleButton>();
            foreach (var item in couponPackageDetail.couponPackageDetailVos)
            {
                // The scope label starts as the all-items default. A ctype of 1, 2 or 3 picks the
                // category, product or brand label, and any other ctype keeps the default.
                string suitRange = "全场通用";
                if (item.ctype == 1)
                {
                    suitRange = "指定分类";
                }
                else if (item.ctype == 2)
                {
                    suitRange = "指定商品";
                }
                else if (item.ctype == 3)
                {
                    suitRange = "指定品牌";
                }
                string amountName = "";
                if (item.cmode == CouponMode.ZheKou)
                {
                    // A discount coupon shows its face amount divided by 10 and then rounded. For
                    // example, 85 becomes 8.5 before PriceHelper.RoundPrice and the discount
                    // suffix.
                    amountName = string.Format("{0}折", PriceHelper.RoundPrice(item.faceAmount / 10));
                }
                else if (item.cmode == CouponMode.MoRen)
                {
                    // A money coupon shows its face amount rounded to two places after a currency
                    // sign. Modes other than these three leave the amount label empty.
                    amountName = "￥" + Math.Round(item.faceAmount, 2).ToStringEx();
                }
                else if(item.cmode== CouponMode.GoodsMode)
                {
                    // A goods-deduction coupon shows a fixed two-line label instead of an amount.
                    amountName = "  商品\r\n抵扣券";
                }
                // Tag keeps the coupon item so a handler can recover it from the button.
                // FindResource throws if the template key is missing from the application
                // resources. For goods coupons, the condition text moves from ContentNew to
                // SuitRange.
                var btn = new CustomToggleButton
                {
                    Tag = item,
                    BorderThickness = new Thickness(1),
                    BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF019BFE")),
                    Template = (ControlTemplate)Application.Current.FindResource("VoucherPackageDetailBtn"),
                    NomalBackground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFE8F6FF")),
                    NomalForground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF019BFE")),
                    Selectedbackground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF019BFE")),
                    SelectedForground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FFFFFF")),
                    AmountName = amountName,
                    Margin = new Thickness(5, 6, 5, 6),
                    CouponName = item.couponName,
                    ContentNew = item.cmode == CouponMode.GoodsMode? "":item.condition,
                    Quantity = item.quantity.ToStringEx(),
                    Time = item.validity,
                    IsEnabled = true,
                    SuitRange = item.cmode == CouponMode.GoodsMode ? item.condition : suitRange
                };
                couponElements.Add(btn);
            }
            // The sort key puts enabled buttons before disabled ones. Every button here is created
            // enabled.
            couponElements.Sort((x, y) =>
            {
                var xNumber = x.IsEnabled ? 0 : 1;
                var yNumber = y.IsEnabled ? 0 : 1;
                return xNumber.CompareTo(yNumber);
            });
            // The panel is cleared first, so a repeat call replaces the buttons instead of
            // appending to them.
            MemberCouponPanel.Children.Clear();
            couponElements.ForEach(item =>
            {
                MemberCouponPanel.Children.Add(item);
            });
        }
    }
}
