using System.Collections.Generic;

namespace MiveDor.Cashier.Dtos.Param
{
    /// <summary>
    /// 商品PLU更新结果
    /// </summary>
    public class ProductPLUUpdateDto
    {
        /// <summary>
        /// 是否成功
        /// </summary>
        public bool Success { get; set; }

        /// <summary>
        /// 服务端消息
        /// </summary>
        public string Message { get; set; }
    }
}
