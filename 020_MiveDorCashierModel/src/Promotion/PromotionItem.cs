namespace MiveDor.Cashier.Model.Promotion
{
    public class PromotionItem
    {
    }
}
