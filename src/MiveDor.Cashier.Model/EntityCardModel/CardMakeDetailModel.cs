/*
 * Data shapes for a paged list of card records. CardMakeDetailModel holds the paging counters and
 * sort orders around a list of DetailRecordsItem rows. Each row ties a card number to a store,
 * dates and a send status. The paging fields are ints, while hitCount and searchCount are strings,
 * and every date stays as text.
 */
using System.Collections.Generic;

namespace MiveDor.Cashier.Model.EntityCardModel
{
    public class CardMakeDetailModel
    {
        public string countId { get; set; }
        public int current { get; set; }
        public string hitCount { get; set; }
        public int maxLimit { get; set; }
        public string optimizeCountSql { get; set; }
        public List<DetailOrdersItem> orders { get; set; }
        public int pages { get; set; }
        public List<DetailRecordsItem> records { get; set; }
        public string searchCount { get; set; }
        public int size { get; set; }
        public int total { get; set; }
    }
    public class DetailOrdersItem
    {
        public string asc { get; set; }
        public string column { get; set; }
    }
    public class DetailRecordsItem
    {
        public string cardNo { get; set; }
        public string createDate { get; set; }
        public string expiryDate { get; set; }
        public long id { get; set; }
        public string memo { get; set; }
        public string sendDate { get; set; }
        public string sendStatus { get; set; }
        public long storeId { get; set; }
        public string storeName { get; set; }
    }

    /// <summary>
    /// Has the same two string fields as DetailOrdersItem but is a separate type, so one cannot be
    /// assigned where the other is expected.
    /// </summary>
    public class OrdersItem
    {
        public string asc { get; set; }
        public string column { get; set; }
    }
}
