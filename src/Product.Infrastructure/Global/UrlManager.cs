using System;
namespace Product.Infrastructure.Global
{
    /// <summary>
    /// Base addresses of the goods service. GoodsInfo2 ends with "/" and the others do not, so care
    /// is needed when joining paths to them.
    /// </summary>
    public class UrlManager
    {
        /// <summary>
        /// 商品服务域名生产地址
        /// </summary>
        public const String Goods = "https://ls-goods-cashier.example";

        /// <summary>
        /// 商品服务域名测试地址
        /// </summary>
        public const String TestGoods = "http://192.168.10.42:9098";

        /// <summary>
        /// 商品服务域名测试地址
        /// </summary>
        public const String GoodsInfo = "http://192.168.15.28:9098";

        /// <summary>
        /// 商品服务域名测试地址
        /// </summary>
        public const String GoodsInfo2 = "http://192.168.15.60:9098/";
    }
}
