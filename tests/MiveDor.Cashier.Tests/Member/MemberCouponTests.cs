/*
 * Checks CouponApi against three seeded member coupons. Coupons 1 and 2 belong to member 9001 and
 * coupon 3 to member 9002; coupon 2 has mcStatus 1 and the others 0. The test lists 9001's unused
 * coupons and finds one by its code. It gives coupon 2 back and expects it listed again. Giving
 * back coupon 3 must throw ServiceException carrying the server's NoSuchCoupon message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Service.ServerApi.Member;
using MiveDor.Cashier.Tests.Support;
using SaasBackEnd;
using Xunit;

namespace MiveDor.Cashier.Tests.Member
{
    /// <summary>
    /// Job 9: a member's coupons as the coupon screens and the pay screen ask for them (CouponApi:
    /// the coupons not used, one by its code), and a coupon given back by a refund.
    /// </summary>
    [Collection("Program")]
    public class MemberCouponTests : IDisposable
    {
        private readonly BackEndServer _server = BackEnd.Start();
        private readonly CouponApi _coupons = new CouponApi();

        public MemberCouponTests()
        {
            _server.Data.Benefits.MemberCoupons.Add(Coupon(1, 9001, "Q0001", 0));
            _server.Data.Benefits.MemberCoupons.Add(Coupon(2, 9001, "Q0002", 1));
            _server.Data.Benefits.MemberCoupons.Add(Coupon(3, 9002, "Q0003", 0));
            BackEnd.Login(_server).GetAwaiter().GetResult();
        }

        public void Dispose()
        {
            BackEnd.EndSession();
            _server.Dispose();
        }

        [Fact]
        public void A_members_coupons_not_used_are_listed_found_by_code_and_a_used_one_comes_back_on_refund()
        {
            // Coupon 2, with mcStatus 1, is left out, so only 1 is unused.
            Assert.Equal(new long[] { 1 }, _coupons.GetMemberNotUsedCoupons(9001).Select(c => c.id));
            Assert.Equal(5m, _coupons.GetCouponByNoAndMemberId("Q0001", 9001).faceAmount);
            // Q0003 exists but belongs to 9002, so a lookup by code and member 9001 finds nothing.
            Assert.Null(_coupons.GetCouponByNoAndMemberId("Q0003", 9001));

            _coupons.ReturnCoupon(new List<long> { 2 });
            Assert.Equal(new long[] { 1, 2 }, _coupons.GetMemberNotUsedCoupons(9001).Select(c => c.id));
            Assert.Equal(CouponEndpoints.NoSuchCoupon, Assert.Throws<ServiceException>(() => _coupons.ReturnCoupon(new List<long> { 3 })).Message);
        }

        /// <summary>
        /// Dates are written as yyyy-MM-dd HH:mm:ss strings running from yesterday to thirty days
        /// ahead, so each coupon is in its valid period whenever the test runs.
        /// </summary>
        private static JsonObject Coupon(long id, long memberId, string code, int status)
        {
            return new JsonObject
            {
                ["id"] = id,
                ["couponId"] = 500 + id,
                ["memberId"] = memberId,
                ["couponCode"] = code,
                ["cname"] = "5元券",
                ["faceAmount"] = 5,
                ["startDate"] = DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd HH:mm:ss"),
                ["endDate"] = DateTime.Today.AddDays(30).ToString("yyyy-MM-dd HH:mm:ss"),
                ["mcStatus"] = status
            };
        }
    }
}
