/*
 * Exercises the product detail service against a local product catalog and a back-end goods
 * service, both seeded with the same product 1001/2001. Details, tags and barcodes are read from
 * the local catalog. Price changes, taking goods off sale and deletion are sent to the back end
 * first and only then written locally, so a product the back end does not know stays as it was.
 * Global.InventoryCache is cleared in the constructor and in Dispose because one test sets it, and
 * that setting decides which purchase price the detail reports.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using MiveDor.Cashier.Client;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Common.Model.Inventory;
using MiveDor.Cashier.Dtos.Enums;
using MiveDor.Cashier.Dtos.Param;
using MiveDor.Cashier.Tests.Support;
using Product.Core.Enums;
using Product.Core.Interfaces;
using Product.Core.Models.Request;
using Product.Infrastructure.Enums;
using Product.Model.Request;
using SaasBackEnd;
using Xunit;

namespace MiveDor.Cashier.Tests.Products
{
    /// <summary>
    /// Job 12: product detail and price history (ProductDetailInfoService): the detail read from
    /// product.db, and the changes the detail and list screens make through the goods service of
    /// the back-end stand-in before they change the local copy (price, shelf, deletion).
    /// </summary>
    [Collection("Program")]
    public class ProductDetailTests : IDisposable
    {
        private readonly BackEndServer _server = BackEnd.Start();
        private readonly IProductDetailInfoService _detailService = GlobalContainer.Resolve<IProductDetailInfoService>();

        public ProductDetailTests()
        {
            BackEnd.Login(_server).GetAwaiter().GetResult();
            Global.InventoryCache = null;
            // The catalog is emptied first so rows left by other test classes cannot change the
            // counts and lists checked here.
            ProductCatalog.Clear();
            ProductCatalog.AddCategory(11, "碳酸饮料");
            ProductCatalog.AddCategory(30, "新品", pcType: 1);
            ProductCatalog.AddUnit(1, "瓶");
            ProductCatalog.AddProduct(1001, 2001, "可口可乐", "6901001", 3.5m, vipPrice: 3.2m, purPrice: 2m, categoryId: 11, unitId: 1, pinYin: "KKKL", stock: 30);
            // The last purchase price of 2.4 differs from the average price of 2, so the two stock
            // settings give results that can be told apart.
            ProductCatalog.Execute("UPDATE pos_product_inventory SET lastPurchasePrice=2.4 WHERE productSpecId=2001");
            ProductCatalog.AddBarCode(5001, 1001, 2001, "2000001");
            ProductCatalog.AddCategoryRelation(6001, 1001, 2001, 30);
            // Only product 1001 is put on the back end. Product 1002, added locally in a later
            // test, is absent there, which is how that test gets a refusal.
            _server.Data.Goods.PutProduct(1001, 2001, "可口可乐", "6901001", 3.5m, 3.2m, 2m, stock: 30);
        }

        public void Dispose()
        {
            Global.InventoryCache = null;
            BackEnd.EndSession();
            _server.Dispose();
        }

        [Fact]
        public void The_detail_shows_the_product_its_labels_barcodes_and_the_purchase_price_the_stock_setting_asks_for()
        {
            var detail = _detailService.GetProductDetailInfo("1001", "2001");

            Assert.Equal(("可口可乐", "碳酸饮料", "瓶", "6901001", 2001L), (detail.PName, detail.PcName, detail.PuName, detail.BarCode, detail.SpecId));
            Assert.Equal(new[] { 3.5m, 3.2m, 30m }, new[] { detail.SalePrice, detail.VipPrice, detail.InvQuantity }.Select(Number));
            // the average purchase price, unless the stock setting sells by the last one
            Assert.Equal(2m, Number(detail.PurPrice));
            // SalePriceMode 1 makes the detail report the last purchase price, which is the 2.4
            // written by the catalog update in the constructor.
            Global.InventoryCache = new InventoryConfigDto { SalePriceMode = 1 };
            Assert.Equal(2.4m, Number(_detailService.GetProductDetailInfo("1001", "2001").PurPrice));

            Assert.Equal(new[] { "新品" }, _detailService.GetTagsById("1001", "2001"));
            Assert.Equal(new[] { "2000001" }, _detailService.SelectBarCode(2001));
            // An empty product id yields no detail at all rather than a lookup by spec alone.
            Assert.Null(_detailService.GetProductDetailInfo("", "2001"));
        }

        [Fact]
        public async Task A_price_change_is_uploaded_then_kept_locally_and_shows_in_the_price_history()
        {
            // as UpdateProductPriceViewModel: sale, member and purchase price of the product
            var changed = await _detailService.UpdateProductInfoPrice(new UpdateProductPriceReq { ProductId = 1001, SalePrice = 4m, VipPrice = 3.6m, PurPrice = 2m });

            Assert.True(changed);
            var detail = _detailService.GetProductDetailInfo("1001", "2001");
            // The profit rate of 50 fits (4 − 2) / 4 as a percentage, with the purchase price
            // staying at 2.
            Assert.Equal(new[] { 4m, 3.6m, 50m }, new[] { detail.SalePrice, detail.VipPrice, detail.ProfitRate }.Select(Number));

            // as ProductPriceHistoryInfoViewModel.Query: all changes, then the retail price only
            var history = await _detailService.PriceChangeListAsync(new OpenPriceChangeReq { ProductId = 1001, PageNum = 1, PageSize = 10 });
            // The purchase price sent, 2, equals the old one, and only the member-price and
            // retail-price changes appear as records.
            Assert.Equal(2, history.total);
            Assert.Equal(new[] { "MemberPrice", "RetailPrice" }, history.Records.Select(r => r.priceHistoryType).OrderBy(t => t));
            var retail = await _detailService.PriceChangeListAsync(new OpenPriceChangeReq
            {
                ProductId = 1001,
                PriceHistoryTypeEnum = PriceHistoryType.RetailPrice.ToString(),
                PageNum = 1,
                PageSize = 10
            });
            var record = Assert.Single(retail.Records);
            // The difference is the after price minus the before price: 4 − 3.5 = 0.5.
            Assert.Equal((3.5m, 4m, 0.5m, "收银员一"), (record.beforePrice, record.afterPrice, record.diffPrice, record.createUser));

            // a change the back end refuses leaves the local price as it was
            ProductCatalog.AddProduct(1002, 2002, "百事可乐", "6901002", 3m);
            // The back end holds no product 1002, so the update returns false and the local sale
            // price stays at 3.
            Assert.False(await _detailService.UpdateProductInfoPrice(new UpdateProductPriceReq { ProductId = 1002, SalePrice = 9m, VipPrice = 9m, PurPrice = 1m }));
            Assert.Equal(3m, Number(_detailService.GetProductDetailInfo("1002", "2002").SalePrice));
        }

        [Fact]
        public async Task Taking_off_sale_and_deleting_go_through_the_back_end_before_the_local_copy_changes()
        {
            var list = GlobalContainer.Resolve<IProductMainService>();

            // as ProductListViewModel: the shelved list's products are taken off sale
            var off = await _detailService.UndercarriageProductAsync(new OpenBatchUpdateStatusReq { pStatus = ProductStatusType.Unshelved, productIds = new List<long> { 1001 } });
            Assert.True(off.Success, off.Message);
            // spStatus 0 on the back end shows the change was uploaded, alongside the local lists
            // changing below.
            Assert.Equal(0, (int)_server.Data.Goods.Product(1001)["spStatus"]);
            Assert.Empty(List(list, ProductStatus.Shelved));
            Assert.Equal(new[] { "可口可乐" }, List(list, ProductStatus.Unshelved).Select(p => p.PName));

            // a product with stock is deleted only when the deletion is confirmed
            var refused = await _detailService.DeleteProductsAsync(new OpenProductIdsReq { productIds = new List<long> { 1001 } });
            // Without deleteConfirmFlag, deleting a product that has stock (30 here) is refused.
            // The names of the refused products come back in ProductNameList, and the local row is
            // left untouched.
            Assert.False(refused.Success);
            Assert.Equal(new[] { "可口可乐" }, refused.Data.ProductNameList);
            Assert.Single(List(list, ProductStatus.Unshelved));

            var deleted = await _detailService.DeleteProductsAsync(new OpenProductIdsReq { productIds = new List<long> { 1001 }, deleteConfirmFlag = true });
            Assert.True(deleted.Success, deleted.Message);
            // Deletion marks the local row with pStatus 99 rather than removing it, and the
            // product's extra barcodes no longer come back.
            Assert.Equal(99, ProductCatalog.Value<int>("SELECT pStatus FROM pos_product WHERE id=1001"));
            Assert.Empty(_detailService.SelectBarCode(2001));
            Assert.Empty(List(list, ProductStatus.Unshelved));
        }

        /// <summary>
        /// Reads one page of products with the given status through the list screen's service,
        /// discarding the out count.
        /// </summary>
        private static List<ProductListInfo> List(IProductMainService list, ProductStatus status)
        {
            return list.SearchProductsPageing(20, 1, new ProductMainSearchParam { ProductStatus = status, CategoryLevel = 1 }, out _);
        }

        /// <summary>
        /// Detail prices come back as strings. Parsing them with the invariant culture keeps "." as
        /// the decimal separator whatever the machine's culture is.
        /// </summary>
        private static decimal Number(string text)
        {
            return decimal.Parse(text, CultureInfo.InvariantCulture);
        }
    }
}
