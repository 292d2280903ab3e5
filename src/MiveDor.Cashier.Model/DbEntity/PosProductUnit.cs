/*
 * Names a unit of measure for a store, alongside an integer Type, a memo and an integer
 * DataStatus.
 */
namespace MiveDor.Cashier.Model.DbEntity
{
    /// <summary>
    /// 计量单位（pos_product_unit）
    /// </summary>
    public class PosProductUnit
    {
        public long ID { get; set; }

        public long StoreId { get; set; }

        //单位名称
        public string PuName { get; set; }

        public int Type { get; set; }

        public string Memo { get; set; }

        public int DataStatus { get; set; }
    }
}
