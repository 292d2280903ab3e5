/*
 * Maps each preferential type to a fresh executor instance. Each supported case constructs a new
 * object, so the context an executor stores during Execute is not shared between calls made
 * through this factory. A type with no case throws NotSupportedException, with the type in the
 * message. Callers therefore choose behaviour only through the PreferentialType value and receive
 * it behind IPreferentialExecutor.
 */
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Promotion;
using System;

namespace MiveDor.Cashier.Service.SaleOrder.PlaceOrder
{
    /// <summary>
    /// 优惠执行器工厂
    /// </summary>
    public class PreferentialExecutorFactory
    {
        /// <summary>
        /// 创建优惠执行器
        /// </summary>
        /// <param name="preferentialType">优惠类型</param>
        /// <returns>优惠执行器</returns>
        public static IPreferentialExecutor CreatePreferentialExecutor(PreferentialType preferentialType)
        {
            // Every branch returns immediately, so control reaches the throw only for types
            // without a case here.
            switch (preferentialType)
            {
                case PreferentialType.DirectDiscount:
                    return new DirectDiscountPromotionExecutor();

                case PreferentialType.DirectSpecial:
                    return new DirectSpecialPromotionExecutor();

                case PreferentialType.TimeDiscount:
                    return new TimeDiscountPromotionExecutor();

                case PreferentialType.EvenSpecial:
                    return new EvenSpecialPromotionExecutor();

                case PreferentialType.AmountMetMoneyOff:
                    return new AmountMetMoneyOffPromotionExecutor();

                case PreferentialType.AmountMetCheaplyBuy:
                    return new AmountMetCheaplyBuyPromotionExecutor();

                case PreferentialType.Member:
                    return new MemberPreferentialExecutor();

                // The manual item types return executors that presumably derive from
                // ManualItemPreferentialExecutorBase; only the one-item rule of that base applies
                // to them, and a call with any other count fails its assertion.
                case PreferentialType.ManualDiscount:
                    return new ManualDiscountPreferentialExecutor();

                case PreferentialType.ManualAdjustPrice:
                    return new ManualAdjustPricePreferentialExecutor();

                case PreferentialType.ManualGive:
                    return new GivePreferentialExecutor();

                // These whole-order executors distribute over the full item list passed in rather
                // than over a single item.
                case PreferentialType.WholeDiscount:
                    return new WholeDiscountPreferentialExecutor();

                case PreferentialType.WholeBargain:
                    return new WholeBargainPreferentialExecutor();

                case PreferentialType.NewComerFirst:
                    return new NewCommerActivityExecutor();

                case PreferentialType.ManualChangeSubtotal:
                    return new ManualChangeSubtotalPreferentialExecutor();

                case PreferentialType.PlusPrice:
                    return new PlusPricePreferentialExecutor();

                case PreferentialType.QuantityMetSpecial:
                    return new QuantityMetSpecialPromotionExecutor();

                case PreferentialType.QuantityMetDiscount:
                    return new QuantityMetDiscountPromotionExecutor();

                case PreferentialType.QuantityMetMoneyOff:
                    return new QuantityMetMoneyOffPromotionExecutor();

                case PreferentialType.QuantityMetGift:
                    return new QuantityMetGiftPromotionExecutor();

                case PreferentialType.QuantityMetFixedPrice:
                    return new QuantityMetFixedPricePromotionExecutor();

                case PreferentialType.PlusSpecialPrice:
                    return new PLUSProductSpecialPriceExecutor();
                case PreferentialType.PlusMemberGive:
                    return new PlusGivePreferentialExecutor();
                case PreferentialType.MembersDay:
                    return new MembersDayActivityExecutor();
                // Whole reduction uses the same proportional distribution of
                // WholePreferentialValue as whole bargain.
                case PreferentialType.WholeReduction:
                    return new WholereductionPreferentialExecutor();
                case PreferentialType.RoundJiao:
                    return new RoundJiaoPreferentialExecutor();
                case PreferentialType.RoundFen:
                    return new RoundFenPreferentialExecutor();
                // Coupon and point executors come from a separate namespace and are referenced by
                // their qualified names.
                case PreferentialType.Coupon:
                    return new Preferential.Executing.Executor.CouponPreferentialExecutor();
                case PreferentialType.Point:
                    return new Preferential.Executing.Executor.PointPreferentialExecutor();
            }
            // Reached for Invalid and any other type without a case; the caller gets an exception,
            // never null.
            throw new NotSupportedException(string.Format("优惠类型[{0}]未实现PreferentialExecutor", preferentialType));
        }
    }
}
