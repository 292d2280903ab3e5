namespace MiveDor.Cashier.Service.ServerApi.Model
{
    /// <summary>
    /// 后台接口响应的公共部分：响应码与响应信息（code为200表示成功）
    /// </summary>
    public class ApiResponse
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
}
