/*
 * Links a master product and spec to a slave product and spec, with SlaveNum as the child
 * quantity. MasterType is an int while SlaveType is a long, and Type is nullable, so an unset Type
 * reads as null rather than zero.
 */
namespace MiveDor.Cashier.Model.DbEntity
{
    /// <summary>
    /// 商品组合关系（pos_product_contact）：父商品与子商品
    /// </summary>
    public class PosProductContact
    {
        public long ID { get; set; }

        public long StoreId { get; set; }

        public long MasterId { get; set; }

        public long MasterSpecId { get; set; }

        public int MasterType { get; set; }

        public long SlaveId { get; set; }

        public long SlaveSpecId { get; set; }

        public long SlaveType { get; set; }

        //子商品数量
        public decimal SlaveNum { get; set; }

        public int? Type { get; set; }

        public string Memo { get; set; }

        public int DataStatus { get; set; }
    }
}
