/*
 * Exercises AI recognition against a local test back end: the AI setting saved and read through
 * PosSettingService, learn counts and the AI product list in the product store, the recognition
 * vendor taken up at login, and the AI box client talking HTTP to a server set up by
 * AiBoxEndpoints. Each test gets a fresh server, a logged-in session and a catalogue of four
 * products. Three of the products are weighed (weightWay 1 or 2, pType 1) and one is counted, so
 * the box sync and the AI list have known contents. The Program collection keeps these tests from
 * running in parallel with others that share AiManager.Instance, Pos.Instance and GlobalContainer.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MiveDor.Cashier.Client;
using MiveDor.Cashier.Client.ViewModels;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Dtos.Enums;
using MiveDor.Cashier.Dtos.Param;
using MiveDor.Cashier.Model.Enums;
using MiveDor.Cashier.Model.Sys.Ai;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Infrastructure.Invocation;
using MiveDor.Cashier.Model.Product;
using MiveDor.Cashier.Service.AIR;
using MiveDor.Cashier.Service.Hub.Ai;
using MiveDor.Cashier.Service.Hub.Ai.Model;
using MiveDor.Cashier.Service.Product;
using MiveDor.Cashier.Service.Sys;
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
    /// 127.0.0.1, whose activation stays refused; recognising and marking weighed goods through
    /// AiManager once the test sets the box activated; the AI setting loaded at login.
    /// </summary>
    [Collection("Program")]
    public class AiRecognitionTests : IDisposable
    {
        /// <summary>
        /// xunit builds a new class instance for each test, so each test gets its own server, which
        /// Dispose releases.
        /// </summary>
        private readonly BackEndServer _server = BackEnd.Start();

        /// <summary>
        /// The port the program's AI box service listens on (AiHttp's default, which
        /// EvdarenAiServiceManager uses).
        /// </summary>
        private const int BoxPort = 8866;

        /// <summary>
        /// Runs before every test. Deleting the saved AiSetting first is what lets
        /// GetAiSetting(false) start out null. The login is blocked on because a constructor cannot
        /// await.
        /// </summary>
        public AiRecognitionTests()
        {
            new DictionaryService().DeleteByKey("AiSetting");
            BackEnd.Login(_server).GetAwaiter().GetResult();
            ProductCatalog.Clear();
            // Products 1001 to 1003 are the weighed ones that later reach the box. Product 1004
            // has neither weightWay nor pType, but still counts among the four shelved rows of the
            // AI list.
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
            // With none saved, the no-argument call still returns a setting with Enabled false,
            // while passing false returns null.
            Assert.False(settings.GetAiSetting().Enabled);
            settings.SaveAiSetting(new AiSetting { Enabled = true, Vendor = AiVendor.Evdaren });
            Assert.Equal((true, AiVendor.Evdaren), (settings.GetAiSetting(false).Enabled, settings.GetAiSetting(false).Vendor));

            // the guide shows the first time only
            Assert.True(ai.IsFirstGuideAI());
            // The first call answers true and the second false, so the guide state is kept between
            // calls.
            Assert.False(ai.IsFirstGuideAI());

            // as AILearnViewModel: each learning adds one, a reset writes 0
            ai.AddOrUpdateAILearning(2002);
            ai.AddOrUpdateAILearning(2002);
            ai.AddOrUpdateAILearning(2001);
            ai.AddOrUpdateAILearning(2003, 5);
            ai.AddOrUpdateAILearning(2003, 0);

            // With Sort false and SortName 0, the rows come ordered by learn count, highest first:
            // 2002 (2), then 2001 (1), then the unlearned 2003 and 1004 in catalogue order. The
            // total of 4 includes the counted product.
            var list = GlobalContainer.Resolve<IProductMainService>().SearchAIProductsPageing(20, 1, new ProductMainSearchParam
            {
                ProductStatus = ProductStatus.Shelved,
                CategoryLevel = 1,
                Sort = false,
                SortName = 0
            }, out var total);
            Assert.Equal(4, total);
            Assert.Equal(new[] { ("香蕉", 2), ("红富士苹果", 1), ("西瓜", 0), ("可口可乐", 0) }, list.Select(p => (p.PName, p.Learn)));

            // SearchText is matched against the pinyin initials given in the constructor, so "XJ"
            // finds only product 2002.
            var found = GlobalContainer.Resolve<IProductMainService>().SearchAIProductsPageing(20, 1, new ProductMainSearchParam
            {
                ProductStatus = ProductStatus.Shelved,
                CategoryLevel = 1,
                SearchText = "XJ"
            }, out total);
            Assert.Equal((1, "香蕉"), (total, found.Single().PName));
        }

        [Fact]
        public async Task At_login_the_saved_AI_setting_becomes_the_recognition_setting_the_AI_init_gets()
        {
            var settings = new PosSettingService();
            // Seeds a vendor different from the one about to be saved, so the test can tell
            // whether the login step overwrote it.
            Pos.Instance.Data.AiRecognizeSetting = new AiSetting { Enabled = false, Vendor = AiVendor.Baidu };

            // switched off: the recognition keeps its default
            settings.SaveAiSetting(new AiSetting { Enabled = false, Vendor = AiVendor.SFAI });
            // With Enabled false, the login load leaves AiRecognizeSetting untouched, as the next
            // assertion shows.
            NewLoginViewModel.LoadLocalDownloadDependentData(Global.UserInfo);
            Assert.Equal(AiVendor.Baidu, Pos.Instance.Data.AiRecognizeSetting.Vendor);

            settings.SaveAiSetting(new AiSetting { Enabled = true, Vendor = AiVendor.SFAI });
            // Now enabled, so the same load replaces the in-memory setting with the saved vendor.
            NewLoginViewModel.LoadLocalDownloadDependentData(Global.UserInfo);

            // as ShellViewModel.OnLoaded starts the recognition
            var recognition = new AIRecognitionService(new SFAIHttpHelper());
            // The vendor is passed by its enum name, and GetAIType gives back that same string.
            await recognition.InitializeAsync(Pos.Instance.Data.AiRecognizeSetting.Vendor.ToString());
            Assert.Equal(AiVendor.SFAI.ToString(), recognition.GetAIType());
        }

        [Fact]
        public async Task Weighed_goods_are_recognised_from_the_synced_products_once_the_box_is_activated_and_marking_teaches_it()
        {
            // The box vendor is saved as enabled before AiManager is started.
            new PosSettingService().SaveAiSetting(new AiSetting { Enabled = true, Vendor = AiVendor.Evdaren });
            // Empty files at the paths under ai\evdaren in the app's base directory. The finally
            // block deletes the whole folder again.
            var workDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"ai\evdaren");
            foreach (var file in new[] { "torrivia.exe", @"lib\libmaprule.dll", @"lib\libyoyoai.dll", @"lib\TorriViaPlugin.exe" })
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(workDir, file)));
                File.WriteAllBytes(Path.Combine(workDir, file), new byte[0]);
            }

            // AiManager is started without a port, so this server must sit on the fixed BoxPort.
            // The other box test instead lets its server pick a port and passes that to Run.
            var boxServer = new BackEndServer(port: BoxPort);
            try
            {
                var box = AiBoxEndpoints.Register(boxServer);
                // Weight is given in kilograms: 0.5 is recorded by the box as 500 in the sample
                // check below. MaxMatch 2 asks for at most two candidates.
                var weighed = new AiMatchParam { MaxMatch = 2, Weight = 0.5m, WeightStatus = WeightStatus.Stable };

                // the box's activation stays in force: nothing is recognised
                AiManager.Instance.Start(null);
                // Start returns before the service runs, so the test polls Status.
                await Until(() => AiManager.Instance.Status == ServiceStatus.Running);
                Assert.Equal(ErrorCode.AiNotActivated, AiManager.Instance.Match(weighed).ErrorCode);

                // the test's own call activates the box; started again, the weighed goods are synced
                box.ActivatedCdKey = "CDKEY-0001";
                AiManager.Instance.Restart(null);
                await Until(() => box.Plus.Count == 3);

                var first = AiManager.Instance.Match(weighed);
                Assert.True(first.Success);
                // Before any mark, the two candidates are the first two PLUs the box received, in
                // the order received.
                Assert.Equal(box.Plus.Take(2).Select(p => (string)p["code"]), first.MatchedProducts.Select(p => p.BarCode));

                // the cashier takes the bananas: the sample is recorded, and goods of that weight
                // are recognised as bananas first
                var banana = new AiProduct { BarCode = "2100002", ProductName = "香蕉" };
                // FromMatched marks a product chosen from the match named by MatchId. The box
                // stores exactly one sample with that barcode and the weight in grams (0.5 kg →
                // 500).
                Assert.True(AiManager.Instance.Mark(new AiMarkParam { MatchId = first.MatchId, Product = banana, MarkType = AiMarkType.FromMatched }).Success);
                Assert.Equal(("2100002", 500), ((string)box.Samples.Single()["code"], (int)box.Samples.Single()["weight"]));
                // 0.51 kg lies next to the marked 500 g sample, so 2100002 is now the first
                // candidate.
                var second = AiManager.Instance.Match(new AiMatchParam { MaxMatch = 2, Weight = 0.51m, WeightStatus = WeightStatus.Stable });
                Assert.Equal("2100002", second.MatchedProducts.First().BarCode);
            }
            finally
            {
                // Stops the manager before its server goes away, then clears the work folder, even
                // if an assertion failed.
                AiManager.Instance.Stop(null);
                boxServer.Dispose();
                Directory.Delete(workDir, true);
            }
        }

        /// <summary>
        /// Checks the condition before each 50 ms delay, so a condition already true returns at
        /// once. The test fails once 20 seconds pass without the condition turning true.
        /// </summary>
        private static async Task Until(Func<bool> condition)
        {
            var watch = Stopwatch.StartNew();
            while (!condition())
            {
                Assert.True(watch.Elapsed < TimeSpan.FromSeconds(20), "timed out");
                await Task.Delay(50);
            }
        }

        [Fact]
        public void The_AI_box_client_starts_on_the_running_box_syncs_the_weighed_products_and_stays_unactivated()
        {
            // This server takes a port of its own, which is passed to Run as a string.
            using (var boxServer = new BackEndServer())
            {
                var box = AiBoxEndpoints.Register(boxServer);
                var workDir = Path.Combine(TestDataFolder.Root, "ai", "evdaren");
                Directory.CreateDirectory(workDir);
                // Only torrivia.exe is written here, with no lib files.
                File.WriteAllBytes(Path.Combine(workDir, "torrivia.exe"), new byte[0]);

                // a box already answering is used as it is (no process is started)
                var started = false;
                // The logging callback drops every message.
                var aiHttp = new AiHttp((level, message) => { });
                // started records whether Run reached its callback.
                var run = aiHttp.Run("APP", "KEY", boxServer.Port.ToString(), workDir, () => started = true);
                Assert.Equal(ReplyCodeType.Success, run.Code);
                Assert.True(started);
                var client = aiHttp.AiClient;
                Assert.Equal(AiBoxEndpoints.Version, client.GetVersion().SdkVersion);

                // the box's activation stays in force: refused, and nothing runs before it
                Assert.Equal(ReplyCodeType.ErrNotActivate, client.Init().Code);
                var activation = client.Activate(new ActivateRequest { ActivateInfo = new ActivateInfo { CdKey = "CDKEY-0001", ShopInfo = new ShopBaseInfo { Name = "一号店" } } });
                Assert.Equal(ReplyCodeType.ErrActivate, activation.Code);
                // The refused request still reached the box: its activateInfo.cdKey is recorded as
                // sent.
                Assert.Equal("CDKEY-0001", (string)box.Activations.Single()["activateInfo"]["cdKey"]);
                // The device info shows no cd key afterwards, so the refusal left no activation
                // behind.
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
                // Sorted before comparing, since only the set of codes is checked, not the sync
                // order.
                Assert.Equal(new[] { "2100001", "2100002", "2100003" }, box.Plus.Select(p => (string)p["code"]).OrderBy(c => c));

                // Exit succeeds and clears AiClient, so the client cannot be used after it.
                Assert.Equal(ReplyCodeType.Success, aiHttp.Exit().Code);
                Assert.Null(aiHttp.AiClient);
            }
        }
    }
}
