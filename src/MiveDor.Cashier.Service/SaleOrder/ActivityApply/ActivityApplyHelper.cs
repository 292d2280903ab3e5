/*
 * Turns member-day and new-customer activities into PromotionScheme objects, and decides whether a
 * scheme can be used at the current moment. ActivityConverToPromotionScheme sends each activity to
 * the builder for its type and drops every other type. Each builder fills a template PromotionItem
 * from the activity and hands it to CollectActivityItem. That method copies the template once per
 * activity item and sorts the copies into included and excluded lists. The availability checks
 * compare CycleType and CycleValue (days of the month, days of the week, or a daily time window)
 * with DateTime.Now.
 */
using System;
using System.Collections.Generic;
using Mapster;
using MiveDor.Cashier.Common.Extens;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Model.Promotion;
using MiveDor.Cashier.Service.SaleOrder.PlaceOrder;

namespace MiveDor.Cashier.Service.SaleOrder.ActivityApply
{
    public static class ActivityApplyHelper
    {
        /// <summary>
        /// Builds a text tag for an activity, holding its name, the description of its type and its
        /// id.
        /// </summary>
        public static string GetReadableTag(Activity activity)
        {
            return $"活动[{activity.ActivityName} {activity.ActivityType.GetDescription()} id={activity.Id}]";
        }

        /// <summary>
        /// A null list gives an empty result. A builder that returns null adds nothing, so the
        /// result can be shorter than the input.
        /// </summary>
        public static List<PromotionScheme> ActivityConverToPromotionScheme(this List<Activity> activities)
        {
            var promotionSchemes = new List<PromotionScheme>();
            if (activities == null)
            {
                return new List<PromotionScheme>();
            }

            foreach (var activity in activities)
            {
                if (activity.ActivityType == MarketingActivityType.MembersDay)
                {
                    var promotionScheme = MemberDayActivitysBuildPromotions(activity);
                    if (promotionScheme != null) promotionSchemes.Add(promotionScheme);
                }
                else if (activity.ActivityType == MarketingActivityType.UnexpectedMarketingActivity)
                {
                    var promotionScheme = NewCommerActivitysBuildPromotions(activity);
                    if (promotionScheme != null) promotionSchemes.Add(promotionScheme);
                }
            }

            return promotionSchemes;
        }

        /// <summary>
        /// 将会员日限时折扣活动，转化为促销单结构方便统一处理
        /// </summary>
        /// <param name="act"></param>
        /// <returns></returns>
        public static PromotionScheme MemberDayActivitysBuildPromotions(Activity act)
        {
            if (act == null) return null;

            var activity = act.AdaptClone();
            // A scheme is built only for a member-day activity. Any other type returns null, which
            // the caller skips.
            if (activity.ActivityType != MarketingActivityType.MembersDay) return null;

            // This is the template that every item copy starts from. When OrderDiscountEnabled is
            // true and OrderDiscount is 85, both ItemDiscount and Discount are 85. When it is
            // false, both are 100. ItemStartTime keeps only the date, while ItemEndTime keeps the
            // time as well. Because Scope is All, CollectActivityItem also appends a catch-all
            // included item.
            PromotionItem promotionItem = new PromotionItem()
            {
                Id = 0,
                ParentId = 0,
                ProductId = 0,
                SpecId = 0,
                CategoryId = 0,
                CategoryPath = "",
                BrandId = 0,
                BuyAmount = 0m,
                BuyQuantity = 0m,
                IsExcluded = false,
                ItemDiscount = activity.OrderDiscountEnabled?activity.OrderDiscount:100,
                ItemEndTime = activity.EndDate.ToDateTimeString(),
                ItemStartTime = activity.StartDate.ToDateString(),
                LimitQty = 0m,
                SpecialPrice = 0m,
                ReduceAmount = 0m,
                PromotionId = activity.Id,
                PromotionNo = "",
                PromotionName = activity.ActivityName,
                PromotionStartDate = activity.StartDate,
                PromotionEndDate = activity.EndDate,
                PromotionEndTime ="",
                PromotionStartTime = "",
                PromotionWeekday = "",
                OnlyMemberFlag = true,
                MemberLevelALL = activity.MemberLevelAll,
                MemberLevelIds = activity.MemberLevelAll ? new List<long>() : activity.MemberLevelIdString.SpileStringToLongList(),
                Mode = PromotionMode.MembersDay,
                Scope = ProductScope.All,
                ConfirmDate = activity.ModifyDate,
                Discount = activity.OrderDiscountEnabled? activity.OrderDiscount : 100,
                AllowPreferential = false,
                AllowRewardPoint = true,
                AllowUseCoupon = true,
                Multiple = false,
                CycleType = activity.CycleType,
                CycleValue = activity.CycleValue,
                OrderDiscount = activity.OrderDiscount,
                OrderDiscountEnabled = activity.OrderDiscountEnabled,
                OrderMultiplePoint = activity.OrderMultiplePoint,
                OrderMultiplePointEnabled = activity.OrderMultiplePointEnabled,
                TimeLimitType = activity.TimeLimitType
                
            };
           

            return CollectActivityItem(promotionItem, activity);
        }


        /// <summary>
        /// 将新人专享活动，转化为促销单结构方便统一处理
        /// </summary>
        /// <param name="act"></param>
        /// <returns></returns>
        public static PromotionScheme NewCommerActivitysBuildPromotions(Activity act)
        {
            if (act == null) return null;

            var activity = act.AdaptClone();
            if (activity.ActivityType != MarketingActivityType.UnexpectedMarketingActivity) return null;

            // The new-customer template differs from the member-day one in several ways.
            // MemberLevelALL is fixed to true, but MemberLevelIds still follows the activity's
            // MemberLevelAll. The scope is limited to appointed products, with appointed
            // categories excluded. AllowUseCoupon is false.
            PromotionItem promotionItem = new PromotionItem()
            {
                Id = 0,
                ParentId = 0,
                ProductId = 0,
                SpecId = 0,
                CategoryId = 0,
                CategoryPath = "",
                BrandId = 0,
                BuyAmount = 0m,
                BuyQuantity = 0m,
                IsExcluded = false,
                ItemDiscount = activity.OrderDiscountEnabled ? activity.OrderDiscount : 100,
                ItemEndTime = activity.EndDate.ToDateTimeString(),
                ItemStartTime = activity.StartDate.ToDateString(),
                LimitQty = 0m,
                SpecialPrice = 0m,
                ReduceAmount = 0m,
                PromotionId = activity.Id,
                PromotionNo = "",
                PromotionName = activity.ActivityName,
                PromotionStartDate = activity.StartDate,
                PromotionEndDate = activity.EndDate,
                PromotionEndTime = "",
                PromotionStartTime = "",
                PromotionWeekday = "",
                OnlyMemberFlag = true,
                MemberLevelALL = true,
                MemberLevelIds = activity.MemberLevelAll ? new List<long>() : activity.MemberLevelIdString.SpileStringToLongList(),
                Mode = PromotionMode.NewCommer,
                Scope = ProductScope.AppointedProductAndAppointedCategoryExcluded,
                ConfirmDate = activity.ModifyDate,
                Discount = activity.OrderDiscountEnabled ? activity.OrderDiscount : 100,
                AllowPreferential = false,
                AllowRewardPoint = true,
                AllowUseCoupon = false,
                Multiple = false,
                CycleType = activity.CycleType,
                CycleValue = activity.CycleValue,
                OrderDiscount = activity.OrderDiscount,
                OrderDiscountEnabled = activity.OrderDiscountEnabled,
                OrderMultiplePoint = activity.OrderMultiplePoint,
                OrderMultiplePointEnabled = activity.OrderMultiplePointEnabled,
                TimeLimitType = activity.TimeLimitType
            };


            return CollectActivityItem(promotionItem, activity);
        }


        /// <summary>
        /// The scheme-level fields are mapped from the template item. ActivityItems is enumerated
        /// directly, so the activity must carry a non-null list.
        /// </summary>
        public static PromotionScheme CollectActivityItem(PromotionItem promotionItem, Activity activity)
        {
            var promotionBody = promotionItem.Adapt<PromotionScheme>();
          
            foreach (var item in activity.ActivityItems)
            {
                // Each activity item gets its own copy of the template, and the item's fields are
                // then written over that copy.
                var basePro = promotionItem.AdaptClone();
                basePro.Id = item.Id;
                // IsExcluded is the negation of the same test that picks the list below, so the
                // flag always matches the list the copy lands in. For example, a member-day item
                // with Included true gives false from InvertBasedOnPattern. It is then marked
                // excluded and goes to ExcludedItems. A new-customer item with Included true goes
                // to IncludedItems.
                basePro.IsExcluded = !InvertBasedOnPattern(promotionItem.Mode, item.Included);
                basePro.ProductId = item.ProductId;
                basePro.CategoryId = item.CategoryId;
                basePro.SpecId = item.SpecId;
                basePro.CategoryId = item.CategoryId;
                // The item's Discount becomes ReduceAmount, and its PersonalLimit becomes
                // LimitQty.
                basePro.ReduceAmount = item.Discount;
                basePro.SpecialPrice = item.SpecialPrice;
                basePro.LimitQty = item.PersonalLimit;
                // Scope All keeps the template's ItemDiscount, and other scopes take Discount.
                // Both builders set these two fields to the same value.
                basePro.ItemDiscount = basePro.Scope == ProductScope.All ? basePro.ItemDiscount : basePro.Discount;

                if (InvertBasedOnPattern(promotionItem.Mode, item.Included))
                {
                    promotionBody.IncludedItems.Add(basePro);
                }
                else
                {
                    promotionBody.ExcludedItems.Add(basePro);
                }

                // AllItems receives every copy, whichever list it went to.
                promotionBody.AllItems.Add(basePro);
            }

            // For scope All, a zeroed entry with no product, category or spec is added to
            // IncludedItems only, not to AllItems. Its ItemDiscount is 0 and its item times are
            // blank.
            if (promotionItem.Scope == ProductScope.All)
            {
                var all = promotionItem.AdaptClone();
                all.IsExcluded = false;
                all.CategoryId = 0;
                all.SpecId = 0;
                all.Id = 0;
                all.ProductId = 0L;
                all.ParentId = 0L;
                all.SpecialPrice = 0m;
                all.ReduceAmount = 0m;
                all.BuyAmount = 0m;
                all.CategoryPath = "";
                all.ItemStartTime = "";
                all.ItemEndTime = "";
                all.LimitQty = 0m;
                all.ItemDiscount = 0m;
                promotionBody.IncludedItems.Add(all);
            }

            return promotionBody;

        }

        /// <summary>
        /// In member-day mode the Included flag is read inverted. Every other mode returns it
        /// unchanged.
        /// </summary>
        public static bool InvertBasedOnPattern(PromotionMode promotionMode, bool value)
        {
            if (promotionMode == PromotionMode.MembersDay)
            {
                return !value;
            }
            else
            {
                return value;
            }
        }

      /// <summary>
      /// A null scheme counts as usable. A member-day scheme uses its cycle rules. A new-customer
      /// scheme uses its start and end dates through ApplyConditionHelper. Any other mode is
      /// usable.
      /// </summary>
      public static bool CheckCanUseActivityOfPromotionScheme(PromotionScheme promotionSchemes)
      {
            if (promotionSchemes == null) return true;
            switch (promotionSchemes.Mode)
            {
                case PromotionMode.MembersDay:
                    return CheckMerbersDayCanUse(promotionSchemes);
                case PromotionMode.NewCommer:

                    return ApplyConditionHelper.IsTimeAvailableNow(promotionSchemes.TimeLimitType, promotionSchemes.PromotionStartDate, promotionSchemes.PromotionEndDate);
                default:
                    return true;
            }
      }

        /// <summary>
        /// In Months mode the comma-separated CycleValue is compared with today's day of the month
        /// as strings. For example, "1,15" matches on the 15th, while an entry written "05" never
        /// matches the 5th. RegularTime compares only the time of day. An unknown cycle type counts
        /// as usable.
        /// </summary>
        public static bool CheckMerbersDayCanUse(PromotionScheme promotionScheme)
        {
            DateTime currentDate = DateTime.Now;

            switch (promotionScheme.CycleType)
            {
                case ActivityCycleType.Months:
                    return promotionScheme.CycleValue.CommaSeperatedValueToList()
                        .Exists(o => o == currentDate.Day.ToString());
                case ActivityCycleType.Weeks:
                    return CheckWeeksDayCanUse(promotionScheme.CycleValue.CommaSeperatedValueToList());
                case ActivityCycleType.RegularTime:
                    return IsTimePeriodAvailableNow(promotionScheme.PromotionStartDate, promotionScheme.PromotionEndDate);
                default:
                    return true;
            }
        }

        /// <summary>
        /// Applies the same cycle rules directly to an Activity, using its StartDate and EndDate
        /// for the time window.
        /// </summary>
        public static bool CheckMerbersDayCanUse(Activity activity)
        {
            DateTime currentDate = DateTime.Now;

            switch (activity.CycleType)
            {
                case ActivityCycleType.Months:
                    return activity.CycleValue.CommaSeperatedValueToList()
                        .Exists(o => o == currentDate.Day.ToString());
                case ActivityCycleType.Weeks:
                    return CheckWeeksDayCanUse(activity.CycleValue.CommaSeperatedValueToList());
                case ActivityCycleType.RegularTime:
                    return IsTimePeriodAvailableNow(activity.StartDate, activity.EndDate);
                default:
                    return true;
            }
        }


        /// <summary>
        /// A null or empty list always gives false.
        /// </summary>
        public static bool CheckWeeksDayCanUse(List<string> weeks)
        {
            bool flag = false;
            if (weeks.IsNullOrEmpty())
            {
                return flag;
            }

            var currentDate = DateTime.Now;
            // DayOfWeek reports Sunday as 0, and it is mapped to 7 so that the values run from
            // Monday 1 to Sunday 7. For example, on a Sunday the list "6,7" matches.
            int  DayOfWeek = currentDate.DayOfWeek.ToInt();
            if (DayOfWeek == 0)
            {
                 DayOfWeek = 7;
            }
            flag = weeks.Exists(o => o == DayOfWeek.ToString());


            return flag;
        }

        /// <summary>
        /// Only the time of day is compared and the dates are ignored, with both ends inclusive. A
        /// window that crosses midnight never matches. For example, with 22:00 to 02:00 at 23:00,
        /// the end test 02:00 &gt;= 23:00 fails.
        /// </summary>
        public static bool IsTimePeriodAvailableNow(DateTime startDateTime, DateTime endDateTime)
        {
            // 获取当前时间
            TimeSpan startTime = startDateTime.TimeOfDay;
            TimeSpan endTime = endDateTime.TimeOfDay;
            TimeSpan currentTime = DateTime.Now.TimeOfDay;

            // 检查当前时间是否在活动时间段内
            return startTime <= currentTime && endTime >= currentTime;
           
        }
    }
}
