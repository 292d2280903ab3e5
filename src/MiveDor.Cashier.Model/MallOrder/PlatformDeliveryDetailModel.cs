namespace MiveDor.Cashier.Model.MallOrder
{
    /// <summary>
    /// 订单的平台配送详情（服务端返回，目前不读取其中的字段）
    /// </summary>
    public class PlatformDeliveryDetailModel
    {
    }
}
