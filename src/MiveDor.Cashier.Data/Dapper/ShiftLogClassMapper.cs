/*
 * Maps PosShiftLog to pos_shift_log, keyed on a caller-assigned ID, with the remaining properties
 * mapped by name.
 */
using DapperExtensions.Mapper;
using MiveDor.Cashier.Infrastructure.Model;

namespace MiveDor.Cashier.Data.Dapper
{
    public class ShiftLogClassMapper : ClassMapper<PosShiftLog>
    {
        public ShiftLogClassMapper() {
            Table("pos_shift_log");
            Map(o => o.ID).Key(KeyType.Assigned);

            AutoMap();
        }
    }
}
