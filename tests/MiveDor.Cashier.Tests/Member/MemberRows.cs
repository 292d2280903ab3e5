using System.Text.Json.Nodes;

namespace MiveDor.Cashier.Tests.Member
{
    /// <summary>
    /// Members as the back-end stand-in holds them, for the member tests.
    /// </summary>
    internal static class MemberRows
    {
        /// <summary>
        /// An active member (mstatus "1") of level 1 with a balance of 100 and 50 points.
        /// </summary>
        public static JsonObject Member(long id, string mobile, string cardNo = null, string memberCode = null)
        {
            return new JsonObject
            {
                ["id"] = id,
                ["memberNo"] = "M" + id,
                ["mname"] = "会员" + id,
                ["mobile"] = mobile,
                ["cardNo"] = cardNo,
                ["memberCode"] = memberCode,
                ["mstatus"] = "1",
                ["memberLevelId"] = 1,
                ["balanceAmount"] = 100,
                ["giftAmount"] = 0,
                ["totalBalanceAmount"] = 100,
                ["point"] = 50
            };
        }
    }
}
