/*
 * One member row in a QueryMemberModelList page. IDs are strings here and mstatus is a plain int
 * code.
 */
namespace MiveDor.Cashier.Model.Member.Profile
{
    public class MemberRecord
    {
        public string id { get; set; }
        public string tenantId { get; set; }
        public string memberNo { get; set; }
        public string mobile { get; set; }
        public string mobileRight { get; set; }
        public string mname { get; set; }
        public int mstatus { get; set; }
    }
}
