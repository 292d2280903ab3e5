using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Linq;
using MiveDor.Cashier.Client;
using MiveDor.Cashier.Client.ViewModels;
using MiveDor.Cashier.Data.DAL;
using MiveDor.Cashier.Device.BarcodeScale;
using MiveDor.Cashier.Dtos.Product;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Model;
using MiveDor.Cashier.Model.Barcode;
using MiveDor.Cashier.Model.DbEntity;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Model.Enums.Peripherals;
using MiveDor.Cashier.Model.Peripherals.BarcodeScales;
using MiveDor.Cashier.Model.Product.Item;
using ZalroNia.BarcodeScale.BarcodeScale;
using MiveDor.Cashier.Service.Common.Context;
using MiveDor.Cashier.Service.Peripheral.BarcodeScales;
using MiveDor.Cashier.Service.Product;
using MiveDor.Cashier.Tests.Support;
using Prism.Events;
using Prism.Regions;
using SaasBackEnd;
using Xunit;

namespace MiveDor.Cashier.Tests.Devices
{
    /// <summary>
    /// Job 14: a barcode scale added to the store (pos_electronic_balance with its addresses, set
    /// through BarcodeScaleService, or by the scale pages' view models), weighed products issued to
    /// it (ProductService, the issuing page), the transfer BarcodeScaleSyncManager runs through the
    /// scale's driver with the sync status it records, and a scale's products moved to another.
    /// The networked scale (BalanceSmart) takes its goods table over HTTP on port 2405 of its
    /// address: the scale's address is this machine, where the test answers as the scale.
    /// </summary>
    [Collection("Program")]
    public class BarcodeScaleTests : IDisposable
    {
        /// <summary>
        /// Serves as the scale row's balanceId, its address's balanceId and the BarcodeScaleItem
        /// Id, and seeds issued row ids in IssueProducts (7001 * 10 + 1 = 70011).
        /// </summary>
        private const long ScaleId = 7001;

        /// <summary>
        /// Started again for each test, since xUnit builds a new instance per test, and disposed at
        /// the end of Dispose.
        /// </summary>
        private readonly BackEndServer _server = BackEnd.Start();
        /// <summary>
        /// Gathers every State the sync callback reports; the assertions skip null entries, so a
        /// callback may report no state.
        /// </summary>
        private readonly List<string> _states = new List<string>();

        public BarcodeScaleTests()
        {
            // Login has to finish before the catalogue is cleared and reseeded below.
            BackEnd.Login(_server).GetAwaiter().GetResult();
            ProductCatalog.Clear();
            // The scale drivers' data files are resolved under this test folder, as the TOLEDO
            // test reads back through GetDataPath.
            ScaleConfig.Instance.RootPath = Path.Combine(TestDataFolder.Root, "BarcodeScale");
            // Pos.Start hands the till's data to the services; the barcode settings of the store
            ServiceConfig.DataLoader = () => Pos.Instance.Data;
            // The expected goods rows of the networked scale carry this same 21 in their deptid
            // column.
            Pos.Instance.Data.BarCodeConfig = new BarCodeConfig { BarCodeIdentification = "21", BarCodeType = BarCodeType.PeopleCount };

            // Unit 1 and category 1 are what all three products below refer to.
            ProductCatalog.AddUnit(1, "千克", type: 1);
            ProductCatalog.AddCategory(1, "生鲜");
            // The 12.8 price and 11.5 VIP price come back in the goods table as price 12.80 and
            // price2 11.50.
            ProductCatalog.AddProduct(1001, 2001, "散装苹果", "100001", 12.8m, vipPrice: 11.5m, categoryId: 1, unitId: 1, pinYin: "SZPG", weightWay: 1);
            // No VIP price is given here, and the expected goods row repeats 68.00 as price2.
            ProductCatalog.AddProduct(1002, 2002, "鲜牛肉", "100002", 68m, categoryId: 1, unitId: 1, pinYin: "XNR", weightWay: 1);
            // Its 13-digit barcode is longer than the six-digit codes of the others, which is what
            // leaves it out of the networked transfer.
            ProductCatalog.AddProduct(1003, 2003, "进口车厘子", "6901234567890", 99m, categoryId: 1, unitId: 1, pinYin: "JKCLZ", weightWay: 1);
        }

        public void Dispose()
        {
            // Emptying the scale and issued product tables lets the next test's AddScale insert id
            // 1 again without a clash.
            new EntityBaseDAL<pos_electronic_balance>().DeleteAll();
            ProductCatalog.Execute("DELETE FROM pos_product_inscale");
            ProductCatalog.Clear();
            // Resets the static settings made in the constructor so later test classes do not
            // inherit them.
            Pos.Instance.Data.BarCodeConfig = null;
            ServiceConfig.DataLoader = null;
            BackEnd.EndSession();
            _server.Dispose();
        }

        [Fact]
        public async Task Weighed_products_issued_to_a_scale_are_transferred_as_its_goods_table_and_codes_too_long_are_left_out()
        {
            AddScale(BarCodeScaleModel.BalanceSmart);
            IssueProducts();

            using (var scale = new NetworkScale())
            {
                // The sync runs on a pool thread; every state it reports goes through the callback
                // into _states.
                await Task.Run(() => BarcodeScaleSyncManager.Instance.SyncProductsInteractive(new BarcodeScaleService().GetBarcodeScaleGroups(), true, e => _states.Add(e.State)));

                // a full transfer empties the scale first, then sends the goods table
                Assert.Equal(new[] { "/table/goods/all", "/table/goods" }, scale.Requests.Select(o => o.Path));
                // Header plus two rows: product 1003 is missing because of its barcode. Splitting
                // on CRLF with empty entries removed ignores a trailing line break.
                Assert.Equal(new[]
                {
                    "goodsid,goodsname,unit,spell,item_no,deptid,price,price_model,label_no,barcode_type,price2,price4,shelflife",
                    "1,散装苹果,kg,SZPG,100001,21,12.80,0,0,07,11.50,12.80,0",
                    "2,鲜牛肉,kg,XNR,100002,21,68.00,0,0,07,68.00,68.00,0"
                }, scale.Requests[1].Body.Split("\r\n", StringSplitOptions.RemoveEmptyEntries));
            }

            // The skip message names the barcode and name of each product left out.
            Assert.Contains(_states, o => o != null && o.Contains("以下1个商品由于条码长度过长，已被忽略") && o.Contains("6901234567890 进口车厘子"));
            // The count of 2 updated products matches the two rows sent.
            Assert.Contains(_states, o => o != null && o.Contains("条码秤[") && o.Contains("127.0.0.1:2405]传秤成功（2个商品更新）"));
        }

        [Theory]
        [InlineData(HttpStatusCode.Conflict)]
        [InlineData(HttpStatusCode.InternalServerError)]
        public async Task A_scale_that_refuses_the_goods_table_fails_the_transfer_with_its_status(HttpStatusCode status)
        {
            AddScale(BarCodeScaleModel.BalanceSmart);
            IssueProducts();

            // Only /table/goods answers with the given status. The clearing call still gets 200,
            // so the failure comes from sending the table.
            using (var scale = new NetworkScale(status))
            {
                await Task.Run(() => BarcodeScaleSyncManager.Instance.SyncProductsInteractive(new BarcodeScaleService().GetBarcodeScaleGroups(), true, e => _states.Add(e.State)));
            }

            // The reported state ends with the numeric status, for example 409 or 500.
            Assert.Contains(_states, o => o != null && o.Contains("传秤失败：传秤失败，秤接口返回了错误，http状态码：" + (int)status));
            Assert.DoesNotContain(_states, o => o != null && o.Contains("传秤成功"));
            // After a failed transfer the stored sendStatus is 2; the page test sees 1 after a
            // success.
            Assert.Equal(2, new BarcodeScaleService().GetBarcodeScaleGroups().Single().sendStatus);
        }

        [Fact]
        public async Task A_scale_added_on_its_page_takes_the_products_chosen_for_it_and_shows_it_was_synced()
        {
            // the scale codes the products carry become their PLU on the scale
            ProductCatalog.Execute("UPDATE pos_product SET steelyardCode = CAST(Id - 1000 AS TEXT)");
            // Saving is expected to fail first on the blank address and only then to store the
            // scale.
            var add = new AddBarCodeScaleManualViewModel(null);
            // The model list is keyed by the enum's integer value as text, so the BalanceSmart
            // entry is found by that string.
            add.OnNavigatedTo(Navigation("ScaleModel", AddBarCodeScaleViewModel.ScaleModels.Single(o => o.Key == ((int)BarCodeScaleModel.BalanceSmart).ToString())));
            add.BalanceName = "生鲜秤";
            // A lone space counts as no address: Save throws and nothing is stored, as the next
            // assertion checks.
            add.Ip = " ";
            add.Port = "2405";
            Assert.Equal("请输入条码秤IP地址", Assert.Throws<ServiceException>(() => add.Save()).Message);
            Assert.Empty(new BarcodeScaleService().GetBarcodeScaleGroups());

            add.Ip = "127.0.0.1";
            add.Save();
            var scale = Assert.Single(new BarcodeScaleService().GetBarcodeScaleGroups());
            // A newly added scale is stored with connStatus 1 and sendStatus 0, before any
            // transfer.
            Assert.Equal(("生鲜秤", (long)BarCodeScaleModel.BalanceSmart, 1, 0), (scale.balanceName, scale.balanceBrandId, scale.connStatus, scale.sendStatus));
            Assert.Equal("127.0.0.1:2405", scale.listAddress.Single().ip + ":" + scale.listAddress.Single().port);

            var events = GlobalContainer.Resolve<IEventAggregator>();
            // Both page view models get the same event aggregator. The assertion after choose.Save
            // expects the issued page's list to show what the chooser saved.
            var issued = new BarCodeIssuedProductViewModel(null, events);
            issued.OnNavigatedTo(Navigation("Scale", scale));
            var choose = new ProductIssuedViewModel(null, events);
            choose.OnNavigatedTo(Navigation("Scale", scale));
            // All three weighed products are offered, and none is checked yet.
            Assert.Equal(3, choose.Products.Count(o => !o.IsChecked));
            // The 13-digit product stays unchecked, so only 1001 and 1002 are issued.
            foreach (var product in choose.Products.Where(o => o.productBarCode != "6901234567890"))
            {
                product.IsChecked = true;
            }
            choose.Save();
            // Their PLUs come from steelyardCode set above as Id - 1000: 1001 gives "1" and 1002
            // gives "2".
            Assert.Equal(new[] { "1", "2" }, issued.Products.Select(o => o.inBalanceCode).OrderBy(o => o));

            using (var device = new NetworkScale())
            {
                await Task.Run(() => BarcodeScaleSyncManager.Instance.SyncProductsInteractive(new BarcodeScaleService().GetBarcodeScaleGroups(), true, e => _states.Add(e.State)));
                // Skip(1) drops the header line so that only the product rows are compared.
                Assert.Equal(new[]
                {
                    "1,散装苹果,kg,SZPG,100001,21,12.80,0,0,07,11.50,12.80,0",
                    "2,鲜牛肉,kg,XNR,100002,21,68.00,0,0,07,68.00,68.00,0"
                }, device.Requests.Last().Body.Split("\r\n", StringSplitOptions.RemoveEmptyEntries).Skip(1));
            }

            var list = new BarcodeScaleViewModel(null);
            list.OnNavigatedTo(Navigation("Title", "条码秤"));
            // The scale list page shows the sendStatus of 1 recorded by the successful transfer.
            Assert.Equal(1, list.Scales.Single().sendStatus);
        }

        [Fact]
        public void A_scale_s_products_move_to_the_scale_chosen_and_none_it_already_has_is_added_twice()
        {
            AddScale(BarCodeScaleModel.BalanceSmart);
            IssueProducts();
            var add = new AddBarCodeScaleManualViewModel(null);
            // Adds a second scale, of the first model on the list, at the same address.
            add.OnNavigatedTo(Navigation("ScaleModel", AddBarCodeScaleViewModel.ScaleModels.First()));
            add.Ip = "127.0.0.1";
            add.Save();
            var groups = new BarcodeScaleService().GetBarcodeScaleGroups();
            // The target is the scale just added, the one whose balanceId is not ScaleId.
            var target = groups.Single(o => o.balanceId != ScaleId);
            var products = new ProductService();
            // The target already holds product 1001 under PLU 9, which the transfer must not
            // duplicate.
            Assert.True(products.InsertScaleProducts(new PosProductInBalanceDto { balanceId = target.balanceId, productId = "1001", inBalanceCode = "9" }));

            var transfer = new TransferScaleViewModel(null);
            transfer.OnNavigatedTo(Navigation("Scale", groups.Single(o => o.balanceId == ScaleId)));
            // With no target chosen, Transfer throws a ValidationException and nothing moves.
            Assert.Equal("请选择转入的条码秤", Assert.Throws<ValidationException>(() => transfer.Transfer()).Message);
            // Single() expects exactly one target offered, so the source scale is not among the
            // choices.
            transfer.TargetScale = transfer.TargetScales.Single();
            transfer.Transfer();

            Assert.Empty(products.GetBarcodeScaleProdutsByBalanceId(ScaleId));
            // 1001 keeps its existing PLU 9 on the target. 1002 and 1003 arrive with their PLUs 2
            // and 3, and the source is left with nothing.
            Assert.Equal(new[] { "1001:9", "1002:2", "1003:3" },
                products.GetBarcodeScaleProdutsByBalanceId(target.balanceId).Select(o => o.productId + ":" + o.inBalanceCode).OrderBy(o => o));
        }

        [Fact]
        public void A_scale_whose_vendor_driver_is_not_shipped_is_refused_and_nothing_is_transferred()
        {
            // The plain Balance model's driver components are absent here, so the sync reports
            // this and sends nothing.
            AddScale(BarCodeScaleModel.Balance);
            IssueProducts();

            BarcodeScaleSyncManager.Instance.SyncProductsInteractive(new BarcodeScaleService().GetBarcodeScaleGroups(), true, e => _states.Add(e.State));

            Assert.Contains(_states, o => o != null && o.Contains("未安装该秤所需组件"));
            Assert.DoesNotContain(_states, o => o != null && o.Contains("传秤成功"));
        }

        [Fact]
        public void A_scale_taking_files_gets_its_PLU_and_hot_key_files_in_GB18030_without_over_priced_goods_or_clashing_keys()
        {
            var driver = BarcodeScaleFactory.GetScale(BarCodeScaleModel.TaiHang);
            // The second product has an empty PLU, the same hot key 5, count weighing, a negative
            // shelf life and label 9. The third is priced at 10000.
            var products = new List<ScaleProduct>
            {
                new ScaleProduct { PluCode = "1", HotKey = "5", BarCode = "100001", Name = "散装苹果", WeightWay = 1, UnitPrice = 12.8m, ValidDays = 7, labelNo = "2" },
                new ScaleProduct { PluCode = "", HotKey = "5", BarCode = "100002", Name = "鲜牛肉", WeightWay = 2, UnitPrice = 68m, ValidDays = -1, labelNo = "9" },
                new ScaleProduct { PluCode = "3", BarCode = "100003", Name = "极品和牛", WeightWay = 1, UnitPrice = 10000m }
            };

            // Init runs before either file is generated.
            driver.Init();
            Assert.True(driver.GeneratePLUFile(new BarcodeScaleItem { Id = ScaleId.ToString(), ScaleModel = BarCodeScaleModel.TaiHang, IpAddress = "127.0.0.1" },
                products, BarCodeType.PeopleCount, "21", 2, 2));
            Assert.True(driver.GenerateHotKeyFile(products, Pos.Instance.Data.BarCodeConfig));

            // PLU, barcode, name, price, tare, deduction, shelf life, by weight (0) or count (1), the
            // date and grade flags, barcode type 2 for people-count codes, label 1 to 5
            var data = driver.DataPath;
            // In the second row the empty PLU is replaced by the barcode 100002, WeightWay 2
            // becomes 1, shelf life -1 becomes 0 and label 9 becomes 0. The 10000-priced product
            // is not written at all.
            Assert.Equal(new[]
            {
                "1,100001,散装苹果,12.8,0,0,7,0,0,0,0,0,0,0,2,2",
                "100002,100002,鲜牛肉,68,0,0,0,1,0,0,0,0,0,0,2,0"
            }, File.ReadAllLines(Path.Combine(data, "plu.txt"), Encoding.GetEncoding("GB18030")));
            // key 5 goes to the first product given it
            Assert.Equal(new[] { "5,1" }, File.ReadAllLines(Path.Combine(data, "hotkey.txt"), Encoding.GetEncoding("GB18030")));
            // the vendor's upload library is not on this machine
            Assert.False(driver.CheckDll());
        }

        [Fact]
        public void A_TOLEDO_scale_gets_a_name_with_an_ampersand_in_its_PLU_and_hot_key_XML_files_as_it_is()
        {
            var driver = BarcodeScaleFactory.GetScale(BarCodeScaleModel.TOLEDO_bCom);
            // The ampersand and angle brackets are characters XML must escape.
            var products = new List<ScaleProduct> { new ScaleProduct { PluCode = "1", BarCode = "100001", Name = "鸡翅&鸡腿<特价>", WeightWay = 1, UnitPrice = 12.8m } };

            driver.Init();
            Assert.True(driver.GeneratePLUFile(new BarcodeScaleItem { Id = ScaleId.ToString(), ScaleModel = BarCodeScaleModel.TOLEDO_bCom, IpAddress = "127.0.0.1" },
                products, BarCodeType.Price, "21", 2, 2));
            Assert.True(driver.GenerateHotKeyFile(products, Pos.Instance.Data.BarCodeConfig));

            // This driver's files are read from the path ScaleConfig gives for its model, rather
            // than from driver.DataPath.
            var data = ScaleConfig.Instance.GetDataPath(driver.ScaleModel);
            // XDocument.Load succeeds only on well-formed XML, so the name was escaped when
            // written and unescaped here to its original text.
            Assert.Equal("鸡翅&鸡腿<特价>", XDocument.Load(Path.Combine(data, "mtplu.xml")).Descendants("Description").Single().Value);
            Assert.Equal("鸡翅&鸡腿<特价>", XDocument.Load(Path.Combine(data, "mthotkey.xml")).Descendants("Title").Single().Value);
        }

        [Fact]
        public void A_YouSheng_scale_places_each_hot_key_on_its_page_and_clears_only_a_key_given_twice()
        {
            var driver = BarcodeScaleFactory.GetScale(BarCodeScaleModel.YouSheng);
            // Keys 41, 1, 80, 120 and 41 go to PLU 1 to 5, with barcodes 100001 to 100005.
            var products = new[] { "41", "1", "80", "120", "41" }
                .Select((key, i) => new ScaleProduct { PluCode = (i + 1).ToString(), HotKey = key, BarCode = "10000" + (i + 1), Name = "散装苹果", WeightWay = 1, UnitPrice = 12.8m })
                .ToList();

            // the scale's file is written to the working folder, where its upload library reads it
            try
            {
                Assert.True(driver.GeneratePLUFile(new BarcodeScaleItem { Id = ScaleId.ToString(), ScaleModel = BarCodeScaleModel.YouSheng, IpAddress = "127.0.0.1" },
                    products, BarCodeType.PeopleCount, "21", 2, 2));

                // page, then place 1 to 40 on it; 0,0 is no hot key
                Assert.Equal(new[] { "1,1", "0,1", "1,40", "2,40", "0,0" },
                    File.ReadAllLines("JHScaleT.txt", Encoding.GetEncoding("GB18030")).Where(o => o.StartsWith("PLU")).Select(o => o.Split('\t')[9]));
            }
            finally
            {
                // The file sits in the working folder, so it is removed even when an assertion
                // fails.
                File.Delete("JHScaleT.txt");
            }
        }

        /// <summary>
        /// Builds a navigation context that carries only the one parameter the view model reads in
        /// OnNavigatedTo.
        /// </summary>
        private static NavigationContext Navigation(string key, object value)
        {
            var parameters = new NavigationParameters();
            parameters.Add(key, value);
            return new NavigationContext(null, null, parameters);
        }

        /// <summary>
        /// A scale of the store at this machine's address, as the scale settings add one.
        /// </summary>
        private static void AddScale(BarCodeScaleModel model)
        {
            // Fixed id 1 works because Dispose deletes every scale row after each test.
            new EntityBaseDAL<pos_electronic_balance>().Insert(new pos_electronic_balance
            {
                id = 1,
                balanceId = ScaleId,
                balanceName = "生鲜秤",
                balanceBrandId = (int)model,
                balanceBrandName = model.ToString(),
                tenantId = ProductCatalog.TenantId,
                storeId = BackEnd.StoreId.ToString()
            });
            // Stores connect status 1 and the single local address on which NetworkScale answers.
            new BarcodeScaleService().UpdateConnectStatus(ScaleId, 1, new List<BalanceAddress>
            {
                new BalanceAddress { balanceId = ScaleId, ip = "127.0.0.1", port = "2405" }
            });
        }

        /// <summary>
        /// The three weighed products issued to the scale under PLU 1 to 3.
        /// </summary>
        private static void IssueProducts()
        {
            var products = new ProductService();
            var plu = 0;
            // plu runs from 1 to 3, giving row ids 70011 to 70013, and each product's hot key
            // equals its PLU.
            foreach (var (id, name, barcode) in new[] { (1001L, "散装苹果", "100001"), (1002L, "鲜牛肉", "100002"), (1003L, "进口车厘子", "6901234567890") })
            {
                plu++;
                Assert.True(products.InsertScaleProducts(new PosProductInBalanceDto
                {
                    id = ScaleId * 10 + plu,
                    balanceId = ScaleId,
                    productId = id.ToString(),
                    prodtceName = name,
                    productBarCode = barcode,
                    inBalanceCode = plu.ToString(),
                    hotKey = plu.ToString(),
                    weightWay = 1
                }));
            }
        }

        /// <summary>
        /// The scale's HTTP interface on port 2405 of this machine: keeps each request and answers
        /// with the given status.
        /// </summary>
        private sealed class NetworkScale : IDisposable
        {
            private readonly HttpListener _listener = new HttpListener();
            private readonly HttpStatusCode _status;

            public NetworkScale(HttpStatusCode status = HttpStatusCode.OK)
            {
                _status = status;
                // Binding this fixed prefix allows only one NetworkScale at a time, so each test
                // disposes its instance before finishing.
                _listener.Prefixes.Add("http://127.0.0.1:2405/");
                _listener.Start();
                // The serve loop runs in the background until Dispose stops the listener.
                Task.Run(Serve);
            }

            /// <summary>
            /// Filled on the serve loop's thread under a lock. The tests read it once the awaited
            /// sync has finished.
            /// </summary>
            public List<(string Path, string Body)> Requests { get; } = new List<(string, string)>();

            private async Task Serve()
            {
                while (_listener.IsListening)
                {
                    HttpListenerContext context;
                    try
                    {
                        // Stopping or closing the listener makes this wait throw, which ends the
                        // loop.
                        context = await _listener.GetContextAsync();
                    }
                    catch (Exception)
                    {
                        return;
                    }

                    // Bodies are decoded as UTF-8, which the expected goods rows with product
                    // names are compared against.
                    using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                    {
                        var body = await reader.ReadToEndAsync();
                        lock (Requests)
                        {
                            Requests.Add((context.Request.Url.AbsolutePath, body));
                        }
                    }

                    // Only the goods table upload gets the configured status; any other path, such
                    // as the clearing call, gets 200.
                    context.Response.StatusCode = (int)(context.Request.Url.AbsolutePath == "/table/goods" ? _status : HttpStatusCode.OK);
                    context.Response.Close();
                }
            }

            public void Dispose()
            {
                // Stopping the listener breaks the pending wait in Serve, and Close then releases
                // the port for the next test.
                _listener.Stop();
                _listener.Close();
            }
        }
    }
}
