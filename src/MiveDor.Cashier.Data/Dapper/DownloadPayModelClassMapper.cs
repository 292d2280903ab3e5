/*
 * Maps DownloadPayModel to pos_pay_mode, the same table PosPayModeClassMapper uses, keyed by an ID
 * the caller assigns before insert.
 */
using DapperExtensions.Mapper;
using MiveDor.Cashier.Model.DbEntity;

namespace MiveDor.Cashier.Data.Dapper
{
    public class DownloadPayModelClassMapper : ClassMapper<DownloadPayModel>
    {
        public DownloadPayModelClassMapper()
        {
            Table("pos_pay_mode");
            Map(o => o.ID).Key(KeyType.Assigned);
            AutoMap();
        }

    }
}
