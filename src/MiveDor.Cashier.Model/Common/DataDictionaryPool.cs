/*
 * Static lookup of audit-status choices: -1 for all statuses, 1 for audited, 0 for unaudited.
 */
using System.Collections.Generic;

namespace MiveDor.Cashier.Model.Common
{
    public class DataDictionaryPool
    {
        public static readonly List<IdNameModel> AuditStatus = new List<IdNameModel>
        {
            new IdNameModel{ Index=-1, Name="全部状态"},
            new IdNameModel{ Index=1 ,Name="已审核"},
            new IdNameModel{ Index=0 ,Name="未审核"}
        };
    }
}
