/*
 * Exercises the program's stock code end to end. Each test starts a back-end server and logs in,
 * then seeds the local product catalog and the server's goods with matching products, and drives
 * IProductStockList, IProductStockService and two view models. Remote operations (stock in, out,
 * check, waste and suppliers) are checked against the server's answer. Local stock is then changed
 * by hand, so local and server figures can be compared. Local figures are read either straight
 * from pos_product_inventory through ProductCatalog or through SearchProductStocksPaging, and
 * helpers at the end build parameters, flatten ticket rows and read one spec's stock.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using MiveDor.Cashier.Client;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Common.Print;
using MiveDor.Cashier.Tests.Support;
using Product.Core.Interfaces;
using Product.Core.Interfaces.Stock;
using Product.Controls.Controls;
using Prism.Events;
using Product.Data.Helper;
using Product.Model;
using Product.Model.Response;
using Product.Model.Stock;
using Product.Print;
using Product.Stock.Business;
using Product.Stock.Model;
using Product.Stock.ViewModels;
using SaasBackEnd;
using Xunit;

namespace MiveDor.Cashier.Tests.Stock
{
    /// <summary>
    /// Job 13: stock. Stock in, out, check and waste go to the goods service of the back-end
    /// stand-in and, once it accepts, change the local stock the way the 002 view models do
    /// (ProductStockListService.AddInventory / UpdateInventory); the stock list over product.db;
    /// suppliers; the stock a sale or refund moves (ProductStockService); the stock-in ticket
    /// (010 Product.Print) built from the receipt.
    /// </summary>
    [Collection("Program")]
    public class StockTests : IDisposable
    {
        /// <summary>
        /// Field initialisers run before the constructor, so the server exists and the settings
        /// point at it before the login below. xUnit creates a new instance for each test, so each
        /// test gets its own server.
        /// </summary>
        private readonly BackEndServer _server = BackEnd.Start();
        /// <summary>
        /// The one service used for remote stock operations, supplier calls and local stock-list
        /// queries alike.
        /// </summary>
        private readonly IProductStockList _stockList = GlobalContainer.Resolve<IProductStockList>();

        public StockTests()
        {
            // Constructors cannot await, so the login is blocked on. It stores Global.UserInfo and
            // Consts.ServerAddress, which the later calls use.
            BackEnd.Login(_server).GetAwaiter().GetResult();
            // Resets the cached inventory settings that InitInventory may have filled in another
            // test.
            Global.InventoryCache = null;
            // Empties the local catalog so that only the three products below exist; the
            // stock-list counts (3) and orders rely on this.
            ProductCatalog.Clear();
            ProductCatalog.AddCategory(10, "饮料");
            ProductCatalog.AddCategory(20, "零食");
            ProductCatalog.AddUnit(1, "瓶");
            // Cola, spec 2001, starts with 10 in stock locally, matching the server row put below.
            // Most quantity traces in the tests start from this 10.
            ProductCatalog.AddProduct(1001, 2001, "可口可乐", "6901001", 3.5m, purPrice: 2m, categoryId: 10, unitId: 1, pinYin: "KKKL", stock: 10);
            // Crisps are given no stock, and the tests show that this leaves spec 2002 without an
            // inventory row. The stock list still lists them with quantity 0.
            ProductCatalog.AddProduct(1002, 2002, "薯片", "6901004", 6m, purPrice: 4m, categoryId: 20, pinYin: "SP");
            // Pepsi, spec 2003, exists only locally with stock 40. It supplies the highest
            // quantity in the sort tests.
            ProductCatalog.AddProduct(1003, 2003, "百事可乐", "6901002", 3m, purPrice: 1.8m, categoryId: 10, pinYin: "BSKL", stock: 40);
            // The server's goods mirror cola and crisps, so the server can accept stock operations
            // on specs 2001 and 2002.
            _server.Data.Goods.PutProduct(1001, 2001, "可口可乐", "6901001", 3.5m, purPrice: 2m, stock: 10);
            _server.Data.Goods.PutProduct(1002, 2002, "薯片", "6901004", 6m, purPrice: 4m);
            // Supplier 801 is the one the stock-ins name, and it is listed first in the supplier
            // test.
            _server.Data.Goods.Suppliers.Add(new System.Text.Json.Nodes.JsonObject { ["supplierId"] = 801, ["supplierName"] = "可口可乐公司" });
        }

        /// <summary>
        /// Clears the session before disposing the server, so the next test's login starts from an
        /// empty Global.UserInfo.
        /// </summary>
        public void Dispose()
        {
            BackEnd.EndSession();
            _server.Dispose();
        }

        [Fact]
        public async Task Stock_in_out_check_and_waste_are_accepted_by_the_back_end_then_change_the_local_stock()
        {
            // in (WarehouseInViewModel): 5 at 2.2
            var inbound = await _stockList.BatchWarehouseIn(new BatchWarehouseInPara
            {
                businessType = 1,
                supplierId = 801,
                inboundList = new List<InboundVo> { new InboundVo { productId = 1001, productSpecId = 2001, inboundQuantity = "5", purchasePrice = "2.2" } }
            });
            // The message is passed so that a refused call shows the server's reason in the
            // failure.
            Assert.True(inbound.Success, inbound.Message);
            Assert.StartsWith("RK", inbound.InboundResponse.receiptNo);
            // 5 bought at 2.2 gives a total of 11.00; both figures come back as strings.
            Assert.Equal(("5", "11.00"), (inbound.InboundResponse.inboundQuantity, inbound.InboundResponse.inboundTotalPrice));
            // Local stock changes only after the server accepts. AddInventory adds a delta to the
            // row: 10 + 5 = 15.
            _stockList.AddInventory(2001, 1001, 5);
            Assert.Equal(15m, LocalStock(2001));

            // out (WarehouseOutViewModel): 3, then more than there is, which is refused
            var outbound = await _stockList.BatchWarehouseOut(Out(2001, 1001, "3"));
            Assert.True(outbound.Success, outbound.Message);
            // A negative delta takes stock out: 15 - 3 = 12.
            _stockList.AddInventory(2001, 1001, -3);
            var tooMany = await _stockList.BatchWarehouseOut(Out(2001, 1001, "100"));
            // Asking for 100 out of 12 is refused with a message naming the product.
            Assert.False(tooMany.Success);
            Assert.Equal("库存不足：可口可乐", tooMany.Message);
            Assert.Null(tooMany.OutboundResponse);
            // The refused outbound is not followed by AddInventory, so local stock stays at 12.
            Assert.Equal(12m, LocalStock(2001));

            // check (WarehouseCheckViewModel): 11 counted at 2.1
            var check = await _stockList.BatchWarehouseCheck(new BatchWarehouseCheckPara
            {
                checkType = "1",
                invCheckList = new List<InvCheckVo> { new InvCheckVo { productId = 1001, productSpecId = 2001, checkQuantity = "11", checkAmount = "2.1", lossNumber = -1 } }
            });
            Assert.True(check.Success, check.Message);
            // The difference comes back as -1, that is 11 counted minus 12 held, matching the
            // lossNumber sent.
            Assert.Equal("-1", check.ActualData.CheckList.Single().CheckUpNum);
            // UpdateInventory overwrites the quantity instead of adding to it. It also sets both
            // the average and the last purchase price from the strings given.
            _stockList.UpdateInventory(2001, 1001, 11, "2.1", "2.1");
            var cola = StockRow("可口可乐");
            Assert.Equal((11m, 2.1m, 2.1m), (cola.invQuantity, cola.AvgPurchasePrice, cola.LastPurchasePrice));

            // waste (WarehouseCancelViewModel): 1 broken
            var waste = await _stockList.BatchWarehouseCancel(new BatchWarehouseCancelPara
            {
                wasteType = "1",
                wasteList = new List<WasteVo> { new WasteVo { productId = 1001, productSpecId = 2001, breakageQuantity = 1 } }
            });
            Assert.True(waste.Success, waste.Message);
            Assert.Equal("1", waste.InvWasteListResp.total);
            // Breaking 1 gives 11 - 1 = 10 locally.
            _stockList.AddInventory(2001, 1001, -1);

            // The server applied the same four steps (+5, -3, set to 11, -1), so both sides must
            // now hold 10.
            Assert.Equal(_server.Data.Goods.StockOf(2001), LocalStock(2001));

            // a product without a stock row gets one
            _stockList.AddInventory(2002, 1002, 4);
            Assert.Equal(4m, LocalStock(2002));
            // The new row is also what the stock list shows for the product.
            Assert.Equal(4m, StockRow("薯片").invQuantity);
        }

        [Fact]
        public void A_stock_read_on_another_thread_does_not_see_a_product_db_transaction_that_is_rolled_back()
        {
            // Resolved from the container; the transaction and the read on the other thread both
            // use this helper.
            var db = GlobalContainer.Resolve<DBHelper>();
            decimal seen = -1;
            // Assert.Throws also proves that ExecuteTransaction lets the body's exception out.
            Assert.Throws<InvalidOperationException>(() => db.ExecuteTransaction(() =>
            {
                // Inside the open transaction the cola stock becomes 99.
                db.ExecuteNonQuery("UPDATE pos_product_inventory SET invQuantity=99 WHERE productSpecId=2001");
                // the stock shown meanwhile by another thread (the same DBHelper singleton)
                seen = Task.Run(() => LocalStock(2001)).Result;
                // Throwing from the body makes the transaction roll back.
                throw new InvalidOperationException("写入失败");
            }));

            Assert.Equal(10m, seen);
            // After the rollback the stored stock is still 10.
            Assert.Equal(10m, LocalStock(2001));
        }

        [Fact]
        public async Task Suppliers_are_listed_searched_and_created_at_the_back_end()
        {
            var created = await _stockList.CreateSupplier(new SupplierDetailInfo { supplierName = "百事公司", contacts = "王经理", phone = "13900000000" });
            Assert.True(created.Success, created.Message);
            // Creating a second supplier with the same name is refused.
            var again = await _stockList.CreateSupplier(new SupplierDetailInfo { supplierName = "百事公司" });
            Assert.False(again.Success);

            // A null search text lists every supplier, with the seeded one first and the new one
            // after it.
            var all = await _stockList.GetSupplierList(null);
            Assert.Equal(new[] { "可口可乐公司", "百事公司" }, all.SupplierList.Select(s => s.SupplierName));
            // Searching by a fragment of the name finds only the new supplier.
            var found = await _stockList.GetSupplierList("百事");
            Assert.Equal("百事公司", Assert.Single(found.SupplierList).SupplierName);
        }

        [Fact]
        public void The_stock_list_filters_by_category_and_text_and_sorts_by_quantity()
        {
            // With default parameters (all categories, no text, sort field 0) all three products
            // are counted in Item2.
            var all = _stockList.SearchProductStocksPaging(20, 0, Param());
            Assert.Equal(3, all.Item2);

            // Sort field 1 with ascending order sorts by quantity. Crisps show 0 because they have
            // no row.
            var byQuantity = _stockList.SearchProductStocksPaging(20, 0, Param(sortName: 1, ascending: true));
            Assert.Equal(new[] { "薯片", "可口可乐", "百事可乐" }, byQuantity.Item1.Select(s => s.pName));
            Assert.Equal(new[] { 0m, 10m, 40m }, byQuantity.Item1.Select(s => s.invQuantity));

            // Category path "10" keeps only the two drinks; descending order puts Pepsi (40)
            // before cola (10).
            var drinks = _stockList.SearchProductStocksPaging(20, 0, Param(categoryPath: "10", sortName: 1, ascending: false));
            Assert.Equal(new[] { "百事可乐", "可口可乐" }, drinks.Item1.Select(s => s.pName));
            Assert.Equal(2, drinks.Item2);

            // a page of one; name, exact barcode or pinyin prefix
            var page = _stockList.SearchProductStocksPaging(1, 1, Param(sortName: 1, ascending: true));
            Assert.Equal(("可口可乐", 3), (page.Item1.Single().pName, page.Item2));
            Assert.Equal(new[] { "薯片" }, _stockList.SearchProductStocksPaging(20, 0, Param(text: "6901004")).Item1.Select(s => s.pName));
            // A barcode prefix matches nothing, so barcodes must match in full.
            Assert.Empty(_stockList.SearchProductStocksPaging(20, 0, Param(text: "690100")).Item1);
            // "BS" is a prefix of Pepsi's pinyin (BSKL) but not of cola's (KKKL).
            Assert.Equal(new[] { "百事可乐" }, _stockList.SearchProductStocksPaging(20, 0, Param(text: "BS")).Item1.Select(s => s.pName));
        }

        [Fact]
        public void The_stock_list_pages_in_the_direction_its_quantity_column_shows()
        {
            // Adds 22 goods with stock 101 to 122, making 25 rows in all.
            for (var i = 1; i <= 22; i++)
            {
                ProductCatalog.AddProduct(3000 + i, 4000 + i, "商品" + i, "69030" + i.ToString("00"), 1m, stock: 100 + i);
            }

            // Dependencies this path does not touch are passed as null.
            var screen = new StockListViewModel(GlobalContainer.Resolve<IProductStockService>(), null, null, GlobalContainer.Resolve<IEventAggregator>(),
                null, _stockList, GlobalContainer.Resolve<IProductAdd>(), GlobalContainer.Resolve<IProductCategoryService>());
            // Id "-1" selects all categories.
            screen.SelectedCategory = new ComboxItemModel { Id = "-1" };
            screen.SelectedGoodType = screen.GoodTypes[0];
            // the column's SortButton shows ascending, then runs the command
            screen.InvNum = SortDirection.Asc;
            screen.SortCommand.Execute("invNum");
            // the first page (QueryFirst fills it on the UI thread), then the second of 25 rows
            screen.StockDtos.Add(new StockListInfo());
            // The assertion implies pages of 20. Ascending, the first page holds 0, 10, 40 and 101
            // to 117, which is 20 rows, so the second page is 118 to 122. Descending order would
            // give different rows.
            screen.NextPage();

            // Skip(1) drops the empty row added above.
            Assert.Equal(new[] { "118", "119", "120", "121", "122" }, screen.StockDtos.Skip(1).Select(s => s.invQuantity));
        }

        [Fact]
        public void Scrolling_a_category_of_the_goods_picker_loads_that_categorys_next_page()
        {
            // Together with cola and Pepsi, category 10 now holds 24 goods.
            for (var i = 1; i <= 22; i++)
            {
                ProductCatalog.AddProduct(3000 + i, 4000 + i, "饮料" + i, "69040" + i.ToString("00"), 1m, categoryId: 10);
            }

            var picker = new SelectProductViewModel(null, GlobalContainer.Resolve<IProductCategoryService>(), GlobalContainer.Resolve<NLog.ILogger>(),
                GlobalContainer.Resolve<IProductService>(), null);
            // a sub category picked (page 1: 20 goods), then the list scrolled to its end
            picker.QueryProductByCategory(2, new MiveDor.Cashier.Dtos.Product.PosProductCategoryDto { Id = "10" });
            // Loading more fetches the remaining 4 after the first 20.
            picker.LoadMoreCommand.Execute(null);

            Assert.Equal(24, picker.ProductDatas.Count);
            // All 24 are distinct, so the second page does not repeat the first.
            Assert.Equal(24, picker.ProductDatas.Select(p => p.Id).Distinct().Count());
            // Crisps are in category 20, so their absence shows the next page stays within the
            // picked category.
            Assert.DoesNotContain(picker.ProductDatas, p => p.pName == "薯片");
        }

        [Fact]
        public void A_batch_stock_write_overwrites_the_stock_rows_and_adds_those_a_spec_lacks()
        {
            // as BetchInStockViewModel once the back end accepts a stock-in: each spec's new figures
            GlobalContainer.Resolve<IProductStockService>().UpdateCoverBatchSync(new List<InventoryInfoReq>
            {
                new InventoryInfoReq { ProductId = 1001, ProductSpecId = 2001, StoreId = BackEnd.StoreId, TenantId = ProductCatalog.TenantId, InvQuantity = "15", AvgPurchasePrice = "2.1", LastPurchasePrice = "2.2" },
                new InventoryInfoReq { ProductId = 1002, ProductSpecId = 2002, StoreId = BackEnd.StoreId, TenantId = ProductCatalog.TenantId, InvQuantity = "4", AvgPurchasePrice = "4", LastPurchasePrice = "4.5" }
            });

            var cola = StockRow("可口可乐");
            Assert.Equal((15m, 2.1m, 2.2m), (cola.invQuantity, cola.AvgPurchasePrice, cola.LastPurchasePrice));
            var crisps = StockRow("薯片");
            Assert.Equal((4m, 4m, 4.5m), (crisps.invQuantity, crisps.AvgPurchasePrice, crisps.LastPurchasePrice));
        }

        [Fact]
        public void A_sale_takes_stock_and_a_refund_gives_it_back_by_spec_in_batches()
        {
            var stockService = GlobalContainer.Resolve<IProductStockService>();
            // Sprite, spec 2004, starts with 5 in stock.
            ProductCatalog.AddProduct(1004, 2004, "雪碧", "6902001", 3m, stock: 5);

            // as OrderManipulator: the order's quantities by spec; a spec without a stock row
            // changes nothing
            var sold = new Dictionary<long, decimal> { { 2001, 2 }, { 2003, 1.5m }, { 2004, 5 }, { 2002, 1 } };
            // Three rows change (2001, 2003 and 2004); spec 2002 has no row, so it is not counted.
            Assert.Equal(3, stockService.UpdateReduceBatchSync(sold, 2));
            // 10 - 2 = 8, 40 - 1.5 = 38.5 and 5 - 5 = 0.
            Assert.Equal((8m, 38.5m, 0m), (LocalStock(2001), LocalStock(2003), LocalStock(2004)));
            // The reduction does not create a row for a spec that lacks one.
            Assert.Equal(0, ProductCatalog.Value<int>("SELECT count(*) FROM pos_product_inventory WHERE productSpecId=2002"));

            // The refund adds back by spec: 8 + 2 = 10, with one row changed.
            Assert.Equal(1, stockService.UpdateAddBatchSync(new Dictionary<long, decimal> { { 2001, 2 } }));
            Assert.Equal(10m, LocalStock(2001));
        }

        [Fact]
        public async Task A_stock_in_prints_a_ticket_with_the_receipt_its_lines_and_totals()
        {
            // Two lines are sent: 5 at 2 (10) and 2 at 4 (8).
            var response = await _stockList.BatchWarehouseIn(new BatchWarehouseInPara
            {
                businessType = 1,
                supplierId = 801,
                inboundList = new List<InboundVo>
                {
                    new InboundVo { productId = 1001, productSpecId = 2001, inboundQuantity = "5", purchasePrice = "2" },
                    new InboundVo { productId = 1002, productSpecId = 2002, inboundQuantity = "2", purchasePrice = "4" }
                }
            });
            Assert.True(response.Success, response.Message);

            // as BetchInStockViewModel.PrintTicket
            var receipt = response.InboundResponse;
            // The header figures come from the server's receipt, while the lines' names, units and
            // totals are filled in here.
            var model = new InStockDetailModel
            {
                CreateTime = receipt.createTime,
                ReceiptNo = receipt.receiptNo,
                Remark = receipt.remark,
                BusinessTypeConvert = IntToTypeString.GetAllTypeByString(receipt.businessTypeConvert),
                CreateUser = receipt.createUser,
                ProductCategoryNum = receipt.productTotal.ToString(),
                Total = receipt.inboundQuantity,
                SupplierName = "可口可乐公司",
                TotalPrice = receipt.inboundTotalPrice,
                ReceiptList = new ObservableCollection<InvReceiptDetailInfo>
                {
                    new InvReceiptDetailInfo { ProductName = "可口可乐", ActualInvNum = "5", UnitName = "瓶", ProductTotalPrice = 10m },
                    new InvReceiptDetailInfo { ProductName = "薯片", ActualInvNum = "2", UnitName = "袋", ProductTotalPrice = 8m }
                }
            };
            var ticket = new InvInTicket(IntToTypeString.GetTypeByString(receipt.businessTypeConvert))
            {
                StoreName = "一号店",
                Remark = receipt.remark,
                values = BuildPrintData.BuildPrint_In(model)
            };
            // BuildTemplateData fills RowTemplateDatas from values; it must run before the rows
            // are read.
            ticket.BuildTemplateData();

            var lines = ticket.RowTemplateDatas.Select(Text).ToList();
            Assert.Contains("入库单号：" + receipt.receiptNo, lines);
            Assert.Contains("入库类型：采购", lines);
            Assert.Contains("供应商：可口可乐公司", lines);
            // The operator is the account name of the user created by BackEnd.Start.
            Assert.Contains("操作人：收银员一", lines);
            Assert.Contains("可口可乐|5瓶|￥10", lines);
            Assert.Contains("薯片|2袋|￥8", lines);
            // 2 kinds of goods, 5 + 2 = 7 items, and 10 + 8 = 18 in total.
            Assert.Contains("入库种类:|2", lines);
            Assert.Contains("入库数量:|7", lines);
            Assert.Contains("合计:|￥18", lines);
            // no business number was given, so no row for it
            Assert.DoesNotContain(lines, l => l.StartsWith("采购单号"));
        }

        /// <summary>
        /// Joins a row's column contents with "|". A row without columns gives its content's text,
        /// or null when the content is null.
        /// </summary>
        private static string Text(RowTemplate row)
        {
            return row.Content is IEnumerable<ColumnTemplate> columns
                ? string.Join("|", columns.Select(c => c.Content))
                : row.Content?.ToString();
        }

        /// <summary>
        /// Builds a one-line outbound request with business type 2.
        /// </summary>
        private static BatchWarehouseOutPara Out(long specId, long productId, string quantity)
        {
            return new BatchWarehouseOutPara
            {
                businessType = 2,
                outboundList = new List<OutboundVo> { new OutboundVo { productId = productId, productSpecId = specId, outboundQuantity = quantity } }
            };
        }

        /// <summary>
        /// The defaults ask for all goods types and all categories, with no text, sort field 0, and
        /// Sort false (not ascending).
        /// </summary>
        private static StockMainSearchParam Param(string categoryPath = "-1", string text = null, int sortName = 0, bool ascending = false)
        {
            return new StockMainSearchParam { GoodType = "-1", CategoryPath = categoryPath, SearchText = text, SortName = sortName, Sort = ascending };
        }

        /// <summary>
        /// The name search may return several rows, so the exact name is matched. Single throws if
        /// there is none.
        /// </summary>
        private MiveDor.Cashier.Dtos.Product.ProductStockExtendDto StockRow(string name)
        {
            return _stockList.SearchProductStocksPaging(20, 0, Param(text: name)).Item1.Single(s => s.pName == name);
        }

        /// <summary>
        /// Reads the stored quantity directly, bypassing the stock-list service.
        /// </summary>
        private static decimal LocalStock(long specId)
        {
            return ProductCatalog.Value<decimal>("SELECT invQuantity FROM pos_product_inventory WHERE productSpecId=@specId", new { specId });
        }
    }
}
