/*
 * Thin wrappers over the server's member endpoints, each sending a request through ApiRequester.
 * The lookups unwrap the data field and give null when no response comes back. Card payment and
 * refund return the CardPayResponse as it arrives, and the point and recharge uploads discard the
 * reply. Only the keyword search and the recharge uploads check their arguments before sending.
 */
using System.Collections.Generic;
using MiveDor.Cashier.Infrastructure.Http;
using MiveDor.Cashier.Infrastructure.Validation;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.Enums.Member;
using MiveDor.Cashier.Model.Member;
using MiveDor.Cashier.Model.MemberModel;
using MiveDor.Cashier.Service.Http;
using MiveDor.Cashier.Service.ServerApi.Model;
using MiveDor.Cashier.Service.ServerService;

namespace MiveDor.Cashier.Service.ServerApi.Member
{
    /// <summary>
    /// 会员接口：查询会员、会员卡（储值）支付与退款、积分变动、充值上传
    /// </summary>
    public class MemberApi
    {
        /// <summary>
        /// 按关键字（会员号、手机号、卡号或会员id）查询会员，找不到时返回null
        /// </summary>
        public QueryMemberModel SearchMemberByKeyword(string keyword)
        {
            // Checked before any request, so an empty keyword never reaches the server.
            Assert.NotNullAndEmpty(keyword, "会员查询关键字不能为空");
            // Sent as the searchValue field; one field serves every kind of key, so the server
            // decides how to match it.
            var response = ApiRequester.PostJson<HttpReturnData<QueryMemberModel>>(NetUrl.SearchMember,
                new Dictionary<string, string> { { "searchValue", keyword } });
            // Null both when the call yields no response and when its data is missing.
            return response?.data;
        }

        /// <summary>
        /// 按会员id查询会员
        /// </summary>
        public QueryMemberModel GetMemberById(long memberId)
        {
            // Goes through the keyword search, so it also returns null when nothing is found.
            return SearchMemberByKeyword(memberId.ToString());
        }

        /// <summary>
        /// 会员卡（储值）支付
        /// </summary>
        /// <param name="memberId">会员id</param>
        /// <param name="amount">支付金额</param>
        /// <param name="password">会员卡密码</param>
        /// <param name="orderId">订单id</param>
        /// <param name="orderNo">订单号</param>
        /// <param name="checkPassword">是否校验密码</param>
        /// <param name="generalAmount">本金支付金额（为0时由后台按规则扣减）</param>
        /// <param name="giftAmount">赠送金支付金额（为0时由后台按规则扣减）</param>
        /// <returns>支付后的会员卡余额</returns>
        public CardPayResponse MemberCardPay(long memberId, decimal amount, string password, long orderId, string orderNo,
            bool checkPassword, decimal generalAmount, decimal giftAmount)
        {
            // The anonymous object's property names come from the parameter names, so renaming a
            // parameter changes the field names in the payload.
            return ApiRequester.PostJson<CardPayResponse>(NetUrl.MemberPay, new
            {
                memberId,
                amount,
                password,
                orderId,
                orderNo,
                checkPassword,
                generalAmount,
                giftAmount
            });
        }

        /// <summary>
        /// 会员卡（储值）支付退款，按原交易号退回会员卡
        /// </summary>
        public CardPayResponse MemberCardRefund(long memberId, decimal amount, long orderId, string orderNo, string orgTradeNo)
        {
            // Refund reuses the payment URL with "/refund" appended and carries no password;
            // orgTradeNo identifies the payment being reversed.
            return ApiRequester.PostJson<CardPayResponse>(NetUrl.MemberPay + "/refund", new
            {
                memberId,
                amount,
                orderId,
                orderNo,
                orgTradeNo
            });
        }

        /// <summary>
        /// 会员积分变动（奖励、撤销奖励、抵扣、退回抵扣）
        /// </summary>
        /// <param name="source">变动来源</param>
        /// <param name="memberId">会员id</param>
        /// <param name="point">变动积分（正数）</param>
        /// <param name="orderId">关联订单id</param>
        /// <param name="orderNo">关联订单号</param>
        /// <param name="orderAmount">关联订单金额</param>
        public void ChangePoint(MemberPointChangeSource source, long memberId, decimal point, long orderId, string orderNo, decimal orderAmount)
        {
            // The source is sent as its integer value, so renumbering MemberPointChangeSource
            // changes what the server receives; this path is a literal, not a NetUrl entry.
            ApiRequester.PostJson<DefaultApiResponse>("member/changePoint", new
            {
                source = (int)source,
                memberId,
                point,
                orderId,
                orderNo,
                orderAmount
            });
        }

        /// <summary>
        /// 上传会员充值
        /// </summary>
        public void UploadRecharge(MemberRechargeParam param)
        {
            // The response is discarded, so no return value reports a server-side failure.
            Assert.NotNull(param, "充值参数不能为空");
            ApiRequester.PostJson<DefaultApiResponse>(NetUrl.memberrecharge, param);
        }

        /// <summary>
        /// 上传充值冲正（撤销充值）
        /// </summary>
        public void ReverseRecharge(RechargeModel model)
        {
            Assert.NotNull(model, "充值记录不能为空");
            ApiRequester.PostJson<DefaultApiResponse>(NetUrl.reverseRecharge, model);
        }

        /// <summary>
        /// 上传充值退款
        /// </summary>
        public void ReturnRecharge(RechargeModel model)
        {
            Assert.NotNull(model, "充值记录不能为空");
            ApiRequester.PostJson<DefaultApiResponse>(NetUrl.RechargeRefund, model);
        }
    }
}
