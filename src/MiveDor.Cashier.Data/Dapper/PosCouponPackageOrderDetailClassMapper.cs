/*
 * Maps PosCouponPackageOrderDetail to pos_coupon_package_order_detail, keyed by a lower-case id
 * the caller assigns; other properties map by name.
 */
using DapperExtensions.Mapper;
using MiveDor.Cashier.Model.DbEntity;

namespace MiveDor.Cashier.Data.Dapper
{
    public class PosCouponPackageOrderDetailClassMapper : ClassMapper<PosCouponPackageOrderDetail>
    {
        public PosCouponPackageOrderDetailClassMapper()
        {
            Table("pos_coupon_package_order_detail");
            Map(o => o.id).Key(KeyType.Assigned);
            AutoMap();
        }
    }
}
