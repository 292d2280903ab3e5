/*
 * Covers member lookup, registration, recharge upload and point changes against a BackEndServer
 * seeded with member 9001: active (mstatus 1), a balance of 100 and 50 points. SearchMember on the
 * resolved IMemberService returns a result carrying Success and ReturnMsg. MemberApi calls return
 * the model itself and throw ServiceException on failure, and the tests check both paths.
 * Recharges are written to pos.db's recharge flow table and pushed by RechargeUploadHandler
 * through SaleOrderUploader.ProcessOneUploadSafely. Each recharge test empties that table first.
 */
using System;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using MiveDor.Cashier.Client;
using MiveDor.Cashier.Data.DAL;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Model.Enums.Member;
using MiveDor.Cashier.Model.RegisterModel;
using MiveDor.Cashier.Service.Interface;
using MiveDor.Cashier.Service.SaleOrder;
using MiveDor.Cashier.Service.SaleOrder.Upload;
using MiveDor.Cashier.Service.ServerApi.Member;
using MiveDor.Cashier.Tests.Support;
using SaasBackEnd;
using Xunit;

namespace MiveDor.Cashier.Tests.Member
{
    /// <summary>
    /// Job 9: members looked up, registered, recharged and their points changed through the
    /// program's MemberService, MemberApi and recharge upload against the back-end stand-in.
    /// </summary>
    [Collection("Program")]
    public class MemberTests : IDisposable
    {
        private readonly BackEndServer _server = BackEnd.Start();
        private readonly IMemberService _memberService = GlobalContainer.Resolve<IMemberService>();
        private readonly MemberApi _memberApi = new MemberApi();

        public MemberTests()
        {
            _server.Data.Members.Add(Member(9001, "13900000001", "C0001", "1"));
            BackEnd.Login(_server).GetAwaiter().GetResult();
        }

        public void Dispose()
        {
            BackEnd.EndSession();
            _server.Dispose();
        }

        [Fact]
        public async Task A_member_is_found_by_mobile_card_or_member_number()
        {
            var byMobile = await _memberService.SearchMember("13900000001");
            // SearchMemberByKeyword returns the member directly, with no result wrapper.
            var byCard = _memberApi.SearchMemberByKeyword("C0001");
            var byNumber = await _memberService.SearchMember("M9001");

            Assert.True(byMobile.Success, byMobile.ReturnMsg);
            Assert.Equal(9001, byMobile.Data.id);
            Assert.Equal(100m, byMobile.Data.balanceAmount);
            Assert.Equal(50m, byMobile.Data.point);
            Assert.Equal(9001, byCard.id);
            Assert.Equal("C0001", byNumber.Data.cardNo);
        }

        [Fact]
        public async Task An_unknown_disabled_lost_or_returned_member_is_not_taken()
        {
            // Statuses 0, 2 and 3 are seeded for the disabled, lost and returned cases, and each
            // is refused with its own message.
            _server.Data.Members.Add(Member(9002, "13900000002", "C0002", "0"));
            _server.Data.Members.Add(Member(9003, "13900000003", "C0003", "2"));
            _server.Data.Members.Add(Member(9004, "13900000004", "C0004", "3"));

            var unknown = await _memberService.SearchMember("13999999999");
            var disabled = await _memberService.SearchMember("C0002");
            var lost = await _memberService.SearchMember("C0003");
            var returned = await _memberService.SearchMember("C0004");

            Assert.False(unknown.Success);
            Assert.Equal(MemberEndpoints.NoSuchMember, unknown.ReturnMsg);
            // The disabled message ends in a space, and the assertion expects it.
            Assert.Equal((false, "会员已禁用 "), (disabled.Success, disabled.ReturnMsg));
            Assert.Equal((false, "会员已挂失"), (lost.Success, lost.ReturnMsg));
            Assert.Equal((false, "会员已退卡"), (returned.Success, returned.ReturnMsg));
            // The same unknown mobile through MemberApi throws instead of returning a failed
            // result.
            Assert.Throws<ServiceException>(() => _memberApi.SearchMemberByKeyword("13999999999"));
        }

        [Fact]
        public async Task A_registered_member_can_be_found_and_a_mobile_registers_once()
        {
            // birthdayStr is given as 1990/1/2 and must come back as birthday 1990-01-02.
            var member = new SaveMemberModel { mname = "新会员", mobile = "13700000001", birthdayStr = "1990/1/2" };

            var registered = await _memberService.RegisterMember(member);
            var again = await _memberService.RegisterMember(new SaveMemberModel { mname = "重复", mobile = "13700000001" });

            Assert.True(registered.Success, registered.ReturnMsg);
            var found = await _memberService.SearchMember("13700000001");
            // RegisterMember's Data is the new member's id as a string.
            Assert.Equal(registered.Data, found.Data.id.ToString());
            Assert.Equal("新会员", found.Data.mname);
            Assert.Equal("1990-01-02", found.Data.birthday);
            Assert.False(again.Success);
            Assert.Equal("该手机号已注册会员", again.ReturnMsg);
        }

        [Fact]
        public async Task A_paid_recharge_is_uploaded_once_and_the_members_balance_grows()
        {
            var dal = new EntityBaseDAL<pos_member_recharge_flow>();
            dal.DeleteAll();
            // 200 recharged plus 20 given: the balance should rise from 100 to 300 and giftAmount
            // from 0 to 20.
            dal.Insert(Recharge(1, 9001, "R0001", 200m, 20m));
            var handler = new RechargeUploadHandler();

            foreach (var pending in handler.GetPendings(0))
            {
                SaleOrderUploader.ProcessOneUploadSafely(handler, pending);
            }

            var member = (await _memberService.SearchMember("13900000001")).Data;
            Assert.Equal(300m, member.balanceAmount);
            Assert.Equal(20m, member.giftAmount);
            // Single: the recharge reaches the server once, with its rechargeNo sent as orderNo.
            var upload = _server.Data.MemberOperations.Single();
            Assert.Equal("R0001", (string)upload["orderNo"]);
            Assert.Equal(TaskHandleStatus.Success, dal.GetById(1).UploadStatus);
            // A successful upload leaves nothing pending.
            Assert.Empty(handler.GetPendings(0));
        }

        [Fact]
        public async Task A_recharge_the_back_end_refuses_stays_pending_with_its_message()
        {
            var dal = new EntityBaseDAL<pos_member_recharge_flow>();
            dal.DeleteAll();
            // Member 9999 is not on the server, so the recharge is refused.
            dal.Insert(Recharge(2, 9999, "R0002", 50m, 0m));
            var handler = new RechargeUploadHandler();

            // Single asserts that the inserted row is the only pending one before it is processed.
            SaleOrderUploader.ProcessOneUploadSafely(handler, handler.GetPendings(0).Single());

            var row = dal.GetById(2);
            Assert.Equal(MemberEndpoints.NoSuchMember, row.UploadMessage);
            // The failed attempt is counted and the row stays pending with the server's message,
            // while 9001's balance stays at 100.
            Assert.Equal(1, row.TryCount);
            Assert.Single(handler.GetPendings(0));
            Assert.Equal(100m, (await _memberService.SearchMember("13900000001")).Data.balanceAmount);
        }

        [Fact]
        public async Task Points_are_rewarded_and_paid_and_a_payment_beyond_the_points_is_refused()
        {
            // 50 points plus a 30 reward make 80, and a 60-point payment leaves 20. The 100-point
            // payment exceeds 20, is refused, and leaves 20.
            _memberApi.ChangePoint(MemberPointChangeSource.OrderReward, 9001, 30m, 1, "S0001", 30m);
            _memberApi.ChangePoint(MemberPointChangeSource.PointPay, 9001, 60m, 2, "S0002", 6m);
            var refused = Assert.Throws<ServiceException>(() =>
                _memberApi.ChangePoint(MemberPointChangeSource.PointPay, 9001, 100m, 3, "S0003", 10m));

            Assert.Equal("会员积分不足", refused.Message);
            Assert.Equal(20m, (await _memberService.SearchMember("13900000001")).Data.point);
        }

        /// <summary>
        /// A member row in the server's JSON shape with a chosen mstatus, a balance of 100 and 50
        /// points.
        /// </summary>
        private static JsonObject Member(long id, string mobile, string cardNo, string status)
        {
            return new JsonObject
            {
                ["id"] = id,
                ["memberNo"] = "M" + id,
                ["mname"] = "会员" + id,
                ["mobile"] = mobile,
                ["cardNo"] = cardNo,
                ["mstatus"] = status,
                ["memberLevelId"] = 1,
                ["balanceAmount"] = 100,
                ["giftAmount"] = 0,
                ["totalBalanceAmount"] = 100,
                ["point"] = 50
            };
        }

        /// <summary>
        /// A recharge as the recharge screen keeps it once paid.
        /// </summary>
        private static pos_member_recharge_flow Recharge(long id, long memberId, string rechargeNo, decimal amount, decimal give)
        {
            // sendAmount is the gift credited to giftAmount. OrderType Recharge and the pending
            // upload status make this a row GetPendings returns.
            return new pos_member_recharge_flow
            {
                id = id,
                rechargeNo = rechargeNo,
                rechargeDate = "2024-05-01 10:00:00",
                memberId = memberId,
                rechargeAmount = amount,
                receiableAmount = amount,
                sendAmount = give,
                payMethodId = 1,
                payMethodName = "现金",
                storeId = BackEnd.StoreId,
                tradeStatus = "1",
                valid = 1,
                createDate = "2024-05-01 10:00:00",
                UploadStatus = TaskHandleStatus.Pending,
                OrderType = RechargeOrderType.Recharge
            };
        }
    }
}
