namespace MiveDor.Cashier.Model.DbEntity
{
    public class PosOrderItemLegacy
    {
    }
}
