/*
 * Declares an empty internal class with no members or behavior.
 */
namespace Product.Data.Connections
{
    class ProductDbConnection
    {

    }
}
