namespace MiveDor.Cashier.Dtos.Product
{
    public class ProductInfoDto
    {
    }
}
