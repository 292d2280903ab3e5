using System;
using System.IO;
using System.Linq;
using MiveDor.Cashier.Client;
using MiveDor.Cashier.Dtos.Enums;
using MiveDor.Cashier.Dtos.Param;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Model.Sys.Ai;
using MiveDor.Cashier.Service.Product;
using MiveDor.Cashier.Service.Sys.Setting;
using MiveDor.Cashier.Tests.Support;
using EvdaRen.TorriVia;
using EvdaRen.TorriVia.Model;
using Product.Core.Interfaces;
using SaasBackEnd;
using Xunit;

namespace MiveDor.Cashier.Tests.AI
{
    /// <summary>
    /// Job 17: AI recognition. The AI settings (PosSettingService), learning a product and the AI
    /// product list over product.db (ProductAIService, ProductMainService), and the AI box client
    /// (024 EvdaRen.TorriVia: AiHttp and its HttpClient) against a plain stand-in of the box on
    /// 127.0.0.1, whose activation stays refused.
    /// </summary>
    [Collection("Program")]
    public class AiRecognitionTests : IDisposable
    {
        private readonly BackEndServer _server = BackEnd.Start();

        public AiRecognitionTests()
        {
            BackEnd.Login(_server).GetAwaiter().GetResult();
            ProductCatalog.Clear();
            ProductCatalog.AddProduct(1001, 2001, "红富士苹果", "2100001", 9.9m, pinYin: "HFSPG", weightWay: 1, pType: 1);
            ProductCatalog.AddProduct(1002, 2002, "香蕉", "2100002", 5.5m, pinYin: "XJ", weightWay: 1, pType: 1);
            ProductCatalog.AddProduct(1003, 2003, "西瓜", "2100003", 2.5m, pinYin: "XG", weightWay: 2, pType: 1);
            ProductCatalog.AddProduct(1004, 2004, "可口可乐", "6901001", 3.5m, pinYin: "KKKL");
        }

        public void Dispose()
        {
            BackEnd.EndSession();
            _server.Dispose();
        }

        [Fact]
        public void Learning_marks_products_and_the_AI_list_shows_and_sorts_their_counts()
        {
            var ai = GlobalContainer.Resolve<IProductAIService>();
            var settings = new PosSettingService();

            // the settings: none saved yet, then the box of one vendor switched on
            Assert.Null(settings.GetAiSetting(false));
            Assert.False(settings.GetAiSetting().Enabled);
            settings.SaveAiSetting(new AiSetting { Enabled = true, Vendor = AiVendor.Evdaren });
            Assert.Equal((true, AiVendor.Evdaren), (settings.GetAiSetting(false).Enabled, settings.GetAiSetting(false).Vendor));

            // the guide shows the first time only
            Assert.True(ai.IsFirstGuideAI());
            Assert.False(ai.IsFirstGuideAI());

            // as AILearnViewModel: each learning adds one, a reset writes 0
            ai.AddOrUpdateAILearning(2002);
            ai.AddOrUpdateAILearning(2002);
            ai.AddOrUpdateAILearning(2001);
            ai.AddOrUpdateAILearning(2003, 5);
            ai.AddOrUpdateAILearning(2003, 0);

            var list = GlobalContainer.Resolve<IProductMainService>().SearchAIProductsPageing(20, 1, new ProductMainSearchParam
            {
                ProductStatus = ProductStatus.Shelved,
                CategoryLevel = 1,
                Sort = false,
                SortName = 0
            }, out var total);
            Assert.Equal(4, total);
            Assert.Equal(new[] { ("香蕉", 2), ("红富士苹果", 1), ("西瓜", 0), ("可口可乐", 0) }, list.Select(p => (p.PName, p.Learn)));

            var found = GlobalContainer.Resolve<IProductMainService>().SearchAIProductsPageing(20, 1, new ProductMainSearchParam
            {
                ProductStatus = ProductStatus.Shelved,
                CategoryLevel = 1,
                SearchText = "XJ"
            }, out total);
            Assert.Equal((1, "香蕉"), (total, found.Single().PName));
        }

        [Fact]
        public void The_AI_box_client_starts_on_the_running_box_syncs_the_weighed_products_and_stays_unactivated()
        {
            using (var boxServer = new BackEndServer())
            {
                var box = AiBoxEndpoints.Register(boxServer);
                var workDir = Path.Combine(TestDataFolder.Root, "ai", "evdaren");
                Directory.CreateDirectory(workDir);
                File.WriteAllBytes(Path.Combine(workDir, "torrivia.exe"), new byte[0]);

                // a box already answering is used as it is (no process is started)
                var started = false;
                var aiHttp = new AiHttp((level, message) => { });
                var run = aiHttp.Run("APP", "KEY", boxServer.Port.ToString(), workDir, () => started = true);
                Assert.Equal(ReplyCodeType.Success, run.Code);
                Assert.True(started);
                var client = aiHttp.AiClient;
                Assert.Equal(AiBoxEndpoints.Version, client.GetVersion().SdkVersion);

                // the box's activation stays in force: refused, and nothing runs before it
                Assert.Equal(ReplyCodeType.ErrNotActivate, client.Init().Code);
                var activation = client.Activate(new ActivateRequest { ActivateInfo = new ActivateInfo { CdKey = "CDKEY-0001", ShopInfo = new ShopBaseInfo { Name = "一号店" } } });
                Assert.Equal(ReplyCodeType.ErrActivate, activation.Code);
                Assert.Equal("CDKEY-0001", (string)box.Activations.Single()["activateInfo"]["cdKey"]);
                Assert.Null(client.GetDeviceInfo().ActivateInfo?.CdKey);
                var match = client.AiMatching(new AiMatchingRequest { MaxNum = 5, MatchType = MatchingType.Weigh, Weight = 500 });
                Assert.Equal(ReplyCodeType.ErrNotActivate, match.Status.Code);

                // the weighed products AiManager.SyncProductsAuto sends to the box
                var weighed = new ProductService().SearchProducts(new ProductSearchParam { WeightOrCount = true }, ProductSortType.CreateDate);
                var sync = client.PluSync(new PluSyncRequest
                {
                    IsDemo = false,
                    PluList = weighed.Select(p => new PluStatusInfo { Plu = new PluInfo { Code = p.BarCode, Name = p.pName }, IsSale = true }).ToList()
                });
                Assert.Equal(ReplyCodeType.Success, sync.Code);
                Assert.Equal(new[] { "2100001", "2100002", "2100003" }, box.Plus.Select(p => (string)p["code"]).OrderBy(c => c));

                Assert.Equal(ReplyCodeType.Success, aiHttp.Exit().Code);
                Assert.Null(aiHttp.AiClient);
            }
        }
    }
}
