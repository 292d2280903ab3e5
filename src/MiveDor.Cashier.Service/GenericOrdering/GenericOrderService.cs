/*
 * Records payment progress for generic orders and their payment rows, and queries successful
 * payments. SaveOrderChannelPayNo writes only the channel's order number. SetOrderPaySuccess marks
 * the in-memory order and payment as succeeded using one timestamp, then writes both rows inside a
 * single transaction so that they commit together. GetSuccessfulPaysByTypeAndSiftId filters
 * payments by shift, order type and success status. Both DALs are exposed publicly so callers can
 * run their own queries on the same tables.
 */
using Dapper;
using MiveDor.Cashier.Common.Extens;
using MiveDor.Cashier.Data.DAL;
using MiveDor.Cashier.Data.Provider;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Enums;
using System;
using System.Collections.Generic;

namespace MiveDor.Cashier.Service.GenericOrdering
{
    public class GenericOrderService
    {
        public EntityBaseDAL<GenericOrder> OrderDal { get; } = new EntityBaseDAL<GenericOrder>();
        public EntityBaseDAL<GenericOrderPay> OrderPayDal { get; } = new EntityBaseDAL<GenericOrderPay>();

        /// <summary>
        ///指保存支付平台返回的订单号
        /// </summary>
        public void SaveOrderChannelPayNo(long orderId, string channelPayNo)
        {
            //必须的参数，如果不传直接返回
            if (channelPayNo.IsNullOrEmpty()) return;

            // Only the channelPayNo column is touched. An id that matches no row updates zero rows
            // and raises no error.
            var sql = "UPDATE pos_generic_order set channelPayNo=@channelPayNo WHERE id=@id;";
            OrderDal.ExecuteNonQuery(sql, new { channelPayNo, id = orderId });
        }

        /// <summary>
        /// 设置订单支付成功
        /// </summary>
        /// <param name="order"></param>
        /// <param name="pay"></param>
        public void SetOrderPaySuccess(GenericOrder order, GenericOrderPay pay)
        {
            var orderSql = "UPDATE pos_generic_order SET businessStatus=@businessStatus, payStatus=@payStatus, orderTime=@orderTime, modifyTime=@orderTime, valid=@valid WHERE id=@id;";
            var paySql = "UPDATE pos_generic_order_pay set payStatus=@payStatus, payTime=@payTime, valid=@valid WHERE id=@id;";

            // One timestamp feeds every time field, so the order time, modify time and pay time
            // are identical. It is written as the string from ToDateTimeString.
            var now = DateTime.Now;
            var nowString = now.ToDateTimeString();

            // The passed objects carry the success state as soon as these assignments run,
            // independent of the database write below.
            order.BusinessStatus = OrderBusinessStatus.Success;
            order.PayStatus = TradeStatus.Success;
            order.Valid = true;
            order.OrderTime = now;
            order.ModifyTime = now;

            pay.PayStatus = TradeStatus.Success;
            pay.PayTime = now;
            pay.Valid = true;

            DbHelper.ExecuteTransaction(() =>
            {
                // Enums are stored as their integer values. The SQL sets modifyTime from the same
                // orderTime parameter.
                OrderDal.ExecuteNonQuery(orderSql, new { businessStatus = (int)order.BusinessStatus, payStatus = (int)order.PayStatus, orderTime = nowString, valid = order.Valid, id = order.Id });
                OrderPayDal.ExecuteNonQuery(paySql, new { payStatus = (int)pay.PayStatus, payTime = nowString, valid = pay.Valid, id = pay.Id });
            });
        }

        /// <summary>
        /// 获取某一类型，某一班次对应的全部成功的支付记录,
        /// </summary>
        /// <param name="orderType">交易类型</param>
        /// <param name="shiftId"></param>
        /// <returns></returns>
        public List<GenericOrderPay> GetSuccessfulPaysByTypeAndSiftId(TradeOrderType orderType, long shiftId)
        {
            // Property names act as column equality conditions. The enums are cast to int to match
            // the stored integers.
            return OrderPayDal.GetListByCondition(new
            {
                shiftId = shiftId,
                orderType = (int)orderType,
                payStatus = (int)TradeStatus.Success,

            });
        }
    }
}
