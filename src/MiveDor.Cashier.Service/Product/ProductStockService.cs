/*
 * Forwards stock changes and unpack-to-sell requests to the IProductStockService resolved from
 * GlobalContainer, adding no logic of its own. Each method resolves the service again on every
 * call and passes its arguments and its result through unchanged. Batching, sign handling and
 * validation all belong to the registered implementation.
 */
using Product.Core.Interfaces;
using MiveDor.Cashier.Client;
using MiveDor.Cashier.Dtos.Product;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MiveDor.Cashier.Service.Product
{
    public class ProductStockService
    {
        /// <summary>
        ///  增加或减少库存
        ///  以减少库存为例，传入的值为负数
        /// </summary>
        /// <param name="specId"></param>
        /// <param name="quantity"></param>
        /// <returns></returns>
        public int AddOrReduceStock(long specId, int quantity)
        {
            return GetProductStockService().AddOrReduceStock(specId, quantity);
        }
        /// <summary>
        /// 批量更新库存(增加库存)
        /// 可以传入正负数
        /// </summary>
        /// <param name="dics"></param>
        /// <param name="batchSize"></param>
        /// <returns></returns>
        public int UpdateAddBatchSync(Dictionary<long, decimal> dics, int batchSize = 100)
        {
            // batchSize defaults to 100 and is passed on exactly as given.
            return GetProductStockService().UpdateAddBatchSync(dics,batchSize);
        }
        /// <summary>
        /// 批量更新库存(减少库存)
        /// 可以传入正负数
        /// </summary>
        /// <param name="dics"></param>
        /// <param name="batchSize"></param>
        public int UpdateReduceBatchSync(Dictionary<long, decimal> dics, int batchSize = 100)
        {
            return GetProductStockService().UpdateReduceBatchSync(dics,batchSize);
        }
        /// <summary>
        /// 拆包自动卖出销售
        /// </summary>
        /// <param name="needNum">需求数量</param>
        /// <returns></returns>
        public async Task<PackProductInfoDto> AutoUnpackToSale(string needNum, string slaveProductId, string slaveProductSpecId)
        {
            // Awaits the resolved service's task, so its exceptions surface to the caller of this
            // method.
            return await GetProductStockService().AutoUnpackToSale(needNum, slaveProductId,slaveProductSpecId);
        }

        private IProductStockService GetProductStockService()
        {
            // Resolution happens on every call, so the registration must exist before any method
            // here runs.
            return GlobalContainer.Resolve<IProductStockService>();
        }
    }
}
