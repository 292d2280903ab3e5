using Dapper;
using DapperExtensions;
using MiveDor.Cashier.Infrastructure.Model;
using MiveDor.Cashier.Model;

namespace MiveDor.Cashier.Data.DAL
{
    /// <summary>
    /// 交接班日志
    /// </summary>
    public class PosShiftLogDAL : EntityBaseDAL<PosShiftLog>
    {
    }
}
