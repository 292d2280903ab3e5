/*
 * Holds one line of an authorized-operation record: the affected product, spec and barcode, its
 * price, quantity and amount figures, and the user who created it. It is tied to its parent
 * PosOrderAbnormal only through abnormalId matching that record's id, with tenantId and storeId
 * repeated on each line.
 */
namespace MiveDor.Cashier.Model.DbEntity
{
    /// <summary>
    /// 异常订单明细（pos_abnormal_detail）
    /// </summary>
    public class PosOrderAbnormalDetail
    {
        public long id { get; set; }

        public long tenantId { get; set; }

        public long storeId { get; set; }

        //异常订单ID
        public long abnormalId { get; set; }

        //金额
        public decimal amount { get; set; }

        //优惠金额
        public decimal discountAmount { get; set; }

        //原单金额
        public decimal originalAmount { get; set; }

        //原价
        public decimal originalPrice { get; set; }

        //单价
        public decimal price { get; set; }

        //数量
        public decimal quantity { get; set; }

        public long productId { get; set; }

        public string productName { get; set; }

        public long specId { get; set; }

        public string specName { get; set; }

        public string barCode { get; set; }

        public string memo { get; set; }

        public long createUserId { get; set; }

        public string createUser { get; set; }

        public string createDate { get; set; }
    }
}
