/*
 * Keeps the local record of abnormal (error) orders in the pos_error_order table, scoped to the
 * current store through ShareData.StoreId. AddErrorOrder replaces any earlier row for the same
 * order. The listing and counting methods treat verificationStatus=1 as unconfirmed. The
 * SetVerified… and SetErrorOrderFailed methods move a row to verificationStatus=2, which removes
 * it from the unconfirmed count and from GetPendingErrorOrders. A successful verification also
 * marks the sale order as verified and wakes the SaleOrderUploader singleton so the upload thread
 * picks the order up.
 */
using DapperExtensions;
using NLog;
using MiveDor.Cashier.Data.DAL;
using MiveDor.Cashier.Data.Provider;
using MiveDor.Cashier.Data.Sql;
using MiveDor.Cashier.Infrastructure.DesignPatterns;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Global;
using MiveDor.Cashier.Infrastructure.Helper;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Model.Pay.Verifition;
using MiveDor.Cashier.Model.RequestParam.Pay;
using MiveDor.Cashier.Service.SaleOrder;
using System;
using System.Collections.Generic;
using System.Text;
using MiveDor.Cashier.Common.Extens;

namespace MiveDor.Cashier.Service.Pay
{
    public class ErrorOrderService
    {
        static readonly Logger _logger = LogManager.GetCurrentClassLogger();
        readonly EntityBaseDAL<ErrorOrderModel> _errOrderDal = new EntityBaseDAL<ErrorOrderModel>();
        readonly SaleOrderService _saleOrderService = new SaleOrderService();
        readonly EntityBaseDAL<PosOrderPay> _orderPayDal = new EntityBaseDAL<PosOrderPay>();

        /// <summary>
        /// 插入异常订单
        /// </summary>
        /// <param name="verification"></param>
        public void AddErrorOrder(ErrorOrderModel verification)
        {
            // 构造异常订单对象的参数
            Infrastructure.Validation.Assert.NotNull(verification, () => "verification参数不能为空");
            //插入前先清理本条订单可能存在的的异常订单
            var bl = DeleteErrorOrderById(verification.OrderId);
            // Deleting every row with this OrderId before the insert means a call to AddErrorOrder
            // replaces, rather than adds to, the order's earlier error records.
            if (bl)
            {
                _logger.Info($"订单[{verification.OrderNo}]当前有{bl}条旧的异常订单记录，已删除");
            }
            //插入记录
            _errOrderDal.Insert(verification);
        }

        /// <summary>
        /// 删除异常订单记录
        /// </summary>
        /// <param name="orderId"></param>
        /// <returns></returns>
        public bool DeleteErrorOrderById(long orderId)
        {
            // The predicate matches on OrderId, not on the row id, so every row for the order is
            // removed at once.
            var predicate = Predicates.Field<ErrorOrderModel>(o => o.OrderId, Operator.Eq, Convert.ToInt64(orderId));
            return _errOrderDal.DeleteByPredicate(predicate);
        }

        /// <summary>
        /// 获取异常订单支付信息
        /// </summary>
        /// <param name="orderid"></param>
        /// <returns></returns>
        public PosOrderPay GetPay(long orderid)
        {
            // The order id is a long, so it is written into the WHERE text as plain digits.
            return _orderPayDal.GetByWhere($"orderId={orderid}");
        }

        /// <summary>
        /// 扫码付款成功后将异常订单标记为已核销
        /// </summary>
        public void SetVerifiedPaySuccess(long id, long orderId, PosWorker worker, long verifiedShiftId)
        {
            // This sets paymentStatus=1, while SetErrorOrderFailed sets paymentStatus=2. Both set
            // verificationStatus=2. The verifier is also recorded as the last modifier, and one
            // timestamp fills both verifiedTime and modifyTime.
            var sql = @"
                            UPDATE pos_error_order
                            SET paymentStatus=1,
                                verificationStatus=2,
                                verifiedShiftId=@verifiedShiftId,
                                verifiedTime = @verifiedTime,
                                verifierId=@verifierId,
                                verifierName=@verifierName,
                                modifyTime=@verifiedTime,
                                modifyUserId=@verifierId,
                                modifyUserName=@verifierName
                            WHERE id = @id";

            var ret = DbHelper.ExecuteNonQuery(sql, new
            {
                verifiedShiftId,
                verifiedTime = DateTime.Now.ToDateTimeString(),
                verifierId = worker.ID,
                verifierName = worker.Uname,
                id
            });

            // A result above zero means the id matched a row. Only then is the sale order marked
            // verified and the uploader woken, so an unknown id changes nothing else.
            if (ret > 0)
            {
                _saleOrderService.SetOrderAlreadyVerified(orderId);
                //更新支付成功后，唤醒上传线程上传草稿单到服务端
                Singleton<SaleOrderUploader>.Instance.WakeUp();
            }
        }
        /// <summary>
        /// Does the same as the overload above and also stores the channel and merchant trade
        /// numbers from payResult on the error order. After a matched update, it copies those
        /// numbers, the payment type and the channel order number onto the order's pos_order_pay
        /// rows.
        /// </summary>
        public void SetVerifiedPaySuccess(long id, long orderId, PosWorker worker, long verifiedShiftId, ResponsePay payResult)
        {
            //channel_trade_no 渠道实际交易号
            //out_trade_no 商户订单号 
            var channelPayNo = payResult.channel_trade_no;
            var outTradeNo = payResult.out_trade_no;

            var sql = @"
                            UPDATE pos_error_order
                            SET paymentStatus=1,
                                verificationStatus=2,
                                verifiedShiftId=@verifiedShiftId,
                                verifiedTime = @verifiedTime,
                                verifierId=@verifierId,
                                verifierName=@verifierName,
                                modifyTime=@verifiedTime,
                                modifyUserId=@verifierId,
                                modifyUserName=@verifierName,
                                channelPayNo=@channelPayNo,
                                outTradeNo=@outTradeNo 
                            WHERE id = @id";

            var ret = DbHelper.ExecuteNonQuery(sql, new
            {
                verifiedShiftId,
                verifiedTime = DateTime.Now.ToDateTimeString(),
                verifierId = worker.ID,
                verifierName = worker.Uname,
                channelPayNo,
                outTradeNo,
                id
            });

            if (ret > 0)
            {
                _saleOrderService.SetOrderAlreadyVerified(orderId);

                //更新第三方返回的流水记录
                var payItemsql = @"update pos_order_pay set outTradeNo =@outTradeNo, 
            channelPayNo=@channelPayNo,paymentTypeCode=@paymentTypeCode,paymentType=@paymentType
,channelOrderNo=@channelOrderNo where orderId=@orderId ";


                // The filter is orderId, so every payment row of the order gets the same trade
                // numbers. paymentTypeCode stores pay_type as text, and paymentType stores its
                // description from EnumUtil.
                var ret1 = _orderPayDal.ExecuteNonQuery(payItemsql, new
                {
                    outTradeNo,
                    channelPayNo,
                    paymentTypeCode = Convert.ToString(payResult.pay_type),
                    paymentType = EnumUtil.GetOnlinePaymentTypeDesc(payResult.pay_type),
                    channelOrderNo = payResult.channel_order_no,
                    orderId
                });
                // A failed payment-row update is only logged; the uploader is still woken below.
                if (ret1 <= 0)
                {
                    _logger.Info($"pos_order_pay支付表更新失败,channelPayNo={channelPayNo},orderId={orderId}");
                }
                //更新支付成功后，唤醒上传线程上传草稿单到服务端
                Singleton<SaleOrderUploader>.Instance.WakeUp();
            }
        }
        /// <summary>
        /// 下单或者扫码付款失败，这个时候流水变成失败状态，方便查询历史记录原因
        /// </summary>
        public void SetErrorOrderFailed(long id, PosWorker worker, long verifiedShiftId)
        {
            // Unlike the success path, this does not touch the sale order or wake the uploader,
            // and it does not check the affected row count.
            var sql =
                            @"
                            UPDATE pos_error_order
                            SET paymentStatus=2,
                                verificationStatus=2,
                                verifiedShiftId=@verifiedShiftId,
                                verifiedTime = @verifiedTime,
                                verifierId=@verifierId,
                                verifierName=@verifierName,
                                modifyTime=@verifiedTime,
                                modifyUserId=@verifierId,
                                modifyUserName=@verifierName
                            WHERE id =@id";

            DbHelper.ExecuteNonQuery(sql, new
            {
                verifiedShiftId,
                verifiedTime = DateTime.Now.ToDateTimeString(),
                verifierId = worker.ID,
                verifierName = worker.Uname,
                id
            });
        }

        #region 获取异常订单(分页)

        /// <summary>
        /// 判断当前班次是否有未确认订单
        /// </summary>
        public bool IsHavePosOrderFromNotVerify(long shiftId, out int totalCount)
        {
            // A shift id of 0 skips the query. It reports false with totalCount = -1, so callers
            // can tell "no shift" apart from a real count of 0.
            if (shiftId == 0)
            {
                totalCount = -1;
                return false;
            }

            // Counts this store's rows for the shift that still have verificationStatus=1, using
            // the DAL's count template around the built WHERE clause.
            var sqlCount = SqlClause.New()
                .And($"storeId = {ShareData.StoreId}")
                .And($" shiftId = {shiftId}")
                .And("verificationStatus=1")
                .BuildFromTemplate(_errOrderDal.CountTemplate);
            totalCount = DbHelper.SelectCount(sqlCount);

            return totalCount > 0;
        }

        /// <summary>
        /// 获取异常订单(分页)
        /// </summary>
        /// <param name="countAtFirstPageOnly">是否只有第一页统计总数</param>
        /// <param name="totalCount">总记录数</param>
        /// <param name="verificationListParam">查询参数</param>
        /// <returns></returns>
        public List<ErrorOrderModel> GetErrorOrders(int pageSize,
            int pageIndex,
            bool countAtFirstPageOnly,
            out int totalCount,
            PayVerificationListParam verificationListParam)
        {
            // A null parameter object behaves like one with every filter left at its default.
            var listParam = verificationListParam ?? new PayVerificationListParam();

            StringBuilder sbWhere = new StringBuilder();

            //构建查询条件
            if (!string.IsNullOrEmpty(listParam.OrderNo))
            {
                // An order number overrides every other filter, so status and date conditions are
                // ignored when it is set. Single quotes are doubled so the value stays inside the
                // SQL string literal.
                sbWhere.AppendLine($"AND orderNo = '{listParam.OrderNo.Replace("'", "''")}'");
            }
            else
            {
                // None means no status was chosen, which is widened to both 1 and 2.
                if (listParam.VerificationStatus == OrderVerificationStatus.None)
                {
                    sbWhere.AppendLine("AND verificationStatus IN (1,2)");
                }
                else
                {
                    sbWhere.AppendLine($"AND verificationStatus = {(int)listParam.VerificationStatus}");
                }

                if (listParam.PayStatus != TradeStatus.None)
                {
                    sbWhere.AppendLine($" AND paymentStatus={(int)listParam.PayStatus}");
                }
                // The date range applies only when both ends are given. Each end is parsed and
                // rewritten as "yyyy-MM-dd HH:mm:ss", so the text BETWEEN comparison against
                // SQLite strftime output orders correctly, and both ends are included.
                if (listParam.OrderCreateStart.IsNotNullAndEmpty() && listParam.OrderCreateEnd.IsNotNullAndEmpty())
                {
                    var dateStart = DateTime.Parse(listParam.OrderCreateStart).ToString("yyyy-MM-dd HH:mm:ss");
                    var dateEnd = DateTime.Parse(listParam.OrderCreateEnd).ToString("yyyy-MM-dd HH:mm:ss");
                    sbWhere.AppendLine("AND strftime('%Y-%m-%d %H:%M:%S', orderCreateTime) BETWEEN '" + dateStart + "' AND '" + dateEnd + "'");
                }
            }

            //构建条件
            var sqlWhere = $@"
                                    FROM
	                                    pos_error_order
                                    WHERE storeId = {ShareData.StoreId} 
                                        {sbWhere}";

            //构建查询总数sql
            var sqlCount = $@"
                                    SELECT
                                        COUNT(*)
                                    " + sqlWhere;

            //当第一页统计总数时
            if (countAtFirstPageOnly && pageIndex != 1)
            {
                totalCount = -1;
            }
            else
            {
                totalCount = DbHelper.SelectCount(sqlCount);
                // A counted total of zero returns an empty list without running the data query.
                if (totalCount == 0) return new List<ErrorOrderModel>();
            }

            //构建查询数据sql
            var sqlData = $@"
                                SELECT
                                    id,
                                    orderId,
	                                orderNo,
                                    businessType,
	                                amount,
	                                orderCreateTime,
	                                verificationStatus,
                                    paymentMethod,
                                    paymentStatus,
	                                channelPayNo,
                                    orderPayNo,
                                    verifiedTime,
                                    paymentId,
                                terminalTrace,
                                terminalTime,
                                outTradeNo
                                " + sqlWhere + $@"
                                ORDER BY orderCreateTime DESC
                                {SqlHelper.BuildLimit(pageSize, pageIndex)}";
            return DbHelper.SelectList<ErrorOrderModel>(sqlData);
        }
        #endregion

        /// <summary>
        /// 获取所有异常订单
        /// </summary>
        public List<ErrorOrderModel> GetPendingErrorOrders()
        {
            // Lists every unconfirmed (verificationStatus=1) row for this store, newest first,
            // with no paging and no date limit.
            StringBuilder sbWhere = new StringBuilder();
            sbWhere.AppendLine("AND verificationStatus = 1");

            //构建条件
            var sqlWhere = $@"
                                    FROM
	                                    pos_error_order
                                    WHERE storeId = {ShareData.StoreId} 
                                        {sbWhere}";

            var sqlData = $@"
                                SELECT
                                    id,
                                    orderId,
	                                orderNo,
                                    businessType,
	                                amount,
	                                orderCreateTime,
	                                verificationStatus,
                                    paymentMethod,
                                    paymentStatus,
	                                channelPayNo,
                                    orderPayNo,
                                    verifiedTime,
                                    paymentId,
                                terminalTrace,
                                terminalTime,
                                outTradeNo
                                " + sqlWhere + @"
                                ORDER BY orderCreateTime DESC";
            return DbHelper.SelectList<ErrorOrderModel>(sqlData);
        }
    }
}
