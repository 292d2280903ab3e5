/*
 * Pairs one product contact record with the product it refers to; both are null until assigned.
 */
namespace MiveDor.Cashier.Dtos.Product
{
    public class ContactedProductDto
    {
        //
        // 摘要:
        //     商品联系信息Dto
        public PosProductContactDto Contact { get; set; }

        //
        // 摘要:
        //     商品信息Dto
        public PosProductModelDto Product { get; set; }
    }
}
