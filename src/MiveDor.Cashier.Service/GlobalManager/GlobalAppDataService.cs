using MiveDor.Cashier.Data.DAL;
using MiveDor.Cashier.Model.DbEntity;
using System;

namespace MiveDor.Cashier.Service.GlobalManager
{
    /// <summary>
    /// 创建一个服务来管理全局应用数据,
    /// 由于工作量大，前期先不考虑
    /// </summary>
    [Obsolete("创建一个服务来管理全局应用数据,由于工作量大，前期先不考虑")]
    public class GlobalAppDataService
    {
    }
}
