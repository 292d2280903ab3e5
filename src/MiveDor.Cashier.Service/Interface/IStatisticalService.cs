using MiveDor.Cashier.Model.Statistical;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MiveDor.Cashier.Service.Interface
{
    /// <summary>
    /// 统计服务接口
    /// </summary>
    public interface IStatisticalService : IService
    {
        /// <summary>
        /// 获取营业信息
        /// </summary>
        /// <param name="sale">查询日期区间</param>
        /// <returns></returns>
        Task<List<ProductSales>> GetSalesInfo(SaleInfo sale);
        /// <summary>
        /// 获取营业信息
        /// </summary>
        /// <param name="sale">查询日期区间</param>
        /// <returns></returns>
        Task<StewardStatisticsRespVo> GetDoBusinessInfo(SaleInfo sale);
        /// <summary>
        /// 分销统计
        /// </summary>
        /// <returns></returns>
        Task<List<DistributedStatisticsResponse>> PostDistributed(SaleStatisticsReq distributed);
    }
}
