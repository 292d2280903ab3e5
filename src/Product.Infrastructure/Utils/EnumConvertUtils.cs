/*
 * Maps the local product type enum to the name the service expects in productTypeEnum. Weighed
 * goods become WEIGHT and made-up goods become COMBINATION.
 */
using Product.Infrastructure.Enums;

namespace Product.Infrastructure.Utils
{
    /// <summary>
    /// 本地枚举与服务端枚举名称的转换
    /// </summary>
    public static class EnumConvertUtils
    {
        /// <summary>
        /// 新增商品类型转为服务端的productTypeEnum
        /// </summary>
        public static string ProductTypeToServiceType(MivedorProductType productType)
        {
            switch (productType)
            {
                case MivedorProductType.Weigh:
                    return "WEIGHT";
                case MivedorProductType.MakeUp:
                    return "COMBINATION";
                default:
                    // Every other value, including values outside the declared members, is sent as
                    // COMMON.
                    return "COMMON";
            }
        }
    }
}
