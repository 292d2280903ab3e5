/*
 * Sends member recharge flow records to the server through a generic upload handler. Pending
 * records are read in pages from MemberRechargeService, and each one goes to MemberApi by a route
 * chosen from its order type. The outcome is then written back to the local record through its id.
 * Each handler instance creates its own service and API objects and reuses them on every call.
 */
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Enums.Member;
using MiveDor.Cashier.Model.Member;
using MiveDor.Cashier.Service.Member;
using MiveDor.Cashier.Service.ServerApi.Member;
using System.Collections.Generic;

namespace MiveDor.Cashier.Service.SaleOrder.Upload
{
  public  class  RechargeUploadHandler : IUploadHandler<pos_member_recharge_flow>
    {
        /// <summary>
        /// Fixed batch size passed to GetListForUpload, so every GetPendings call requests pages of
        /// 20 records.
        /// </summary>
        private const int PageSize = 20;
        readonly MemberRechargeService _rechargeService = new MemberRechargeService();
        readonly MemberApi _memberApi = new MemberApi();

        /// <summary>
        /// lastEndId is passed straight to the service, together with PageSize, as the paging
        /// cursor; the query's own bounds are decided there.
        /// </summary>
        public List<pos_member_recharge_flow> GetPendings(long lastEndId)
        {
            return _rechargeService.GetListForUpload(PageSize, lastEndId);
        }

        public void Upload(pos_member_recharge_flow item)
        {
            // Only the three order types below send anything; any other OrderType returns without
            // a server call or an exception.
            switch (item.OrderType)
            {
                case RechargeOrderType.Recharge:
                    // Copies the local record field by field into the server's recharge
                    // parameters; masterId is sent as rechargeRuleId and rechargeNo as orderNo.
                    var args = new MemberRechargeParam
                    {
                        amount = item.rechargeAmount,
                        giveAmount = item.sendAmount,
                        rechargeSchemeId = item.rechargeSchemeId,
                        rechargeRuleId = item.masterId,
                        memberId = item.memberId,
                        payMethodId = item.payMethodId,
                        payMethodSign = item.payMethodSign,
                        payMethodName = item.payMethodName,
                        createDate = item.createDate,
                        orderNo = item.rechargeNo,
                        payTypeConvert = item.PaymentTypeCode,
                        terminalTrace = item.TerminalTrace,
                        terminalTime = item.TerminalTime
                    };
                    _memberApi.UploadRecharge(args);
                    break;
                // Reversal and return share the same record conversion and differ only in which
                // MemberApi call receives the result.
                case RechargeOrderType.ReverseBack:
                    var model = _rechargeService.ConvertToRechargeModel(item);
                    _memberApi.ReverseRecharge(model);
                    break;
                case RechargeOrderType.Return:
                    var model2 = _rechargeService.ConvertToRechargeModel(item);
                    _memberApi.ReturnRecharge(model2);
                    break;
            }
        }

        /// <summary>
        /// increaseTryCount is passed through to decide whether this attempt is counted against the
        /// record.
        /// </summary>
        public void SetErrorMessageOnly(pos_member_recharge_flow item, string errorMessage, bool increaseTryCount)
        {
            _rechargeService.SetUploadErrorMessageOnly(item.id, errorMessage, increaseTryCount);
        }

        public void SetFailed(pos_member_recharge_flow item, string errorMessage)
        {
            _rechargeService.SetUploadFailed(item.id, errorMessage);
        }

        public void SetSuccess(pos_member_recharge_flow item)
        {
            _rechargeService.SetUploadSuccess(item.id);
        }

        public string GetReadableId(pos_member_recharge_flow item)
        {
            // For example, rechargeNo R001 with id 7 gives 充值记录[R001 id=7].
            return $"充值记录[{item.rechargeNo} id={item.id}]";
        }

        public int GetTryCount(pos_member_recharge_flow item)
        {
            return item.TryCount;
        }

        public long GetId(pos_member_recharge_flow item)
        {
            return item.id;
        }
    }
}
