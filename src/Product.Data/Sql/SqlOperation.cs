/*
 * Lists SQL operation kinds. Unspecified, the first member, is the enum's default value.
 */
namespace Product.Data.Sql
{
    public enum SqlOperation
    {
        Unspecified,
        Insert,
        Update,
        Delete,
        Select,
        Count
    }

}
