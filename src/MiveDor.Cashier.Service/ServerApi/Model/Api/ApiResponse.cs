namespace MiveDor.Cashier.Service.ServerApi.Model.Api
{
    /// <summary>
    /// Common response envelope. The coupon calls below treat only code 200 as success.
    /// </summary>
    public class ApiCommonResponse
    {
        /// <summary>
        /// 接口响应代码
        /// </summary>
        public int code { get; set; }

        /// <summary>
        /// 接口响应信息
        /// </summary>
        public string msg { get; set; }
    }

    /// <summary>
    /// Envelope that carries data. data can be null even when code is 200.
    /// </summary>
    public class ApiResponseData<T> : ApiCommonResponse
    {
        /// <summary>
        /// 接口响应的业务数据
        /// </summary>
        public T data { get; set; }
    }
}
