/*
 * Checks the member search suggestions, the registration QR code address, and the upload of
 * recharge reversals and refunds through the resolved IMemberService and RechargeUploadHandler.
 * Three members are seeded, each with a balance of 100, and two of their mobiles begin 1390000.
 * Recharge rows are written to pos.db's recharge flow table and uploaded one by one through
 * SaleOrderUploader.ProcessOneUploadSafely. Dispose empties that table.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using MiveDor.Cashier.Client;
using MiveDor.Cashier.Data.DAL;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Model.Enums.Member;
using MiveDor.Cashier.Service.Interface;
using MiveDor.Cashier.Service.SaleOrder;
using MiveDor.Cashier.Service.SaleOrder.Upload;
using MiveDor.Cashier.Tests.Support;
using SaasBackEnd;
using Xunit;

namespace MiveDor.Cashier.Tests.Member
{
    /// <summary>
    /// Job 9: the member-search suggestions (MemberService.SearchMemberList), the registration QR
    /// code's address, and recharge reversals and refunds sent by the recharge upload.
    /// </summary>
    [Collection("Program")]
    public class MemberListAndRechargeReturnTests : IDisposable
    {
        private readonly BackEndServer _server = BackEnd.Start();
        private readonly IMemberService _memberService = GlobalContainer.Resolve<IMemberService>();

        public MemberListAndRechargeReturnTests()
        {
            _server.Data.Members.Add(MemberRows.Member(9001, "13900000001"));
            _server.Data.Members.Add(MemberRows.Member(9002, "13900000002"));
            _server.Data.Members.Add(MemberRows.Member(9003, "13700000003"));
            BackEnd.Login(_server).GetAwaiter().GetResult();
        }

        public void Dispose()
        {
            new EntityBaseDAL<pos_member_recharge_flow>().DeleteAll();
            BackEnd.EndSession();
            _server.Dispose();
        }

        [Fact]
        public async Task The_search_suggestions_list_the_members_whose_numbers_hold_the_keyword()
        {
            var found = await _memberService.SearchMemberList("1390000");
            var qrCode = await _memberService.MemberQrCodeAddress();

            Assert.True(found.Success, found.ReturnMsg);
            // Only 9001 and 9002 hold 1390000, while 9003's 137 number does not; Total comes back
            // as the string "2".
            Assert.Equal(new[] { "9001", "9002" }, found.Data.Records.Select(m => m.id));
            Assert.Equal("2", found.Data.Total);
            // The address points at the test server and carries the logged-in store's id.
            Assert.StartsWith(_server.BaseAddress, qrCode.Data);
            Assert.Contains("storeId=" + BackEnd.StoreId, qrCode.Data);
        }

        [Fact]
        public async Task A_reversed_and_a_refunded_recharge_leave_the_balance_and_one_beyond_it_stays_pending()
        {
            var dal = new EntityBaseDAL<pos_member_recharge_flow>();
            dal.DeleteAll();
            dal.Insert(Recharge(1, "R0001", 30m, RechargeOrderType.ReverseBack));
            dal.Insert(Recharge(2, "R0002", 50m, RechargeOrderType.Return));
            dal.Insert(Recharge(3, "R0003", 50m, RechargeOrderType.Return));
            var handler = new RechargeUploadHandler();

            // GetPendings(0) is taken once before the loop, so each row pending at that moment
            // gets one upload attempt.
            foreach (var pending in handler.GetPendings(0))
            {
                SaleOrderUploader.ProcessOneUploadSafely(handler, pending);
            }

            // 100 less the 30 reversal less the first 50 refund leaves 20. The second 50 refund
            // would take it to -30, so the server refuses it.
            Assert.Equal(20m, (await _memberService.SearchMember("13900000001")).Data.balanceAmount);
            Assert.Equal(new[] { "member/reverseTopUp", "member/rechargeRefund" },
                _server.Data.MemberOperations.Select(o => ((string)o["path"]).TrimStart('/')));
            Assert.Equal("会员余额不足", dal.GetById(3).UploadMessage);
            // The refused row keeps the server's message and stays pending, the one row left.
            Assert.Equal(3L, Assert.Single(handler.GetPendings(0)).id);
        }

        /// <summary>
        /// Builds a paid, valid recharge row for member 9001 that waits for upload; orderType
        /// chooses a reversal or a refund.
        /// </summary>
        private static pos_member_recharge_flow Recharge(long id, string rechargeNo, decimal amount, RechargeOrderType orderType)
        {
            return new pos_member_recharge_flow
            {
                id = id,
                rechargeNo = rechargeNo,
                rechargeDate = "2024-05-01 10:00:00",
                memberId = 9001,
                rechargeAmount = amount,
                receiableAmount = amount,
                payMethodId = 1,
                payMethodName = "现金",
                storeId = BackEnd.StoreId,
                tradeStatus = "1",
                valid = 1,
                createDate = "2024-05-01 10:00:00",
                UploadStatus = TaskHandleStatus.Pending,
                OrderType = orderType
            };
        }
    }
}
