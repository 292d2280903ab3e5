/*
 * Plain carrier holding only a product's bar code and name; AiProduct derives from it.
 */
namespace MiveDor.Cashier.Model.Product
{
    /// <summary>
    /// 仅包含商品编码与名称
    /// </summary>
    public class CodeNameProduct
    {
        public string BarCode { get; set; }
        public string ProductName { get; set; }
    }
}
