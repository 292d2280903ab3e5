/*
 * One page of member query results. Records holds the rows; total, size, current page and page
 * count are strings; Orders is an untyped list; and three boolean flags accompany the count.
 */
using System.Collections.Generic;

namespace MiveDor.Cashier.Model.Member.Profile
{
    public class QueryMemberModelList
    {
        public List<MemberRecord> Records { get; set; }
        public string Total { get; set; }
        public string Size { get; set; }
        public string Current { get; set; }
        public List<object> Orders { get; set; }
        public bool OptimizeCountSql { get; set; }
        public bool HitCount { get; set; }
        public bool SearchCount { get; set; }
        public string Pages { get; set; }
    }
}
