/*
 * Binds the generic EntityBaseDAL to PosProduct and passes the given DBHelper to the base
 * constructor; it adds no members of its own.
 */
using Product.Data.Helper;
using Product.Data.Sql;
using Product.Model.Product;
using MiveDor.Cashier.Data.DAL;

namespace Product.Data.DAL
{
    public class ProductDAL : EntityBaseDAL<PosProduct>
    {
        public ProductDAL(DBHelper db) : base(db)
        {

        }
    }
}
