namespace MiveDor.Cashier.Model.DbEntity
{
    /// <summary>
    /// 旧版挂单数据（pos_hangOrder_info 的 JSON）中的商品明细。旧挂单只被读出后删除，不再使用其中
    /// 的字段，所以这里不声明字段，反序列化时忽略它们。
    /// </summary>
    public class PosOrderItemLegacy
    {
    }
}
