namespace MiveDor.Cashier.Model
{
    /// <summary>
    /// 入库/配送商品单据商品明细
    /// </summary>
    public class DispatchInOrderDetailsItem : DispatchOrderDetailsItemBase
    {
    }
}
