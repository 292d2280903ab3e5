/*
 * Supplies the special-price half of the outward product sync. Each batch starts from
 * special-price items modified since the sync point and past a start id, limited to BatchSize. It
 * then loads the matching specs' products through ProductSearchParam and converts them to external
 * products carrying their special prices.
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
using MiveDor.Cashier.Service.Promotion;

namespace MiveDor.Cashier.Service.DataSync.OutwardProductSyncing
{
    /// <summary>
    /// 特价变化商品同步服务，从特价数据源获取增量数据（使用 数据同步点），
    /// 然后增量同步到外部系统（如商城）
    /// </summary>
    public class OutwardProductPromotionSyncer : ReliableDataSyncer<ExtProduct>
    {
        private readonly PromotionService _promotionService = new PromotionService();
        private readonly ProductService _productService = new ProductService();

        /// <summary>
        /// 商品查询条件
        /// </summary>
        public ProductSearchParam ProductSearchParam { get; set; }

        protected override List<SyncDataItem<ExtProduct>> GetPendingsOrderByModifyTimeAndIdAsc(DateTime syncPointIncluded,
            long startIdExcluded)
        {
            var modifyItems = _promotionService.GetSpecialPriceItemsModifiedSince(syncPointIncluded, startIdExcluded, BatchSize);
            var products = _productService.GetProductsBySpecsAndFilter(modifyItems.Select(o => o.SpecId), ProductSearchParam);
            var extProducts = ContextualServiceHelper.ConvertToExtProductsWithSpecialPrice(products);

            // Reverse changes modifyItems in place, which reverses the order in which
            // ToDictionaryUnique sees entries that share a SpecId.
            modifyItems.Reverse();
            var timeDictionary = modifyItems.ToDictionaryUnique(o => o.SpecId);
            // Products are matched to change records by comparing the ExtProduct Id with SpecId,
            // and a product without a record gets DateTime.Now as its modified time. One item is
            // produced per converted product, so a filtered batch can be shorter than BatchSize.
            return extProducts.Select(o => new SyncDataItem<ExtProduct>
            {
                Id = o.Id,
                ModifiedTime = timeDictionary.ContainsKey(o.Id) ? timeDictionary[o.Id].ModifiedTime : DateTime.Now,
                Data = o
            }).ToList();
        }

    }


}
