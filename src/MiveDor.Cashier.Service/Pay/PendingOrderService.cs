/*
 * Manages orders waiting for payment in the pos_pending_order table for the current store.
 * AddPendingOrder builds a row from an order and its payment, removes any earlier row for the same
 * order and stores the payment type list as JSON text. GetAllPendingOrders reads the last seven
 * days of rows, turns that JSON back into the list and loads each order's full sale order to fill
 * the goods lines and receivable amount. GetAllCount counts the same seven-day window.
 * DeletePendingOrder removes an order's rows once it no longer waits.
 */
using DapperExtensions;
using Newtonsoft.Json;
using NLog;
using MiveDor.Cashier.Data.DAL;
using MiveDor.Cashier.Data.Provider;
using MiveDor.Cashier.Data.Sql;
using MiveDor.Cashier.Infrastructure.DesignPatterns;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Global;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Service.SaleOrder;
using MiveDor.Cashier.Service.ServerApi;
using System;
using System.Collections.Generic;
using System.Text;

namespace MiveDor.Cashier.Service.Pay
{
    public class PendingOrderService
    {
        static readonly Logger _logger = LogManager.GetCurrentClassLogger();
        readonly EntityBaseDAL<PendingOrder> _pendingOrderDal = new EntityBaseDAL<PendingOrder>();
        readonly SaleOrderService _saleOrderService = new SaleOrderService();
        readonly EntityBaseDAL<PosOrderPay> _orderPayDal = new EntityBaseDAL<PosOrderPay>();
        /// <summary>
        /// 存放待收款单子
        /// </summary>
        public void AddPendingOrder(PosOrder order, PosOrderPay posOrderPays)
        {
            // 构造一个待收款对象
            var pendingOrder = OrderBuilder.BuildPendingOrder(order, posOrderPays);
            // 构造待收款对象的参数
            Infrastructure.Validation.Assert.NotNull(pendingOrder, () => "pendingOrder参数不能为空");
            // Clearing existing rows for this OrderId first means adding the same order again
            // replaces its pending row instead of adding a second one.
            var bl = CheckDelete(pendingOrder.OrderId);
            if (bl)
            {
                _logger.Info($"订单[{pendingOrder.OrderNo}]当前有{bl}条旧的待收款订单记录，已删除");
            }

            // PayTypeInfoList is stored only through this JSON text column; GetAllPendingOrders
            // parses it back into the list.
            pendingOrder.PayTypeInfoStr = pendingOrder.PayTypeInfoList.ToJson();
            var ret = _pendingOrderDal.Insert(pendingOrder);
            // A failed insert is only logged, and the caller gets no signal.
            if (!ret)
            {
                _logger.Info("写入待收款单失败");
            }
        }

        /// <summary>
        /// 获取待收款支付信息
        /// </summary>
        /// <param name="orderid"></param>
        /// <returns></returns>
        public PosOrderPay GetPay(long orderid)
        {
            return _orderPayDal.GetByWhere($"orderId={orderid}");
        }
        /// <summary>
        /// 删除待收款单
        /// </summary>
        /// <param name="orderId"></param>
        /// <returns></returns>
        public bool DeletePendingOrder(long orderId, TradeOrderType tradeOrderType = default(TradeOrderType))
        {
            var predicate = Predicates.Field<PendingOrder>(o => o.OrderId, Operator.Eq, Convert.ToInt64(orderId));
            var ret = _pendingOrderDal.DeleteByPredicate(predicate);
            if (!ret)
            {
                _logger.Warn($"删除待收款单失败，订单id为:{orderId},订单类型:{tradeOrderType}");
            }
            return ret;
        }

        /// <summary>
        /// Runs the same delete as DeletePendingOrder but skips its warning log, which suits
        /// AddPendingOrder, where there may be no earlier row to delete.
        /// </summary>
        private bool CheckDelete(long orderId)
        {
            var predicate = Predicates.Field<PendingOrder>(o => o.OrderId, Operator.Eq, Convert.ToInt64(orderId));
            return _pendingOrderDal.DeleteByPredicate(predicate);
        }

        /// <summary>
        /// 获取待收款单列表
        /// </summary>
        public List<PendingOrder> GetAllPendingOrders()
        {
            StringBuilder sbWhere = new StringBuilder();
            // The window runs from seven days before now up to now, written in the same text
            // format that strftime gives, so the string BETWEEN compares chronologically.
            string dateStart = DateTime.Now.AddDays(-7).ToString("yyyy-MM-dd HH:mm:ss");
            string now = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            sbWhere.AppendLine($"AND strftime('%Y-%m-%d %H:%M:%S', orderCreateTime) BETWEEN '{dateStart}' AND '{now}'");
            StringBuilder sbSql = new StringBuilder();

            sbSql.Clear();//构建查询数据sql
            sbSql.AppendLine($" SELECT id,orderId,");
            sbSql.AppendLine($@"                                orderNo,
                                    businessType,
	                                orderCreateTime,
                                    payTypeInfoStr,
                                terminalTrace,
                                terminalTime,
                                outTradeNo");
            sbSql.AppendLine($" FROM pos_pending_order WHERE storeId = {ShareData.StoreId} {sbWhere}");
            sbSql.AppendLine($" ORDER BY orderCreateTime DESC ");
            var orders = DbHelper.SelectList<PendingOrder>(sbSql.ToString());

            foreach (var pendingOrder in orders)
            {
                // Rows with a blank PayTypeInfoStr keep whatever PayTypeInfoList the mapped entity
                // starts with.
                if (!string.IsNullOrWhiteSpace(pendingOrder.PayTypeInfoStr))
                {
                    pendingOrder.PayTypeInfoList = JsonConvert.DeserializeObject<System.Collections.ObjectModel.ObservableCollection<PayTypeInfo>>(pendingOrder.PayTypeInfoStr);
                }
                pendingOrder.GoodsInfoList = new System.Collections.ObjectModel.ObservableCollection<GoodsInfo>();
                try
                {
                    // Each order loads its full sale order separately, so a list of N pending
                    // orders runs N more lookups.
                    pendingOrder.CurrentEntireOrder = _saleOrderService.GetEntireOrderByOrderId(pendingOrder.OrderId);
                    for (int i = 0; i < pendingOrder.CurrentEntireOrder.OrderItems.Count; i++)
                    {
                        var item = pendingOrder.CurrentEntireOrder.OrderItems[i];
                        var goodinfo = new GoodsInfo();
                        goodinfo.GoodsName = item.Productname;
                        goodinfo.GoodsQuantity = (int)item.Quantity;
                        goodinfo.UnitName = item.UnitName;
                        // Every line except the last gets a bottom margin of 12, so the spacing
                        // appears only between items. For three items the bottoms are 12, 12 and
                        // 0.
                        if (i == pendingOrder.CurrentEntireOrder.OrderItems.Count - 1)
                        {
                            goodinfo.TemplateMargin = new System.Windows.Thickness(0, 0, 0, 0);
                        }
                        else
                        {
                            goodinfo.TemplateMargin = new System.Windows.Thickness(0, 0, 0, 12);
                        }
                        pendingOrder.GoodsInfoList.Add(goodinfo);
                    }
                    pendingOrder.ReceivableAmount = pendingOrder.CurrentEntireOrder.ReceivableAmount;
                }
                catch (Exception ex)
                {
                    _logger.Info($"订单查询失败:{ex.Message}，订单号为:{pendingOrder.OrderId}");
                    continue;
                }
            }
            return orders;
        }

        /// <summary>
        /// 获取待收款单总数
        /// </summary>
        public int GetAllCount()
        {
            // Uses the same seven-day, store-scoped window as GetAllPendingOrders. Any failure is
            // logged and reported as a count of 0.
            try
            {
                StringBuilder sbWhere = new StringBuilder();
                string dateStart = DateTime.Now.AddDays(-7).ToString("yyyy-MM-dd HH:mm:ss");
                string now = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                sbWhere.AppendLine($"AND strftime('%Y-%m-%d %H:%M:%S', orderCreateTime) BETWEEN '{dateStart}' AND '{now}'");

                StringBuilder sbSql = new StringBuilder();
                sbSql.Clear();//构建查询数据sql
                sbSql.AppendLine($" SELECT count(*)");
                sbSql.AppendLine($" FROM pos_pending_order WHERE storeId = {ShareData.StoreId} {sbWhere}");
                sbSql.AppendLine($" ORDER BY orderCreateTime DESC ");

                return DbHelper.SelectOne<int>(sbSql.ToString());
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "获取待收款订单数量失败");
                return 0;
            }
        }
    }
}
