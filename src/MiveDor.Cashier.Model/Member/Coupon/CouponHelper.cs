/*
 * Turns a member coupon into short display texts for the cashier: a title that joins the spend
 * threshold with the coupon mode, a validity period, the stores it applies to, and the products it
 * covers or excludes, plus an expiry check. Every method is static and reads only the given
 * MemberCouponItem (and, for stores, a store list passed in by the caller), so they can be called
 * in any order. Name lists are capped through JoinToStringWithCaesura, with 等 passed as the text
 * to append when the cap is exceeded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Model;
using MiveDor.Cashier.Model.Common.Extensions;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Model.Product;
using MiveDor.Cashier.Model.MemberModel;
using MiveDor.Cashier.Common.Extens;

namespace MiveDor.Cashier.Model.Member.Coupon
{
    public static class CouponHelper
    {
        /// <summary>
        /// The threshold prefix is written for every mode, including the default branch, so a
        /// coupon of an unlisted mode reads as the threshold followed by its cname.
        /// </summary>
        public static string GetFriendlyTitle(MemberCouponItem coupon)
        {
            //规则 满XX元 优惠类型描述
            var sb = new StringBuilder();

            var maxAmount = coupon.maxAmount;
            sb.Append("满" + maxAmount.KeepSignificantString() + "元");

            switch (coupon.cmode)
            {
                case CouponMode.Cash:
                    sb.Append("减" + coupon.faceAmount.KeepSignificantString() + "元");
                    break;
                case CouponMode.Discount:
                    // faceAmount is divided by 10 to get the discount figure: faceAmount 85
                    // becomes 8.5, formatted by KeepSignificantString, and the text ends in 折.
                    var dishCount = (coupon.faceAmount / 10).KeepSignificantString();
                    sb.Append(dishCount + "折");
                    break;
                case CouponMode.Product:
                    var giftList = coupon.GetRightDetails();
                    // When the coupon has no right details, nothing is appended and the title is
                    // the threshold text alone.
                    if (giftList.IsNotNullAndEmpty())
                    {
                        // Each gift is shown by ProductHelper's default name for its product and
                        // spec, and at most 3 names are joined.
                        var giftNames = giftList.Select(o =>
                        {
                            return ProductHelper.GetShowNameDefault(o.productName, o.specName);
                        }).JoinToStringWithCaesura(maxLimit: 3, limitExceededAppend: "等");

                        sb.Append(giftNames + "商品券");
                    }
                    break;
                default:
                    sb.Append(coupon.cname);
                    break;
            }

            return sb.ToString();
        }

        public static string GetUseDate(MemberCouponItem coupon, bool withTitle = true)
        {
            string result;
            // Mode 2 skips the dates entirely, and any other mode formats startDate and endDate.
            if (coupon.effectiveMode == 2)//永久有效
            {
                result = "永久";
            }
            else
            {
                var start = coupon.startDate.ToDateTime().ToDateString();
                var end = coupon.endDate.ToDateTime().ToDateString();
                // The single-date form is chosen by comparing the raw date strings rather than the
                // parsed dates, so only identical strings collapse to one date.
                result = coupon.startDate == coupon.endDate ? start : (start + "至" + end);
            }

            if (withTitle) { result = "有效期：" + result; }
            return result;
        }

        public static string GetUseStore(MemberCouponItem coupon,List<PosStoreInfo> allStores, bool withTitle = true)
        {
            string result;
            // && binds tighter than ||, so this reads as allStore or (offline and online), and a
            // coupon flagged both offline and online is shown as all stores.
            if (coupon.allStore || coupon.offLineStore && coupon.onlineStore)
            {
                result = "全部门店";
            }
            else
            {
                var sb = new StringBuilder();

                //有线上线下设置时，肯定有通用的门店券，强制显示为全部门店
                //注释：否则由于缓存门店列表不一致，有可能会显示为指定门店券，导致误认
                if (coupon.offLineStore)
                {
                    sb.Append("全部线下门店 ");
                }
                else if (coupon.onlineStore)
                {
                    sb.Append("全部线上门店 ");
                }

                if (coupon.couponStoreList.IsNotNullAndEmpty())
                {
                    // A null store list is replaced by an empty one, in which case every entry
                    // falls back to its raw storeId.
                    var stores = allStores ?? new List<PosStoreInfo>();
                    var showStoresDetail = coupon.couponStoreList.Select(s =>
                    {
                        // Stores are matched by the string form of their ID against the coupon's
                        // storeId. An unmatched entry is shown by its storeId instead of being
                        // dropped, and at most 5 entries are joined.
                        var dbStore = stores.Find(o => o.ID.ToString() == s.storeId);
                        return dbStore?.Sname ?? s.storeId;
                    }).JoinToStringWithCaesura(maxLimit: 5, limitExceededAppend: "等");
                    
                    sb.Append(showStoresDetail);
                }
                result = sb.ToString();
            }
            if (withTitle) { result = "适用门店：" + result; }
            return result;
        }

        public static string GetUseProducts(MemberCouponItem coupon,bool withTitle = true)
        {
            var sb = new StringBuilder();

            // Details are split by effectiveFlag: 0 or false marks an included item and 1 or true
            // an excluded one. Any other value lands in neither list.
            var allDetails = coupon.GetRightDetails() ?? new List<CouponDetailsItem>();
            var joinItems = allDetails.FindAll(o=> o.effectiveFlag == "0" || o.effectiveFlag == "false");
            var useScope = coupon.ctype;
            // Only the Category scope gets the category heading, and All, Product and Brand share
            // the product heading.
            var useType = useScope == ProductScope.Category ? "适用类别：" : "适用商品：";
            switch (useScope)//适合商品单独提示
            {
                case ProductScope.All:
                    sb.Append("全部商品");
                    break;
                case ProductScope.Category:
                    // Blank category names are dropped before joining, and up to 10 are shown,
                    // against 5 for product names.
                    string names0 = joinItems.FindAll(o => o.categoryName.IsNotNullAndEmpty()).Select(o => o.categoryName)
                        .JoinToStringWithCaesura(maxLimit: 10, limitExceededAppend: "等");
                    sb.Append(names0);
                    break;
                case ProductScope.Product:
                    string names = joinItems.FindAll(o => o.productName.IsNotNullAndEmpty()).Select(o => o.productName)
                        .JoinToStringWithCaesura(maxLimit: 5, limitExceededAppend: "等");
                    sb.Append(names);
                    break;
                // Brand scope writes nothing here, so the text can be only the exclusion part, or
                // empty.
                case ProductScope.Brand:
                    break;
            }

            //如果设置了指定商品或类别，则可设置不能参与的商品
            var denyItems = allDetails.FindAll(o => o.effectiveFlag == "1" || o.effectiveFlag == "true");
            // The exclusion label is appended whenever any excluded detail exists, even if none
            // carries a product name. The full-stop separator is added only when scope text comes
            // before it.
            if (denyItems.Any())
            {
                string denyNames = denyItems.FindAll(o => o.productName.IsNotNullAndEmpty())
                    .Select(o => o.productName).JoinToStringWithCaesura(maxLimit: 5, limitExceededAppend: "等");
                if (sb.Length > 0) { sb.Append("。"); }
                sb.Append("不参与商品：" + denyNames);
            }

            var result = sb.ToString();
            if (withTitle) { result = useType + result; }

            return result;
        }

        public static bool CanUse(MemberCouponItem coupon)
        {
            // A null coupon is unusable. Only the end date is checked, never the start date, and
            // permanent coupons (mode 2) pass with no date check.
            if (coupon == null) { return false; }
            //先判断是否过期了（在有效期内）
            if (coupon.effectiveMode != 2)
            {
                var end = coupon.endDate.ToDateTime();
                // The comparison is by calendar day, so a coupon ending today still passes:
                // end.Date equals Today, which is not less, and the method returns true.
                if (end.Date < DateTime.Today) { return false; }
            }

            return true;
        }
    }
}
