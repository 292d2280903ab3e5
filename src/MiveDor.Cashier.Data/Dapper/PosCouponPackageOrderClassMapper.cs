/*
 * Maps PosCouponPackageOrder to pos_coupon_package_order, keyed by a lower-case id the caller
 * assigns; other properties map by name.
 */
using DapperExtensions.Mapper;
using MiveDor.Cashier.Model.DbEntity;

namespace MiveDor.Cashier.Data.Dapper
{
    public class PosCouponPackageOrderClassMapper : ClassMapper<PosCouponPackageOrder>
    {
        public PosCouponPackageOrderClassMapper()
        {
            Table("pos_coupon_package_order");
            Map(o => o.id).Key(KeyType.Assigned);
            AutoMap();
        }
    }
}
