/*
 * Holds an anchored regex matching file names like ProductInventory_1234567890.csv, with exactly
 * ten digits.
 */
using System;

namespace Product.Infrastructure.Global
{
    public class ProductGlobal
    {
        /// <summary>
        /// 商品进销存接口(文件名)模式
        /// ProductInventory_{时间戳}.csv
        /// </summary>
        public const String InventoryPattern = @"^ProductInventory_\d{10}\.csv$";
    }
}
