namespace MiveDor.Cashier.Model.Product
{
    /// <summary>
    /// 智能称商品，分2g和3g两种
    /// </summary>
    public class AiProduct:CodeNameProduct
    {
       
    }
}
