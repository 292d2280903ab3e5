/*
 * Stores and reads point-of-sale orders and their child rows: items, pays, discounts, order
 * preferentials, and per-item preferential and pay shares. It uses one DAL per entity, plus raw
 * SQL through DbHelper. Save methods replace rather than update: they delete the existing child
 * rows for one order, matched by order id (or by order number for discounts), then batch insert
 * the new list, so callers must pass the complete set for that order. Read methods build
 * store-scoped WHERE fragments and, for whole orders, gather every table into an EntireOrder or
 * SharedEntireOrder. Status setters write single columns directly and, in some cases, copy the new
 * values onto the entity passed in.
 */
using Dapper;
using DapperExtensions;
using NLog;
using MiveDor.Cashier.Common.Extens;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Common.Share;
using MiveDor.Cashier.Data.DAL;
using MiveDor.Cashier.Data.Provider;
using MiveDor.Cashier.Data.Sql;
using MiveDor.Cashier.Infrastructure;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Global;
using MiveDor.Cashier.Infrastructure.Helper;
using MiveDor.Cashier.Infrastructure.Invocation;
using MiveDor.Cashier.Infrastructure.Validation;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Model.Product;
using MiveDor.Cashier.Model.SaleOrder;
using MiveDor.Cashier.Model.SaleOrder.Search;
using MiveDor.Cashier.Service.Common.Db;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace MiveDor.Cashier.Service.SaleOrder
{
    /// <summary>
    /// 订单相关业务，不管是零售还是会员购物，都是通过该接口进行业务处理
    /// </summary>
    public class SaleOrderService
    {
        /// <summary>
        /// Static, so every service instance shares it; SaveOrder uses it to record the contents of
        /// a conflicting order it removes.
        /// </summary>
        private static readonly NLog.Logger _logger = NLog.LogManager.GetCurrentClassLogger();

        #region DAL

        /// <summary>
        /// Each DAL is bound to one entity table, and every SaveOrder/Get method goes through the
        /// matching one.
        /// </summary>
        readonly EntityBaseDAL<PosOrder> _orderDal = new EntityBaseDAL<PosOrder>();
        readonly EntityBaseDAL<PosOrderItem> _orderItemDal = new EntityBaseDAL<PosOrderItem>();
        readonly EntityBaseDAL<PosOrderPay> _orderPayDal = new EntityBaseDAL<PosOrderPay>();
        readonly EntityBaseDAL<PosOrderDiscount> _orderDiscountDal = new EntityBaseDAL<PosOrderDiscount>();
        readonly EntityBaseDAL<OrderItemPreferential> _orderItemPreferentialDal = new EntityBaseDAL<OrderItemPreferential>();
        readonly EntityBaseDAL<OrderItemPay> _orderItemPayDal = new EntityBaseDAL<OrderItemPay>();
        readonly EntityBaseDAL<OrderPreferential> _orderPreferentialDal = new EntityBaseDAL<OrderPreferential>();

        #endregion

        #region 订单基本信息


        /// <summary>
        /// 保存订单（先尝试都删除再新建）
        /// </summary>
        /// <param name="order"></param>
        /// <exception cref="ServiceException"></exception>
        public void SaveOrder(PosOrder order)
        {
            //检查这个单号已经存在且内容不一样的订单，但该内容没发生交易
            //这种情况通常因某种原因删除了商品数据引起的
            var alreadyExistWithSameOrderNoOrder = GetPosOrderByNo(order.Orderno);

            // A conflict means an existing row with the same order number, a different id, and a
            // payment status other than Success. A successfully paid order with the same number is
            // left in place, and the insert below still runs.
            if (alreadyExistWithSameOrderNoOrder != null
                && alreadyExistWithSameOrderNoOrder.Id != order.Id
                && alreadyExistWithSameOrderNoOrder.Paymentstatus != TradeStatus.Success)
            {
                // The conflicting header, then its items and pays are removed by its id; its
                // discounts and share rows are not touched here.
                _orderDal.DeleteById(alreadyExistWithSameOrderNoOrder);
                DeleteOrderItemsByOrderId(alreadyExistWithSameOrderNoOrder.Id);
                DeleteOrderPaysByOrderId(alreadyExistWithSameOrderNoOrder.Id);
                _logger.Warn($"发现相同单号的不同未付订单，这可能是曾发起过移动支付但未付款且删空了商品导致，已将该无效订单清除。该订单数据为：" +
                             $"{alreadyExistWithSameOrderNoOrder.ToJson()}");
            }

            // Deleting by key and then inserting acts as an upsert. When no row with this id
            // exists, the delete affects nothing and only the insert has effect.
            _orderDal.DeleteById(order);//先直接删除，因为现在不兼容更新，需要先删除再新建，实际上可能不存在
            _orderDal.Insert(order);
        }

        /// <summary>
        /// 更新订单原信息
        /// </summary>
        /// <param name="order"></param>
        public void UpdateOrder(PosOrder order)
        {
            // Writes the entity by its primary key; child rows are not touched.
            _orderDal.UpdateById(order);
        }


        /// <summary>
        /// 保存订单项（先尝试都删除再新建）
        /// </summary>
        public void SaveOrderItems(List<PosOrderItem> orderItems)
        {
            // Guards the First() call below, which would fail on an empty list.
            orderItems.RequireNotEmpty("订单缺少商品，无法保存");
            //调用永远只会传同一订单ID的订单商品项
            var orderID = orderItems.First().OrderID;
            // Only the first item's OrderID decides which old rows are cleared, so the list is
            // expected to belong to a single order.
            DeleteOrderItemsByOrderId(orderID);
            _orderItemDal.BatchInsert(orderItems);
        }

        /// <summary>
        /// 删除对应订单的订单商品信息
        /// </summary>
        /// <param name="orderID"></param>
        private void DeleteOrderItemsByOrderId(long orderID)
        {
            var predicate = Predicates.Field<PosOrderItem>(o => o.OrderID, Operator.Eq, orderID);
            _orderItemDal.DeleteByPredicate(predicate);
        }

        /// <summary>
        /// 更新订单项信息
        /// </summary>
        /// <param name="orderItem"></param>
        public void UpdateOrderItem(PosOrderItem orderItem)
        {
            _orderItemDal.UpdateById(orderItem);
        }

        /// <summary>
        /// 保存订单支付方式（先尝试都删除再新建）
        /// </summary>
        public void SaveOrderPays(List<PosOrderPay> pays)
        {
            // Same guard as for items: an empty list is rejected before First() is reached.
            pays.RequireNotEmpty("订单缺少支付流水，无法保存");
            //调用永远只会传同一订单ID的订单支付项
            var orderID = pays.First().OrderID;
            // Clears every pay of the first pay's order before the batch insert, so the list must
            // hold all pays for that order.
            DeleteOrderPaysByOrderId(orderID);
            _orderPayDal.BatchInsert(pays);
        }

        /// <summary>
        /// 保存订单折扣信息
        /// </summary>
        public void SaveOrderDiscounts(List<PosOrderDiscount> orderDiscounts)
        {
            // A null or empty list returns without changes, unlike items and pays; any existing
            // discounts stay as they are.
            if (orderDiscounts.IsNullOrEmpty()) return;
            var orderNo = orderDiscounts.First().OrderNo;
            // Discounts are matched by order number, not order id, so the replacement covers every
            // discount row carrying that number.
            DeleteOrderDiscountByOrderId(orderNo);
            _orderDiscountDal.BatchInsert(orderDiscounts);
        }

        /// <summary>
        /// 删除对应订单的订单支付信息，如果有的话
        /// </summary>
        private void DeleteOrderPaysByOrderId(long orderID)
        {
            var predicate = Predicates.Field<PosOrderPay>(o => o.OrderID, Operator.Eq, orderID);
            _orderPayDal.DeleteByPredicate(predicate);
        }

        /// <summary>
        /// 删除对应订单折扣
        /// </summary>
        /// <param name="orderNo">pos订单no，用于对应订单折扣</param>
        private void DeleteOrderDiscountByOrderId(string orderNo)
        {
            // Equality on OrderNo, passed as a value into the predicate rather than spliced into
            // SQL text.
            var predicate = Predicates.Field<PosOrderDiscount>(o => o.OrderNo, Operator.Eq, orderNo);
            _orderDiscountDal.DeleteByPredicate(predicate);
        }

        /// <summary>
        /// 保存订单支付方式（先尝试都删除再新建）
        /// </summary>
        public void SaveOrderPay(PosOrderPay pay)
        {
            // Goes through SaveOrderPays, so every existing pay of that order is replaced by this
            // single pay.
            SaveOrderPays(new List<PosOrderPay>() { pay });
        }

        /// <summary>
        /// 更新订单支付项
        /// </summary>
        public void UpdateOrderPay(PosOrderPay orderPay)
        {
            _orderPayDal.UpdateById(orderPay);
        }

        /// <summary>
        /// 删除订单支付项
        /// </summary>
        /// <param name="orderPay"></param>
        public void DeleteOrderPay(PosOrderPay orderPay)
        {
            // Removes one pay row by its key; other pays of the order remain.
            _orderPayDal.DeleteById(orderPay);
        }

        #endregion

        #region 订单的商品项和支付项均摊信息

        /// <summary>
        /// 保存订单项优惠信息
        /// </summary>
        public void SavePreferentialShareds(long orderId, List<OrderItemPreferential> orderItemPreferentials)
        {
            // The orderId argument, not the rows' own fields, decides which existing shares are
            // deleted before the new list is inserted.
            var predicate = Predicates.Field<OrderItemPreferential>(o => o.OrderId, Operator.Eq, orderId);
            _orderItemPreferentialDal.DeleteByPredicate(predicate);
            _orderItemPreferentialDal.BatchInsert(orderItemPreferentials);
        }

        /// <summary>
        /// 更新订单商品优惠信息
        /// </summary>
        public void UpdateOrderItemPreferential(OrderItemPreferential itemPreferential)
        {
            _orderItemPreferentialDal.UpdateById(itemPreferential);
        }

        /// <summary>
        /// 保存订单项支付信息
        /// </summary>
        public void SavePayShareds(long orderId, List<OrderItemPay> orderItemPays)
        {
            // Same replace pattern: all item pay shares for orderId are deleted, then the given
            // list is inserted.
            var predicate = Predicates.Field<OrderItemPay>(o => o.OrderId, Operator.Eq, orderId);
            _orderItemPayDal.DeleteByPredicate(predicate);
            _orderItemPayDal.BatchInsert(orderItemPays);
        }

        /// <summary>
        /// 更新订单商品支付信息
        /// </summary>
        public void UpdateOrderItemPay(OrderItemPay orderItemPay)
        {
            _orderItemPayDal.UpdateById(orderItemPay);
        }

        /// <summary>
        /// 保存订单优惠信息
        /// </summary>
        public void SaveOrderPreferentials(long orderId, List<OrderPreferential> orderPreferentials)
        {
            // Order-level preferentials are replaced as a whole set for orderId.
            var predicate = Predicates.Field<OrderPreferential>(o => o.OrderId, Operator.Eq, orderId);
            _orderPreferentialDal.DeleteByPredicate(predicate);
            _orderPreferentialDal.BatchInsert(orderPreferentials);
        }

        /// <summary>
        /// 更新订单优惠信息
        /// </summary>
        public void UpdateOrderPreferential(OrderPreferential orderPreferential)
        {
            _orderPreferentialDal.UpdateById(orderPreferential);
        }

        #endregion

        #region 订单核销状态更新

        /// <summary>
        /// 设置订单为已核销
        /// </summary>
        /// <param name="orderId"></param>
        public void SetOrderVerified(long orderId)
        {
            // Writes only the verification status column by id; no in-memory entity is changed.
            var sql = "UPDATE pos_order set verificationStatus=@verificationStatus WHERE id=@orderId";
            DbHelper.ExecuteNonQuery(sql, new { orderId, verificationStatus = (int)OrderVerificationStatus.Verified });
        }

        /// <summary>
        /// 设置订单为无需核销
        /// </summary>
        /// <param name="order"></param>
        public void SetNoVerification(PosOrder order)
        {
            // The entity passed in is updated first so the caller's copy matches the row written
            // below.
            order.HasMobilePay = false;
            order.VerificationStatus = OrderVerificationStatus.NoNeedVerify;
            // hasMobilePay is written as the literal 0 alongside the status.
            var sql = "UPDATE pos_order set verificationStatus=@verificationStatus, hasMobilePay=0 WHERE id=@orderId";
            DbHelper.ExecuteNonQuery(sql, new { orderId = order.Id, verificationStatus = (int)OrderVerificationStatus.NoNeedVerify });
        }

        /// <summary>
        /// 订单核销已到过账这一步
        /// </summary>
        public void SetOrderAlreadyVerified(long orderId)
        {
            // Writes the same Verified value as SetOrderVerified, with the id bound under a
            // different parameter name.
            var sql = "UPDATE pos_order set verificationStatus=@verificationStatus WHERE id=@id";
            DbHelper.ExecuteNonQuery(sql, new { id = orderId, verificationStatus = (int)OrderVerificationStatus.Verified });
        }

        #endregion

        #region 订单奖励事件相关


        /// <summary>
        /// 设置订单奖励状态
        /// </summary>
        /// <param name="order"></param>
        /// <param name="status"></param>
        /// <param name="rewardJson"></param>
        public void SetConsumeRewardState(PosOrder order, TaskHandleStatus status, string rewardJson = "")
        {
            // Reward state, reward coupon JSON and modify date are written in one statement, keyed
            // by the order's id.
            var sql = @"
UPDATE pos_order 
set consumeRewardState=@consumeRewardState, consumeRewardCouponsJson=@consumeRewardCouponsJson, modifyDate=@modifyDate 
WHERE id=@orderId;";
            // modifyDate is the current local time formatted by ToDateTimeString.
            _orderDal.ExecuteNonQuery(sql, new
            {
                orderId = order.Id,
                consumeRewardState = (int)status,
                consumeRewardCouponsJson = rewardJson,
                modifyDate = DateTime.Now.ToDateTimeString()
            });

            // The entity is changed only after ExecuteNonQuery returns, so if the write throws,
            // the in-memory order keeps its old values.
            order.ConsumeRewardState = status;
            order.ConsumeRewardCouponsJson = rewardJson;
        }

        #endregion

        #region 流水号

        /// <summary>
        /// 获取今日当前的下个可获取流水号，所谓的自动还原机制
        /// 以收银员在系统日期的线下时间产品完成的交易为准，不以银台日期为准。12点交易重置，既是00：00-00：00为一个交易时间，完成交易的计算当日流水号。 
        /// </summary>
        /// <returns></returns>
        public int GetTodayNextSerialNo()
        {
            // Local date at midnight; the window is based on the machine clock.
            var today = DateTime.Now.Date;
            var todayDateTimeStr = today.ToDateTimeString(); 
            // Upper bound is today's midnight plus Consts.OneDayTimeSpan; both bounds are
            // inclusive in the query below.
            var tomorrowDateTimeStr = today.Add(Consts.OneDayTimeSpan).ToDateTimeString();
            // Takes the highest serial number among paid orders (paymentStatus=1) finished inside
            // the window and adds one. If the max is 41, the result is 42. If no order matches,
            // ifnull turns the null max into 0, giving 1.
            var serialNo = DbHelper.ExecuteScalar($@"
SELECT ifnull(max(serialNo),0) +1 FROM pos_order
WHERE paymentStatus=1
    AND finishDate>='{todayDateTimeStr}' AND finishDate<='{tomorrowDateTimeStr}'");
            // ExecuteScalar returns an object, converted here with ToInt.
            return serialNo.ToInt();
        }

        #endregion

        #region 快速查询订单

        /// <summary>
        /// 是否存在该班次的零售订单
        /// 交班时需要验证订单存在情况，如果存在则终止交班
        /// </summary>
        /// <param name="shiftId"></param>
        /// <returns></returns>
        public bool ExistsAnyOrderByShiftId(long shiftId)
        {
            // Passing limit 1 fetches at most one row. The check inherits GetOrdersByShiftId's
            // filters: current user, paid, and retail orders only.
            return GetOrdersByShiftId(shiftId, 1).Count > 0;
        }

        /// <summary>
        /// 根据订单号查询订单（未网络同步）
        /// </summary>
        public PosOrder GetPosOrderByNo(string orderNo, bool forceErrorNotExists = false)
        {
            // Single quotes are doubled so the value stays inside the literal, e.g. O'1 becomes
            // O''1. A null orderNo becomes an empty literal, matching orderNo=''.
            var sql = SqlConditions.GetStoreStringBuilder().AppendLine($" AND orderNo='{orderNo?.Replace("'", "''")}'").ToString();
            var posOrder = _orderDal.GetByWhere(sql);
            // When the caller sets forceErrorNotExists, a missing order raises ServiceException
            // instead of returning null.
            if (posOrder == null && forceErrorNotExists)
            {
                throw new ServiceException($"订单{orderNo}不存在");
            }
            return posOrder;
        }

        /// <summary>
        /// 搜索销售订单
        /// 按订单号、会员号、会员手机号或反结账单号进行搜索
        /// </summary>
        /// <returns></returns>
        public List<PosOrder> SearchSaleOrders(string keyword)
        {
            // Store id and orderType 0 are fixed in the text, and the keyword is bound as a
            // parameter. reversedOrderNo uses a prefix match built with ||, so keyword R100 also
            // matches R1001.
            var sql = $@"
select * from pos_order 
where storeId={ShareData.StoreId}
    and orderType=0
    and (orderNo=@Keyword or memberNo=@Keyword or membermobileno=@Keyword or reversedOrderNo like @Keyword || '%')";
            return _orderDal.GetListBySql(sql, new { Keyword = keyword });
        }

        /// <summary>
        /// 搜索订单根据搜索条件
        /// </summary>
        /// <param name="option"></param>
        /// <returns></returns>
        public List<PosOrder> SearchOrdersTopN(OrderSearchOption option, int topN)
        {
            // The option object produces the WHERE text; GetTopList caps the rows at topN.
            var sql = option.ToSql();
            return _orderDal.GetTopList(topN, sql);
        }

        /// <summary>
        /// 根据主键ID查询订单信息
        /// </summary>
        public PosOrder GetOrderById(long id)
        {
            return _orderDal.GetById(id);
        }

        /// <summary>
        /// 根据微信交易号查询订单
        /// </summary>
        public PosOrder GetOrderByPayNo(string orderPayNo)
        {
            // Matches on equality of storeId and orderPayNo through the condition object.
            return _orderDal.GetByCondition(new { storeId = ShareData.StoreId, orderPayNo });
        }

        /// <summary>
        /// Uses a bare orderId condition with no store filter.
        /// </summary>
        public List<PosOrderItem> GetPosOrderItemsByOrderId(long orderId)
        {
            return _orderItemDal.GetListByWhere(GetOrderIdCondition(orderId));
        }

        public List<PosOrderDiscount> GetPosOrderDiscountByOrderId(long orderId)
        {
            return _orderDiscountDal.GetListByWhere(GetOrderIdCondition(orderId));
        }


        /// <summary>
        /// 获取订单里面已经退款的商品信息
        /// </summary>
        public List<RefundModel> GetRefundModelsByOrderId(long orderId)
        {
            // Only top-level items (parentId=0) with quantity still left are returned.
            // RefundQuantity is totalQuantity minus rquantity: total 5 with 2 already returned
            // gives 3. DiscountPrice spreads the discount evenly per unit. The join to the order
            // supplies the weight unit used for display.
            var sql = @"
SELECT a.barCode AS BarCode
     , a.productName AS ProductName
     , a.specId
     , a.specName
     , a.id AS Id
     , a.totalQuantity - a.rquantity AS RefundQuantity
     , a.amount - a.ramount AS RefundAmount
     , a.totalQuantity AS Quantity
     , a.price AS Price
     , a.salePrice AS SalePrice
     , a.weightWay AS WeightWay
     , a.addPoint AS AddPoint
     , a.refundPoint AS RefundPoint
     , a.Ramount AS RefunedAmount
     , a.Rquantity AS RefundedQuantity
     , a.discountAmount / a.totalQuantity AS DiscountPrice
     , a.receivableAmount AS Receivedamount
     , a.unitName as UnitName
     , b.weightUnitName as ShowWeightUnitName
FROM pos_order_item a left join pos_order b on a.orderId=b.id
WHERE a.orderId = @OrderId
  AND a.parentId = 0
  AND a.totalQuantity > a.rquantity";
            var items = DbHelper.SelectList<RefundModel>(sql, new { OrderId = orderId });
            foreach (var item in items)
            {
                // For weighed items (WeightWay 1), the quantity is converted from the item's unit
                // to the order's display weight unit by the ratio from WeightUnitConvert.
                if (item.WeightWay == 1)
                {
                    item.ShowQuantity = item.RefundQuantity * WeightUnitConvert.GetRatio(item.UnitName, item.ShowWeightUnitName);
                }
                else
                {
                    // Other items show the raw quantity, and the weight unit is blanked so no unit
                    // is displayed.
                    item.ShowQuantity = item.RefundQuantity;
                    item.ShowWeightUnitName = "";
                }

                // Display name is combined from product name and spec name.
                item.showName = ProductHelper.GetShowName(item.ProductName, item.SpecName);
            }
            return items;
        }


        public List<OrderPreferential> GetOrderPreferentialsByOrderId(long orderId)
        {
            return _orderPreferentialDal.GetListByWhere(GetOrderIdCondition(orderId));
        }
        public List<OrderItemPreferential> GetOrderItemPreferentialsByOrderId(long orderId)
        {
            return _orderItemPreferentialDal.GetListByWhere(GetOrderIdCondition(orderId));
        }

        public List<OrderItemPay> GetOrderItemPaysByOrderId(long orderId)
        {
            return _orderItemPayDal.GetListByWhere(GetOrderIdCondition(orderId));
        }

        public List<PosOrderPay> GetOrderPaysByOrderIds(IEnumerable<long> orderIds)
        {
            // The ids are joined into a comma-separated IN list.
            return orderIds.GetListWithEmptyDefault((innerOrderIds) =>
                _orderPayDal.GetListByWhere($"orderId in ({orderIds.ToCommaSeparatedString()})"));
        }

        public List<PosOrderPay> GetOrderPaysByOrderId(long orderId)
        {
            return _orderPayDal.GetListByWhere(GetOrderIdCondition(orderId));
        }


        /// <summary>
        /// Shared by the child-table reads; it carries no store condition.
        /// </summary>
        static string GetOrderIdCondition(long orderId)
        {
            return $"orderId={orderId}";
        }

        #endregion

        #region 后台查询

        /// <summary>
        /// 从线下获取核销列表
        /// 线下查询订单核销状态方案
        /// 根据订单号进行查询OrderNo
        /// 根据核销状态进行查询,如果为null情况则查询全部，状态传入-1 HexiaoStatus
        /// </summary>
        /// <returns></returns>
        public List<PayMentStateModel> GetVerificationOrders(long storeId, int pageSize, int pageIndex, ref int totalCount,
                                                            string orderNo = null, OrderVerificationStatus verificationStatus = (OrderVerificationStatus)(-1))
        {
            // Collects optional filters that are appended to the shared FROM/WHERE text.
            var addintionCondition = new StringBuilder();

            // Same quote doubling as GetPosOrderByNo; an empty or null orderNo adds no filter.
            if (!string.IsNullOrEmpty(orderNo)) addintionCondition.AppendLine($"AND p.orderNo = '{orderNo.Replace("'", "''")}'");

            // The default -1 stands for all, limited to statuses 1 and 2; any other value filters
            // on that exact status.
            if ((int) verificationStatus == -1)
                addintionCondition.AppendLine("AND p.verificationStatus IN (1,2)");
            else
                addintionCondition.AppendLine($"AND p.verificationStatus = {(int) verificationStatus}");

            // The join yields one row per pay whose status is not 2, so an order with two such
            // pays appears twice in both the count and the page.
            var fromSql = $@"FROM
	pos_order p
	JOIN pos_order_pay py ON p.id = py.orderId and py.status <>2
WHERE
	p.orderType = 0 
	AND p.storeId = {storeId} 
    {addintionCondition}";

            var countSql = $@"
SELECT
    COUNT(*) as OrderId
{fromSql}";

            // Counts first; a zero count returns an empty list and skips the page query.
            // totalCount is handed back through ref.
            totalCount = DbHelper.SelectCount(countSql);
            if (totalCount == 0) return new List<PayMentStateModel>();

            // Reuses fromSql so the page rows match the count, newest sale first, with paging from
            // SqlHelper.BuildLimit.
            var sql = $@"
SELECT
    p.id as OrderId,
	p.orderNo AS OrderNo,
	p.receivableAmount AS Amount,
	p.Saledate AS Date,
	p.verificationStatus,
    py.paymentMethod,
    p.paymentStatus,
	p.channelPayNo,
    p.OrderPayNo
{fromSql}
ORDER BY p.Saledate DESC
{SqlHelper.BuildLimit(pageSize, pageIndex)}";

            var result = DbHelper.SelectList<PayMentStateModel>(sql);
            // Every row is tagged as a retail order after loading.
            result.ForEach(o => o.BusinessType = TradeOrderType.RetailOrder);
            return result;
        }

        /// <summary>
        /// 获取订单信息根据班次
        /// </summary>
        /// <param name="shiftId"></param>
        /// <returns></returns>
        public List<PosOrder> GetOrdersByShiftId(long shiftId, int limit = 0, TradeOrderType orderType = TradeOrderType.RetailOrder)
        {
            // Scoped to the store, the logged-in user from Global.UserInfo, paid orders, and the
            // given shift.
            var builder = SqlConditions.GetStoreStringBuilder()
            .AppendLine("and workerId='" + Global.UserInfo.userId + "'")
            .AppendLine("and paymentStatus=1")
            .AppendLine($"and shiftId={shiftId}");
            // TradeOrderType.All drops the business type filter; the default keeps only retail
            // orders.
            if (orderType != TradeOrderType.All)
                builder.AppendLine($"and businessType={(int)orderType}");

            builder.AppendLine("order by Saledate desc");

            // A limit of 0 or less means no LIMIT clause.
            if (limit > 0)
                builder.AppendLine($"LIMIT {limit}");

            return _orderDal.GetListByWhere(builder.ToString());
        }

        /// <summary>
        /// 获取共享订单对象，通过订单Id获取
        /// </summary>
        /// <param name="orderId"></param>
        /// <returns></returns>
        public SharedEntireOrder GetSharedEntireOrderByOrderId(long orderId)
        {

            var order = GetOrderById(orderId);
            // A missing order stops here with the given message before any child table is read.
            Assert.NotNull(order, "订单不存在");
            var orderItems = GetPosOrderItemsByOrderId(orderId);
            var orderPays = GetOrderPaysByOrderId(orderId);
            var orderDiscount = GetPosOrderDiscountByOrderId(orderId);

            var orderPreferentials = GetOrderPreferentialsByOrderId(orderId);
            var orderItemPreferentials = GetOrderItemPreferentialsByOrderId(orderId);
            var orderItemPays = GetOrderItemPaysByOrderId(orderId);
            // Item preferential shares are attached to their item by OrderItemId. Item pay shares
            // are not split per item but returned as one list.
            foreach (var item in orderItems)
            {
                item.PreferentialShareds = orderItemPreferentials.FindAll(o => o.OrderItemId == item.Id);
            }

            var result = new SharedEntireOrder
            {
                OrderInfo = order,
                OrderItems = orderItems,
                OrderPays = orderPays,
                OrderDiscount = orderDiscount,
                OrderPreferentials = orderPreferentials,
                OrderItemPays = orderItemPays
            };
            return result;
        }

        /// <summary>
        /// 获取完整订单
        /// </summary>
        /// <param name="orderId"></param>
        /// <returns></returns>
        public EntireOrder GetEntireOrderByOrderId(long orderId)
        {
            // Loads the same base tables as the shared version, but without the preferential and
            // pay share tables.
            var order = GetOrderById(orderId);
            Assert.NotNull(order, "订单不存在");
            var orderItems = GetPosOrderItemsByOrderId(orderId);
            var orderPays = GetOrderPaysByOrderId(orderId);
            var orderDiscount = GetPosOrderDiscountByOrderId(orderId);
            var result = new EntireOrder
            {
                OrderInfo = order,
                OrderItems = orderItems,
                OrderPays = orderPays,
                OrderDiscount = orderDiscount
            };
            return result;
        }



        /// <summary>
        /// 获取订单信息根据班次
        /// </summary>
        /// <param name="shiftId"></param>
        /// <returns></returns>
        public List<PosOrder> GetOrdersByTime(long shiftId, int limit = 0, TradeOrderType orderType = TradeOrderType.RetailOrder)
        {
            // Same filters as GetOrdersByShiftId, except the user id comes from ShareData.UserId.
            var builder = SqlConditions.GetStoreStringBuilder()
            .AppendLine($"and workerId='{ShareData.UserId}'")
            .AppendLine("and paymentStatus=1")
            .AppendLine($"and shiftId={shiftId}");
            if (orderType != TradeOrderType.All)
                builder.AppendLine($"and businessType={(int)orderType}");

            builder.AppendLine("order by Saledate desc");

            if (limit > 0)
                builder.AppendLine($"LIMIT {limit}");

            return _orderDal.GetListByWhere(builder.ToString());
        }


        /// <summary>
        /// 搜索订单根据条件
        /// </summary>
        /// <param name="option"></param>
        /// <returns></returns>
        public List<PosOrder> SearchOrdersByOption(OrderSearchOption option)
        {
            // Same option-built condition as SearchOrdersTopN, but with no row cap.
            var sql = option.ToSql();
            return _orderDal.GetList(sql);
        }

        #endregion
    }
}
