/*
 * Describes one link in a store between a bundle product and a child product, by product id, spec
 * id and type on each side, with the child quantity, a memo and a status.
 */
namespace MiveDor.Cashier.Dtos.Product
{
    public class PosProductContactDto
    {
        public long Id { get; set; }

        public long StoreId { get; set; }

        //
        // 摘要:
        //     组合商品Id
        public long MasterId { get; set; }

        //
        // 摘要:
        //     组合商品规格Id
        public long MasterSpecId { get; set; }

        //
        // 摘要:
        //     组合商品类型
        public int MasterType { get; set; }

        //
        // 摘要:
        //     从商品Id
        public long SlaveId { get; set; }

        //
        // 摘要:
        //     从商品规格Id
        public long SlaveSpecId { get; set; }

        //
        // 摘要:
        //     从商品类型
        public long SlaveType { get; set; }

        //
        // 摘要:
        //     从商品数量
        public decimal SlaveNum { get; set; }

        //
        // 摘要:
        //     备注
        public string Memo { get; set; }

        /// <summary>
        /// Auto-property with no initializer, so it is 0 unless set.
        /// </summary>
        public int DataStatus { get; set; }
    }
}
