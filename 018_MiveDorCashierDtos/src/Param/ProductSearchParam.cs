namespace MiveDor.Cashier.Dtos.Param
{
    public class ProductSearchParam
    {
    }
}
