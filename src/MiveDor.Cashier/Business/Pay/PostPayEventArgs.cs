/*
 * Carries what a post-pay handler needs: the final query result, the verification record, the
 * verifying worker, the shift id and whether the call came from verification. PostPayManager fills
 * every member.
 */
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Service.Hub.PayProvider.Model;

namespace MiveDor.Cashier.Business.Pay
{
    public class PostPayEventArgs
    {
        public PayQueryResult QueryResult { get; set; }

        /// <summary>
        /// 验证/交班的流水建模
        /// </summary>
        public PayMentStateModel Verification { get; set; }

        /// <summary>
        /// 验证员
        /// </summary>
        public PosWorker Verifier { get; set; }


        public long ShiftId;

        /// <summary>
        /// 是否验证时触发的
        /// </summary>
        public bool IsFromVerification { get; set; }
    }
}
