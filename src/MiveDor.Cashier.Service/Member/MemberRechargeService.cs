/*
 * Writes member top-up rows in pos_member_recharge_flow and updates them as payment and upload
 * progress. AddRecharge inserts the row, SaveChannelPayNo and UpdateTerminalTrace fill in channel
 * details, and SetRechargePaySuccess or SetRechargePayFailed set tradeStatus. GetListForUpload
 * then fetches rows with tradeStatus 1 in batches. Each upload attempt is recorded by one of three
 * SetUpload methods, which share the tryCount and uploadMessage columns. The other methods read
 * rows by shift, member, order number or time range, and ConvertToRechargeModel maps a row onto
 * RechargeModel.
 */
using System;
using System.Collections.Generic;
using MiveDor.Cashier.Common.Extens;
using MiveDor.Cashier.Data.DAL;
using MiveDor.Cashier.Data.Provider;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Helper;
using MiveDor.Cashier.Infrastructure.Validation;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Model.MemberModel;
using MiveDor.Cashier.Model.Peripheral.Printing;
using MiveDor.Cashier.Service.Common.Db;

namespace MiveDor.Cashier.Service.Member
{
    public class MemberRechargeService
    {
        private readonly EntityBaseDAL<pos_member_recharge_flow> _rechargeDal =
            new EntityBaseDAL<pos_member_recharge_flow>();

        /// <summary>
        /// Sets tradeStatus 1 and valid=1 and always overwrites channelPayNo. A null or omitted
        /// value is stored as an empty string, which replaces any number saved earlier by
        /// SaveChannelPayNo.
        /// </summary>
        public void SetRechargePaySuccess(long orderId, string channelPayNo = "")
        {
            var sqlText = @"
UPDATE pos_member_recharge_flow 
SET tradeStatus=1, valid=1, channelPayNo=@channelPayNo WHERE id=@id;";
            _rechargeDal.ExecuteNonQuery(sqlText, new
            {
                id = orderId,
                channelPayNo = channelPayNo??""
            });
        }
        public void UpdateTerminalTrace(pos_member_recharge_flow item)
        {
            // Writes nothing when TerminalTrace is null or empty. Otherwise terminalTime and
            // terminalTrace are written together from the same item.
            if (!string.IsNullOrEmpty(item.TerminalTrace))
            {
                var sqlText = @"
UPDATE pos_member_recharge_flow 
SET terminalTime=@TerminalTime, terminalTrace=@TerminalTrace WHERE id=@id;";
                _rechargeDal.ExecuteNonQuery(sqlText, new
                {
                    id = item.id,
                    TerminalTime = item.TerminalTime,
                    TerminalTrace = item.TerminalTrace
                });
            }
        }

        public void SetRechargePayFailed(long orderId)
        {
            // Writes tradeStatus 2 only; valid and channelPayNo keep their current values.
            var sqlText = @"
UPDATE pos_member_recharge_flow 
SET tradeStatus=@tradeStatus WHERE id=@id;";
            _rechargeDal.ExecuteNonQuery(sqlText, new
            {
                id = orderId,
                tradeStatus = 2
            });
        }

        public void SaveChannelPayNo(long orderId, string channelPayNo)
        {
            // The message is passed as a lambda, so it is built only when the check fails. An
            // empty number is refused here, while SetRechargePaySuccess accepts one.
            Assert.NotNullAndEmpty(channelPayNo, () => "参数channelPayNo不能为空");
            var sqlText = @"
UPDATE pos_member_recharge_flow 
SET channelPayNo=@channelPayNo WHERE id=@id;";
            _rechargeDal.ExecuteNonQuery(sqlText, new
            {
                id = orderId,
                channelPayNo
            });
        }


        /// <summary>
        /// Saves a new top-up not yet paid; paying it is recorded by SetRechargePaySuccess.
        /// </summary>
        public void AddRecharge(pos_member_recharge_flow recharge)
        {
            _rechargeDal.Insert(recharge);
        }

        public pos_member_recharge_flow GetOrderById(long orderId)
        {
            return _rechargeDal.GetById(orderId);
        }

        public List<pos_member_recharge_flow> GetRecharge_FlowsByShiftId(long shiftId)
        {
            // Returns every row of the shift under the store condition from SqlConditions,
            // whatever their valid or tradeStatus values. GetRecharge_FlowsByShiftId2 is the
            // variant that keeps only valid='1' rows.
            var cond = SqlConditions.GetStoreStringBuilder()
                .AppendLine(string.Format("and shiftId='{0}'", shiftId)).ToString();
            return _rechargeDal.GetListByWhere(cond);
        }

        public List<pos_member_recharge_flow> GetRecharge_FlowsByShiftId2(long shiftId)
        {
            var cond = SqlConditions.StoreClause().And($"shiftId='{shiftId}'").And("valid='1'").Build();
            return _rechargeDal.GetListByWhere(cond);
        }

        public List<pos_member_recharge_flow> GetRechargeFlows(long shiftId, long memberId)
        {
            // Keeps rows with a positive receiable amount plus refund rows with a negative one, so
            // a row at 0 or a negative non-refund row is skipped. The ORDER BY sits at the end of
            // the condition text and puts the newest rechargeDate first.
            var cond = SqlConditions
                .GetStoreStringBuilder()
                .AppendLine(string.Format("and shiftId='{0}' and memberId={1} and " +
                                          " (receiableAmount>0  or (refundFlag=1 and receiableAmount<0))" +
                                          " order by rechargeDate desc", shiftId, memberId)).ToString();
            return _rechargeDal.GetListByWhere(cond);
        }

        public RechargeModel GetRechargeModelByOrderNo(string orderNo)
        {
            // Matches on rechargeNo; returns null when no row matches.
            var item = _rechargeDal.GetByCondition(new
            {
                rechargeNo = orderNo
            });

            return item == null ? null : ConvertToRechargeModel(item);
        }

        public RechargeModel GetRechargeModelByOrderPayNo(string orderPayNo)
        {
            // Matches on OrderPayNo; returns null when no row matches.
            var item = _rechargeDal.GetByCondition(new
            {
                OrderPayNo = orderPayNo
            });

            return item == null ? null : ConvertToRechargeModel(item);
        }

        public RechargeModel ConvertToRechargeModel(pos_member_recharge_flow flow)
        {
            // Several names differ between the two shapes. rechargeAmount becomes amount,
            // sendAmount becomes giveAmount, beforeAmount and totalBalanceAmount become PreBalance
            // and PostBalance, workerId becomes createUserId, and PaymentTypeCode becomes
            // payTypeConvert. sendPoint and totalPoint go through ToInt, and tradeStatus is parsed
            // by EnumUtil.Parse with TradeStatus.Wait passed as the default.
            var model = new RechargeModel()
            {
                id = flow.id,
                orderNo = flow.rechargeNo,
                orderSource = flow.orderSource,
                amount = flow.rechargeAmount,
                giveAmount = flow.sendAmount,
                PreBalance = flow.beforeAmount,
                PostBalance = flow.totalBalanceAmount,
                GiftPoint = flow.sendPoint.ToInt(),
                PostPoint = flow.totalPoint.ToInt(),
                rechargeSchemeId = flow.rechargeSchemeId,

                masterId = flow.masterId,
                tenantId = flow.tenantId,
                storeId = flow.storeId,
                posNo = flow.posNo,
                memberId = flow.memberId,
                memberNo = flow.memberNo,
                memberCardNo = flow.memberCardNo,
                memberName = flow.memberName,
                memberMobile = flow.memberMobile,

                tradeStatus = EnumUtil.Parse(flow.tradeStatus, TradeStatus.Wait),
                valid = flow.valid,
                orderPayNo = flow.OrderPayNo,
                channelPayNo = flow.ChannelPayNo,
                payMethodId = flow.payMethodId,
                payMethodSign = flow.payMethodSign,
                payMethodName = flow.payMethodName, // 支付方式名称
                createUserId = flow.workerId.ToLong(),
                createUser = flow.createUser,
                createDate = flow.createDate,
                memo = flow.memo,
                totalTime = flow.totalTime,
                handleGiveAmount = flow.handleGiveAmount,

                OrderType = flow.OrderType,
                giveCoupon = flow.giveCoupon,
                UploadStatus = flow.UploadStatus,

                payTypeConvert = flow.PaymentTypeCode
            };

            return model;
        }

        public List<pos_member_recharge_flow> GetListForUpload(int limit, long lastId)
        {
            // Fetches in keyset batches: only rows with id above lastId, in ascending order, at
            // most limit rows. With limit 50 a caller starts at lastId 0 and passes the largest id
            // of each batch to get the next one. Rows must also have tradeStatus 1 and
            // uploadStatus 0.
            var sql = $@"
SELECT * FROM pos_member_recharge_flow
WHERE tradeStatus=1 
    AND uploadStatus=0
    AND  ID>{lastId}
ORDER BY id
LIMIT {limit}";
            return _rechargeDal.GetListBySql(sql);
        }

        public void SetUploadSuccess(long rechargeOrderId)
        {
            // Setting uploadStatus to 1 takes the row out of GetListForUpload's uploadStatus=0
            // filter. tryCount grows by one, and uploadTime records the local clock as text.
            var sqlText = @"
UPDATE pos_member_recharge_flow
SET uploadStatus=@uploadStatus, tryCount=tryCount+1, uploadTime=@uploadTime
WHERE id=@id;";
            DbHelper.ExecuteNonQuery(sqlText, new
            {
                id = rechargeOrderId,
                uploadStatus = 1,
                uploadTime = DateTime.Now.ToDateTimeString()
            });
        }

        public void SetUploadFailed(long rechargeOrderId, string errorMessage)
        {
            // uploadStatus 4 also takes the row out of GetListForUpload, so that query does not
            // fetch it again. The error text is stored and tryCount grows by one.
            var sqlText = @"
UPDATE pos_member_recharge_flow
SET uploadStatus=@uploadStatus, tryCount=tryCount+1, uploadMessage=@uploadMessage
WHERE id=@id;";
            DbHelper.ExecuteNonQuery(sqlText, new
            {
                id = rechargeOrderId,
                uploadStatus = 4,
                uploadMessage = errorMessage
            });
        }

        public void SetUploadErrorMessageOnly(long rechargeOrderId, string errorMessage, bool increaseTryCount)
        {
            // Leaves uploadStatus alone, so a row still at 0 stays in the next GetListForUpload
            // batch. The tryCount fragment is added to SET only when increaseTryCount is true.
            var tryCountText = increaseTryCount ? ",tryCount=tryCount+1" : "";
            var sqlText = @"
UPDATE pos_member_recharge_flow
SET uploadMessage=@uploadMessage " + tryCountText + @"
WHERE id=@id;";
            DbHelper.ExecuteNonQuery(sqlText, new
            {
                id = rechargeOrderId,
                uploadMessage = errorMessage
            });
        }

        public List<pos_member_recharge_flow> GetRecharge_ByStartEndTime(DateTime start, DateTime end)
        {
            // Uses a half-open range: rechargeDate from start inclusive to end exclusive, both
            // written as ToDateTimeString text, and only valid='1' rows under the store condition.
            // A start at midnight and an end at the next midnight cover exactly one day.
            var cond = SqlConditions.StoreClause()
                .And(("rechargeDate>='" + start.ToDateTimeString() + "'"))
                .And(("rechargeDate<'" + end.ToDateTimeString()) + "'")
                .And(("valid='1'"))
                .Build();

            return _rechargeDal.GetListByWhere(cond);
        }
    }
}
