using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using MiveDor.Cashier.Client;
using MiveDor.Cashier.Data.DAL;
using MiveDor.Cashier.Device.BarcodeScale;
using MiveDor.Cashier.Dtos.Product;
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
using SaasBackEnd;
using Xunit;

namespace MiveDor.Cashier.Tests.Devices
{
    /// <summary>
    /// Job 14: a barcode scale added to the store (pos_electronic_balance with its addresses, set
    /// through BarcodeScaleService), weighed products issued to it (ProductService), and the
    /// transfer BarcodeScaleSyncManager runs through the scale's driver. The networked scale
    /// (BalanceSmart) takes its goods table over HTTP on port 2405 of its address: the scale's
    /// address is this machine, where the test answers as the scale.
    /// </summary>
    [Collection("Program")]
    public class BarcodeScaleTests : IDisposable
    {
        private const long ScaleId = 7001;

        private readonly BackEndServer _server = BackEnd.Start();
        private readonly List<string> _states = new List<string>();

        public BarcodeScaleTests()
        {
            BackEnd.Login(_server).GetAwaiter().GetResult();
            ProductCatalog.Clear();
            ScaleConfig.Instance.RootPath = Path.Combine(TestDataFolder.Root, "BarcodeScale");
            // Pos.Start hands the till's data to the services; the barcode settings of the store
            ServiceConfig.DataLoader = () => Pos.Instance.Data;
            Pos.Instance.Data.BarCodeConfig = new BarCodeConfig { BarCodeIdentification = "21", BarCodeType = BarCodeType.PeopleCount };

            ProductCatalog.AddUnit(1, "千克", type: 1);
            ProductCatalog.AddProduct(1001, 2001, "散装苹果", "100001", 12.8m, vipPrice: 11.5m, unitId: 1, pinYin: "SZPG", weightWay: 1);
            ProductCatalog.AddProduct(1002, 2002, "鲜牛肉", "100002", 68m, unitId: 1, pinYin: "XNR", weightWay: 1);
            ProductCatalog.AddProduct(1003, 2003, "进口车厘子", "6901234567890", 99m, unitId: 1, pinYin: "JKCLZ", weightWay: 1);
        }

        public void Dispose()
        {
            new EntityBaseDAL<pos_electronic_balance>().DeleteAll();
            new ProductService().DeleteScaleProducts(ScaleId);
            ProductCatalog.Clear();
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
                await Task.Run(() => BarcodeScaleSyncManager.Instance.SyncProductsInteractive(new BarcodeScaleService().GetBarcodeScaleGroups(), true, e => _states.Add(e.State)));

                // a full transfer empties the scale first, then sends the goods table
                Assert.Equal(new[] { "/table/goods/all", "/table/goods" }, scale.Requests.Select(o => o.Path));
                Assert.Equal(new[]
                {
                    "goodsid,goodsname,unit,spell,item_no,deptid,price,price_model,label_no,barcode_type,price2,price4,shelflife",
                    "1,散装苹果,kg,SZPG,100001,21,12.80,0,0,07,11.50,12.80,0",
                    "2,鲜牛肉,kg,XNR,100002,21,68.00,0,0,07,68.00,68.00,0"
                }, scale.Requests[1].Body.Split("\r\n", StringSplitOptions.RemoveEmptyEntries));
            }

            Assert.Contains(_states, o => o != null && o.Contains("以下1个商品由于条码长度过长，已被忽略") && o.Contains("6901234567890 进口车厘子"));
            Assert.Contains(_states, o => o != null && o.Contains("条码秤[") && o.Contains("127.0.0.1:2405]传秤成功（2个商品更新）"));
        }

        [Fact]
        public async Task A_scale_that_refuses_the_goods_table_fails_the_transfer_with_its_status()
        {
            AddScale(BarCodeScaleModel.BalanceSmart);
            IssueProducts();

            using (var scale = new NetworkScale(HttpStatusCode.Conflict))
            {
                await Task.Run(() => BarcodeScaleSyncManager.Instance.SyncProductsInteractive(new BarcodeScaleService().GetBarcodeScaleGroups(), true, e => _states.Add(e.State)));
            }

            Assert.Contains(_states, o => o != null && o.Contains("传秤失败：传秤失败，秤接口返回了错误，http状态码：409"));
            Assert.DoesNotContain(_states, o => o != null && o.Contains("传秤成功"));
        }

        [Fact]
        public void A_scale_whose_vendor_driver_is_not_shipped_is_refused_and_nothing_is_transferred()
        {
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
            var products = new List<ScaleProduct>
            {
                new ScaleProduct { PluCode = "1", HotKey = "5", BarCode = "100001", Name = "散装苹果", WeightWay = 1, UnitPrice = 12.8m, ValidDays = 7, labelNo = "2" },
                new ScaleProduct { PluCode = "", HotKey = "5", BarCode = "100002", Name = "鲜牛肉", WeightWay = 2, UnitPrice = 68m, ValidDays = -1, labelNo = "9" },
                new ScaleProduct { PluCode = "3", BarCode = "100003", Name = "极品和牛", WeightWay = 1, UnitPrice = 10000m }
            };

            driver.Init();
            Assert.True(driver.GeneratePLUFile(new BarcodeScaleItem { Id = ScaleId.ToString(), ScaleModel = BarCodeScaleModel.TaiHang, IpAddress = "127.0.0.1" },
                products, BarCodeType.PeopleCount, "21", 2, 2));
            Assert.True(driver.GenerateHotKeyFile(products, Pos.Instance.Data.BarCodeConfig));

            // PLU, barcode, name, price, tare, deduction, shelf life, by weight (0) or count (1), the
            // date and grade flags, barcode type 2 for people-count codes, label 1 to 5
            var data = driver.DataPath;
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

        /// <summary>
        /// A scale of the store at this machine's address, as the scale settings add one.
        /// </summary>
        private static void AddScale(BarCodeScaleModel model)
        {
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
                _listener.Prefixes.Add("http://127.0.0.1:2405/");
                _listener.Start();
                Task.Run(Serve);
            }

            public List<(string Path, string Body)> Requests { get; } = new List<(string, string)>();

            private async Task Serve()
            {
                while (_listener.IsListening)
                {
                    HttpListenerContext context;
                    try
                    {
                        context = await _listener.GetContextAsync();
                    }
                    catch (Exception)
                    {
                        return;
                    }

                    using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                    {
                        var body = await reader.ReadToEndAsync();
                        lock (Requests)
                        {
                            Requests.Add((context.Request.Url.AbsolutePath, body));
                        }
                    }

                    context.Response.StatusCode = (int)(context.Request.Url.AbsolutePath == "/table/goods" ? _status : HttpStatusCode.OK);
                    context.Response.Close();
                }
            }

            public void Dispose()
            {
                _listener.Stop();
                _listener.Close();
            }
        }
    }
}
