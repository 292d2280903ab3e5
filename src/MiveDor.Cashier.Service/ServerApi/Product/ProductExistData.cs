namespace MiveDor.Cashier.Service.ServerApi.Product
{
    /// <summary>
    /// 条码在云端的商品存在情况
    /// </summary>
    public class ProductExistData
    {
    }
}
