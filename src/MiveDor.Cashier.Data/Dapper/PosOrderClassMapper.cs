/*
 * Maps PosOrder to pos_order for DapperExtensions with a caller-assigned Id. The ignored
 * properties never appear in the insert, update or select SQL that DapperExtensions generates, so
 * they hold only in-memory values. AutoMap runs last so that it skips the properties already
 * configured above.
 */
using DapperExtensions.Mapper;
using MiveDor.Cashier.Model.DbEntity;

namespace MiveDor.Cashier.Data.Dapper
{
    public class PosOrderClassMapper : ClassMapper<PosOrder>
    {
        public PosOrderClassMapper() {
            Table("pos_order");
            Map(o => o.Id).Key(KeyType.Assigned);

            //忽略列
            Map(o => o.Index).Ignore();
            Map(o => o.IsChecked).Ignore();
            Map(o => o.MemberIdentity).Ignore();
            Map(o => o.MaskedMemberIdentity).Ignore();
            Map(o => o.IsProvideTips).Ignore();
            Map(o => o.OrderTradeNo).Ignore();
            Map(o => o.ChannelTradeNo).Ignore();
            Map(o => o.IsLocalOrder).Ignore();
            Map(o => o.Stereotype).Ignore();
            Map(o => o.OrgSaleDate).Ignore();
            Map(o => o.MiveDorSaleOrderType).Ignore();
            Map(o => o.OrderSubtotal).Ignore();
            Map(o => o.MemberLevelName).Ignore();
            Map(o => o.RefundAuthCode).Ignore();
            Map(o => o.RefundAuthId).Ignore();


            AutoMap();
        }
    }
}
