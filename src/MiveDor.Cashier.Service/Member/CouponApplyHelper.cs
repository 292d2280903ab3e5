/*
 * Decides whether a member coupon may be applied to a point-of-sale order, and computes the order
 * amounts the coupon's rules look at. CanCouponUse runs its checks in a fixed order and returns
 * the first failure's message: coupon status, start and end dates, remaining unpaid amount, then
 * CouponCompliantRules (scoped amount, threshold, store, time window), then CanUseWithOthers
 * (stacking against coupon payments already on the order). CheckCouponForUse turns a failed result
 * into a ServiceException. ComputeProductCouponDeductibleAmount is a separate calculation that
 * sums one unit price per matching spec. All members are static and share no state.
 */
namespace MiveDor.Cashier.Service.Member
{
    using MiveDor.Cashier.Infrastructure.ExceptionHandling;
    using MiveDor.Cashier.Infrastructure.Extensions;
    using MiveDor.Cashier.Infrastructure.Invocation;
    using MiveDor.Cashier.Model;
    using MiveDor.Cashier.Model.DbEntity;
    using MiveDor.Cashier.Model.Enums;
    using MiveDor.Cashier.Model.MemberModel;
    using MiveDor.Cashier.Model.Product;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.CompilerServices;

    public static class CouponApplyHelper
    {
        /// <summary>
        /// Success is set only after every check passes; a failure returns at once with
        /// ErrorMessage filled. The out amount is written by CouponCompliantRules as soon as the
        /// threshold passes, so it can be nonzero even when a later store, time or stacking check
        /// fails.
        /// </summary>
        public static BoolResult CanCouponUse(MemberCouponItem coupon, QueryMemberModel member, EntireOrder entireOrder, out decimal scopedDeductibleAmount)
        {
            scopedDeductibleAmount = 0M;
            BoolResult result = new BoolResult();
            // Only Expired and Invalid are rejected here; any other status goes on to the date
            // checks.
            switch (coupon.mcStatus)
            {
                case AvailabilityStatus.Expired:
                    return ErrorResult(result, "券已过期");

                case AvailabilityStatus.Invalid:
                    return ErrorResult(result, "券已作废");
            }
            DateTime endTime;
            // A failed parse leaves DateTime.MinValue. An unreadable start date therefore never
            // lies after today and passes, while an unreadable end date is before today and fails
            // as expired; null dates skip their check entirely.
            DateTime.TryParse(coupon.endDate, out endTime);
            DateTime startTime;
            DateTime.TryParse(coupon.startDate, out startTime);
            // An effectiveMode of 2 skips both date checks. The start check compares date parts
            // only.
            if (((coupon.effectiveMode != 2m) && (coupon.startDate != null)) && (startTime.Date > DateTime.Now.Date))
            {
                return ErrorResult(result, "优惠券未生效");
            }
            // endTime is compared against midnight today, so an end date equal to today's date
            // still passes.
            if (((coupon.effectiveMode != 2m) && (coupon.endDate != null)) && (endTime < DateTime.Now.Date))
            {
                return ErrorResult(result, "优惠券已过期");
            }
            // Blocks only when nothing is left to collect on an order that has a nonzero
            // receivable; an order whose receivable is zero passes this check.
            if (((entireOrder != null) && (entireOrder.UnreceivedAmount == 0)) && (entireOrder.ReceivableAmount != 0))
            {
                return ErrorResult(result, "订单待收金额为0，不可再便用优惠券");
            }
            List<PosOrderPay> localPays = (from o in entireOrder.OrderPays
                where o.PayNo == "local:06"
                select o).ToList<PosOrderPay>();
            // Sums MaxAmount over pays with PayNo "local:06"; this is added to the coupon
            // threshold later. Example: two such pays with MaxAmount 50 and 30 give 80, so a
            // coupon with maxAmount 100 needs ReceivableAmount of at least 180.
            decimal usedMaxAmount = ((localPays != null) && (localPays.Count > 0)) ? localPays.Sum(o => o.MaxAmount) : 0M;
            Tuple<bool, string> rulesResult = CouponCompliantRules(coupon, entireOrder, usedMaxAmount, out scopedDeductibleAmount);
            if (!rulesResult.Item1)
            {
                return ErrorResult(result, rulesResult.Item2);
            }
            // Stacking is checked only after the coupon's own rules pass.
            Tuple<bool, string> stackingResult = CanUseWithOthers(coupon, entireOrder);
            if (!stackingResult.Item1)
            {
                return ErrorResult(result, stackingResult.Item2);
            }
            result.Success = true;
            return result;
        }

        public static BoolResult CanCouponUse(MemberCouponItem coupon, QueryMemberModel member, EntireOrder entireOrder) => 
            CanCouponUse(coupon, member, entireOrder, out decimal _);

        /// <summary>
        /// Applies only to Product-mode coupons with details; otherwise the result is 0. Matching
        /// lines must have CanUseCoupon and a SpecID equal to a detail specId (read with ToLong,
        /// default 0).
        /// </summary>
        public static decimal ComputeProductCouponDeductibleAmount(MemberCouponItem coupon, EntireOrder entireOrder)
        {
            decimal deductibleAmount = 0M;
            if (((coupon.cmode == CouponMode.Product) && (coupon.couponDetails != null)) && (coupon.couponDetails.Count<CouponDetailsItem>() > 0))
            {
                List<PosOrderItem> couponItems = entireOrder.OrderItems.Where<PosOrderItem>(t => coupon.couponDetails.Any(a => t.SpecID == a.specId.ToLong(0L)) && t.CanUseCoupon).ToList<PosOrderItem>();
                if ((couponItems != null) && (couponItems.Count > 0))
                {
                    List<PosOrderItem> specItems = new List<PosOrderItem>();
                    // Grouping by SpecID keeps the first line of each spec, so the sum counts one
                    // unit Price per spec rather than line Amount or quantity. Example: two lines
                    // of spec 5 priced 12 and one line of spec 9 priced 8 give 20 before rounding.
                    foreach (IGrouping<long, PosOrderItem> grouping in from o in couponItems
                        group o by o.SpecID)
                    {
                        PosOrderItem item = grouping.First<PosOrderItem>();
                        specItems.Add(item);
                    }
                    deductibleAmount += PriceHelper.RoundPrice(specItems.Sum<PosOrderItem>(t => t.Price));
                }
            }
            return deductibleAmount;
        }

        /// <summary>
        /// Writes the message into the passed instance and returns that same instance.
        /// </summary>
        private static BoolResult ErrorResult(BoolResult result, string error)
        {
            result.ErrorMessage = error;
            return result;
        }

        public static void CheckCouponForUse(MemberCouponItem coupon, QueryMemberModel member, EntireOrder entireOrder)
        {
            BoolResult result = CanCouponUse(coupon, member, entireOrder);
            if (!result.Success)
            {
                throw new ServiceException(result.ErrorMessage);
            }
        }

        /// <summary>
        /// Pays with PayNo "07" are treated as coupons already on the order, with the applied
        /// coupon held in Tag. With none, any coupon is allowed.
        /// </summary>
        public static Tuple<bool, string> CanUseWithOthers(MemberCouponItem coupon, EntireOrder entireOrder)
        {
            List<PosOrderPay> pays = (from o in entireOrder.OrderPays
                where o.PayNo == "07"
                select o).ToList<PosOrderPay>();
            if (pays.IsNullOrEmpty<PosOrderPay>())
            {
                return Tuple.Create<bool, string>(true, "");
            }
            // A coupon that does not allow stacking is refused once any such pay exists.
            if (!coupon.superposition)
            {
                return ErrorTuple("本券不可与其他券叠加使用");
            }
            foreach (PosOrderPay pay in pays)
            {
                // Pays whose Tag is not a MemberCouponItem are ignored by the per-coupon checks
                // but still counted for the quantity limit below.
                MemberCouponItem tag = pay.Tag as MemberCouponItem;
                if (tag == null)
                {
                    continue;
                }
                if (!tag.superposition)
                {
                    return ErrorTuple("已用券不可和其他券叠加使用");
                }
                // An applied coupon limited to self-stacking, or lacking outer stacking, accepts
                // only another coupon with the same couponId.
                if (tag.selfSuperposition && (tag.couponId != coupon.couponId))
                {
                    return ErrorTuple("已用券仅支持与自身叠加使用");
                }
                if (!tag.outerSuperposition && (tag.couponId != coupon.couponId))
                {
                    return ErrorTuple("已用券不可和其他券叠加使用");
                }
            }
            if (!coupon.superposition)
            {
                return Tuple.Create<bool, string>(true, "");
            }
            // When neither self nor outer stacking is enabled, no quantity limit is enforced.
            if (!coupon.selfSuperposition && !coupon.outerSuperposition)
            {
                return Tuple.Create<bool, string>(true, "");
            }
            // A quantity of zero or less means unlimited.
            if (coupon.superpositionQuantity <= 0)
            {
                return Tuple.Create<bool, string>(true, "");
            }
            // Counts existing "07" pays with this couponId plus the one being added. Example: with
            // superpositionQuantity 3 and two such pays, 2+1=3 passes; with three pays, 3+1=4
            // fails.
            return ((pays.Count<PosOrderPay>(o => o.CouponId == coupon.couponId) + 1) <= coupon.superpositionQuantity) ? Tuple.Create<bool, string>(true, "") : Tuple.Create<bool, string>(false, $"本券最多可用{coupon.superpositionQuantity}张");
        }

        private static Tuple<bool, string> ErrorTuple(string errorMesage) => 
            Tuple.Create<bool, string>(false, errorMesage);

        /// <summary>
        /// maxAmount serves as the usage threshold. Checks run as scoped amount positive, scoped
        /// amount reaching maxAmount, receivable covering maxAmount plus useMaxAmount, store match,
        /// then time window.
        /// </summary>
        public static Tuple<bool, string> CouponCompliantRules(MemberCouponItem coupon, EntireOrder entireOrder, decimal useMaxAmount, out decimal scopedDeductibleAmount)
        {
            scopedDeductibleAmount = 0M;
            List<CouponStoreListItem> matchedStores = new List<CouponStoreListItem>();
            decimal scopedAmount = ComputeScopedAmount(coupon, entireOrder);
            if (scopedAmount <= 0M)
            {
                return ErrorTuple("无可用商品");
            }
            if (scopedAmount < coupon.maxAmount)
            {
                return ErrorTuple($"未达到使用门槛{coupon.maxAmount}元");
            }
            scopedDeductibleAmount = scopedAmount;
            // Matches entries whose storeId equals the order's StoreID text and whose storeSign is
            // not "true". matchedStores starts empty, so with no store list the coupon needs
            // allStore or offLineStore to pass the store check.
            if ((coupon.couponStoreList != null) && (coupon.couponStoreList.Count<CouponStoreListItem>() > 0))
            {
                matchedStores = (from t in coupon.couponStoreList
                    where (t.storeId == entireOrder.OrderInfo.StoreID.ToString()) && (t.storeSign != "true")
                    select t).ToList<CouponStoreListItem>();
            }
            if (entireOrder.ReceivableAmount < (coupon.maxAmount + useMaxAmount))
            {
                return Tuple.Create<bool, string>(false, "未达到满减金额");
            }
            if ((!coupon.allStore && !coupon.offLineStore) && ((matchedStores != null) && (matchedStores.Count<CouponStoreListItem>() <= 0)))
            {
                return Tuple.Create<bool, string>(false, "门店未匹配");
            }
            if (!IsAdapterTimeLimit(coupon))
            {
                return Tuple.Create<bool, string>(false, "使用时间未达到");
            }
            return Tuple.Create<bool, string>(true, "");
        }

        /// <summary>
        /// Starts from lines with CanUseCoupon and a positive Amount and returns the sum of Amount
        /// after scope filtering. Details come from GetRightDetails, or an empty list when that
        /// returns null.
        /// </summary>
        private static decimal ComputeScopedAmount(MemberCouponItem coupon, EntireOrder entireOrder)
        {
            ProductScope ctype = coupon.ctype;
            List<PosOrderItem> scopedItems = entireOrder.OrderItems.FindAll(o =>
                o.CanUseCoupon && (o.Amount > 0));
            List<CouponDetailsItem> details = coupon.GetRightDetails() ?? new List<CouponDetailsItem>();
            Predicate<PosOrderItem> match = o => details.Exists(detail => detail.specId.ToLong(0L) == o.SpecID);
            // Department scope treats listed specs as exclusions; Product scope with details keeps
            // only listed specs, and Product without details or any other scope keeps every
            // eligible line.
            if (ctype == ProductScope.Department)
            {
                if (details.IsNotNullAndEmpty<CouponDetailsItem>())
                {
                    scopedItems.RemoveAll(match);
                }
            }
            else if (ctype == ProductScope.Payable)
            {
                // Payable scope uses only details with categoryId above 0 and specId 0; with no
                // details nothing is in scope, so the amount is 0.
                if (details.IsNotNullAndEmpty<CouponDetailsItem>())
                {
                    HashSet<string> categoryIds = new HashSet<string>(from o in details.FindAll(o => ((o.categoryId > 0) && (o.specId == 0))) select o.categoryId.ToString());
                    List<PosOrderItem> categoryItems = new List<PosOrderItem>();
                    foreach (PosOrderItem item in scopedItems)
                    {
                        if (item.CategoryPath.IsNotNullAndEmpty())
                        {
                            // A line is included when any comma-separated entry of CategoryPath is
                            // a listed category, e.g. "3,17,42" matches category 17. The break
                            // keeps a line from being added twice.
                            foreach (string categoryId in item.CategoryPath.Split(new char[] { ',' }))
                            {
                                if (categoryIds.Contains(categoryId))
                                {
                                    categoryItems.Add(item);
                                    break;
                                }
                            }
                        }
                    }
                    scopedItems = categoryItems;
                }
                else
                {
                    scopedItems = new List<PosOrderItem>();
                }
            }
            else if ((ctype == ProductScope.Product) && details.IsNotNullAndEmpty<CouponDetailsItem>())
            {
                scopedItems = scopedItems.FindAll(match);
            }
            return scopedItems.Sum<PosOrderItem>(o => o.Amount);
        }
        public static bool IsAdapterTimeLimit(MemberCouponItem coupon)
        {
            DateTime dt = DateTime.Now.Date;
            // A dateLimit of 0 accepts any time. Otherwise the time-of-day window must hold first,
            // then dateLimit 1 matches weekdays and 2 matches days of the month; any other value
            // returns false.
            if (coupon.dateLimit == 0)
            {
                return true;
            }
            bool inTimeWindow = false;
            if (coupon.timeLimit)
            {
                List<TimeData> timeWindows = coupon.timeDataVoList.IsNotNullAndEmpty<TimeData>() ? coupon.timeDataVoList : new List<TimeData>();
                foreach (TimeData window in timeWindows)
                {
                    TimeSpan startSpan;
                    TimeSpan endSpan;
                    // Windows whose start or end cannot be parsed as a TimeSpan are skipped;
                    // bounds are inclusive and any one matching window suffices. Without timeLimit
                    // the window is treated as met.
                    if (TimeSpan.TryParse(window.startTime.Trim(), out startSpan) && TimeSpan.TryParse(window.endTime.Trim(), out endSpan))
                    {
                        DateTime today = DateTime.Now.Date;
                        DateTime startTime = today.Add(startSpan);
                        DateTime endTime = today.Add(endSpan);
                        DateTime now = DateTime.Now;
                        if ((now >= startTime) && (now <= endTime))
                        {
                            inTimeWindow = true;
                            break;
                        }
                    }
                }
            }
            else
            {
                inTimeWindow = true;
            }
            if ((coupon.dateLimit == 1) && inTimeWindow)
            {
                // dateStr such as "[1,3,7]" becomes "1","3","7". Entries are compared as exact
                // strings, so a space after a comma would stop a match.
                string[] days = coupon.dateStr.Replace("[", "").Replace("]", "").Trim(new char[] { ',' }).Split(new char[] { ',' });
                // DayOfWeek gives 0 for Sunday; mapping it to 7 makes Monday to Sunday 1 to 7.
                int dayOfWeek = (dt.DayOfWeek.ToIntEx() == 0) ? 7 : dt.DayOfWeek.ToIntEx();
                if (!string.IsNullOrEmpty(days.FirstOrDefault<string>(o => o == dayOfWeek.ToStringEx())))
                {
                    return true;
                }
            }
            else if ((coupon.dateLimit == 2) && inTimeWindow && !string.IsNullOrEmpty(coupon.dateStr.Replace("[", "").Replace("]", "").Trim(new char[] { ',' }).Split(new char[] { ',' }).FirstOrDefault<string>(o => o == dt.Day.ToStringEx())))
            {
                return true;
            }
            return false;
        }
    }
}
