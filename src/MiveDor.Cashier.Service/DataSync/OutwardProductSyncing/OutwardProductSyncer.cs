/*
 * Supplies the product half of the outward product sync. Each batch reads products whose modify
 * date is at or after the sync point, continuing past a start id, limited to BatchSize and
 * filtered by ProductSearchParam. The products are then converted to external products carrying
 * their special prices, each tagged with its Id and ModifyDate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MiveDor.Cashier.Dtos.Param;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Model.Product.Item;
using MiveDor.Cashier.Service.Common.Context;
using MiveDor.Cashier.Service.DataSync.Mechanism;
using MiveDor.Cashier.Service.Product;

namespace MiveDor.Cashier.Service.DataSync.OutwardProductSyncing
{
    /// <summary>
    /// 商品同步服务，从商品数据源获取增量数据（使用 数据同步点），
    /// 然后增量同步到外部系统（如商城）
    /// </summary>
    public class OutwardProductSyncer : ReliableDataSyncer<ExtProduct>
    {
        private readonly ProductService _productService = new ProductService();

        public OutwardProductSyncer()
        {
            // 默认批次大小
            BatchSize = 1000;
        }
        /// <summary>
        /// 商品查询条件
        /// </summary>
        /// <returns></returns>
        public ProductSearchParam ProductSearchParam { get; set; }

        /// <summary>
        /// 取商品数据，并转换成 商品 + 特价
        /// </summary>
        /// <param name="syncPoint">同步点时间</param>
        /// <param name="startId">起始 Id</param>
        /// <returns></returns>
        protected override List<SyncDataItem<ExtProduct>> GetPendingsOrderByModifyTimeAndIdAsc(DateTime syncPoint, long startId)
        {
            // The list keeps the order returned by the product service, since Select does not
            // reorder it.
            return ContextualServiceHelper.ConvertToExtProductsWithSpecialPrice(
                    _productService.GetProdudtsByModifyDateGreaterOrEqual(syncPoint, startId, BatchSize, ProductSearchParam))
                .Select(o => new SyncDataItem<ExtProduct>
                {
                    Id = o.Id,
                    ModifiedTime = o.ModifyDate,
                    Data = o
                }).ToList();
        }




    }


}
