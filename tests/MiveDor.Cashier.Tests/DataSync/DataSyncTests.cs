/*
 * Drives the program's download path against the local test back end and checks what lands in
 * pos.db and product.db. Base data rows are placed on the server with PutDownloadRow, then fetched
 * one data type at a time through DataDownloader.DownloadOneSilence. They are checked through
 * EntityBaseDAL and the sync points that DataSyncPointService keeps for each data code. Products
 * arrive two ways: as incremental rows in the product view the till searches, and as table files
 * the product module downloads, which are looked up by barcode. MQTT increments go through
 * MqttEventManager.Dispatch and are awaited on the DataSyncedEvent the program publishes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using MiveDor.Cashier.BusinessProcess.MqttEvent;
using MiveDor.Cashier.Client;
using MiveDor.Cashier.Core.Event;
using MiveDor.Cashier.Data.DAL;
using MiveDor.Cashier.Dtos.Enums;
using MiveDor.Cashier.Dtos.Param;
using MiveDor.Cashier.Dtos.Product;
using MiveDor.Cashier.Infrastructure.Model;
using MiveDor.Cashier.Infrastructure.Model.Sync;
using MiveDor.Cashier.Infrastructure.Mqtt;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Service.DataSync;
using MiveDor.Cashier.Service.DataSync.Download;
using MiveDor.Cashier.Service.Product;
using MiveDor.Cashier.Tests.Support;
using Prism.Events;
using Product.Core.Interfaces;
using Product.Data.Helper;
using SaasBackEnd;
using Xunit;

namespace MiveDor.Cashier.Tests.DataSync
{
    /// <summary>
    /// Job 15: base data downloaded from the back-end stand-in into pos.db through the program's
    /// DataDownloader and DownloadDataStorer, increments from the last sync point, the products the
    /// product module downloads from the back end's file store into product.db (the store the sell
    /// screen scans from), and the MQTT increment handler the program registers.
    /// </summary>
    [Collection("Program")]
    public class DataSyncTests : IDisposable
    {
        /// <summary>
        /// The server path for worker rows, also used to read back the queries the program sent
        /// there.
        /// </summary>
        private const string WorkerPath = "user/incremental/download/list";
        /// <summary>
        /// The bound for every awaited callback: WaitAsync throws a TimeoutException past it, which
        /// fails the test.
        /// </summary>
        private static readonly TimeSpan Wait = TimeSpan.FromSeconds(20);

        private readonly BackEndServer _server = BackEnd.Start();
        private readonly EntityBaseDAL<PosWorker> _workerDal = new EntityBaseDAL<PosWorker>();
        private readonly DataSyncPointService _syncPoints = new DataSyncPointService();

        /// <summary>
        /// Sync points are reset, so the first download of each type asks for everything.
        /// </summary>
        public DataSyncTests()
        {
            // a fresh start: no sync points, no workers
            _syncPoints.ResetAll();
            _workerDal.DeleteAll();
            BackEnd.Login(_server).GetAwaiter().GetResult();
        }

        public void Dispose()
        {
            // the products downloaded into product.db are not left for the other jobs' tests
            ProductCatalog.Clear();
            BackEnd.EndSession();
            _server.Dispose();
        }

        [Fact]
        public async Task Downloading_base_data_stores_the_back_ends_rows_and_their_sync_points()
        {
            // Two worker rows with different modify dates. The worker sync point should end at the
            // later one.
            PutWorker(7001, "张三", "2024-05-01 08:00:00");
            PutWorker(7002, "李四", "2024-05-02 09:30:00");
            _server.Data.PutDownloadRow("store/incremental/download/list", new JsonObject
            {
                ["id"] = BackEnd.StoreId,
                ["modifyDate"] = "2024-04-01 10:00:00",
                ["tel"] = "020-12345678",
                ["address"] = "一号路1号"
            });

            // (StartDownloadAll runs on a SerialAsyncTask, whose callback path names the WPF
            // dispatcher: not runnable here; the same download runs one data type at a time)
            await Download<PosWorker>();
            await Download<PosStoreInfo>();

            Assert.Empty(_server.Unserved);
            Assert.Equal(new[] { "张三", "李四" }, _workerDal.GetAll().OrderBy(w => w.ID).Select(w => w.Uname));
            // The store row is stored under the store id it carries.
            var store = new EntityBaseDAL<PosStoreInfo>().GetById(BackEnd.StoreId);
            Assert.Equal("020-12345678", store.Tel);
            // The worker point is the latest modifyDate of the two rows, and the store's point is
            // its single row's date. The data codes are "PosWorker" and "Store", not the type
            // names.
            Assert.Equal(new DateTime(2024, 5, 2, 9, 30, 0), _syncPoints.GetByDataCode("PosWorker").LastSync);
            Assert.Equal(new DateTime(2024, 4, 1, 10, 0, 0), _syncPoints.GetByDataCode("Store").LastSync);
        }

        [Fact]
        public async Task An_increment_asks_from_the_last_sync_point_and_updates_and_adds_rows()
        {
            PutWorker(7001, "张三", "2024-05-01 08:00:00");
            await DownloadWorkers();

            // Same id 7001 with a later modifyDate replaces the row; 7003 is a new row.
            PutWorker(7001, "张三丰", "2024-06-01 08:00:00");
            PutWorker(7003, "王五", "2024-06-01 08:00:05");
            await DownloadWorkers();

            // The second request sends the first download's sync point as date, not the date of
            // the newer rows.
            Assert.Equal("2024-05-01 08:00:00", _server.ReceivedAt(WorkerPath).Last().Query["date"]);
            Assert.Equal(new[] { "张三丰", "王五" }, _workerDal.GetAll().OrderBy(w => w.ID).Select(w => w.Uname));
            // The point moves to the latest row, 7003's, which is five seconds after 7001's
            // update.
            Assert.Equal(new DateTime(2024, 6, 1, 8, 0, 5), _syncPoints.GetByDataCode("PosWorker").LastSync);
        }

        [Fact]
        public async Task A_download_of_several_pages_stores_every_page()
        {
            // the program asks 2000 rows a page
            for (var i = 0; i < 2001; i++)
            {
                // 2001 rows at 2000 a page need two pages: page 1 holds 2000 rows and page 2 the
                // last one.
                PutWorker(10000 + i, "员工" + i, "2024-05-01 08:00:00");
            }

            await DownloadWorkers();

            Assert.Equal(new[] { "1", "2" }, _server.ReceivedAt(WorkerPath).Select(r => r.Query["pageNum"]));
            Assert.Equal(2001, _workerDal.GetAll().Count);
        }

        [Fact]
        public async Task A_refused_download_stores_nothing_and_keeps_the_sync_point()
        {
            PutWorker(7001, "张三", "2024-05-01 08:00:00");
            await DownloadWorkers();
            PutWorker(7002, "李四", "2024-06-01 08:00:00");

            // the session's token is no longer valid on the back end
            _server.Data.Tokens.Clear();
            // With no valid token the download is refused, yet its callback still fires, so the
            // wait ends.
            await DownloadWorkers();

            // Only 7001 from the first download is stored, and the point stays where that download
            // left it, so 7002 is asked for again from there next time.
            Assert.Equal(new long[] { 7001 }, _workerDal.GetAll().Select(w => w.ID));
            Assert.Equal(new DateTime(2024, 5, 1, 8, 0, 0), _syncPoints.GetByDataCode("PosWorker").LastSync);
        }

        [Fact]
        public async Task Downloaded_products_and_their_extra_codes_become_rows_of_the_product_view_the_till_searches()
        {
            // Empties the product, view, code and supplier tables, so the Single checks below see
            // only this test's rows.
            new EntityBaseDAL<RawProduct>().DeleteAll();
            new EntityBaseDAL<ProductInfoDto>().DeleteAll();
            new EntityBaseDAL<PosProductCode>().DeleteAll();
            new EntityBaseDAL<PosSupplier>().DeleteAll();
            // Supplier 901 is the supplierId both products carry, which gives the found row its
            // SupplierName.
            _server.Data.PutDownloadRow("supplier/incremental/download/list", new JsonObject
            {
                ["id"] = 901, ["modifyDate"] = "2024-05-01 08:00:00", ["sno"] = "S01", ["sname"] = "饮料供应商"
            });
            PutProduct(8101, 101, "可口可乐", "6901234567890", 3.5m, 1, "2024-05-01 08:00:00");
            // Status 1 is on sale and status 2 is not, which the salable search below tells apart.
            PutProduct(8102, 102, "停售饮料", "6900000000002", 5m, 2, "2024-05-01 08:00:00");
            // the extra code comes after its product: the product's row takes it in
            _server.Data.PutDownloadRow("product-code/incremental/download/list", new JsonObject
            {
                ["id"] = 1, ["modifyDate"] = "2024-05-01 08:00:00", ["productId"] = 101, ["specId"] = 8101, ["barcode"] = "6901111111111"
            });

            // Downloaded in this order: suppliers, products, then extra codes. The code row names
            // spec 8101 and product 101.
            await Download<PosSupplier>();
            await Download<RawProduct>();
            await Download<PosProductCode>();

            // A vague search on the extra barcode finds spec 8101 with its product id, name,
            // supplier name and price.
            var found = Assert.Single(Find(new ProductSearchParam { Keyword = "6901111111111", KeywordAccuracy = SearchAccuracy.Vague }));
            Assert.Equal((8101L, 101L, "可口可乐", "饮料供应商", 3.5m), (found.Id, found.ProductId, found.pName, found.SupplierName, found.SalePrice));
            // goods no longer on sale are not among the salable ones
            Assert.Equal(new long[] { 8101 }, Find(new ProductSearchParam { OnlySalableStatus = true }).Select(o => o.Id));

            // a new price downloaded later replaces the row
            PutProduct(8101, 101, "可口可乐", "6901234567890", 4m, 1, "2024-06-01 08:00:00");
            // Same spec id with a later modifyDate: the row is replaced, not added, so Single
            // still holds and the price reads 4.
            await Download<RawProduct>();
            Assert.Equal(4m, Assert.Single(Find(new ProductSearchParam { Keyword = "6901111111111", KeywordAccuracy = SearchAccuracy.Vague })).SalePrice);
        }

        [Fact]
        public async Task After_login_the_product_download_fills_the_store_the_sell_screen_scans_from()
        {
            ProductCatalog.Clear();
            // Product 101 gets a vip price of 3 besides its sale price of 3.5.
            _server.Data.Goods.PutProduct(101, 8101, "可口可乐", "6901234567890", 3.5m, vipPrice: 3m);
            // spStatus 0 is set on the row PutProduct returns, marking product 102 as off sale on
            // the server.
            _server.Data.Goods.PutProduct(102, 8102, "停售饮料", "6900000000002", 5m)["spStatus"] = 0;

            // what the download page runs after the base data (DownDataViewModel)
            await DownloadProducts();

            // The scan returns one model, whose name, spec id, sale price and vip price come from
            // the file download.
            var cola = Assert.Single(Scan("6901234567890"));
            Assert.Equal(("可口可乐", 8101L, 3.5m, 3m), (cola.name, cola.specId, cola.salePrice, cola.vipPrice));
            // goods the back end took off sale are not sold
            Assert.Empty(Scan("6900000000002"));
        }

        [Fact]
        public void A_product_file_stores_each_products_spec_relation_number_apart_from_its_short_name()
        {
            ProductCatalog.Clear();
            var folder = Path.Combine(TestDataFolder.Root, "product-file");
            Directory.CreateDirectory(folder);
            var file = Path.Combine(folder, "Product.csv");
            // A header row and then one product row for the session's store. shortName and
            // specRelationNo are separate columns.
            File.WriteAllText(file, "id,TenantId,storeId,pName,shortName,specRelationNo,barCode\r\n"
                + "101,2001," + BackEnd.StoreId + ",可口可乐,可乐,R8101,6901234567890\r\n");

            // how the product download stores a downloaded table file (ProductDownloadService.WriteData)
            ((Product.Service.ProductDownloadService)GlobalContainer.Resolve<IProductDownloadService>()).WriteData<Product.Model.Product.PosProduct>(file);

            // Reads row 101 straight from pos_product through DBHelper, so no product service
            // shapes the result.
            var row = GlobalContainer.Resolve<DBHelper>().SelectOne<Product.Model.Product.PosProduct>("SELECT * FROM pos_product WHERE Id = 101");
            // Each value lands in its own column: the short name is not overwritten by the
            // relation number.
            Assert.Equal(("可乐", "R8101"), (row.ShortName, row.SpecRelationNo));
        }

        [Fact]
        public async Task An_MQTT_product_increment_downloads_only_the_changed_products()
        {
            ProductCatalog.Clear();
            _server.Data.Goods.PutProduct(101, 8101, "可口可乐", "6901234567890", 3.5m);
            // A full download first, so the increment below has something to change.
            await DownloadProducts();

            // Changes made after the full download: a new price on 101 and a new product 103.
            _server.Data.Goods.Product(101)["salePrice"] = 4m;
            _server.Data.Goods.PutProduct(103, 8103, "雪碧", "6901234567893", 3m);
            // Counts the requests made so far, so that only the increment's requests are checked
            // below.
            var files = _server.Received.Count;
            Assert.Equal(EnumDownType.DownloadProductIncremental, await DispatchIncrement(EnumDownType.DownloadProductIncremental));

            Assert.Equal(4m, Assert.Single(Scan("6901234567890")).salePrice);
            Assert.Equal("雪碧", Assert.Single(Scan("6901234567893")).name);
            // the changes came as increments, not as the whole tables again
            var asked = _server.Received.Skip(files).Where(r => r.Method == "GET").Select(r => r.Path.Substring(r.Path.LastIndexOf('/') + 1)).ToList();
            Assert.Contains("Product_incrData.csv", asked);
            Assert.DoesNotContain("Product.csv", asked);
        }

        [Fact]
        public async Task An_MQTT_increment_message_downloads_the_changed_data_and_announces_the_sync()
        {
            PutWorker(7005, "赵六", "2024-07-01 08:00:00");

            // The dispatch downloads the new worker, and the event reports the same type back.
            Assert.Equal(EnumDownType.UpdateUserMappingRole, await DispatchIncrement(EnumDownType.UpdateUserMappingRole));

            Assert.Equal("赵六", _workerDal.GetById(7005).Uname);
        }

        /// <summary>
        /// An increment notice handed to the program's MQTT dispatcher; gives the type of the sync
        /// the program then announces.
        /// </summary>
        private static async Task<EnumDownType> DispatchIncrement(EnumDownType type)
        {
            var synced = new TaskCompletionSource<EnumDownType>();
            var syncedEvent = GlobalContainer.Resolve<IEventAggregator>().GetEvent<DataSyncedEvent>();
            // Subscribed on the publisher thread with keepSubscriberReferenceAlive true, so the
            // lambda is not collected before the event fires. TrySetResult ignores any later
            // publish.
            var token = syncedEvent.Subscribe(t => synced.TrySetResult(t), ThreadOption.PublisherThread, true);
            try
            {
                // The content is JSON holding the numeric value of the type as a string.
                GlobalContainer.Resolve<MqttEventManager>().Dispatch(new MqttMessage
                {
                    Topic = "2001/3001/TERM0001/" + MqttEventManager.IncrementalDownTopic,
                    Content = "{\"type\":\"" + (int)type + "\"}"
                });

                return await synced.Task.WaitAsync(Wait);
            }
            finally
            {
                // Unsubscribed in finally, so a later publish cannot reach this finished task.
                syncedEvent.Unsubscribe(token);
            }
        }

        /// <summary>
        /// The sell screen's lookup by barcode (PayMentViewModel.FindProductsByBarcode).
        /// </summary>
        private static List<PosProductModelDto> Scan(string barcode)
        {
            // Returns the models for a barcode; for an off-sale product the list is empty, as the
            // tests check.
            return new ProductService().GetProductModelsByBarcode(barcode, true, EnumShowMode.Pay, false);
        }

        private static async Task DownloadProducts()
        {
            // StartDownloadProduct signals completion only through its callback, so the task
            // completes there.
            var done = new TaskCompletionSource<bool>();
            DataDownloader.Instance.StartDownloadProduct(() => done.TrySetResult(true));
            await done.Task.WaitAsync(Wait);
        }

        private void PutWorker(long id, string name, string modifyDate)
        {
            // Each worker row carries the session's store id and tenant 2001. uno is "u" followed
            // by the id, for example u7001.
            _server.Data.PutDownloadRow(WorkerPath, new JsonObject
            {
                ["id"] = id,
                ["modifyDate"] = modifyDate,
                ["storeId"] = BackEnd.StoreId,
                ["uno"] = "u" + id,
                ["uname"] = name,
                ["ustatus"] = "1",
                ["tenantId"] = "2001",
                ["roleType"] = 20
            });
        }

        private void PutProduct(long specId, long productId, string name, string barCode, decimal salePrice, int status, string modifyDate)
        {
            // id is the spec id and productId the product it belongs to. supplierId 901 matches
            // the supplier row the product-view test downloads.
            _server.Data.PutDownloadRow("product/incremental/download/list", new JsonObject
            {
                ["id"] = specId,
                ["modifyDate"] = modifyDate,
                ["tenantId"] = 2001,
                ["storeId"] = BackEnd.StoreId,
                ["productId"] = productId,
                ["pname"] = name,
                ["barCode"] = barCode,
                ["supplierId"] = 901,
                ["salePrice"] = salePrice,
                ["spStatus"] = status
            });
        }

        private static List<ProductInfoDto> Find(ProductSearchParam searchParam)
        {
            // Starting from DateTime.MinValue lets every row pass the date filter, so only the
            // search param narrows the result.
            return new ProductService().GetProdudtsByModifyDateGreaterOrEqual(DateTime.MinValue, 0, 10, searchParam);
        }

        private static Task DownloadWorkers()
        {
            return Download<PosWorker>();
        }

        private static async Task Download<T>()
            where T : DownloadItem, new()
        {
            // The callback hands back the tasks the download started. Only the callback's arrival
            // is awaited, not those tasks.
            var done = new TaskCompletionSource<List<Task>>();
            DataDownloader.Instance.DownloadOneSilence<T>(tasks => done.TrySetResult(tasks));
            await done.Task.WaitAsync(Wait);
        }
    }
}
