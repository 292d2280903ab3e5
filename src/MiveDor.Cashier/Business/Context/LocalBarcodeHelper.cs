/*
 * Thin wrappers around CodeHelper barcode routines that supply the barcode configuration from
 * Pos.Instance.Data at call time. Type resolution also passes GlobalObject.SaleConfig. The
 * packaged-code routines take product details from the caller and do not query the database.
 */
using MiveDor.Cashier.Client;
using MiveDor.Cashier.Dtos.Enums;
using MiveDor.Cashier.Infrastructure.Global;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Model.Product;
using MiveDor.Cashier.Service.Common;

namespace MiveDor.Cashier.Business.Context
{
    /// <summary>
    /// 条码辅助方法
    /// </summary>
    public static class LocalBarcodeHelper
    {

        /// <summary>
        /// 获取条码类型
        /// </summary>
        /// <param name="code">条码</param>
        public static EnumAnalyzeCodeType ResolveCodeType(string code)
        {
            // The only wrapper that also depends on the sale configuration, not just the barcode
            // configuration.
            return CodeHelper.ResolveCodeType(code, GlobalObject.SaleConfig, Pos.Instance.Data.BarCodeConfig);
        }

        /// <summary>
        /// 是否是包装码
        /// </summary>
        /// <param name="code">条码</param>
        /// <returns>是否是包装码 true-是 fasle-否</returns>
        public static bool IsPackagedProductCode(string code)
        {
            return CodeHelper.IsPackagedProductCode(code, Pos.Instance.Data.BarCodeConfig);
        }

        /// <summary>
        /// 解析包装码（不进行数据库查询） 
        /// </summary>
        public static PackagedCode ResolvePackagedCode(string code, WeightWay productWeightWay, decimal salePrice, string PuName)
        {
            // The caller provides the weighing way, sale price and unit name, because this path
            // does no product lookup.
            return CodeHelper.ResolvePackagedCode(code, Pos.Instance.Data.BarCodeConfig, productWeightWay, salePrice, PuName);
        }

        /// <summary>
        /// 在包装码中提取出商品条码(不会进行数据库查询) 
        /// </summary>
        public static string ResolveBarcodeInPackagedCode(string code)
        {
            return CodeHelper.ResolveBarcodeInPackagedCode(code, Pos.Instance.Data.BarCodeConfig);
        }

    }
}
