/*
 * Adds a string extension that says whether an id is an other-type business code.
 */
using Product.Infrastructure.Extensions;
using Product.Model;
using Product.Model.Stock;
using MiveDor.Cashier.Common.Enums;
using MiveDor.Cashier.Common.Global;
using System;
using System.Linq;

namespace Product.Stock.Business
{
    public static class BusinessHelper
    {
        /// <summary>
        /// 是否是其他业务类型
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static bool OrtherType(this string id)
        {
            // True for exactly "9" or any id containing QTYY, PDQTYY included; a null id throws at
            // Contains.
            return id == "9" || id.Contains("QTYY") || id.Contains("PDQTYY");
        }
    }
}
