/*
 * Maps GiftCardOrderItem to pos_gift_card_order_item; the Id key must be filled in by the caller
 * before inserting a row.
 */
using DapperExtensions.Mapper;
using MiveDor.Cashier.Model.DbEntity;

namespace MiveDor.Cashier.Data.Dapper
{
    public class GiftCardOrderItemClassMapper : ClassMapper<GiftCardOrderItem>
    {
        public GiftCardOrderItemClassMapper()
        {
            Table("pos_gift_card_order_item");
            Map(o => o.Id).Key(KeyType.Assigned);
            AutoMap();
        }
    }
}
