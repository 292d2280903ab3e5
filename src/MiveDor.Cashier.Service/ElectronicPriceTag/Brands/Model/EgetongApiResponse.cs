namespace MiveDor.Cashier.Service.ElectronicPriceTag.Brands.Model
{
    /// <summary>
    /// 易捷通接口响应
    /// </summary>
    public class EgetongApiResponse<T>
    {
        /// <summary>
        /// 是否成功
        /// </summary>
        public bool success { get; set; }

        /// <summary>
        /// 响应码
        /// </summary>
        public string code { get; set; }

        /// <summary>
        /// 响应信息
        /// </summary>
        public string msg { get; set; }

        /// <summary>
        /// 响应时间（Unix时间戳）
        /// </summary>
        public int timestamp { get; set; }

        /// <summary>
        /// 响应数据
        /// </summary>
        public T data { get; set; }
    }
}
