using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Pay;
using MiveDor.Cashier.Model.SaleOrder;
using System.Collections.Generic;

namespace MiveDor.Cashier.Service.SaleOrder.PlaceOrder
{
    /// <summary>
    /// 订单操作员，执行落单（点菜）、整单取消、结算、叫号、完成堂食、完成外卖操作。
    /// </summary>
    public interface IOrderManipulator
    {
        /// <summary>
        /// 落单（点菜）
        /// </summary>
        /// <param name="entireOrder"></param>
        EntireOrder Save(EntireOrder entireOrder,List<OrderPreferential> orderPreferentials=null, List<OrderItemPay> orderItemPays = null);
        /// <summary>
        /// 结算，完成支付
        /// </summary>
        /// <param name="payingContext"></param>
        EntireOrder Settle(EntireOrder entireOrder,PayingContext payingContext);
        /// <summary>
        /// 整单取消
        /// </summary>
        void Cancel(EntireOrder entireOrder);
        /// <summary>
        /// 完成退款
        /// </summary>
        EntireOrder FinishRefund(SharedEntireOrder refundEntireOrder, SharedEntireOrder originalToUpdate);
    }

    /// <summary>
    /// 支付
    /// </summary>
    public interface IPayment
    {
        /// <summary>
        /// 是否需要分成两阶段支付，即需要先准备再实际支付
        /// 可以通过<see cref="PrePay"/>让用户输入支付密码再调用<see cref="ActualPay"/>完成实际支付。
        /// 例如刷脸机，用户输入支付密码核验后，再调用完成收款。
        /// 例如核销机，先核验核销码，再完成实际支付。
        /// </summary>
        bool RequireTowPhasePay { get; }

        /// <summary>
        /// 准备支付，例如核余额加锁、刷脸机输入支付密码，核销机在此核验、标记已使用，等待真正冻结余额完成收款。
        /// 不需要完成两阶段支付的支付方法无需重写该方法。
        /// </summary>
        /// <param name="payDetail"></param>
        /// <param name="entireOrder"></param>
        /// <param name="context"></param>
        PaymentPaidResult PrePay(PayDetail payDetail, EntireOrder entireOrder, PayingContext context);

        /// <summary>
        /// 实际完成付款
        /// </summary>
        /// <param name="orderPay"></param>
        /// <param name="entireOrder"></param>
        /// <param name="context"></param>
        void ActualPay(PosOrderPay orderPay, EntireOrder entireOrder, PayingContext context);

        /// <summary>
        /// 撤销，超时未能支付或者取消支付时
        /// </summary>
        /// <param name="orderPay"></param>
        /// <param name="entireOrder"></param>
        void Revoke(PosOrderPay orderPay, EntireOrder entireOrder, PayingContext context);
        /// <summary>
        /// 退款， 整单退款时使用
        /// </summary>
        /// <param name="orderPay"></param>
        /// <param name="context"></param>
        void Refund(PosOrderPay orderPay, EntireOrder entireOrder, PayingContext context);

        /// <summary>
        /// 充值退款
        /// </summary>
        /// <param name="orderPay"></param>
        /// <param name="context"></param>
        void RefundRecharge(pos_member_recharge_flow orderPay, PayingContext context);
    }


    /// <summary>
    /// 优惠适用范围整理器
    /// </summary>
    public interface IScopeCollator
    {
        /// <summary>
        /// 筛选符合优惠范围的单品
        /// </summary>
        /// <param name="source">候选的订单单品列表</param>
        /// <param name="promotionItem">优惠活动</param>
        /// <returns></returns>
        List<PosOrderItem> GetScopedOrderItems(List<PosOrderItem> source, Model.Promotion.PromotionItem promotionItem);


        /// <summary>
        /// Returns promotion items in the order they are to be applied; later items see what
        /// earlier ones left.
        /// </summary>
        List<Model.Promotion.PromotionItem> SortPromotionItems(List<Model.Promotion.PromotionItem> promotionItems);

    }
}
