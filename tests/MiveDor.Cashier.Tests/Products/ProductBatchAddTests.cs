/*
 * Checks that one batch-add request through the resolved IProductAdd service creates the products
 * the goods back end accepts and reports the refused ones by their request Id. Each test class
 * instance starts its own back-end server, logs in from the constructor and ends the session in
 * Dispose, so every test starts with fresh back-end data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MiveDor.Cashier.Client;
using MiveDor.Cashier.Tests.Support;
using Product.Core.Interfaces;
using Product.Model;
using SaasBackEnd;
using Xunit;

namespace MiveDor.Cashier.Tests.Products
{
    /// <summary>
    /// Batch add (BatchAddProductViewModel's 批量新增) through ProductAddService against the goods
    /// service of the back-end stand-in.
    /// </summary>
    [Collection("Program")]
    public class ProductBatchAddTests : IDisposable
    {
        private readonly BackEndServer _server = BackEnd.Start();

        public ProductBatchAddTests()
        {
            // xUnit constructors cannot await, so the login is waited on synchronously before any
            // test runs.
            BackEnd.Login(_server).GetAwaiter().GetResult();
        }

        public void Dispose()
        {
            BackEnd.EndSession();
            _server.Dispose();
        }

        [Fact]
        public async Task A_batch_adds_each_product_and_names_the_ones_refused()
        {
            _server.Data.Goods.PutProduct(1001, 2001, "可口可乐", "6901001", 3.5m);
            var sprite = new ProductCommonAddBatch { Id = Guid.NewGuid(), PName = "雪碧", BarCode = "6902001", SalePrice = 3m, UnitId = 1 };
            // This item reuses the barcode of the product already seeded on the server. That is
            // what makes the back end refuse it while the first item goes through.
            var copy = new ProductCommonAddBatch { Id = Guid.NewGuid(), PName = "假可乐", BarCode = "6901001", SalePrice = 1m };

            var result = await GlobalContainer.Resolve<IProductAdd>().BatchProduct(new OpenProductCommonAddReq
            {
                ProductCommonAddBatchDtos = new List<ProductCommonAddBatch> { sprite, copy }
            });

            Assert.True(result.Success, result.Message);
            var cloud = _server.Data.Goods.ProductByBarCode("6902001");
            Assert.Equal(("雪碧", 3m, 1), ((string)cloud["pName"], (decimal)cloud["salePrice"], (int)cloud["spStatus"]));
            var added = Assert.Single(result.Data.productAddBatchDataRespList);
            Assert.Equal(sprite.Id.ToString(), added.id);
            var keys = added.productAddDataRespList.ToLookup(k => k.tableName, k => long.Parse(k.dataId));
            Assert.Equal(((long)cloud["productId"], (long)cloud["specId"]), (keys["pos_product"].Single(), keys["pos_product_spec"].Single()));
            Assert.Equal(new[] { copy.Id.ToString() }, result.Data.addProductResultBean.FailIdList);
            Assert.Equal("条码6901001已存在", result.Data.addProductResultBean.Msg);
            // The two products are the one seeded at the start plus the accepted one, so the
            // refused copy was never stored.
            Assert.Equal(2, _server.Data.Goods.Products.Count);
        }
    }
}
