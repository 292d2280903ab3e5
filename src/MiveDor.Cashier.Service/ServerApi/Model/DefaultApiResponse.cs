namespace MiveDor.Cashier.Service.ServerApi.Model
{
    /// <summary>
    /// 不关心业务数据的接口响应
    /// </summary>
    public class DefaultApiResponse : ApiResponse
    {
        /// <summary>
        /// 接口响应的业务数据
        /// </summary>
        public object data { get; set; }
    }
}
