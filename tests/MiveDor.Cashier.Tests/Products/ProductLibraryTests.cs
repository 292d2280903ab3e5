/*
 * Checks the cloud goods library lookups and the barcode generation that the add-product screens
 * use, against library entries and one existing product seeded on the back end in the constructor.
 * A barcode lookup fills in name, price and unit, while an unknown barcode fails with the
 * endpoint's NotInLibrary message. A name search is paged, and code generation skips the code
 * already held by the seeded product.
 */
using System;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using MiveDor.Cashier.Client;
using MiveDor.Cashier.Tests.Support;
using Product.Core.Interfaces;
using Product.Model;
using Product.Model.Request;
using SaasBackEnd;
using Xunit;

namespace MiveDor.Cashier.Tests.Products
{
    /// <summary>
    /// Job 11: what the add-product screens ask the goods service (009 AddProductViewModel,
    /// FastAddProductViewModel, CloudProductViewModel): the cloud goods library by barcode and by
    /// name, and a new barcode, through the program's ProductService and ProductAddService.
    /// </summary>
    [Collection("Program")]
    public class ProductLibraryTests : IDisposable
    {
        private readonly BackEndServer _server = BackEnd.Start();
        private readonly IProductService _products = GlobalContainer.Resolve<IProductService>();
        private readonly IProductAdd _add = GlobalContainer.Resolve<IProductAdd>();

        public ProductLibraryTests()
        {
            BackEnd.Login(_server).GetAwaiter().GetResult();
            _server.Data.Goods.CloudLibrary.Add(Goods(1, "6920152400777", "康师傅红烧牛肉面", 4.5m));
            _server.Data.Goods.CloudLibrary.Add(Goods(2, "6920152400784", "康师傅香辣牛肉面", 4.5m));
            _server.Data.Goods.CloudLibrary.Add(Goods(3, "6901234567890", "可口可乐", 3m));
            // This product's code is already taken, so generation has to hand out the next one,
            // 2000000000022.
            _server.Data.Goods.PutProduct(1001, 2001, "自编码商品", "2000000000015", 5m);
        }

        public void Dispose()
        {
            BackEnd.EndSession();
            _server.Dispose();
        }

        [Fact]
        public async Task The_cloud_library_fills_a_new_product_by_barcode_or_name_and_a_new_barcode_is_a_free_one()
        {
            var byCode = await _products.QueryCloudGoodsInfo("6920152400777");
            var unknown = await _products.QueryCloudGoodsInfo("6900000000000");
            // Two library names contain the search text and Size is 1, so one entry comes back and
            // IsLastPage is 0 because another one remains.
            var byName = await _products.QueryCloudGoodsInfoByName(new OpenCloudGoodsLibraryByNameReq { GoodsName = "牛肉面", Size = 1 });
            var code = await _add.GenerateCode(new ProductBarCodeRequest { productTypeEnum = "COMMON" });

            Assert.True(byCode.Success, byCode.Message);
            Assert.Equal(("康师傅红烧牛肉面", 4.5m, "袋"), (byCode.ObjData.Name, byCode.ObjData.Price, byCode.ObjData.Unit));
            Assert.False(unknown.Success);
            Assert.Equal(ProductLibraryEndpoints.NotInLibrary, unknown.Message);
            Assert.Equal((0L, "6920152400777"), (byName.IsLastPage, byName.SlideList.Single().Barcode));
            Assert.Equal("2000000000022", code.Values.Single());
        }

        /// <summary>
        /// Builds a library entry as the JSON object the back end stores. Every entry gets the unit
        /// 袋, which the barcode lookup then returns.
        /// </summary>
        private static JsonObject Goods(long id, string barcode, string name, decimal price)
        {
            return new JsonObject { ["id"] = id, ["barcode"] = barcode, ["name"] = name, ["price"] = price, ["unit"] = "袋", ["category"] = "食品" };
        }
    }
}
