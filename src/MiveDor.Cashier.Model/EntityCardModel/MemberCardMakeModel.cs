/*
 * Page-shaped result that holds CardRecordsItem entries in records, next to paging values such as
 * current, size, pages and total; it stores data only and checks nothing between them, for example
 * that records.Count matches size.
 */
using System.Collections.Generic;
using MiveDor.Cashier.Infrastructure.Extensions;
namespace MiveDor.Cashier.Model.EntityCardModel
{
    public class MemberCardMakeModel
    {
        public string countId { get; set; }
        public int current { get; set; }
        public string hitCount { get; set; }
        public int maxLimit { get; set; }
        public string optimizeCountSql { get; set; }
        public List<OrdersItem> orders { get; set; }
        public int pages { get; set; }
        public List<CardRecordsItem> records { get; set; }
        public string searchCount { get; set; }
        public int size { get; set; }

         public int total { get; set; }

    }
}
