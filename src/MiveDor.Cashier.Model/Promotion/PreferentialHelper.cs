/*
 * Maps between promotion modes and preferential types, turns preferential types into short display
 * labels, and builds those labels into the promotion text kept on order lines. The Build and
 * Append methods all go through GetPreferentialBriefName, which formats discounts with
 * FormatHumanReadableDiscount. The quantized forms add the amount in brackets and join entries
 * with commas, while the typed forms join bare labels with 、. CheckForManualtemPreferential guards
 * manual price and discount edits on a PosOrderItem by throwing ServiceException, and
 * IsManualItemPreferential and IsNormalPricePreferential classify types for callers.
 */
using System.Linq;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Enums;

namespace MiveDor.Cashier.Model.Promotion
{
    public static class PreferentialHelper
    {
        /// <summary>
        /// 将促销活动类型转换为优惠方类型
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public static PreferentialType MapToPreferentialType(PromotionMode model)
        {
            // Each listed mode maps to the PreferentialType of the same name, except NewCommer,
            // which becomes NewComerFirst.
            switch (model)
            {
                case PromotionMode.None:
                    return PreferentialType.None;
                case PromotionMode.DirectDiscount:
                    return PreferentialType.DirectDiscount;
                case PromotionMode.DirectSpecial:
                    return PreferentialType.DirectSpecial;
                case PromotionMode.TimeDiscount:
                    return PreferentialType.TimeDiscount;
                case PromotionMode.EvenSpecial:
                    return PreferentialType.EvenSpecial;
                case PromotionMode.AmountMetMoneyOff:
                    return PreferentialType.AmountMetMoneyOff;
                case PromotionMode.AmountMetCheaplyBuy:
                    return PreferentialType.AmountMetCheaplyBuy;
                case PromotionMode.QuantityMetSpecial:
                    return PreferentialType.QuantityMetSpecial;
                case PromotionMode.QuantityMetDiscount:
                    return PreferentialType.QuantityMetDiscount;
                case PromotionMode.QuantityMetMoneyOff:
                    return PreferentialType.QuantityMetMoneyOff;
                case PromotionMode.QuantityMetGift:
                    return PreferentialType.QuantityMetGift;
                case PromotionMode.QuantityMetFixedPrice:
                    return PreferentialType.QuantityMetFixedPrice;
                case PromotionMode.MembersDay:
                    return PreferentialType.MembersDay;
                case PromotionMode.NewCommer:
                    return PreferentialType.NewComerFirst;
            }
            // Reached by any PromotionMode value not listed above.
            return PreferentialType.None;
        }

        public static PromotionMode MapToPromotionMode(PreferentialType preferentialType)
        {
            // Reverses MapToPreferentialType for the promotion types only. MembersDay and
            // NewComerFirst are not listed, so the MembersDay mode maps to the MembersDay type and
            // then back to None instead of round-tripping; manual and member types also yield
            // None.
            switch (preferentialType)
            {
                case PreferentialType.DirectDiscount:
                    return PromotionMode.DirectDiscount;
                case PreferentialType.DirectSpecial:
                    return PromotionMode.DirectSpecial;
                case PreferentialType.TimeDiscount:
                    return PromotionMode.TimeDiscount;
                case PreferentialType.EvenSpecial:
                    return PromotionMode.EvenSpecial;
                case PreferentialType.AmountMetMoneyOff:
                    return PromotionMode.AmountMetMoneyOff;
                case PreferentialType.AmountMetCheaplyBuy:
                    return PromotionMode.AmountMetCheaplyBuy;
                case PreferentialType.QuantityMetSpecial:
                    return PromotionMode.QuantityMetSpecial;
                case PreferentialType.QuantityMetDiscount:
                    return PromotionMode.QuantityMetDiscount;
                case PreferentialType.QuantityMetMoneyOff:
                    return PromotionMode.QuantityMetMoneyOff;
                case PreferentialType.QuantityMetGift:
                    return PromotionMode.QuantityMetGift;
                case PreferentialType.QuantityMetFixedPrice:
                    return PromotionMode.QuantityMetFixedPrice;
            }
            return PromotionMode.None;
        }

        /// <summary>
        /// 获取对应的优惠简称
        /// </summary>
        /// <param name="mode"></param> 
        /// <returns></returns>
        public static string GetPromotionBriefName(PromotionMode mode, decimal discount)
        {
            // A mode with no PreferentialType counterpart becomes None here and so yields an empty
            // label.
            var type = MapToPreferentialType(mode);
            return GetPreferentialBriefName(type, discount);
        }

        /// <summary>
        /// 获取对应的优惠简称
        /// </summary>
        /// <param name="preferentialType"></param>
        /// <param name="discount"></param>
        /// <param name="giveReason"></param>
        /// <returns></returns>
        public static string GetPreferentialBriefName(PreferentialType preferentialType, decimal discount, string giveReason = "")
        {
            //说明：此方法还处理了转单时部分优惠名
            switch (preferentialType)
            {
                // discount is read only by the DirectDiscount, TimeDiscount, ManualDiscount,
                // WholeDiscount and QuantityMetDiscount cases, and giveReason only by ManualGive
                // and PlusMemberGive; every other case ignores them. None and any unlisted type
                // give an empty string.
                case PreferentialType.None:
                    return "";
                case PreferentialType.DirectSpecial:
                    return "(促)直接特价";
                case PreferentialType.DirectDiscount:
                    // With discount 0.85 the label reads (促)直接折扣8.5折.
                    return "(促)直接折扣" + FormatHumanReadableDiscount(discount) + "折";
                case PreferentialType.TimeDiscount:
                    return "(促)时段折扣促销" + FormatHumanReadableDiscount(discount) + "折";
                case PreferentialType.EvenSpecial:
                    return "(促)偶数特价";
                case PreferentialType.Member:
                    return "会员价";
                case PreferentialType.ManualDiscount:
                    return "折扣" + FormatHumanReadableDiscount(discount) + "折";
                case PreferentialType.ManualAdjustPrice:
                    return "改价";
                case PreferentialType.ManualGive:
                    // With the default empty giveReason, the label is just the (赠) prefix.
                    return "(赠)" + giveReason;
                case PreferentialType.PlusMemberGive:
                    return "PLUS会员赠送" + giveReason;
                case PreferentialType.WholeDiscount:
                    return "整单折扣" + FormatHumanReadableDiscount(discount) + "折";
                case PreferentialType.WholeBargain:
                    return "整单议价";
                case PreferentialType.NewComerFirst:
                    return "新人首单";
                case PreferentialType.MemberAccuratMarket:
                    return "会员精准营销";
                case PreferentialType.NewRegister:
                    return "新人注册";
                case PreferentialType.NewProduct:
                    return "新品专区";
                case PreferentialType.HotSale:
                    return "本店热销";
                case PreferentialType.BirthdayMarket:
                    return "生日营销";
                case PreferentialType.Seckill:
                    return "秒杀";
                case PreferentialType.Collage:
                    return "拼团";
                case PreferentialType.ProductPreSale:
                    return "商品预售";
                case PreferentialType.ManagerRecommend:
                    return "店长推荐";
                case PreferentialType.AmountMetMoneyOff:
                    return "(促)买满直减";
                case PreferentialType.AmountMetCheaplyBuy:
                    return "(促)加价购";
                case PreferentialType.ManualChangeSubtotal:
                    return "改小计";
                case PreferentialType.PlusPrice:
                    return "PLUS会员价";
                case PreferentialType.QuantityMetSpecial:
                    return "(促)件数特价";
                case PreferentialType.QuantityMetDiscount:
                    return "(促)件数折扣" + FormatHumanReadableDiscount(discount) + "折";
                case PreferentialType.QuantityMetMoneyOff:
                    return "(促)买满件数减";
                case PreferentialType.QuantityMetGift:
                    return "(促)买满件数送商品";
                case PreferentialType.QuantityMetFixedPrice:
                    return "(促)打包一口价";
                //以下是转单与开单时不一样的优惠名
                case PreferentialType.NewCustomer:
                    // NewCustomer reuses the NewComerFirst label, and PlusSpecialPrice reads
                    // differently from PlusPrice's PLUS会员价.
                    return "新人首单"; //PreferentialType.NewComerFirst
                case PreferentialType.MembersDay:
                    return "会员日"; //PreferentialType.MembersDay
                case PreferentialType.PlusSpecialPrice:
                    return "PLUS特价"; //PreferentialType.PlusPrice
            }
            return "";
        }

        public static string FormatHumanReadableDiscount(decimal discount)
        {
            // Scales a fraction to the ten-point discount scale and keeps at most one decimal:
            // 0.85 gives 8.5 and "8.5", 0.8 gives "8", 0.883 gives 8.83 and "8.8", and 1 gives
            // "10". The decimal separator comes from the current culture.
            return (discount * 10).ToString("0.#");
        }

        /// <summary>
        /// 构建带商品单条记录的优惠说明
        /// </summary>
        /// <param name="preferentialType"></param>
        /// <param name="preferentialAmount"></param>
        /// <param name="discount"></param>
        /// <param name="giveReason"></param>
        /// <returns></returns>
        public static string BuildQuantizedPromotionInfo(PreferentialType preferentialType,
            decimal preferentialAmount,
            decimal discount = 0,
            string giveReason = "")
        {
            // Produces label[amount]. For DirectDiscount with amount 2.50 and discount 0.8 this is
            // (促)直接折扣8折[2.50], because decimal keeps its scale when printed.
            var briefName = GetPreferentialBriefName(preferentialType, discount, giveReason);
            return $"{briefName}[{preferentialAmount}]";
        }

        /// <summary>
        /// 追加到带单条记录的优惠说明
        /// </summary>
        /// <param name="prePromotionInfo"></param>
        /// <param name="currentPromotionInfo"></param>
        /// <returns></returns>
        public static string AppendQuantizedPromotionInfo(string prePromotionInfo, string currentPromotionInfo)
        {
            // Joins entries with commas: "A[1]" followed by "B[2]" gives "A[1],B[2]". When
            // prePromotionInfo.IsNullOrEmpty() is true, only the new entry is returned, so no
            // leading comma appears.
            return $"{(prePromotionInfo.IsNullOrEmpty() ? "" : $"{prePromotionInfo},")}{currentPromotionInfo}";
        }

        /// <summary>
        /// 追加到带单条记录的优惠说明
        /// </summary>
        /// <param name="prePromotionInfo"></param>
        /// <param name="preferentialType"></param>
        /// <param name="preferentialAmount"></param>
        /// <param name="discount"></param>
        /// <param name="giveReason"></param>
        /// <returns></returns>
        public static string AppendQuantizedPromotionInfo(string prePromotionInfo,
            PreferentialType preferentialType,
            decimal preferentialAmount,
            decimal discount = 0,
            string giveReason = "")
        {
            // Builds the entry exactly as BuildQuantizedPromotionInfo does, then joins it using
            // the same comma rule as the string overload.
            var currentPromotionInfo = BuildQuantizedPromotionInfo(preferentialType, preferentialAmount, discount,
                giveReason);
            return $"{(prePromotionInfo.IsNullOrEmpty() ? "" : $"{prePromotionInfo},")}{currentPromotionInfo}";
        }

        /// <summary>
        /// 追加优惠说明(类型化)
        /// </summary>
        /// <param name="prePromotionInfo"></param>
        /// <param name="preferentialType"></param>
        /// <param name="discount"></param>
        /// <param name="giveReason"></param>
        /// <returns></returns>
        public static string AppenddTypedPromotionInfo(string prePromotionInfo,
            PreferentialType preferentialType,
            decimal discount = 0,
            string giveReason = "")
        {
            // Adds only the label, without the amount, so repeated calls build a list such as
            // 会员价、(促)直接特价.
            var briefName = GetPreferentialBriefName(preferentialType, discount, giveReason);
            return ConcatTypedPromotionInfo(prePromotionInfo, briefName);
        }

        public static string ConcatTypedPromotionInfo(string prePromotionInfo, string briefName)
        {
            // Joins with 、 instead of a comma. The separator is added whenever prePromotionInfo is
            // non-empty, even if briefName is empty, as it is for PreferentialType.None.
            return $"{(prePromotionInfo.IsNullOrEmpty() ? "" : $"{prePromotionInfo}、")}{briefName}";

        }

        /// <summary>
        /// 检查单品是否满足改价与打折
        /// 说明：
        /// 正价商品(记录PosOrderItem->IsPreferential为否)
        /// 或
        /// 参与整单促销：整单促销会把PosOrderItem->IsPreferential置为false，导致不能再做单品折扣；遇到此种情况，记录PosOrderItem->IsFollowOperation为true，允许手工改价与打折操作
        /// 另
        /// 赠品为正价商品
        /// 不记录PosOrderItem->IsFollowOperation为true，因为赠品不允许手工改价与打折操作
        /// </summary>
        public static void CheckForManualtemPreferential(PosOrderItem orderItem,
            bool allowItemDiscountAfterPreferential,
            string operation = "单品打折或改价")
        {
            // The gift check runs first, so gifts are refused even when
            // allowItemDiscountAfterPreferential is true.
            if (orderItem.IsGive)
            {
                throw new ServiceException($"赠送商品不允许{operation}");
            }

            // True when at least one shared preferential is something other than a member or PLUS
            // member price; an empty PreferentialShareds gives false.
            var hasOtherTypePreferential = orderItem.PreferentialShareds.Any(o =>
                o.PreferentialType != PreferentialType.Member && //商品价为“会员价”的，说明没有做促销优惠
                o.PreferentialType != PreferentialType.PlusPrice //商品价为“PLUS会员价”的，说明没有做促销优惠
            );
            // All four conditions must hold for the edit to be refused. For example, an item with
            // IsPreferential true, a DirectDiscount share, IsManualPrice false and the flag false
            // throws; the same item passes if IsManualPrice is true or if it has only Member
            // shares.
            if (!allowItemDiscountAfterPreferential //此参数为true：允许后置
                && orderItem.IsPreferential
                && hasOtherTypePreferential
                && !orderItem.IsManualPrice) //后续操作与上一次操作相同的，允许
            {
                throw new ServiceException($"参与促销优惠后的商品禁止再做{operation}");
            }
        }
        
        /// <summary>
        /// 是否单品手工优惠方式：改价、打折与改小计
        /// 说明：之后有其它手工优惠方式的话，在此方法中修改
        /// </summary>
        /// <param name="preferentialType"></param>
        /// <returns></returns>
        public static bool IsManualItemPreferential(PreferentialType preferentialType)
        {
            // Only the three manual single-item kinds return true; whole-order edits such as
            // WholeDiscount and WholeBargain, and ManualGive, return false.
            switch (preferentialType)
            {
                case PreferentialType.ManualAdjustPrice:
                case PreferentialType.ManualChangeSubtotal:
                case PreferentialType.ManualDiscount:
                    {
                        return true;
                    }
            }
            return false;
        }

        /// <summary>
        /// 判断商单品优惠方式是否为应用商品正价
        /// 说明：本方法按具体参数定义逻辑
        /// </summary>
        /// <param name="preferentialType"></param>
        /// <returns></returns>
        public static bool IsNormalPricePreferential(PreferentialType preferentialType)
        {
            // These three types count as the item's normal price, which matches the Member and
            // PlusPrice exclusions used by CheckForManualtemPreferential.
            return preferentialType == PreferentialType.None
                || preferentialType == PreferentialType.Member //此参数“会员价”是应用商品正价
                || preferentialType == PreferentialType.PlusPrice; //此参数“PLUS会员价”是应用商品正价
        }
    }
}
