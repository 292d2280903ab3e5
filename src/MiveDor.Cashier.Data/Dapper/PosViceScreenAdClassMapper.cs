using DapperExtensions.Mapper;
using MiveDor.Cashier.Model.DbEntity;

namespace MiveDor.Cashier.Data.Dapper
{
    /// <summary>
    /// Maps PosViceScreenAd to pos_vice_screen_ad, with a caller-assigned ID.
    /// </summary>
    public class PosViceScreenAdClassMapper : ClassMapper<PosViceScreenAd>
    {
        public PosViceScreenAdClassMapper()
        {
            Table("pos_vice_screen_ad");
            // ID must be set before insert.
            Map(o => o.ID).Key(KeyType.Assigned);
            AutoMap();
        }

    }
}
