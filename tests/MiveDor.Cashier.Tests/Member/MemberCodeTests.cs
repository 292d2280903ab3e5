/*
 * Checks that a member's code scanned at the till is classed as a member code and logs that member
 * into the current order, as the member view model does. The constructor seeds a member whose
 * memberCode is 20 digits beginning with 9, logs in, prepares the store and clears the shared
 * OrderViewModel.Instance. Dispose clears that instance again, since it outlives each test.
 */
using System;
using MiveDor.Cashier.Business.Context;
using MiveDor.Cashier.Client.ViewModels;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Tests.Support;
using SaasBackEnd;
using Xunit;

namespace MiveDor.Cashier.Tests.Member
{
    /// <summary>
    /// Job 9, member log-in by QR code: the code the member's app shows, scanned at the till, is
    /// told from goods and pay codes (LocalBarcodeHelper) and logs the member into the order as
    /// MemberViewModel.LoginByCode does when PayMentViewModel.DoEnter hands it on.
    /// </summary>
    [Collection("Program")]
    public class MemberCodeTests : IDisposable
    {
        private const long MemberId = 9501;
        private const string MemberCode = "92000000000000009501";

        private readonly BackEndServer _server = BackEnd.Start();
        private readonly OrderViewModel _order = OrderViewModel.Instance;

        public MemberCodeTests()
        {
            _server.Data.Members.Add(MemberRows.Member(MemberId, "13900001501", memberCode: MemberCode));
            BackEnd.Login(_server).GetAwaiter().GetResult();
            Checkout.PrepareStore();
            _order.DeleteAllOrderItems();
        }

        public void Dispose()
        {
            _order.DeleteAllOrderItems();
            BackEnd.EndSession();
            _server.Dispose();
        }

        [Fact]
        public void A_scanned_member_code_logs_the_member_into_the_order()
        {
            _order.StartWith(Checkout.NewOrder());

            Assert.Equal(EnumAnalyzeCodeType.MemberCode, LocalBarcodeHelper.ResolveCodeType(MemberCode));
            // MemberViewModel.LoginByCode (its not-found toast is a WPF message)
            var member = MemberViewModel.QueryMemberByUniqueCode(MemberCode);
            _order.ApplyOrderMember(member);

            Assert.Equal(MemberId, _order.CurMemberInfo.id);
            // Applying the member makes the order a member order (Ismember 1) with the member's id
            // and memberNo M9501, which MemberRows builds as "M" + id.
            Assert.Equal((1, MemberId, "M9501"), (_order.CurrentEntireOrder.OrderInfo.Ismember, _order.CurrentEntireOrder.OrderInfo.MemberID, _order.CurrentEntireOrder.OrderInfo.Memberno));
        }

        [Fact]
        public void Only_twenty_digits_beginning_with_9_are_a_member_code_and_an_unknown_one_finds_no_one()
        {
            // Dropping the first digit (19 digits left) or turning the leading 9 into 8 makes a
            // plain barcode; a leading 62 makes a mobile pay code.
            Assert.Equal(EnumAnalyzeCodeType.BarCode, LocalBarcodeHelper.ResolveCodeType(MemberCode.Substring(1)));
            Assert.Equal(EnumAnalyzeCodeType.BarCode, LocalBarcodeHelper.ResolveCodeType("8" + MemberCode.Substring(1)));
            Assert.Equal(EnumAnalyzeCodeType.MobilyPay, LocalBarcodeHelper.ResolveCodeType("62" + MemberCode.Substring(2)));

            Assert.Null(MemberViewModel.QueryMemberByUniqueCode("92000000000000009999"));
            Assert.Null(MemberViewModel.QueryMemberByUniqueCode(" "));
            // There are two lookups yet one request at member/get/member, so one lookup ends
            // without calling the server.
            Assert.Single(_server.ReceivedAt("member/get/member"));
        }
    }
}
