/*
 * Checks that the product download after login fills the raw product and product info tables from
 * which barcode-scale goods are taken. The constructor resets sync points, clears those tables and
 * the two test scales' rows, points the program at a back end loaded from the data file, sets
 * matching login keys and logs in. The test downloads, adds the goods to a scale and checks them,
 * then changes a price and adds a weighed product through the program's own services, downloads
 * again and checks both reach the scales. `Dispose` clears the same data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MiveDor.Cashier.Client;
using MiveDor.Cashier.Data.DAL;
using MiveDor.Cashier.Dtos.Enums;
using MiveDor.Cashier.Dtos.Product;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Service.DataSync;
using MiveDor.Cashier.Service.Peripheral.BarcodeScales;
using MiveDor.Cashier.Service.Product;
using MiveDor.Cashier.Tests.Support;
using Product.Core.Interfaces;
using Product.Infrastructure.Enums;
using Product.Model;
using Product.Model.Request;
using SaasBackEnd;
using Xunit;

namespace MiveDor.Cashier.Tests.DataSync
{
    /// <summary>
    /// Job 15 with job 14: the product download after login (DataDownloader.StartDownloadProduct)
    /// against the back-end stand-in with its data file also fills pos_raw_product and
    /// pos_product_info, which a barcode scale's goods are taken from.
    /// </summary>
    [Collection("Program")]
    public class ScaleGoodsDownloadTests : IDisposable
    {
        /// <summary>
        /// `ScaleId` takes goods after the first download; `NewScaleId` only after the second, so
        /// it starts empty and takes all three weighed goods.
        /// </summary>
        private const long ScaleId = 7101;
        private const long NewScaleId = 7102;

        private readonly BackEndServer _server = new BackEndServer(BackEndDataFile.Load());

        public ScaleGoodsDownloadTests()
        {
            // Sync points are reset and tables cleared before login, so the download's result does
            // not depend on what an earlier test left behind.
            new DataSyncPointService().ResetAll();
            Clear();
            BackEnd.PointAt(_server);
            // The login request uses the key pair from the server's data file, so the two sides
            // match.
            ProgramSettings.Set("LoginRsaPublicKey", _server.Data.PasswordPublicKey);
            ProgramSettings.Set("LoginSignPrivateKey", _server.Data.SignPrivateKey);
            BackEnd.Login(_server).GetAwaiter().GetResult();
        }

        public void Dispose()
        {
            Clear();
            BackEnd.EndSession();
            _server.Dispose();
        }

        [Fact]
        public async Task The_product_download_brings_the_data_files_weighed_goods_to_a_new_scale_and_the_till()
        {
            await DownloadProducts();

            var scales = new BarcodeScaleService();
            // Two goods are added: the data file's two weighed products, listed on the next line.
            Assert.Equal(2, scales.AddMissingProducts(ScaleId));
            // Ordered by barcode so the comparison does not depend on row order; the third value
            // is each row's WeightWay.
            Assert.Equal(new[] { ("100001", "散装苹果", 1), ("100002", "土鸡蛋", 2) },
                scales.GetScaleProductsWithSpecial(ScaleId).OrderBy(o => o.BarCode).Select(o => (o.BarCode, o.Name, o.WeightWay)));
            // the sell lookup by barcode (product.db) still finds them, weighed
            var apple = Assert.Single(new ProductService().GetProductModelsByBarcode("100001", true, EnumShowMode.Pay, false));
            Assert.Equal(("散装苹果", 1), (apple.name, apple.weightWay));

            // a price changed on the product detail screen reaches the scale with the next download,
            // and a 称重 product added on 新增商品 reaches a new scale weighed
            Assert.True(await GlobalContainer.Resolve<IProductDetailInfoService>().UpdateProductInfoPrice(new UpdateProductPriceReq { ProductId = 105, SalePrice = 13.8m, VipPrice = 11.5m, PurPrice = 8m }));
            // The string weightWay "WEIGHING" is expected to arrive on the scale as WeightWay 1.
            var added = await GlobalContainer.Resolve<IProductAdd>().AddOrEditProduct(new ProductAddAndEditModel
            {
                pName = "散装香蕉",
                barCodeList = new List<string> { "100003" },
                salePrice = 6m,
                pStatus = 1,
                productTypeEnum = "COMMON",
                weightWay = "WEIGHING"
            }, MivedorProductType.Common);
            Assert.True(added.Success, added.Message);
            await DownloadProducts();
            Assert.Equal(13.8m, scales.GetScaleProductsWithSpecial(ScaleId).Single(o => o.BarCode == "100001").UnitPrice);
            // Three = the data file's two weighed goods plus the banana added above.
            Assert.Equal(3, scales.AddMissingProducts(NewScaleId));
            Assert.Equal(("散装香蕉", 1), scales.GetScaleProductsWithSpecial(NewScaleId).Where(o => o.BarCode == "100003").Select(o => (o.Name, o.WeightWay)).Single());
        }

        /// <summary>
        /// The download signals its end through the callback; the wait is bounded at 20 seconds.
        /// </summary>
        private static async Task DownloadProducts()
        {
            var done = new TaskCompletionSource<bool>();
            DataDownloader.Instance.StartDownloadProduct(() => done.TrySetResult(true));
            await done.Task.WaitAsync(TimeSpan.FromSeconds(20));
        }

        private static void Clear()
        {
            ProductCatalog.Clear();
            new EntityBaseDAL<RawProduct>().DeleteAll();
            new EntityBaseDAL<ProductInfoDto>().DeleteAll();
            // Deletes scale rows only for the two test scales, with the ids bound as parameters
            // from the anonymous object.
            new EntityBaseDAL<pos_product_InBalance>().ExecuteNonQuery("DELETE FROM pos_product_InBalance WHERE balanceId IN (@ScaleId, @NewScaleId)", new { ScaleId, NewScaleId });
        }
    }
}
