/*
 * Maps PosPayMode to pos_pay_mode, keyed by a caller-assigned ID; DownloadPayModel is mapped to
 * this same table.
 */
using DapperExtensions.Mapper;
using MiveDor.Cashier.Model.DbEntity;

namespace MiveDor.Cashier.Data.Dapper
{
    public class PosPayModeClassMapper : ClassMapper<PosPayMode>
    {
        public PosPayModeClassMapper()
        {
            Table("pos_pay_mode");
            Map(o => o.ID).Key(KeyType.Assigned);
            AutoMap();
        }

    }
}
