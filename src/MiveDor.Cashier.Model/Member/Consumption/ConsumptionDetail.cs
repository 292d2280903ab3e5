namespace MiveDor.Cashier.Model.Member.Consumption
{
    /// <summary>
    /// 会员消费记录详情（服务端返回，目前只取请求结果，不读取其中的字段）
    /// </summary>
    public class ConsumptionDetail
    {
    }
}
