/*
 * Defines the preferential-executor contract, its input context and its result, plus a base class
 * that writes the shared preferential bookkeeping onto order items. A caller builds a
 * PreferentialExecutingContext, calls Execute with the items to price, and gets back which items
 * were applied and which remain. The base Execute keeps the context on the instance and then hands
 * off to the subclass's ExecutePreferentialCore. Subclasses change an item's price or amount first
 * and then call AppendPreferential. That call marks the item, appends info strings and, when money
 * was actually taken off, records an item preferential entry.
 */
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Promotion;
using MiveDor.Cashier.Model.Promotion.Activities;
using MiveDor.Cashier.Model.SaleOrder.PlaceOrder;
using System.Collections.Generic;
using System.Linq;

namespace MiveDor.Cashier.Service.SaleOrder.PlaceOrder
{
    /// <summary>
    /// 优惠执行器
    /// </summary>
    public interface IPreferentialExecutor
    {
        /// <summary>
        /// 优惠执行
        /// </summary>
        /// <param name="orderItems">待优惠的订单项（有些优惠类型需要指定订单项才执行，如：商品明细折扣、议价，而有些优惠类型并不需要指定，如：整单折扣、议价）</param>
        /// <param name="context">优惠上下文</param>
        /// <returns>优惠执行后的订单项列表，一般而言该订单项列表大部分是与参数的同一实例（内部修改会反映到外层），但也允许是不同实例</returns>
        PreferentialExecutedResult Execute(IList<PosOrderItem> orderItems, PreferentialExecutingContext context);
    }

    /// <summary>
    /// 优惠执行结果
    /// </summary>
    public class PreferentialExecutedResult
    {
        /// <summary>
        /// 获取受优惠操作影响的订单项列表（包括满足、不满足优惠的订单项）
        /// </summary>
        public List<PosOrderItem> AppliedOrderItems { get; set; }

        /// <summary>
        /// 获取未受优惠操作影响的订单项列表
        /// </summary>
        public List<PosOrderItem> RemainingOrderItems { get; set; }

        /// <summary>
        /// 是否超出限定金额
        /// </summary>
        public bool ExceedLimitAmount { get; set; }
    }

    /// <summary>
    /// 优惠执行器执行上下文
    /// </summary>
    public class PreferentialExecutingContext
    {
        /// <summary>
        /// 优惠方案
        /// </summary>
        public PromotionScheme PromotionScheme { get; set; }

        /// <summary>
        /// Builds a context with only PromotionScheme set; every other property keeps its default
        /// until the caller assigns it.
        /// </summary>
        public static PreferentialExecutingContext FromPromotion(PromotionScheme promotion)
        {
            return new PreferentialExecutingContext() { PromotionScheme = promotion };
        }

        /// <summary>
        /// 优惠活动
        /// </summary>
        public DownloadActivity Activity { get; set; }
        /// <summary>
        /// 所有会员等级设置
        /// </summary>
        public List<PosMemberLevel> AllMemberLevels { get; set; }

        /// <summary>
        /// Builds a context with only Activity set, leaving PromotionScheme null.
        /// </summary>
        public static PreferentialExecutingContext FromActivity(DownloadActivity activity)
        {
            return new PreferentialExecutingContext() { Activity = activity };
        }

        /// <summary>
        /// 会员信息
        /// </summary>
        public QueryMemberModel Member { get; set; }

        /// <summary>
        /// ManualItemPreferentialExecutorBase asserts this is non-null, so manual item executors
        /// fail without it.
        /// </summary>
        public PlaceOrderConfig OrderConfig { get; set; }

        /// <summary>
        /// 新的手工折扣（整单/单品的手动调节折扣）
        /// </summary>
        public decimal NewManualItemDiscount { get; set; }

        /// <summary>
        /// 单品的手工调价（整单结账调小计时，单品结账调售价)
        /// </summary>
        public decimal NewManualPrice { get; set; }

        /// <summary>
        /// 单品手工调小计，记录的是订单项修改后的小计
        /// </summary>
        public decimal NewManualSubtotalAmount { get; set; }
        /// <summary>
        /// 折扣金额
        /// </summary>
        public decimal PlusDiscountAmout { get; set; }
        /// <summary>
        /// 是否赠菜
        /// </summary>
        public bool? IsGive { get; set; }

        public bool? IsPlus { get; set; }
        /// <summary>
        /// 赠菜原因
        /// </summary>
        public string GiveReason { get; set; }

        /// <summary>
        /// 整单议价/减免金额
        /// </summary>
        public decimal WholePreferentialValue { get; set; }

        /// <summary>
        /// 整单折扣值
        /// <para>如：88表示整单打88%折</para>
        /// </summary>
        public int WholeDiscountValue { get; set; }

        /// <summary>
        /// 授权人
        /// </summary>
        public PosWorker Accreditor { get; set; }

        public List<PosOrderItem> NonAutoPreferentialOrderItems { get; set; }

        public List<PosOrderItem> OrderItems { get; set; }
        public OrderPricer OrderPricer { get; set; }
    }

    /// <summary>
    /// 优惠执行器基类
    /// </summary>
    public abstract class PreferentialExecutorBase : IPreferentialExecutor
    {

        /// <summary>
        /// 日志记录组件
        /// </summary>
        protected static readonly NLog.Logger Logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Tags everything this executor writes: the counters and first type in SetPreferential,
        /// the info strings and records in AppendPreferential, and ManualItemPreferentialType in
        /// manual executors.
        /// </summary>
        public abstract PreferentialType PreferentialType { get; }
        /// <summary>
        /// Holds the context of the most recent Execute call on this instance. AppendPreferential
        /// reads the authorizer from it, so it is null if AppendPreferential runs without a prior
        /// Execute.
        /// </summary>
        private PreferentialExecutingContext _context;

        public PreferentialExecutedResult Execute(IList<PosOrderItem> orderItems, PreferentialExecutingContext context)
        {
            // Must be stored before the core runs, because the core calls AppendPreferential,
            // which reads _context.
            _context = context;
            return ExecutePreferentialCore(orderItems, context);
        }

        #region 抽象方法

        /// <summary>
        /// 优惠执行核心算法
        /// </summary>
        /// <param name="orderItems">订单项列表</param>
        /// <param name="context">优惠执行器执行上下文</param>
        /// <returns>优惠计算后订单项一致列表</returns>
        protected abstract PreferentialExecutedResult ExecutePreferentialCore(IList<PosOrderItem> orderItems, PreferentialExecutingContext context);
        #endregion

        #region 共用方法

        /// <summary>
        /// 为单个订单项添加优惠
        /// </summary>
        /// <param name="orderItem">订单项</param>
        /// <param name="prePrice">订单项优惠前售价</param>
        /// <param name="preAmount">订单项优惠前总计（明细优惠前）</param>
        /// <param name="promotionItem">优惠商品明细</param>
        /// <param name="discount">折扣值，单位为小数，如0.9、0.88</param>
        /// <param name="giveReason">赠送原因</param>
        protected void AppendPreferential(PosOrderItem orderItem, decimal prePrice, decimal preAmount, PromotionItem promotionItem = null, decimal discount = 0, string giveReason = "")
        {
            // 明细级别
            SetPreferential(orderItem);

            // Depends on the caller having already written the new Amount. For example, preAmount
            // 30 with a new Amount of 26.40 gives 3.60; an unchanged or raised amount gives zero
            // or a negative value.
            var discountAmount = preAmount - orderItem.Amount;
            // 量化优惠信息
            var promotionInfo = PreferentialHelper.BuildQuantizedPromotionInfo(PreferentialType, discountAmount, discount, giveReason);
            // Appends to the existing text, so earlier preferentials on the item stay in
            // Promotioninfo.
            orderItem.Promotioninfo = PreferentialHelper.AppendQuantizedPromotionInfo(orderItem.Promotioninfo, promotionInfo);

            // 无量化优惠名
            var preferentialName = PreferentialHelper.GetPreferentialBriefName(PreferentialType, discount, giveReason);
            // 类型化无量化优惠名
            orderItem.Ext1 = PreferentialHelper.ConcatTypedPromotionInfo(orderItem.Ext1, preferentialName);

            // Only a positive reduction adds a record to PreferentialShareds. Zero or negative
            // reductions still set the flags and append both info strings. The current last record
            // is passed to the builder as the previous step, so the order of records matters.
            if (discountAmount > 0)
            {
                // 明细优惠项
                var itemPref = OrderBuilder.BuildItemPreferential(orderItem, PreferentialType, prePrice, preAmount, discount, promotionInfo, preferentialName, giveReason, promotionItem, orderItem.PreferentialShareds.LastOrDefault(), _context?.Accreditor);
                orderItem.PreferentialShareds.Add(itemPref);
            }
        }

        /// <summary>
        /// 为订单项设置优惠标记
        /// </summary>
        /// <param name="orderItem">订单项</param>
        protected void SetPreferential(PosOrderItem orderItem)
        {
            orderItem.IsPreferential = true;
            // Counts calls rather than records, so it can exceed PreferentialShareds.Count when a
            // call added no record.
            orderItem.PreferentialCount += 1;
            // Only the first preferential on an item sets FirstPreferentialType; later ones leave
            // it unchanged.
            if (orderItem.PreferentialCount == 1)
            {
                orderItem.FirstPreferentialType = PreferentialType;
            }
        }
        #endregion
    }
}
