/*
 * Carries the figures for one pairing of a bundle product with a child product, each given by
 * product id and spec id, plus the quantity on each side and a message string; plain data with no
 * logic.
 */
namespace MiveDor.Cashier.Dtos.Product
{
    public class PackProductInfoDto
    {
        //
        // 摘要:
        //     打包商品与子商品对应的错误信息
        public string ServiceMsg { get; set; }

        //
        // 摘要:
        //     组合商品Id
        public long MasterId { get; set; }

        //
        // 摘要:
        //     组合商品添加数量
        public decimal MasterReduceNum { get; set; }

        //
        // 摘要:
        //     组合商品规格Id
        public long MasterSpecId { get; set; }

        //
        // 摘要:
        //     子商品添加数量
        public decimal SlaveProductAddNum { get; set; }

        //
        // 摘要:
        //     子商品Id
        public long SlaveProductId { get; set; }

        //
        // 摘要:
        //     子商品规格Id
        public long SlaveProductSpecId { get; set; }
    }
}
