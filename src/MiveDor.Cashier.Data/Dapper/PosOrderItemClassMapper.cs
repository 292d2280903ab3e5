/*
 * Maps PosOrderItem to pos_order_item for DapperExtensions, keyed on a caller-assigned Id. Each
 * property marked Ignore stays out of the generated insert, update and select statements, so the
 * display, packing, stock and master values live only on the object. AutoMap comes last and maps
 * each property not already configured.
 */
using DapperExtensions.Mapper;
using MiveDor.Cashier.Model.DbEntity;

namespace MiveDor.Cashier.Data.Dapper
{
    public class PosOrderItemClassMapper : ClassMapper<PosOrderItem>
    {
        public PosOrderItemClassMapper() {
            Table("pos_order_item");
            Map(o => o.Id).Key(KeyType.Assigned);
            // Ignore affects only DapperExtensions-generated SQL; a plain Dapper query whose
            // column names match one of these properties still fills it. A new property with no
            // column must be added to this list.
            Map(o => o.showName).Ignore();
            Map(o => o.IsShowSalePrice).Ignore();
            Map(o => o.PreferentialShareds).Ignore();
            Map(o => o.RemainingPayShareAmount).Ignore();
            Map(o => o.FinalVolatileMemberPrice).Ignore();
            Map(o => o.VolatileMemberLevelId).Ignore();
            Map(o => o.PackingPrice).Ignore();
            Map(o => o.PackingQuantity).Ignore();
            Map(o => o.PackingAmount).Ignore();
            Map(o => o.maxPrice).Ignore();
            Map(o => o.minPrice).Ignore();
            Map(o => o.FullName).Ignore();
            Map(o => o.IsJinPrice).Ignore();
            Map(o => o.ReturnedQuantities).Ignore();
            Map(o => o.ShowQuantity).Ignore();
            Map(o => o.ShowWeightUnitName).Ignore();
            Map(o => o.CurrentOrderType).Ignore();
            Map(o => o.StockQuantity).Ignore();
            Map(o => o.OverSellFlag).Ignore();
            Map(o => o.ChildProduct).Ignore();
            Map(o => o.StorageAddress).Ignore();
            Map(o => o.PackageType).Ignore();
            Map(o => o.SpecType).Ignore();
            Map(o => o.MasterInvQuantity).Ignore();
            Map(o => o.MasterId).Ignore();
            Map(o => o.MasterSpecId).Ignore();
            Map(o => o.MasterOverSellFlag).Ignore();
            Map(o => o.MasterPuName).Ignore();
            AutoMap();
        }
    }
}
