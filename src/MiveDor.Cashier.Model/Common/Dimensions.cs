/*
 * Three string constants whose values equal their own names: Category, Brand, Supplier.
 */
namespace MiveDor.Cashier.Model.Common
{
    public static class Dimensions
    {
        public const string Category = "Category";
        public const string Brand = "Brand";
        public const string Supplier = "Supplier";
    }
}
