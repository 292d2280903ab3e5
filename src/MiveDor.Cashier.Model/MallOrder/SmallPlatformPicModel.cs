namespace MiveDor.Cashier.Model.MallOrder
{
    /// <summary>
    /// 门店绑定的平台配送方式（服务端返回，目前不读取其中的字段）
    /// </summary>
    public class SmallPlatformPicModel
    {
    }
}
