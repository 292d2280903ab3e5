/*
 * Exercises the stock services resolved from the program's container against the back-end server
 * each test starts. The constructor logs in and seeds one product, spec 2001, with 10 in stock at
 * purchase price 2.00. It also adds the stock operation types: two for stock in, one for stock out
 * and one waste reason. Each test makes stock movements through IProductStockList and reads the
 * results back through IProductStockService, covering receipts and their details, the last
 * supplier and purchase prices, and the check statistics.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using MiveDor.Cashier.Client;
using MiveDor.Cashier.Tests.Support;
using Product.Core.Interfaces;
using Product.Core.Interfaces.Stock;
using Product.Infrastructure.Enums;
using Product.Model.Request;
using Product.Model.Stock;
using SaasBackEnd;
using Xunit;

namespace MiveDor.Cashier.Tests.Stock
{
    /// <summary>
    /// Job 13: the stock records screen (002 RecordsViewModel): the stock operation types of its
    /// type list and the receipts of the stock in, out and waste the program made; and what the
    /// stock-in and product detail screens read of the stock received (last supplier, stock and
    /// purchase prices), and the goods the check screens offer to count, through the program's stock services against the back-end stand-in.
    /// </summary>
    [Collection("Program")]
    public class StockRecordsTests : IDisposable
    {
        private readonly BackEndServer _server = BackEnd.Start();
        private readonly IProductStockList _stockList = GlobalContainer.Resolve<IProductStockList>();
        private readonly IProductStockService _stock = GlobalContainer.Resolve<IProductStockService>();

        public StockRecordsTests()
        {
            BackEnd.Login(_server).GetAwaiter().GetResult();
            _server.Data.Goods.PutProduct(1001, 2001, "可口可乐", "6901001", 3.5m, purPrice: 2m, stock: 10);
            // invFlag 2 marks the stock-in types and 1 the stock-out type; the stock-in query
            // below returns exactly the two entries with flag 2.
            _server.Data.Goods.OperateDict.Add(Type(1, 1, "采购入库", 2));
            _server.Data.Goods.OperateDict.Add(Type(9, 2, "其他入库", 2));
            _server.Data.Goods.OperateDict.Add(Type(9, 4, "其他出库", 1));
            // The waste reason has no invFlag; waste type 1 of the waste list reads its name.
            _server.Data.Goods.OperateDict.Add(new JsonObject { ["businessType"] = 15, ["operateType"] = 1, ["dictName"] = "过期" });
        }

        public void Dispose()
        {
            BackEnd.EndSession();
            _server.Dispose();
        }

        [Fact]
        public async Task The_records_list_the_receipts_of_the_type_chosen_with_their_lines()
        {
            // the types of stock in (RecordsViewModel.GetBusinessType)
            var inTypes = await _stock.GetOperateDict(new InvOperateDictReq { InvFlag = 2, BusinessMode = 1 });
            Assert.Equal(new[] { ("1", "采购入库"), ("2", "其他入库") }, inTypes.DataList.Select(t => (t.OperateType, t.OperateName)));

            // Four movements on spec 2001: 5 in at 2.20 by purchase, 2 in at 2.00 as other stock
            // in, 1 out, and 3 wasted.
            await _stockList.BatchWarehouseIn(In(1, 1, "5", "2.2"));
            await _stockList.BatchWarehouseIn(In(9, 2, "2", "2"));
            await _stockList.BatchWarehouseOut(new BatchWarehouseOutPara
            {
                businessType = 9, operateType = 4,
                outboundList = new List<OutboundVo> { new OutboundVo { productId = 1001, productSpecId = 2001, outboundQuantity = "1" } }
            });
            await _stockList.BatchWarehouseCancel(new BatchWarehouseCancelPara
            {
                wasteType = "1",
                wasteList = new List<WasteVo> { new WasteVo { productId = 1001, productSpecId = 2001, breakageQuantity = 3 } }
            });

            var today = DateTime.Today.ToString("yyyy-MM-dd");
            // Purchases of today only, by BusinessType 1; allIn has neither a type filter nor a
            // time filter.
            var purchases = await _stock.GetInventoryReceiptList(new ReceiptListReq { InvType = 2, BusinessType = "1", PageNum = 1, PageSize = 20, StartTime = today + " 00:00:00", EndTime = today + " 23:59:59" });
            var allIn = await _stock.GetInventoryReceiptList(new ReceiptListReq { InvType = 2, PageNum = 1, PageSize = 20 });
            var waste = await _stock.GetInventoryWasteList(new InvWasteListReq { WasteType = "1", PageNum = 1, PageSize = 20 });

            var purchase = Assert.Single(purchases.ListDatas);
            // One purchase receipt of 5 units, 5 × 2.20 = 11, in one product category.
            Assert.Equal(("采购入库", "5", "11", "1"), (purchase.BusinessTypeConvert, purchase.Total, purchase.TotalPrice, purchase.ProductCategoryNum));
            Assert.Equal(("可口可乐", "5"), purchase.ReceiptList.Select(l => (l.ProductName, l.ActualInvNum)).Single());
            // Both stock-in receipts, the later one first.
            Assert.Equal(new[] { "其他入库", "采购入库" }, allIn.ListDatas.Select(r => r.BusinessTypeConvert));
            // The waste receipt names its reason and values the 3 units at 6, that is 2.00 each.
            Assert.Equal(("过期", 1, "3", "6"), waste.ListDatas.Select(w => (w.WasteTypeConvert, w.WasteSpecies, w.Total, w.TotalPrice)).Single());
            // The detail looked up by a receipt's id has the same receipt number. An unknown id
            // fails with the server's NoSuchReceipt message.
            Assert.Equal(purchase.ReceiptNo, (await _stock.GetInventoryReceiptDetail(new Product.Model.Request.InvDetailReq { id = purchase.Id.ToString() })).ReceiptNo);
            var missing = await _stock.GetInventoryReceiptDetail(new Product.Model.Request.InvDetailReq { id = "1" });
            Assert.False(missing.Success);
            Assert.Equal(StockRecordEndpoints.NoSuchReceipt, missing.Message);
        }

        [Fact]
        public async Task A_specs_last_supplier_and_purchase_prices_come_from_the_stock_received()
        {
            _server.Data.Goods.Suppliers.Add(new JsonObject { ["supplierId"] = 801, ["supplierName"] = "可口可乐公司" });
            // Before any receipt the spec has no last supplier.
            Assert.Null((await _stockList.GetLastSupplier(1001, 2001)).SupplierId);
            var first = In(1, 1, "5", "2");
            first.supplierId = 801;
            await _stockList.BatchWarehouseIn(first);
            // This receipt has no supplier, and the last supplier stays the one from the first
            // receipt.
            await _stockList.BatchWarehouseIn(In(9, 2, "5", "3"));

            var supplier = await _stockList.GetLastSupplier(1001, 2001);
            // Spec 9999 does not exist, so only 2001's inventory comes back.
            var inventory = (await _stock.GetBatchInventory(new InvBatchInfoReq { productSpecIdList = new List<long> { 2001, 9999 } })).InventoryInfoReq.Single();

            Assert.Equal((801L, "可口可乐公司"), (supplier.SupplierId.Value, supplier.SupplierName));
            // Stock is 10 + 5 + 5 = 20. The average purchase price covers only the received
            // batches, (5 × 2 + 5 × 3) / 10 = 2.5, not the opening 10 units. The last price is the
            // latest receipt's 3.
            Assert.Equal(("20", "2.5", "3"), (inventory.InvQuantity, inventory.AvgPurchasePrice, inventory.LastPurchasePrice));
        }

        [Fact]
        public async Task The_goods_due_for_a_check_are_those_not_checked_lately_or_below_nothing()
        {
            _server.Data.Goods.PutProduct(1002, 2002, "薯片", "6901004", 6m, stock: 4);
            _server.Data.Goods.PutProduct(1003, 2003, "百事可乐", "6901002", 3m, stock: -2);
            // Checking spec 2001 now takes it off the due lists, leaving the two specs just added.
            await _stockList.BatchWarehouseCheck(new BatchWarehouseCheckPara
            {
                checkType = "1",
                invCheckList = new List<InvCheckVo> { new InvCheckVo { productId = 1001, productSpecId = 2001, checkQuantity = "10", checkAmount = "2" } }
            });

            var statistics = (await _stock.GetInventorystatistics()).ActualData;
            var due = (await _stock.QueryInventoryList(ConditionType.OverMonth, 1)).ActualData.ProductInventoryDtoList;

            // Two specs are due for both the month and the year, and one of them, at −2, is below
            // zero.
            Assert.Equal((2L, 2L, 1L), (statistics.OverMonth.Value, statistics.OverYear.Value, statistics.NegativeInventory.Value));
            // The month list holds the two unchecked specs with their stock.
            Assert.Equal(new[] { ("薯片", 4m), ("百事可乐", -2m) }, due.Select(p => (p.PName, p.InvNum)));
        }

        /// <summary>
        /// A one-line stock-in of spec 2001 with the given type, and quantity and price as text.
        /// </summary>
        private static BatchWarehouseInPara In(int businessType, int operateType, string quantity, string price)
        {
            return new BatchWarehouseInPara
            {
                businessType = businessType,
                operateType = operateType,
                inboundList = new List<InboundVo> { new InboundVo { productId = 1001, productSpecId = 2001, inboundQuantity = quantity, purchasePrice = price } }
            };
        }

        private static JsonObject Type(int businessType, int operateType, string name, int invFlag)
        {
            return new JsonObject { ["businessType"] = businessType, ["operateType"] = operateType, ["dictName"] = name, ["invFlag"] = invFlag, ["businessMode"] = 1 };
        }
    }
}
