using MiveDor.Cashier.Common.Model;
using MiveDor.Cashier.Infrastructure.Model;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Enums;

namespace MiveDor.Cashier.Service.SaleOrder.Events
{
    /// <summary>
    /// 订单事件，不同订单状态的业务逻辑差别，放在这些事件处理器。
    /// 可能会有多重订单处理流程：销货流程，退货流程，促销流程，制作流程，运送流程，收银流程
    /// </summary>
    public interface IOrderEvents
    {
        /// <summary>
        /// 登录成功事件
        /// </summary>
        /// <param name="loginResult"></param>
        void OnLogined(UserInfo loginResult);
        /// <summary>
        /// 点菜
        /// </summary>
        void OnItemOrdered(PosOrderItem orderItem);
        /// <summary>
        /// 修改数量
        /// </summary>
        void OnItemQuantityChanged(PosOrderItem orderItem, decimal preQuantity);
        /// <summary>
        /// 加1
        /// </summary>
        void OnItemQuantityIncreased(PosOrderItem orderItem, decimal preQuantity);

        /// <summary>
        /// 减1
        /// </summary>
        void OnItemQuantityDecreased(PosOrderItem orderItem, decimal preQuantity);
        /// <summary>
        /// 调整售价（调整折扣、调整时价）
        /// </summary>
        void OnItemPriceChanged(PosOrderItem orderItem, ManualPriceChangeType changeType, decimal preValue);
        /// <summary>
        /// 折扣
        /// </summary>
        void OnItemDiscounted(PosOrderItem orderItem, decimal discountValue);
        /// <summary>
        /// 赠送菜
        /// </summary>
        /// <param name="orderItem"></param>
        void OnItemPresented(PosOrderItem orderItem);
        /// <summary>
        /// 取消赠送
        /// </summary>
        /// <param name="orderItem"></param>
        void OnItemPresentedCancelled(PosOrderItem orderItem);
        /// <summary>
        /// 退菜
        /// </summary>
        void OnItemDelete(PosOrderItem orderItem);
        /// <summary>
        /// 抹零
        /// </summary>
        void OnRoundIntegral(PosOrderItem orderItem, decimal preAmount);

        /// <summary>
        /// 收款
        /// </summary>
        void OnPaid(PosOrderPay orderPay);
        /// <summary>
        /// 取消收款
        /// </summary>
        void OnPayDeleted(PosOrderPay orderPay);
        /// <summary>
        /// 整单取消
        /// </summary>
        void OnOrderCanceled(EntireOrder entireOrder);
        /// <summary>
        /// 整单折扣
        /// </summary>
        void OnOrderWholeDiscount(EntireOrder entireOrder, decimal discountValuePercentage);
        /// <summary>
        /// 整单特价
        /// </summary>
        void OnOrderWholeBargain(EntireOrder entireOrder, decimal preAmount);
        /// <summary>
        /// 取消整单优惠
        /// </summary>
        void OnWholePreferentialCancelled(EntireOrder entireOrder);
        /// <summary>
        /// 挂单
        /// </summary>
        /// <param name="entireOrder"></param>
        void OnOrderHold(EntireOrder entireOrder);
        /// <summary>
        /// 取单
        /// </summary>
        /// <param name="entireOrder"></param>
        void OnOrderFetched(EntireOrder entireOrder);
        /// <summary>
        /// 订单开始
        /// </summary>
        /// <param name="entireOrder"></param>
        void OnOrderBegin(EntireOrder entireOrder);
        /// <summary>
        /// 订单成功
        /// </summary>
        /// <param name="entireOrder"></param>
        void OnOrderSuccess(EntireOrder entireOrder);
        /// <summary>
        /// 交班
        /// </summary>
        void OnShifted(PosShiftLog shift);
        /// <summary>
        /// 退款
        /// </summary>
        void OnRefund(EntireOrder refundEntireOrder);
        /// <summary>
        /// 开钱箱
        /// </summary>
        void OnCashBoxOpen();
      }
}
