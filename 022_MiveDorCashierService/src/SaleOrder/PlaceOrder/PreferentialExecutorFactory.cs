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
            // Each call returns a new executor, so the state Execute keeps is not shared between
            // callers.
            switch (preferentialType)
            {
                // Types mapped below get their own executor. Any other value, such as Invalid,
                // falls through to the NotSupportedException.
                case PreferentialType.DirectDiscountPromotion:
                    return new DirectDiscountPromotionExecutor();

                case PreferentialType.DirectSpecialPromotion:
                    return new DirectSpecialPromotionExecutor();

                case PreferentialType.TimeDiscountPromotion:
                    return new TimeDiscountPromotionExecutor();

                case PreferentialType.EvenSpecialPromotion:
                    return new EvenSpecialPromotionExecutor();

                case PreferentialType.AmountMetMoneyOffPromotion:
                    return new AmountMetMoneyOffPromotionExecutor();

                case PreferentialType.AmountMetCheaplyBuyPromotion:
                    return new AmountMetCheaplyBuyPromotionExecutor();

                case PreferentialType.MemberPrice:
                    return new MemberPreferentialExecutor();

                case PreferentialType.ManualDiscount:
                    return new ManualDiscountPreferentialExecutor();

                case PreferentialType.AdjustPrice:
                    return new ManualAdjustPricePreferentialExecutor();

                case PreferentialType.Give:
                    return new GivePreferentialExecutor();

                case PreferentialType.WholeDiscountPreferential:
                    return new WholeDiscountPreferentialExecutor();

                case PreferentialType.WholeBargainPreferential:
                    return new WholeBargainPreferentialExecutor();

                case PreferentialType.NewCommerActivity:
                    return new NewCommerActivityExecutor();

                case PreferentialType.ManualChangeSubtotal:
                    return new ManualChangeSubtotalPreferentialExecutor();

                case PreferentialType.PlusPrice:
                    return new PlusPricePreferentialExecutor();

                case PreferentialType.QuantityMetSpecialPromotion:
                    return new QuantityMetSpecialPromotionExecutor();

                case PreferentialType.QuantityMetDiscountPromotion:
                    return new QuantityMetDiscountPromotionExecutor();

                case PreferentialType.QuantityMetMoneyOffPromotion:
                    return new QuantityMetMoneyOffPromotionExecutor();

                case PreferentialType.QuantityMetGiftPromotion:
                    return new QuantityMetGiftPromotionExecutor();

                case PreferentialType.QuantityMetFixedPricePromotion:
                    return new QuantityMetFixedPricePromotionExecutor();

                case PreferentialType.PLUSProductSpecialPrice:
                    return new PLUSProductSpecialPriceExecutor();
                case PreferentialType.PlusGivePreferential:
                    return new PlusGivePreferentialExecutor();
                case PreferentialType.MembersDayActivity:
                    return new MembersDayActivityExecutor();
                case PreferentialType.Wholereduction:
                    return new WholereductionPreferentialExecutor();
                case PreferentialType.RoundJiao:
                    return new RoundJiaoPreferentialExecutor();
                case PreferentialType.RoundFen:
                    return new RoundFenPreferentialExecutor();
                case PreferentialType.CouponPreferential:
                    // These two executors are in a different namespace from the rest.
                    return new Preferential.Executing.Executor.CouponPreferentialExecutor();
                case PreferentialType.Point:
                    return new Preferential.Executing.Executor.PointPreferentialExecutor();
            }
            // Reached for any type with no case above.
            throw new NotSupportedException(string.Format("优惠类型[{0}]未实现PreferentialExecutor", preferentialType));
        }
    }
}
