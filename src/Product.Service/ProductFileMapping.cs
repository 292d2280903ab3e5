/*
 * Maps product CSV file names to the entity types they hold and tells full loads from incremental
 * ones. The constructor registers a fixed set of base names and their _incrData variants into one
 * static, case-insensitive dictionary shared by all instances, where the first registration of a
 * name wins. GetRegisteredType resolves a name through a chain of fallbacks and throws when none
 * fits, while GetDownLoadType only recognises names that were registered exactly.
 */
using Product.Infrastructure.Enums;
using Product.Model.Product;
using NLog;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;

namespace Product.Service
{
    public class ProductFileMapping
    {
        private readonly ILogger _logger;
        // 类型注册表（修改为实例字段）
        private readonly Dictionary<string, Type> _typeRegistry = new Dictionary<string, Type>();
        /// <summary>
        /// Every new instance repeats these registrations; after the first instance, the
        /// ContainsKey check in RegisterType turns them into no-ops.
        /// </summary>
        public ProductFileMapping(ILogger logger)
        {
            _logger = logger;
            // 注册基础产品相关类型
            RegisterType("Product.csv", typeof(PosProduct));
            RegisterType("ProductBrand.csv", typeof(PosProductBrand));
            RegisterType("ProductCategory.csv", typeof(PosProductCategory));
            RegisterType("ProductContact.csv", typeof(PosProductContact));
            RegisterType("ProductUnit.csv", typeof(PosProductUnit));
            RegisterType("ProductCode.csv", typeof(PosProductCode));
            RegisterType("ProductImage.csv", typeof(PosProductImage));
            RegisterType("StoreProduct.csv", typeof(PosProductStoreRelation));
            RegisterType("ProductExtra.csv", typeof(PosProductExtra));
            RegisterType("ProductSpec.csv", typeof(PosProductSpec));
            RegisterType("ProductCategoryRelation.csv", typeof(PosProductCategoryRelation));
            RegisterType("ProductInventory.csv", typeof(PosProductInventory));

            // 注册增量更新相关类型
            RegisterType("Product_incrData.csv", typeof(PosProduct));
            RegisterType("ProductBrand_incrData.csv", typeof(PosProductBrand));
            RegisterType("ProductCategory_incrData.csv", typeof(PosProductCategory));
            RegisterType("ProductContact_incrData.csv", typeof(PosProductContact));
            RegisterType("ProductUnit_incrData.csv", typeof(PosProductUnit));
            RegisterType("ProductCode_incrData.csv", typeof(PosProductCode));
            RegisterType("ProductImage_incrData.csv", typeof(PosProductImage));
            RegisterType("StoreProduct_incrData.csv", typeof(PosProductStoreRelation));
            RegisterType("ProductExtra_incrData.csv", typeof(PosProductExtra));
            RegisterType("ProductSpec_incrData.csv", typeof(PosProductSpec));
            RegisterType("ProductCategoryRelation_incrData.csv", typeof(PosProductCategoryRelation));
        }

        /// <summary>
        /// 注册文件类型映射
        /// </summary>
        /// <param name="fileName">文件名（不区分大小写）</param>
        /// <param name="type">目标实体类型</param>
        public void RegisterType(string fileName, Type type)
        {
            // Keys are lowercased and the dictionary also ignores case, so "PRODUCT.csv" and
            // "product.csv" are one key. A repeated name keeps its first type, and the
            // registration lands in the static table seen by every instance.
            var normalizedName = fileName.ToLowerInvariant();
            if (!_typeMappings.ContainsKey(normalizedName))
            {
                _typeMappings.Add(normalizedName, type);
            }
        }

        /// <summary>
        /// 获取注册类型
        /// </summary>
        /// <param name="fileName">文件名或文件全路径</param>
        /// <exception cref="KeyNotFoundException">当未找到匹配的类型注册时抛出</exception>
        public Type GetRegisteredType(string fileName)
        {
            // 标准化文件名（小写 + 去路径）
            fileName = Path.GetFileName(fileName);
            // A full path such as "C:\tmp\Product.csv" is reduced to "product.csv" before the
            // exact lookup.
            var normalizedName = fileName.ToLowerInvariant();
            // 先直接匹配
            if (_typeMappings.TryGetValue(normalizedName, out var type))
            {
                return type;
            }
            // Versioned names carry two numeric groups before .csv: "ProductBrand_7_3.csv" gives
            // basename "ProductBrand" and resolves to PosProductBrand. The lazy group keeps
            // _incrData in the base, so "Product_incrData_7_3.csv" looks up
            // "product_incrdata.csv".
            var m = _versionedFilePattern.Match(fileName);
            if (m.Success)
            {
                var baseName = $"{m.Groups["basename"].Value}.csv".ToLowerInvariant();
                if (_typeMappings.TryGetValue(baseName, out type))
                {
                    return type;
                }
            }
            if (fileName.EndsWith("_incrData.csv", StringComparison.OrdinalIgnoreCase))
            {
                // Since the other _incrData names are registered directly, this fallback mainly
                // serves names such as ProductInventory_incrData.csv, which map to the base
                // ProductInventory.csv type.
                var baseName = fileName.Replace("_incrData.csv", ".csv");
                if (_typeMappings.TryGetValue(baseName.ToLowerInvariant(), out type))
                {
                    return type;
                }
            }
            // 处理库存表带数字后缀的文件名匹配（格式：ProductInventory_10位数字.csv）
            if (Regex.IsMatch(fileName, @"^ProductInventory_\d{10}\.csv$"))
            {
                return typeof(PosProductInventory);
            }
            throw new KeyNotFoundException($"未找到匹配类型: {fileName}");
        }
        /// <summary>
        /// 获取加载类型
        /// </summary>
        /// <param name="fileName">文件名或文件全路径</param>
        public DownLoadType GetDownLoadType(string fileName)
        {
            // 标准化文件名
            var baseFileName = Path.GetFileName(fileName);

            // 检查是否在基础类型映射中存在
            var normalizedName = baseFileName.ToLowerInvariant();
            // Only exact registrations count here, so versioned and ten-digit inventory names that
            // GetRegisteredType resolves come back Unknown.
            if (_typeMappings.ContainsKey(normalizedName))
            {
                // 检查是否是增量更新文件
                if (fileName.EndsWith("_incrData.csv", StringComparison.OrdinalIgnoreCase))
                {
                    return DownLoadType.IncrData;
                }
                else
                {
                    return DownLoadType.FullData;
                }
            }
            return DownLoadType.Unknown;
        }
        /// <summary>
        /// Being static, this table is shared by every ProductFileMapping, and its ignore-case
        /// comparer makes lookups independent of the caller's casing.
        /// </summary>
        private static readonly Dictionary<string, Type> _typeMappings = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// The pattern is compiled once and shared by all instances; it requires two
        /// underscore-separated digit groups directly before .csv.
        /// </summary>
        private static readonly Regex _versionedFilePattern = new Regex(@"^(?<basename>.+?)_\d+_\d+\.csv$", RegexOptions.IgnoreCase | RegexOptions.Compiled);
    }
}
