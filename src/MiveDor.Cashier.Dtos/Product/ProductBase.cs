using Prism.Mvvm;

namespace MiveDor.Cashier.Dtos.Product
{
    /// <summary>
    /// 商品类Dto的基类，提供属性变更通知
    /// </summary>
    public class ProductBase : BindableBase
    {
    }
}
