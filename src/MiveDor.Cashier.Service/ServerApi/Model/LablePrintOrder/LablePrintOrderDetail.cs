/*
 * Label print order models: a header with the order number, store and creator, a detail that adds
 * its item list, and a paged list filter by store ids, date range and order number. Each item gets
 * its product id, spec id and barcode from ApiQualifiedProduct and adds a print quantity.
 */
using System.Collections.Generic;
using MiveDor.Cashier.Service.ServerApi.Model.Product.Item;

namespace MiveDor.Cashier.Service.ServerApi.Model.LablePrintOrder
{
    public class LabelPrintOrderDetail : LabelPrintOrder
    {
        public List<LabelPrintOrderItem> details { get; set; }
    }

    public class LabelPrintOrderItem : ApiQualifiedProduct
    {
        public int quantity { get; set; }
    }

    public class LabelPrintOrder
    {
        public long id { get; set; }
        public string orderNo { get; set; }
        public long storeId { get; set; }
        public string storeCode { get; set; }
        public string storeName { get; set; }
        public string memo { get; set; }
        public string createUser { get; set; }
        public string createDate { get; set; }
    }

    public class LabelPrintOrderListParam : ApiPage
    {
        public string storeIds { get; set; }
        public string beginDate { get; set; }
        public string endDate { get; set; }
        public string orderNo { get; set; }
    }
}
