/*
 * Keeps one process-wide list of whole-order discounts (price change, reduction, rate discount,
 * rounding, coupon, member points) and replays them onto the current order. Callers add or remove
 * entries by ManualWholePreferentialType, or swap in a whole list. They then call Execute, which
 * walks the list, hands each entry to the matching OrderViewModel method and empties the list.
 * GlobalObject.IsDiscountSharing is true while that replay runs and is set back to false
 * afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NLog;
using MiveDor.Cashier.Client.ViewModels;

using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Global;
using MiveDor.Cashier.Model.BusinessOrder;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Enums;

namespace MiveDor.Cashier.Client.Business.Order
{
    public class DiscountSharing
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Lazy with its default thread-safety mode builds the single instance on first access to
        /// Instance, whichever thread gets there first.
        /// </summary>
        private static readonly Lazy<DiscountSharing> _instance =
            new Lazy<DiscountSharing>(() => new DiscountSharing());

        /// <summary>
        /// GetDiscountList returns this same list object, not a copy, so changes made through it
        /// show up here until SetDiscountList swaps in another list.
        /// </summary>
        private List<DiscountObject> _discountList = new List<DiscountObject>();

        private DiscountSharing()
        {
        }

        public static DiscountSharing Instance => _instance.Value;

        /// <summary>
        /// 拼单优惠的数量
        /// </summary>
        public int Count => _discountList.Count;

        public List<DiscountObject> GetDiscountList => _discountList;

        public void SetDiscountList(List<DiscountObject> discountList)
        {
            // Stores the caller's list by reference and does not de-duplicate by type, unlike
            // AddDiscountByType.
            _discountList = discountList;
        }

        public void AddDiscountByType(DiscountObject discountObject)
        {
            // Keeps at most one entry per type: an existing entry of the same type is removed
            // before the new one is appended at the end. Example: [ReduceAmount 5, Coupon] plus
            // ReduceAmount 3 gives [Coupon, ReduceAmount 3].
            if (_discountList.FindIndex(x => x.Type == discountObject.Type) != -1)
            {
                _logger.Info("拼单时,list集合中已有优惠," + discountObject.Type + ",执行清空动作");
                _discountList.RemoveAll((x => x.Type == discountObject.Type));
            }

            _logger.Info("存储优惠:" + discountObject.Type + ",存储信息:");
            _discountList.Add(discountObject);
        }

        public void RemoveDiscountByType(ManualWholePreferentialType wholePreferentialType)
        {
            _logger.Info("优惠类型" + wholePreferentialType.ToString());
            // Removes every entry of that type; does nothing if there is none.
            _discountList.RemoveAll(x => x.Type == wholePreferentialType);
        }

        public DiscountObject GetDiscountByType(ManualWholePreferentialType wholePreferentialType)
        {
            // Returns null when no entry of that type is stored.
            return _discountList.FirstOrDefault(x => x.Type == wholePreferentialType);
        }

        /// <summary>
        /// 执行拼单优惠
        /// </summary>
        public void Execute()
        {
            // An empty list returns before the sharing flag is touched.
            if (_discountList.Count == 0)
            {
                //如果当前订单没有拼单优惠
                return;
            }

            var orderViewModel = OrderViewModel.Instance;
            GlobalObject.IsDiscountSharing = true;
            // Entries are applied in list order. Each call receives the stored DeductedAmount,
            // then Amount (or DiscountRate for WholeDiscount), then the PosWorker who granted the
            // discount.
            foreach (var discount in _discountList)
            {
                var discountType = discount.Type;
                var discountAmount = discount.Amount;
                var worker = discount.PosWorker;
                var discountRate = discount.DiscountRate;
                _logger.Info("优惠类型:" + discountType.ToString() + ",优惠信息：" + discount.ToJson());
                // Types without a case here are skipped, but they are still dropped by the Clear
                // below.
                switch (discountType)
                {
                    case ManualWholePreferentialType.WholeAmount://整单改价
                        orderViewModel.ManualChangeWholeAmount(discount.DeductedAmount, discountAmount, worker);
                        break;
                    case ManualWholePreferentialType.ReduceAmount://整单减免
                        orderViewModel.ManualChangeReduceAmount(discount.DeductedAmount, discountAmount, worker);
                        break;
                    case ManualWholePreferentialType.WholeDiscount://整单折扣
                        orderViewModel.ManualChangeWholeDiscount(discount.DeductedAmount, discountRate, worker);
                        break;
                    case ManualWholePreferentialType.Jiao://整单抹零（角）
                        orderViewModel.ManualChangeRoundJiao(discount.DeductedAmount, discountAmount, worker);
                        break;
                    case ManualWholePreferentialType.Fen://整单抹零（分）
                        orderViewModel.ManualChangeRoundFen(discount.DeductedAmount, discountAmount, worker);
                        break;
                    case ManualWholePreferentialType.Coupon://优惠券
                        // Coupon entries must carry a Coupon object, whose id is passed on.
                        orderViewModel.ManualUseCoupon(discount.Coupon.id, discount.DeductedAmount, discountAmount,
                            worker);
                        break;
                    case ManualWholePreferentialType.MemberPoint://会员积分
                        orderViewModel.ManualUsePoint(discount.DeductedAmount, discountAmount, worker);
                        break;
                }
            }

            // After the replay the list is empty, so a second Execute does nothing until discounts
            // are added again.
            _discountList.Clear();
            GlobalObject.IsDiscountSharing = false;
        }
    }
}
