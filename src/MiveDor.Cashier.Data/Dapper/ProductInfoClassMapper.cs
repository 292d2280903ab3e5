/*
 * Maps ProductInfoDto, from the Dtos namespace rather than an entity type, to pos_product_info
 * with a caller-assigned Id; other properties map by name.
 */
using DapperExtensions.Mapper;
using MiveDor.Cashier.Dtos.Product;
using MiveDor.Cashier.Model.DbEntity;

namespace MiveDor.Cashier.Data.Dapper
{
    public class ProductInfoClassMapper : ClassMapper<ProductInfoDto>
    {
        public ProductInfoClassMapper()
        {
            Table("pos_product_info");
            Map(o => o.Id).Key(KeyType.Assigned);
            AutoMap();
        }

    }
}
