/*
 * Checks stock settings and warnings against the back-end server. Each test gets a fresh server
 * holding one product (spec 2001, stock 5) and a login, then calls ProductStockService,
 * IProductStockList and SystemSettingService. Per-spec settings are saved, stock is moved in
 * batches with production dates, and warning counts, the replenish list and the expiry list are
 * read back. Two tests round-trip the store-wide inventory config through saving, querying and the
 * start-up cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MiveDor.Cashier.Client;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Common.Model.Inventory;
using MiveDor.Cashier.Tests.Support;
using Newtonsoft.Json;
using Product.Core.Interfaces;
using Product.Core.Interfaces.Stock;
using Product.Model.Request;
using Product.Model.Response;
using Product.Model.Stock;
using Product.Service;
using SaasBackEnd;
using Xunit;

namespace MiveDor.Cashier.Tests.Stock
{
    /// <summary>
    /// Job 13: stock settings and warnings (002 InventorySettingViewModel,
    /// StockSellByDateWarningViewModel, ReplenishManagementViewModel, ExpireManagementViewModel and
    /// the warning flags of StockMainViewModel) through the program's SystemSettingService and
    /// ProductStockService against the back-end stand-in.
    /// </summary>
    [Collection("Program")]
    public class StockWarningTests : IDisposable
    {
        /// <summary>
        /// A new server for each test instance; settings point at it before the constructor logs
        /// in.
        /// </summary>
        private readonly BackEndServer _server = BackEnd.Start();
        private readonly IProductStockList _stockList = GlobalContainer.Resolve<IProductStockList>();
        /// <summary>
        /// Provides the per-spec settings, warnings, replenish list and expiry list.
        /// </summary>
        private readonly IProductStockService _stock = GlobalContainer.Resolve<IProductStockService>();

        public StockWarningTests()
        {
            BackEnd.Login(_server).GetAwaiter().GetResult();
            // Only the server's goods are seeded; these tests read everything back from the
            // server.
            _server.Data.Goods.PutProduct(1001, 2001, "鲜牛奶", "6901001", 6m, purPrice: 4m, stock: 5);
        }

        public void Dispose()
        {
            BackEnd.EndSession();
            _server.Dispose();
        }

        [Fact]
        public async Task A_spec_under_its_safety_quantity_is_to_replenish_and_a_batch_near_its_end_is_warned_of()
        {
            // 20 kept in stock, 10 days of shelf life, warned 3 days before
            var set = await _stock.SetSingleProductStock(new InvAuthoritySettingReq
            {
                ProductSpecId = 2001, InventoryWarning = "1", CustomSafetyQuantity = "20", ExpireDays = "10", ShelfLifeWarning = "2", CustomShelfLife = "3"
            });
            Assert.True(set.Success, set.Message);
            // A spec the server does not know is refused.
            Assert.False((await _stock.SetSingleProductStock(new InvAuthoritySettingReq { ProductSpecId = 9999, InventoryWarning = "1" })).Success);
            // 6 units produced 8 days ago, with a 10-day shelf life, expire in 2 days, which is
            // inside the 3-day warning. Stock becomes 5 + 6 = 11, under the safety quantity of 20.
            await _stockList.BatchWarehouseIn(new BatchWarehouseInPara
            {
                businessType = 1,
                inboundList = new List<InboundVo> { new InboundVo { productId = 1001, productSpecId = 2001, inboundQuantity = "6", purchasePrice = "4", producedDate = DateTime.Today.AddDays(-8).ToString("yyyy-MM-dd") } }
            });

            // One spec under its safety quantity and one batch near its end.
            Assert.Equal((1, 1), await Warnings());
            var replenish = Assert.Single((await _stock.GetReplenishList(new InvReplenishListReq { PageNum = 1, PageSize = 20 })).records);
            // The suggested top-up is 20 - 11 = 9.
            Assert.Equal(("鲜牛奶", "9"), (replenish.ProductName, replenish.SuggestionInventory));
            var batch = Assert.Single((await _stock.GetExpireList(new ExpireListReq { Status = "1", PageNum = 1, PageSize = 20 })).ExpireList);
            // 10 - 8 = 2 days left, and the whole batch of 6 remains.
            Assert.Equal(("2", 6m), (batch.ExpireDays, batch.ResidualNum));
            Assert.Equal("3", JsonConvert.DeserializeObject<InvAuthorityInfoResultModel>((await _stock.GetSingleProductStock(new InvAuthorityInfoReq { productSpecId = 2001 })).Data).CustomShelfLife);

            // Ignoring the replenishment clears the stock warning, while the shelf-life warning
            // stays.
            Assert.True((await _stock.Setignore(new InvReplenishIgnoreReq { ProductId = 1001, ProductSpecId = 2001 })).Success);
            Assert.Equal((0, 1), await Warnings());
        }

        [Fact]
        public async Task The_stock_settings_saved_are_read_back_by_the_settings_page_and_a_negative_safety_quantity_is_refused()
        {
            var settings = new SystemSettingService(NLog.LogManager.GetLogger("test"));
            var saved = await settings.InventoryConfigAsync(new InventoryConfigDto { InventoryWarning = true, Negative = false, SafetyQuantity = "5.50" });
            // A negative safety quantity is refused.
            var refused = await settings.InventoryConfigAsync(new InventoryConfigDto { SafetyQuantity = "-1" });
            var read = await settings.QueryInventoryConfigAsync();

            Assert.True(saved.Success, saved.Message);
            Assert.False(refused.Success);
            Assert.True(read.Success, read.Message);
            // "5.50" is read back as "5.5", and Negative keeps the false that was saved.
            Assert.Equal((true, false, "5.5"), (read.ActualData.InventoryAuthorityResp.InventoryWarning, read.ActualData.InventoryAuthorityResp.Negative, read.ActualData.InventoryAuthorityResp.SafetyQuantity));
        }

        [Fact]
        public async Task The_stock_settings_saved_are_what_the_start_caches()
        {
            var settings = new SystemSettingService(NLog.LogManager.GetLogger("test"));
            await settings.InventoryConfigAsync(new InventoryConfigDto { InventoryWarning = true, Negative = false, SafetyQuantity = "5.50" });
            try
            {
                // InitInventory fills Global.InventoryCache from the saved config.
                await settings.InitInventory();
                Assert.Equal((true, "5.5"), (Global.InventoryCache.InventoryWarning, Global.InventoryCache.SafetyQuantity));
            }
            finally
            {
                // The cache is reset even on failure, so no other test sees it.
                Global.InventoryCache = null;
            }
        }

        [Fact]
        public async Task A_batchs_production_date_corrected_changes_its_expiry_and_a_stock_out_from_it_what_is_left()
        {
            // Shelf life of 10 days, with a warning 3 days before expiry.
            await _stock.SetSingleProductStock(new InvAuthoritySettingReq { ProductSpecId = 2001, ExpireDays = "10", ShelfLifeWarning = "2", CustomShelfLife = "3" });
            await _stockList.BatchWarehouseIn(new BatchWarehouseInPara
            {
                businessType = 1,
                inboundList = new List<InboundVo> { new InboundVo { productId = 1001, productSpecId = 2001, inboundQuantity = "6", purchasePrice = "4" } }
            });
            // The stock-in has no production date; its batch number is needed for the correction
            // and the outbound below.
            var batch = Assert.Single((await _stockList.QueryBatchList(new QueryBatchListPara { specId = 2001, pageNum = 1, pageSize = 20, sortRule = true })).ResponseData.records);
            // The batch's status before correction is "3".
            Assert.Equal("3", Assert.Single((await _stock.GetExpireList(new ExpireListReq { PageNum = 1, PageSize = 20 })).ExpireList).DataStatus);

            // Produced 11 days ago with a 10-day shelf life, the batch ended 1 day ago, so the
            // expiry list shows status "2" and -1 days.
            var corrected = await _stock.UpdateProductProductionTime(new UpdateProductProductionTimeReq { BatchNo = batch.batchNo, ProductProductionTime = DateTime.Today.AddDays(-11).ToString("yyyy-MM-dd"), ExpireDays = "10" });
            // Taking 2 from that batch leaves 6 - 2 = 4.
            await _stockList.BatchWarehouseOut(new BatchWarehouseOutPara
            {
                businessType = 9,
                outboundList = new List<OutboundVo> { new OutboundVo { productId = 1001, productSpecId = 2001, outboundQuantity = "2", invBatchNo = batch.batchNo } }
            });

            Assert.True(corrected.Success, corrected.Message);
            Assert.Equal(("2", "-1", 4m), (await _stock.GetExpireList(new ExpireListReq { PageNum = 1, PageSize = 20 })).ExpireList.Select(e => (e.DataStatus, e.ExpireDays, e.ResidualNum)).Single());
            Assert.Equal(4m, (await _stockList.QueryBatchList(new QueryBatchListPara { specId = 2001, pageNum = 1, pageSize = 20, sortRule = true })).ResponseData.records.Single().residualNum);
            // An unknown batch number is refused.
            Assert.False((await _stock.UpdateProductProductionTime(new UpdateProductProductionTimeReq { BatchNo = "RK0-1" })).Success);
        }

        /// <summary>
        /// Reads the warning data and returns the stock warning count first and the shelf-life
        /// count second.
        /// </summary>
        private async Task<(int, int)> Warnings()
        {
            var warning = JsonConvert.DeserializeObject<InvAlarmWarningVoResultModel>((await _stock.GetWarning()).Data);
            return (warning.inventoryWarningCount, warning.shelfLifeWarningCount);
        }
    }
}
