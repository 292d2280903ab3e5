/*
 * Defines string constants whose values match their own identifiers, such as Product and
 * ProductInventory, so callers share one spelling instead of repeating literals.
 */
namespace Product.Infrastructure.Shared
{
    public class ProductFileName
    {
        public const string Product = "Product";

        public const string ProductBrand = "ProductBrand";

        public const string ProductCategory = "ProductCategory";

        public const string ProductCode = "ProductCode";

        public const string ProductContact = "ProductContact";

        public const string ProductExtra = "ProductExtra";

        public const string ProductImage = "ProductImage";

        public const string ProductSpec = "ProductSpec";

        public const string StoreProduct = "StoreProduct";

        public const string ProductUnit = "ProductUnit";

        public const string PosProductInScale = "PosProductInScale";

        public const string ProductCategoryRelation = "ProductCategoryRelation";

        /// <summary>
        /// Matches the prefix in ProductGlobal.InventoryPattern, whose file names take the form
        /// ProductInventory_ followed by ten digits and .csv.
        /// </summary>
        public const string ProductInventory = "ProductInventory";
    }
}
