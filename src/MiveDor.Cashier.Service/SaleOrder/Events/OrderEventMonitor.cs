/*
 * Fans order, payment, login and shift events out to a fixed list of handlers, so the sale-order
 * code has one entry point for raising all of them. Every method has the same shape. It walks the
 * handlers in list order and calls the same-named method on each, passing the arguments unchanged.
 * It catches any exception inside the loop, reports it through ExceptionHandler.Handle with the
 * failing handler's type name, and then moves on to the next handler. No method returns a value or
 * rethrows, so the caller never learns whether a handler failed.
 */
using System;
using System.Collections.Generic;
using MiveDor.Cashier.Common.Model;
using MiveDor.Cashier.Infrastructure.DesignPatterns;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Enums;

namespace MiveDor.Cashier.Service.SaleOrder.Events
{
    /// <summary>
    /// 订单处理事件监听类（采用观察者模式扩展新增功能，这样就可以不用去改动底层功能保证测试）
    /// <para>添加订单成功事件</para>
    /// <para>挂单事件</para>
    /// <para>取单事件</para>
    /// <para>添加单品事件</para>
    /// <para>整单打折事件</para>
    /// <para>删除商品事件</para>
    /// <para>增加单品数量的事件</para>
    /// <para>减少单品数量的事件</para>
    /// <para>计算积分</para>
    /// <para>订单支付</para>
    /// </summary>
    public class OrderEventMonitor : Singleton<OrderEventMonitor>, IOrderEvents
    {
        /// <summary>
        /// Handlers are called in the order listed here; with only OsdOrderEvents present, every
        /// event reaches exactly that one handler. The list is filled by its initializer and
        /// nothing in this class adds or removes entries, so a new observer is added by appending
        /// an IOrderEvents implementation here.
        /// </summary>
        readonly List<IOrderEvents> handlers = new List<IOrderEvents>() {
            new OsdOrderEvents(),
        };

        /// <summary>
        /// Forwards a cash-box-open notice to each handler; it carries no arguments, so handlers
        /// learn only that it happened.
        /// </summary>
        public void OnCashBoxOpen()
        {
            foreach (var eventHandler in this.handlers)
            {
                // The try sits inside the loop, not around it, so an exception from one handler is
                // handled and the remaining handlers are still called.
                try
                {
                    eventHandler.OnCashBoxOpen();
                }
                catch (Exception ex)
                {
                    // Only the handler's runtime type name goes into the message, not the event
                    // arguments, so a log shows which handler failed but not for which item or
                    // order.
                    ExceptionHandler.Handle(ex, "处理订单变更事件出错，当前处理器：" + eventHandler.GetType().Name);
                }
            }
        }

        #region IOrderEvents 成员

        /// <summary>
        /// The same orderItem argument is passed to each handler in turn; the monitor does not
        /// check it for null before forwarding.
        /// </summary>
        public void OnItemDelete(PosOrderItem orderItem)
        {
            foreach (var eventHandler in this.handlers)
            {
                try
                {
                    eventHandler.OnItemDelete(orderItem);
                }
                catch (Exception ex)
                {
                    ExceptionHandler.Handle(ex, "处理订单变更事件出错，当前处理器：" + eventHandler.GetType().Name);
                }
            }
        }

        /// <summary>
        /// Forwards the item and discountValue exactly as received; no range check or conversion
        /// happens here, so whatever form the caller uses reaches every handler.
        /// </summary>
        public void OnItemDiscounted(PosOrderItem orderItem, decimal discountValue)
        {
            foreach (var eventHandler in this.handlers)
            {
                try
                {
                    eventHandler.OnItemDiscounted(orderItem, discountValue);
                }
                catch (Exception ex)
                {
                    ExceptionHandler.Handle(ex, "处理订单变更事件出错，当前处理器：" + eventHandler.GetType().Name);
                }
            }
        }

        /// <summary>
        /// Forwards the ordered item to each handler in list order.
        /// </summary>
        public void OnItemOrdered(PosOrderItem orderItem)
        {
            foreach (var eventHandler in this.handlers)
            {
                try
                {
                    eventHandler.OnItemOrdered(orderItem);
                }
                catch (Exception ex)
                {
                    ExceptionHandler.Handle(ex, "处理订单变更事件出错，当前处理器：" + eventHandler.GetType().Name);
                }
            }
        }

        /// <summary>
        /// Forwards the item for the present event; OnItemPresentedCancelled below takes the same
        /// single argument.
        /// </summary>
        public void OnItemPresented(PosOrderItem orderItem)
        {
            foreach (var eventHandler in this.handlers)
            {
                try
                {
                    eventHandler.OnItemPresented(orderItem);
                }
                catch (Exception ex)
                {
                    ExceptionHandler.Handle(ex, "处理订单变更事件出错，当前处理器：" + eventHandler.GetType().Name);
                }
            }
        }

        /// <summary>
        /// The monitor keeps no state, so it does not check that a matching OnItemPresented was
        /// raised earlier; a handler must cope with a cancel arriving on its own.
        /// </summary>
        public void OnItemPresentedCancelled(PosOrderItem orderItem)
        {
            foreach (var eventHandler in this.handlers)
            {
                try
                {
                    eventHandler.OnItemPresentedCancelled(orderItem);
                }
                catch (Exception ex)
                {
                    ExceptionHandler.Handle(ex, "处理订单变更事件出错，当前处理器：" + eventHandler.GetType().Name);
                }
            }
        }

        /// <summary>
        /// Carries three arguments, the item, the ManualPriceChangeType and preValue, so each
        /// handler receives both the earlier value and the item as it now stands.
        /// </summary>
        public void OnItemPriceChanged(PosOrderItem orderItem, ManualPriceChangeType changeType, decimal preValue)
        {
            foreach (var eventHandler in this.handlers)
            {
                try
                {
                    eventHandler.OnItemPriceChanged(orderItem, changeType, preValue);
                }
                catch (Exception ex)
                {
                    ExceptionHandler.Handle(ex, "处理订单变更事件出错，当前处理器：" + eventHandler.GetType().Name);
                }
            }
        }

        /// <summary>
        /// The three quantity events share one signature, an item plus preQuantity; the monitor
        /// raises only the one the caller invokes and never the others alongside it.
        /// </summary>
        public void OnItemQuantityChanged(PosOrderItem orderItem, decimal preQuantity)
        {
            foreach (var eventHandler in this.handlers)
            {
                try
                {
                    eventHandler.OnItemQuantityChanged(orderItem, preQuantity);
                }
                catch (Exception ex)
                {
                    ExceptionHandler.Handle(ex, "处理订单变更事件出错，当前处理器：" + eventHandler.GetType().Name);
                }
            }
        }

        /// <summary>
        /// preQuantity is passed through as given; the monitor does not compare it with the item to
        /// confirm that the quantity actually fell.
        /// </summary>
        public void OnItemQuantityDecreased(PosOrderItem orderItem, decimal preQuantity)
        {
            foreach (var eventHandler in this.handlers)
            {
                try
                {
                    eventHandler.OnItemQuantityDecreased(orderItem, preQuantity);
                }
                catch (Exception ex)
                {
                    ExceptionHandler.Handle(ex, "处理订单变更事件出错，当前处理器：" + eventHandler.GetType().Name);
                }
            }
        }

        /// <summary>
        /// Same pass-through as OnItemQuantityDecreased; a handler that needs the size of the
        /// change must work it out from the item and preQuantity itself.
        /// </summary>
        public void OnItemQuantityIncreased(PosOrderItem orderItem, decimal preQuantity)
        {
            foreach (var eventHandler in this.handlers)
            {
                try
                {
                    eventHandler.OnItemQuantityIncreased(orderItem, preQuantity);
                }
                catch (Exception ex)
                {
                    ExceptionHandler.Handle(ex, "处理订单变更事件出错，当前处理器：" + eventHandler.GetType().Name);
                }
            }
        }

        /// <summary>
        /// Forwards the UserInfo of the login; as with every event here, a handler's exception is
        /// swallowed, so this call does not throw back to the login code.
        /// </summary>
        public void OnLogined(UserInfo loginResult)
        {
            foreach (var eventHandler in this.handlers)
            {
                try
                {
                    eventHandler.OnLogined(loginResult);
                }
                catch (Exception ex)
                {
                    ExceptionHandler.Handle(ex, "处理订单变更事件出错，当前处理器：" + eventHandler.GetType().Name);
                }
            }
        }

        /// <summary>
        /// From here on, order-level events pass the whole EntireOrder rather than a single item.
        /// </summary>
        public void OnOrderBegin(EntireOrder entireOrder)
        {
            foreach (var eventHandler in this.handlers)
            {
                try
                {
                    eventHandler.OnOrderBegin(entireOrder);
                }
                catch (Exception ex)
                {
                    ExceptionHandler.Handle(ex, "处理订单变更事件出错，当前处理器：" + eventHandler.GetType().Name);
                }
            }
        }

        /// <summary>
        /// Returns void like every method here, so a handler has no way to stop the cancellation it
        /// is told about.
        /// </summary>
        public void OnOrderCanceled(EntireOrder entireOrder)
        {
            foreach (var eventHandler in this.handlers)
            {
                try
                {
                    eventHandler.OnOrderCanceled(entireOrder);
                }
                catch (Exception ex)
                {
                    ExceptionHandler.Handle(ex, "处理订单变更事件出错，当前处理器：" + eventHandler.GetType().Name);
                }
            }
        }

        /// <summary>
        /// The monitor keeps no record of held orders, so matching a fetch to an earlier
        /// OnOrderHold is left to the handlers.
        /// </summary>
        public void OnOrderFetched(EntireOrder entireOrder)
        {
            foreach (var eventHandler in this.handlers)
            {
                try
                {
                    eventHandler.OnOrderFetched(entireOrder);
                }
                catch (Exception ex)
                {
                    ExceptionHandler.Handle(ex, "处理订单变更事件出错，当前处理器：" + eventHandler.GetType().Name);
                }
            }
        }

        /// <summary>
        /// Forwards the held order to each handler in list order.
        /// </summary>
        public void OnOrderHold(EntireOrder entireOrder)
        {
            foreach (var eventHandler in this.handlers)
            {
                try
                {
                    eventHandler.OnOrderHold(entireOrder);
                }
                catch (Exception ex)
                {
                    ExceptionHandler.Handle(ex, "处理订单变更事件出错，当前处理器：" + eventHandler.GetType().Name);
                }
            }
        }

        /// <summary>
        /// Forwards the completed order; a handler failure here is logged and does not change the
        /// outcome seen by the caller.
        /// </summary>
        public void OnOrderSuccess(EntireOrder entireOrder)
        {
            foreach (var eventHandler in this.handlers)
            {
                try
                {
                    eventHandler.OnOrderSuccess(entireOrder);
                }
                catch (Exception ex)
                {
                    ExceptionHandler.Handle(ex, "处理订单变更事件出错，当前处理器：" + eventHandler.GetType().Name);
                }
            }
        }

        /// <summary>
        /// preAmount is forwarded as supplied; any new amount must be read from the order itself,
        /// since only the earlier amount is passed.
        /// </summary>
        public void OnOrderWholeBargain(EntireOrder entireOrder, decimal preAmount)
        {
            foreach (var eventHandler in this.handlers)
            {
                try
                {
                    eventHandler.OnOrderWholeBargain(entireOrder, preAmount);
                }
                catch (Exception ex)
                {
                    ExceptionHandler.Handle(ex, "处理订单变更事件出错，当前处理器：" + eventHandler.GetType().Name);
                }
            }
        }

        /// <summary>
        /// discountValuePercentage is passed untouched; the monitor does not validate its range.
        /// </summary>
        public void OnOrderWholeDiscount(EntireOrder entireOrder, decimal discountValuePercentage)
        {
            foreach (var eventHandler in this.handlers)
            {
                try
                {
                    eventHandler.OnOrderWholeDiscount(entireOrder, discountValuePercentage);
                }
                catch (Exception ex)
                {
                    ExceptionHandler.Handle(ex, "处理订单变更事件出错，当前处理器：" + eventHandler.GetType().Name);
                }
            }
        }

        /// <summary>
        /// Payment events pass a single PosOrderPay rather than the order.
        /// </summary>
        public void OnPaid(PosOrderPay orderPay)
        {
            foreach (var eventHandler in this.handlers)
            {
                try
                {
                    eventHandler.OnPaid(orderPay);
                }
                catch (Exception ex)
                {
                    ExceptionHandler.Handle(ex, "处理订单变更事件出错，当前处理器：" + eventHandler.GetType().Name);
                }
            }
        }

        /// <summary>
        /// Forwards the deleted PosOrderPay to each handler in list order.
        /// </summary>
        public void OnPayDeleted(PosOrderPay orderPay)
        {
            foreach (var eventHandler in this.handlers)
            {
                try
                {
                    eventHandler.OnPayDeleted(orderPay);
                }
                catch (Exception ex)
                {
                    ExceptionHandler.Handle(ex, "处理订单变更事件出错，当前处理器：" + eventHandler.GetType().Name);
                }
            }
        }

        /// <summary>
        /// Forwards the order passed in as refundEntireOrder to each handler's OnRefund.
        /// </summary>
        public void OnRefund(EntireOrder refundEntireOrder)
        {
            foreach (var eventHandler in this.handlers)
            {
                try
                {
                    eventHandler.OnRefund(refundEntireOrder);
                }
                catch (Exception ex)
                {
                    ExceptionHandler.Handle(ex, "处理订单变更事件出错，当前处理器：" + eventHandler.GetType().Name);
                }
            }
        }

        /// <summary>
        /// Forwards the item and preAmount to each handler's OnRoundIntegral, unchanged.
        /// </summary>
        public void OnRoundIntegral(PosOrderItem orderItem, decimal preAmount)
        {
            foreach (var eventHandler in this.handlers)
            {
                try
                {
                    eventHandler.OnRoundIntegral(orderItem, preAmount);
                }
                catch (Exception ex)
                {
                    ExceptionHandler.Handle(ex, "处理订单变更事件出错，当前处理器：" + eventHandler.GetType().Name);
                }
            }
        }

        /// <summary>
        /// The only event whose argument type comes from Infrastructure.Model; the PosShiftLog is
        /// forwarded as is.
        /// </summary>
        public void OnShifted(Infrastructure.Model.PosShiftLog shift)
        {
            foreach (var eventHandler in this.handlers)
            {
                try
                {
                    eventHandler.OnShifted(shift);
                }
                catch (Exception ex)
                {
                    ExceptionHandler.Handle(ex, "处理订单变更事件出错，当前处理器：" + eventHandler.GetType().Name);
                }
            }
        }

        /// <summary>
        /// Forwards the order to each handler's OnWholePreferentialCancelled; like the other order
        /// events, it passes the order only, with no earlier amount.
        /// </summary>
        public void OnWholePreferentialCancelled(EntireOrder entireOrder)
        {
            foreach (var eventHandler in this.handlers)
            {
                try
                {
                    eventHandler.OnWholePreferentialCancelled(entireOrder);
                }
                catch (Exception ex)
                {
                    ExceptionHandler.Handle(ex, "处理订单变更事件出错，当前处理器：" + eventHandler.GetType().Name);
                }
            }
        }
        #endregion
    }
}
