/*
 * Keeps local SQLite product tables in step with CSV files published under a remote folder for the
 * current tenant and store. InitAsync asks ProcessTablesAsync, and ProcessInventory for stock,
 * which full, incremental or server-built files each table needs. It downloads them into the
 * Downloads folder, imports each through ImportCsv (which reflects into WriteData<T> and
 * BatchInsert), and finally polls for files the server was still building.
 * NotifyProductUpdateAsync runs the same decide, download and import steps for version ranges
 * pushed in a notification. Both entry points hold one static semaphore, so their runs never
 * overlap, and both empty the Downloads folder before downloading.
 */
using CsvHelper;
using CsvHelper.Configuration;
using Newtonsoft.Json;
using Prism.Events;
using Product.Core.Events;
using Product.Core.Interfaces;
using Product.Core.Models;
using Product.Data.Helper;
using Product.Infrastructure.Enums;
using Product.Infrastructure.Extensions;
using Product.Infrastructure.Security;
using Product.Model;
using Product.Service.Http;
using MiveDor.Cashier.Common.Config;
using MiveDor.Cashier.Common.Event;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Common.Http;
using MiveDor.Cashier.Common.Http.Excep;
using MiveDor.Cashier.Common.Model;
using MiveDor.Cashier.Common.Share;
using MiveDor.Cashier.Dtos.Norify;
using NLog;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace Product.Service
{
    /// <summary>
    /// Local versions come from each table's version column, and every remote file name is built
    /// from the logged-in user's tenant and store ids, so Global.UserInfo must be set before any
    /// method here runs.
    /// </summary>
    public class ProductDownloadService : IProductDownloadService, INotifyProductIncrInfo
    {
        /// <summary>
        /// Start-up sync. It waits on the shared semaphore first, so a running
        /// NotifyProductUpdateAsync finishes before this one begins. Any exception ends the run
        /// with a (true, 100) notification instead of propagating.
        /// </summary>
        public async Task InitAsync()
        {
            await _semaphore.WaitAsync();

            try
            {
                _stopWatch.Restart();
                // dic maps remote URL to local path, and a duplicate URL would throw on Add.
                // waitBuildInfos collects modules the server reported as still being built.
                var dic = new Dictionary<string, string>();
                var waitBuildInfos = new List<WaitBuildInfo>();
                _logger.Info("开始下载商品数据");
                await ProcessTablesAsync(dic, waitBuildInfos);

                _logger.Info($"循环确认版本共耗时{_stopWatch.ElapsedMilliseconds}ms");

                // With nothing to download, the pending builds are still polled, then completion
                // is reported without touching the Downloads folder.
                if (dic.Count == 0)
                {
                    await HandleWaitProcess(waitBuildInfos);
                    Comelete();
                    return;
                }

                // 清理旧文件
                ClearDownLoads();
                // Every download starts here without waiting for the others. The folder was just
                // emptied, so the stock-increment scan below finds only files from this run. The
                // folder exists because GetLocalPath created it while dic was filled.
                var tasks = new List<Task<string>>();

                foreach (var item in dic)
                {
                    tasks.Add(_fileDownloader.DownloadFileAsync(item.Key, item.Value));
                }

                _logger.Info($"已添加{dic.Count}个下载任务");

                while (tasks.Count > 0)
                {
                    // Results are handled in completion order, not in dic order. Awaiting the
                    // finished task rethrows its failure, which aborts the whole run through the
                    // outer catch.
                    var completedTask = await Task.WhenAny(tasks);
                    var result = await completedTask;
                    _logger.Info("任务完成，结果：" + result);
                    tasks.Remove(completedTask);
                    // An empty result is dropped without publishing progress.
                    if (string.IsNullOrWhiteSpace(result))
                    {
                        _logger.Info("任务结果为空，跳过");
                        continue;
                    }

                    // 检查文件名是否匹配动态格式
                    var fileName = Path.GetFileName(result);

                    // Hourly stock increments (ten digits after the underscore) are held back here
                    // and imported after every other file, in hour order, so they apply after the
                    // stock base file.
                    if (Regex.IsMatch(fileName, @"^ProductInventory_\d{10}\.csv$"))
                    {
                        _logger.Info($"{fileName}是库存增量文件，跳过");
                        continue;
                    }

                    // ImportCsv catches and logs its own failures, so this loop goes on to the
                    // next file either way.
                    ImportCsv(result);
                    _logger.Info($"{Path.GetFileName(result)}导入成功");
                    // Progress counts finished downloads, skipped ones included. Example: with 4
                    // entries, after the first import 3 tasks remain and (4 - 3) * 100 / 4 = 25;
                    // the last import gives 100.
                    var percent = (dic.Count - tasks.Count) * 100 / dic.Count;
                    _eventAggregator.GetEvent<DownLoadNotifyEvent>().Publish((false, percent));
                }

                // 处理增量库存文件
                var incrementFiles = Directory.GetFiles(DownLoadPath, "ProductInventory_*.csv")
                    .OrderBy(f => Path.GetFileNameWithoutExtension(f).Split('_').Last()) // 按结尾时间排序
                    .ToArray();

                // The order holds because the part after the last underscore is a fixed-width
                // ten-digit hour, and such strings sort the same way as the hours they encode.
                if (incrementFiles.Length > 0)
                {
                    foreach (var f in incrementFiles)
                    {
                        _logger.Info($"开始处理库存增量文件：{f}");
                        ImportCsv(f);
                        _logger.Info($"{Path.GetFileName(f)}导入成功");
                    }
                }

                // Each pending build gets a fresh timestamp, because HandleWaitProcess skips
                // entries older than two seconds and the downloads above may have taken longer
                // than that.
                waitBuildInfos = waitBuildInfos.Select(w => new WaitBuildInfo
                {
                    Version = w.Version,
                    ModuleName = w.ModuleName,
                    Now = DateTime.Now
                }).ToList();
                await HandleWaitProcess(waitBuildInfos);

                Comelete();
            }
            catch (Exception ex)
            {
                _logger.Error(ex, $"初始化下载异常");
                _logger.Warn($"由于初始化异常，因此直接关闭中断数据同步");
                // Publishes the same finished tuple as Comelete, so the sync is reported as ended
                // even though it failed.
                _eventAggregator.GetEvent<DownLoadNotifyEvent>().Publish((true, 100));
            }
            finally
            {
                // Released in finally, so a failed run cannot block later InitAsync or
                // NotifyProductUpdateAsync calls.
                _semaphore.Release();
            }
        }

        /// <summary>
        /// Queues the stock files: the base file if it exists, plus up to three hourly increment
        /// files ending at the current hour. The base file's version decides how many increments
        /// are needed.
        /// </summary>
        private async Task ProcessInventory(Dictionary<string, string> dic)
        {
            var now = DateTime.Now;
            var inventoryBase = GetInventoryBaseFileName();
            // Fallback version when the stock base file is absent: the hour three hours before now
            // as yyyyMMddHH, so up to three increments are requested. Example:
            // 2024061510 becomes 2024061507.
            var ver = now.AddHours(-3).ToString("yyyyMMddHH").ToInt();

            // 基础文件处理
            if (await _fileDownloader.ResourcesExists(inventoryBase))
            {
                // On success ver becomes the second value GetVersion returns. If that text does
                // not parse, TryParse sets ver to 0, which leads to the three-increment path
                // below.
                int.TryParse((await _fileDownloader.GetVersion(inventoryBase)).Item2, out ver); // 获取基础文件的版本信息，以基础文件为准
                dic.Add(inventoryBase, GetLocalPath(inventoryBase));
            }
            else
            {
                _logger.Info("库存基础文件不存在");
            }

            // 增量文件处理
            if (now is { Minute: 0, Second: <= 30 } &&
                !await _fileDownloader.ResourcesExists(GetInventoryIncrFileName(now.ToString("yyyyMMddHH").ToInt())))
            {
                // Example: at 10:00:20 with the 10 o'clock increment not yet published, now moves
                // to 09:00:20 and increments are counted back from the 9 o'clock file. After the
                // first 30 seconds of an hour, the current hour is requested regardless.
                now = now.AddHours(-1); // 整点30秒内且当前小时文件不存在，则尝试下载前一个小时的文件
            }

            var dataHour = now.ToString("yyyyMMddHH").ToInt();

            _logger.Info($"当前时间：{now:yyyy-MM-dd HH:mm:ss}，当前小时：{dataHour}");
            // A base version newer than the chosen hour queues no increments.
            if (ver <= dataHour)
            {
                // The hours between ver and now are counted as time, so a base from before
                // midnight gives the real gap; an unreadable ver counts as the full three.
                var size = DateTime.TryParseExact(ver.ToString(), "yyyyMMddHH", CultureInfo.InvariantCulture, DateTimeStyles.None, out var verTime)
                    ? (int)now.Subtract(verTime).TotalHours : 3;
                // The cast drops the fraction. Base hour 08 with now at 10:40 gives 2.67 hours, so
                // size is 2 and the files for hours 10 and 09 are queued. A base from the same
                // hour gives 0 and queues none, and larger gaps are capped at three.
                var num = size >= 3 ? 3 : size;
                for (var i = 0; i < num; i++)
                {
                    // i = 0 is the chosen hour, then one and two hours earlier.
                    var fileName = GetInventoryIncrFileName(now.AddHours(-i).ToString("yyyyMMddHH").ToInt());
                    var localPath = GetLocalPath(fileName);
                    // GetLocalPath on an already-local path again keeps only the file name, so the
                    // value is the same Downloads path.
                    dic.Add(fileName, GetLocalPath(localPath));
                }
            }
        }

        /// <summary>
        /// URL of the stock base file in the tenant and store folder. Both ids pass through
        /// Md5Util.Md5_16 before being used as path segments, as in GetDownUrl.
        /// </summary>
        private string GetInventoryBaseFileName()
        {
            var str_tenantId = Md5Util.Md5_16(Global.UserInfo.user_info.tenantId.ToString());
            var str_storeId = Md5Util.Md5_16(Global.UserInfo.user_info.storeId.ToString());
            return $"{ApplicationConfig.Goods_OSS_Address}{str_tenantId}/{str_storeId}/{"product"}/{"ProductInventory.csv"}";
        }

        /// <summary>
        /// URL of one hourly stock increment: ProductInventory_ plus the ten-digit hour passed in,
        /// the pattern InitAsync recognises to defer these files.
        /// </summary>
        private string GetInventoryIncrFileName(int data)
        {
            var str_tenantId = Md5Util.Md5_16(Global.UserInfo.user_info.tenantId.ToString());
            var str_storeId = Md5Util.Md5_16(Global.UserInfo.user_info.storeId.ToString());
            return $"{ApplicationConfig.Goods_OSS_Address}{str_tenantId}/{str_storeId}/{"product"}/{"ProductInventory_" + data}.csv";
        }

        #region Init private func

        /// <summary>
        /// Static with a count of one, so at most one sync from InitAsync or
        /// NotifyProductUpdateAsync runs at a time across all instances. It is not reentrant, so
        /// helpers called while it is held must not wait on it.
        /// </summary>
        private static SemaphoreSlim _semaphore = new SemaphoreSlim(1, 1);

        /// <summary>
        /// Decides what to fetch for each table in _tableNameDic: the full file, the published
        /// increment file when the local version lies in its range, or a server-built increment
        /// when the local version is older than that range. A failure in one table is logged and
        /// the loop moves on to the next.
        /// </summary>
        private async Task ProcessTablesAsync(Dictionary<string, string> dic, List<WaitBuildInfo> waitBuildInfos)
        {
            foreach (var pair in _tableNameDic)
            {
                try
                {
                    if (pair.Key.Equals(Inventory))
                    {
                        await ProcessInventory(dic);
                        continue;
                    }

                    // A version of 0 takes the full-file path, and WriteData then clears the table
                    // before inserting.
                    var version = GetCurrentVersion(pair.Key);
                    // 全量文件
                    if (version == 0)
                    {
                        var fileName = GetDownUrl(DownLoadType.Full, pair.Value);
                        var path = GetLocalPath(fileName);
                        dic.Add(fileName, path);
                    }
                    else
                    {
                        var url = GetDownUrl(DownLoadType.Increment, _tableNameDic[pair.Key]);
                        // The published increment file serves local versions from baseVersion up
                        // to, but not including, latestVersion.
                        var (baseVersion, latestVersion) = await _fileDownloader.GetVersion(url);

                        if (string.IsNullOrWhiteSpace(baseVersion) || string.IsNullOrWhiteSpace(latestVersion))
                        {
                            _logger.Info($"{pair.Key}获取version失败");
                            continue;
                        }

                        // Example with base 100 and latest 150: local 120 downloads this increment
                        // file, local 80 asks the server to build one, local 160 is only logged,
                        // and local 150 matches no branch, so nothing is fetched.
                        if (version >= baseVersion.ToLong() && version < latestVersion.ToLong())
                        {
                            var path = GetLocalPath(url);
                            dic.Add(url, path);
                        }
                        else if (version < baseVersion.ToLong())
                        {
                            var moduleName = _tableNameDic[pair.Key];
                            // Only a successful response is acted on. A failed or empty one leaves
                            // the table without a download in this run.
                            var result = await BuildDataIncrAsync(version, moduleName);
                            if (result is { Success: true })
                            {
                                // 默认一个文件就行了，只是取第一个
                                var fileTypeAndVersion = result.ActualData.IncrDataResult.FirstOrDefault();
                                // Code 01 means a file is ready, and its name is built from the
                                // returned type and version range. Code 03 means the file is still
                                // building, and HandleWaitProcess polls for it later.
                                if (fileTypeAndVersion.ResultCode == "01") // 有更新内容
                                {
                                    url = GetDownUrl(DownLoadType.WaitProcess, fileTypeAndVersion.DownloadDataType,
                                        fileTypeAndVersion.CurrVersion, fileTypeAndVersion.LatestVersion);
                                    var path = GetLocalPath(url);
                                    dic.Add(url, path);
                                }
                                else if (fileTypeAndVersion.ResultCode == "02") // 无更新内容
                                {
                                    _logger.Info("主动请求增量文件返回无更新");
                                }
                                else if (fileTypeAndVersion.ResultCode == "03") // 生成中
                                {
                                    waitBuildInfos.Add(new WaitBuildInfo
                                    {
                                        Version = version,
                                        ModuleName = moduleName,
                                        Now = DateTime.Now
                                    });
                                }
                                else
                                {
                                    _logger.Info($"主动请求增量文件返回状态码{fileTypeAndVersion.ResultCode}没有对应实现");
                                }
                            }
                        }
                        else if (version > latestVersion.ToLong())
                        {
                            _logger.Info($"出现了不应该的逻辑，Version :{version}，latest={latestVersion}");
                            continue;
                        }
                    }
                }
                catch (Exception e)
                {
                    // A missing remote file is expected and logged at info level. Other errors,
                    // including a duplicate URL in dic, are logged as errors. In both cases the
                    // next table is processed.
                    if (e is NotFoundException)
                    {
                        _logger.Info($"任务{pair.Key}操作失败,{e.Message}");
                        continue;
                    }

                    _logger.Error($"任务{pair.Key}操作失败", e);
                }
            }
        }

        /// <summary>
        /// Polls the server for each pending build and, when a file is ready, downloads and imports
        /// it at once rather than adding it to dic. Entries are handled one after another, so time
        /// spent on earlier entries counts toward the two-second age limit of later ones. After the
        /// first entry's one-second wait plus its polls, a second entry stamped at the same moment
        /// may already be skipped.
        /// </summary>
        private async Task HandleWaitProcess(List<WaitBuildInfo> waitBuildInfos)
        {
            if (!waitBuildInfos.Any())
            {
                return;
            }

            // 查询是否完成，等待还未完成的任务
            for (int i = 0; i < waitBuildInfos.Count; i++)
            {
                var now = DateTime.Now;
                var info = waitBuildInfos[i];
                // 超过2秒说明后台可能出异常了，直接放弃
                if (now.Subtract(info.Now).TotalMilliseconds < 2000)
                {
                    // One second head start before the first poll.
                    await Task.Delay(1000);

                    // 如果还未返回则再请求几次，如果还不行直接下一个任务
                    for (int j = 0; j < 5; j++)
                    {
                        var result = await BuildDataIncrAsync(info.Version, info.ModuleName);
                        if (result is { Success: true })
                        {
                            if (result.ActualData == null)
                            {
                                _logger.Info("轮询-主动请求增量文件IncrDataResult返回空");
                                break;
                            }
                            if (result.ActualData.IncrDataResult.Count == 0)
                            {
                                _logger.Info("轮询-主动请求增量文件IncrDataResult返回无元素");
                                break;
                            }

                            // 默认一个文件就行了，只是取第一个
                            var fileTypeAndVersion = result.ActualData.IncrDataResult.FirstOrDefault();
                            if (fileTypeAndVersion.ResultCode == "02")
                            {
                                _logger.Info("轮询-主动请求增量文件，返回无更新");
                                break;
                            }

                            if (fileTypeAndVersion.ResultCode == "03")
                            {
                                _logger.Info("轮询-中主动请求增量文件,发现还在生成中，因此继续等待");
                                await Task.Delay(2000);
                                continue;
                            }

                            if (fileTypeAndVersion.ResultCode == "01")
                            {
                                var url = GetDownUrl(DownLoadType.WaitProcess, fileTypeAndVersion.DownloadDataType,
                                    fileTypeAndVersion.CurrVersion, fileTypeAndVersion.LatestVersion);
                                var path = GetLocalPath(url); // 一次只加一个不用考虑重复
                                // The file goes straight into the Downloads folder and is imported
                                // at once, so it is not part of InitAsync's progress count.
                                var filePath = await _fileDownloader.DownloadFileAsync(url, path); // 下载到指定目录
                                Console.WriteLine($"轮询-任务完成，结果：{result}");

                                ImportCsv(filePath);
                                _logger.Info($"{Path.GetFileName(path)}导入成功");
                                break;
                            }

                            // Any other result code ends polling for this entry.
                            break;
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Reports completion as (true, 100) and logs the time since InitAsync restarted the
        /// stopwatch.
        /// </summary>
        private void Comelete()
        {
            _eventAggregator.GetEvent<DownLoadNotifyEvent>().Publish((true, 100));

            var time = _stopWatch.ElapsedMilliseconds;
            _logger.Info($"所有商品文件导入成功，商品下载、加载共计耗时{time}ms");
        }

        /// <summary>
        /// Asks the server to build an increment for one module, starting from the given local
        /// version. The JSON body holds brand and a one-element params array of {version,
        /// fileTypeName}. It is sent with the login token as the Authorization header, and the
        /// response text is deserialized into IncrProductResponseData.
        /// </summary>
        public async Task<IncrProductResponseData> BuildDataIncrAsync(long version, string moduleName)
        {
            var str = JsonConvert.SerializeObject(new
            {
                brand = "130",
                @params = new[]
                {
                    new
                    {
                        version = version,
                        fileTypeName = moduleName
                    }
                }
            });

            var dic = new Dictionary<string, string>()
            {
                { "Authorization", Global.UserInfo.loginToken }
            };

            var json = await MiveDorHttpClient.SendAsync(HttpMethod.Post,
                UrlHelper.CreateUrl(ApplicationConfig.GoodsAddress, "/api/incr/productData"),
                str, dic);

            return json.GetObject<IncrProductResponseData>();
        }

        /// <summary>
        /// Deletes every file directly inside Downloads and leaves subfolders alone.
        /// Directory.GetFiles throws if the folder does not exist, which is why both callers run
        /// this only after GetLocalPath has created it.
        /// </summary>
        private void ClearDownLoads()
        {
            foreach (var file in Directory.GetFiles(DownLoadPath))
            {
                File.Delete(file);
            }
        }
        #endregion

        #region 新方法

        private readonly IEventAggregator _eventAggregator;
        private readonly FileDownloader _fileDownloader;
        /// <summary>
        /// Rows per transaction in BatchInsert, so a failing row rolls back only its own batch of
        /// up to 2000.
        /// </summary>
        private const int BatchSize = 2000;
        /// <summary>
        /// Maps local table name to remote module name. Keys drive ProcessTablesAsync, values name
        /// the remote files, and NotifyProductUpdateAsync looks tables up by value.
        /// </summary>
        private readonly Dictionary<string, string> _tableNameDic;
        private readonly DBHelper _db;
        private readonly NLog.ILogger _logger;
        private readonly ProductFileMapping _productFileMapping;
        /// <summary>
        /// The _tableNameDic key that ProcessTablesAsync hands to ProcessInventory instead of the
        /// version-based path.
        /// </summary>
        private const string Inventory = "pos_product_inventory";

        /// <summary>
        /// Recomputed on each access. Every downloaded file lands here, and ClearDownLoads empties
        /// it.
        /// </summary>
        private string DownLoadPath =>
            System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Downloads");

        /// <summary>
        /// Shared by InitAsync, Comelete and ImportData for their timing logs.
        /// </summary>
        private Stopwatch _stopWatch = new();

        // 构造函数
        public ProductDownloadService(ILogger logger,
            ProductFileMapping productFileMapping,
            DBHelper db,
            FileDownloader fileDownloader,
            HttpRequest httpRequest,
            IEventAggregator eventAggregator)
        {
            _db = db;
            _logger = logger;
            _productFileMapping = productFileMapping;
            _fileDownloader = fileDownloader;
            _eventAggregator = eventAggregator;
            _tableNameDic = new Dictionary<string, string>();
            _tableNameDic.Add("pos_product", "Product");
            _tableNameDic.Add("pos_product_brand", "ProductBrand");
            _tableNameDic.Add("pos_product_category", "ProductCategory");
            _tableNameDic.Add("pos_product_code", "ProductCode");
            _tableNameDic.Add("pos_product_contact", "ProductContact");
            _tableNameDic.Add("pos_product_extra", "ProductExtra");
            _tableNameDic.Add("pos_product_image", "ProductImage");
            _tableNameDic.Add("pos_product_spec", "ProductSpec");
            _tableNameDic.Add("pos_product_store_relation", "StoreProduct");
            _tableNameDic.Add("pos_product_unit", "ProductUnit");
            _tableNameDic.Add("product_category_relation", "ProductCategoryRelation");
            // Keyed by the Inventory constant so ProcessTablesAsync can recognise the stock entry.
            _tableNameDic.Add(Inventory, "ProductInventory");
        }

        /// <summary> 删除全部数据 </summary>
        public void DeleteAllData()
        {
            // Clears the listed tables in one call; pos_product_inventory is not among them.
            var sql = "\r\n                delete from pos_product;\r\n                delete from pos_product_brand;\r\n                delete from pos_product_category;\r\n                delete from pos_product_code; \r\n                delete from pos_product_contact;\r\n                delete from pos_product_extra;\r\n                delete from pos_product_image;\r\n                delete from pos_product_spec;\r\n                delete from pos_product_store_relation;\r\n                delete from pos_product_unit;\r\n                delete from product_category_relation;\r\n                delete from pos_product_OrderList;\r\n        ";
            _db.ExecuteNonQuery(sql);
        }

        public void DeleteData(string tableName)
        {
            // The table name goes into the SQL text as given. The callers here pass names from
            // DBHelper.GetTableName.
            var sql = $"delete from {tableName}";
            _db.ExecuteNonQuery(sql);
        }

        // 导入数据
        private void ImportData()
        {
            // Imports every file in Downloads, whatever its type. NotifyProductUpdateAsync calls
            // this after refilling the folder.
            var files = Directory.GetFiles(DownLoadPath);
            if (files.Length == 0)
            {
                _logger.Info("没有需要导入的数据");
                return;
            }

            // A failing file is logged and the remaining files still import.
            for (int i = 0; i < files.Length; i++)
            {
                try
                {
                    ImportCsv(files[i]);
                }
                catch (Exception e)
                {
                    _logger.Error($"{files[i]}导入失败", e);
                }
            }

            _stopWatch.Stop();
            _logger.Info(
                $"IOT推送商品同步执行完成，{files.Length}个文件导入成功，商品下载、加载共计耗时{_stopWatch.ElapsedMilliseconds}ms");

            // Both refresh events are published after the imports, even when some files failed.
            _eventAggregator.GetEvent<RefreshProductListEvent>().Publish(true);
            _eventAggregator.GetEvent<RefreshProductEvent>().Publish();
        }

        // 导入CSV
        private void ImportCsv(string fileName)
        {
            if (string.IsNullOrWhiteSpace(fileName)) return;

            try
            {
                // The entity type comes from ProductFileMapping by file name and is known only at
                // run time, so WriteData<T> is reached through reflection. Type.GetMethod(string)
                // finds public methods only, so WriteData must stay public and must not be
                // overloaded; otherwise the lookup returns null or throws, and the import is only
                // logged.
                var type = _productFileMapping.GetRegisteredType(fileName);
                typeof(ProductDownloadService)
                    .GetMethod(nameof(WriteData))
                    .MakeGenericMethod(type)
                    .Invoke(this, new object[] { fileName });
            }
            catch (Exception ex)
            {
                _logger.Error("读取Csv写入到数据库（反射调用）失败：" + ex.Message);
            }
        }

        // 通用csv读取和写入数据库方法
        public void WriteData<T>(string fileName) where T : class
        {
            try
            {
                // Header validation and missing-field checks are off, so properties with no
                // matching CSV column keep their default values. The first line must be a header.
                var config = new CsvConfiguration(CultureInfo.InvariantCulture)
                {
                    Encoding = Encoding.UTF8,
                    HeaderValidated = null,
                    MissingFieldFound = null,
                    HasHeaderRecord = true
                };

                //如果文件名中包含“全量”则先删除数据库表原表数据再插入数据
                if (_productFileMapping.GetDownLoadType(fileName) == DownLoadType.Full)
                {
                    // A full file replaces the table. Its rows are deleted first, in a statement
                    // separate from the insert transactions below. Increment files skip this step
                    // and are merged through INSERT OR REPLACE.
                    var type = typeof(T);
                    var table = _db.GetTableName(type);
                    DeleteData(table);
                }

                using (var reader = new StreamReader(fileName))
                using (var csv = new CsvReader(reader, config))
                {
                    var objs = new List<T>();
                    while (csv.Read())
                    {
                        try
                        {
                            // A row that fails to map is logged and skipped. The number logged is
                            // its position within the current batch, not within the file.
                            var obj = csv.GetRecord<T>();
                            objs.Add(obj);
                            if (objs.Count >= BatchSize)
                            {
                                // Each full batch is written in its own transaction, so no more
                                // than BatchSize rows are held in memory.
                                BatchInsert(objs);
                                objs.Clear();
                            }
                        }
                        catch(Exception ex)
                        {
                            _logger.Error($"读取数据失败，当前数据行：{objs.Count + 1}",ex);
                        }
                    }
                    // Flushes the last partial batch; for example, 4500 rows give batches of 2000,
                    // 2000 and 500.
                    if (objs.Count > 0)
                        BatchInsert(objs);
                }
            }
            catch (Exception ex)
            {
                _logger.Error(fileName + "导入失败", ex);
            }
        }

        /// <summary>
        /// Writes one batch in a single transaction, reusing one INSERT OR REPLACE command for
        /// every row. If any row fails, the whole batch is rolled back and logged rather than
        /// thrown, so WriteData goes on with later batches. Columns are named after T's properties,
        /// so property names must match the table's columns.
        /// </summary>
        private void BatchInsert<T>(IList<T> datas) where T : class
        {
            if (datas.Count == 0) return;

            var type = typeof(T);
            var table = _db.GetTableName(type);
            var properties = GetInsertableProperties(type);

            _logger.Info($"开始批量插入{table}，共{datas.Count}条记录");

            using var conn = _db.CreteConnection(); // 返回 SQLiteConnection
            conn.Open();
            using var tx = conn.BeginTransaction();

            try
            {
                var (sql, propertyInfos) = BuildInsertCommand(type, properties);
                using var command = new SQLiteCommand(sql, conn, tx);

                foreach (var data in datas)
                {
                    command.Parameters.Clear();
                    foreach (var prop in properties)
                    {
                        // Null property values are sent as DBNull, so SQLite stores NULL.
                        var value = prop.GetValue(data) ?? DBNull.Value;
                        command.Parameters.AddWithValue($"@{prop.Name}", value);
                    }

                    command.ExecuteNonQuery();
                }

                tx.Commit();
            }
            catch (Exception ex)
            {
                tx.Rollback();
                _logger.Error(ex, $"批量插入{table}失败");
            }
            finally
            {
                conn.Close();
            }
        }


        private (string SqlText, IEnumerable<PropertyInfo> Params)
            BuildInsertCommand(Type type, List<PropertyInfo> properties)
        {
            var paramSql = new StringBuilder();
            var valueSql = new StringBuilder();

            foreach (var prop in properties)
            {
                paramSql.Append($"{prop.Name},");
                valueSql.Append($"@{prop.Name},");
            }

            // 去除最后一个逗号
            paramSql.Length--;
            valueSql.Length--;

            return ($"INSERT OR REPLACE INTO {_db.GetTableName(type)} ({paramSql}) VALUES ({valueSql})",
                properties);
        }

        /// <summary>
        /// Public instance properties, minus collections. String is an IEnumerable of char, so it
        /// is kept explicitly, while arrays such as byte[] and lists are dropped.
        /// </summary>
        private List<PropertyInfo> GetInsertableProperties(Type type)
        {
            return type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => !(typeof(IEnumerable).IsAssignableFrom(p.PropertyType) &&
                              p.PropertyType != typeof(string))) // 排除集合类（字符串除外）
                .ToList();
        }

        // 获取下载地址
        public string GetDownUrl(DownLoadType downLoadType, string fileName, string currVersion = "",
            string latestVersion = "")
        {
            // Builds the remote URL for a module in the tenant and store product folder. For
            // module Product: Full gives Product.csv, Increment gives Product_incrData.csv, and
            // WaitProcess with versions 100 and 150 gives Product_100_150.csv. Only WaitProcess
            // requires the two versions, and any other type throws NotImplementedException.
            if (string.IsNullOrWhiteSpace(fileName))
                throw new ArgumentNullException(nameof(fileName));

            if (downLoadType == DownLoadType.WaitProcess)
            {
                if(string.IsNullOrWhiteSpace(currVersion))
                    throw new ArgumentNullException(nameof(currVersion));
                if(string.IsNullOrWhiteSpace(latestVersion))
                    throw new ArgumentNullException(nameof(latestVersion));
            }

            var str_tenantId = Md5Util.Md5_16(Global.UserInfo.user_info.tenantId.ToString());
            var str_storeId = Md5Util.Md5_16(Global.UserInfo.user_info.storeId.ToString());
            if (downLoadType == DownLoadType.Full)
            {
                return $"{ApplicationConfig.Goods_OSS_Address}{str_tenantId}/{str_storeId}/{"product"}/{fileName + ".csv"}";
            }

            if (downLoadType == DownLoadType.Increment)
            {
                return $"{ApplicationConfig.Goods_OSS_Address}{str_tenantId}/{str_storeId}/{"product"}/{fileName + "_incrData.csv"}";
            }

            if (downLoadType == DownLoadType.WaitProcess)
            {
                return $"{ApplicationConfig.Goods_OSS_Address}{str_tenantId}/{str_storeId}/{"product"}/{fileName + "_" + currVersion + "_" + latestVersion + ".csv"}";
            }

            throw new NotImplementedException($"未实现的下载类型");
        }

        // 当前库中同步表的导入时间
        public long GetCurrentVersion(string tableName)
        {
            // Highest value in the table's version column, so the table must have that column.
            // ProcessTablesAsync treats 0 as a call for a full download.
            var data = _db.ExecuteScalar($"select version from {tableName} order by version desc limit 1");
            return data.ToLong();
        }

        public Task<bool> Download(string url, string filePath)
        {
            // An existing file is deleted first, so the download writes to an empty target, with a
            // 30-minute timeout.
            if (File.Exists(filePath))
            {
                File.Delete(filePath);
            }

            return MiveDorHttpClient.DownloadAsync(url, filePath, TimeSpan.FromMinutes(30));
        }

        private string GetLocalPath(string url)
        {
            // Only the last path segment of the URL is kept, so two URLs ending in the same file
            // name share one local path.
            var fileName = Path.GetFileName(url);
            var localPath = Path.Combine(DownLoadPath, fileName);
            if (!Directory.Exists(Path.GetDirectoryName(localPath)))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(localPath));
            }
            return localPath;
        }

        /// <summary>
        /// Handles pushed increment notices. It holds the same semaphore as InitAsync, so it waits
        /// for a running start-up sync. For each notice it compares the matching table's local
        /// version with the pushed range and queues the published increment or asks the server to
        /// build one. It then downloads the queue and imports the whole Downloads folder through
        /// ImportData. An exception in any notice ends the whole call after logging.
        /// </summary>
        public async Task NotifyProductUpdateAsync(List<IotNotifyProductIncrInfoDto> incrInfos)
        {
            // ConfigureAwait(false) lets the rest of the method, including the refresh events
            // published by ImportData, continue on a thread-pool thread.
            await _semaphore.WaitAsync().ConfigureAwait(false);
            try
            {
                _logger.Info($"收到mq消息推送，准备增量更新商品信息");
                if (!incrInfos.IsNotNullAndEmpty())
                {
                    _logger.Info("没有增量更新商品信息");
                    return;
                }

                var dic = new Dictionary<string, string>();
                var stopWatch = Stopwatch.StartNew();
                foreach (var incrInfo in incrInfos)
                {
                    // Reverse lookup from the pushed module name to the local table name.
                    var tableName = _tableNameDic.Where(item => item.Value == incrInfo.downloadDataTagName)
                                                 .Select(item => item.Key).FirstOrDefault();
                    var version = GetCurrentVersion(tableName);
                    // Unlike ProcessTablesAsync, the upper bound is inclusive here: a local
                    // version equal to latestVersion still downloads the increment file.
                    if (version >= incrInfo.minVersion && version <= incrInfo.latestVersion)
                    {
                        var url = GetDownUrl(DownLoadType.Increment, incrInfo.downloadDataTagName);
                        var path = GetLocalPath(url);
                        dic.Add(url, path);
                    }
                    else if (version < incrInfo.minVersion)
                    {
                        // 处理需要同步的情况
                        _logger.Info("当前本地版本低于csv版本，即将准备请求生成增量csv更新");
                        // 去除.csv后缀
                        var moduleName = incrInfo.fileName.Replace("_incrData.csv", "");
                        // The module name is the pushed file name without its _incrData.csv
                        // suffix; for example, Product_incrData.csv becomes Product.
                        var result = await BuildDataIncrAsync(version, moduleName).ConfigureAwait(false);
                        if (result is { Success: true })
                        {
                            // 默认一个文件就行了，只是取第一个
                            var fileTypeAndVersion = result.ActualData.IncrDataResult.FirstOrDefault();
                            if (fileTypeAndVersion.ResultCode == "01") // 有更新内容
                            {
                                var url = GetDownUrl(DownLoadType.WaitProcess, fileTypeAndVersion.DownloadDataType,
                                    fileTypeAndVersion.CurrVersion, fileTypeAndVersion.LatestVersion);
                                var path = GetLocalPath(url);
                                dic.Add(url, path);
                            }
                            else if (fileTypeAndVersion.ResultCode == "02") // 无更新内容
                            {
                                _logger.Info("iot主动请求增量文件返回无更新");
                            }
                            else if (fileTypeAndVersion.ResultCode == "03") // 生成中
                            {
                                // A build still in progress is polled right away with a fresh
                                // timestamp, so it passes the two-second check. A ready file is
                                // downloaded and imported there, outside dic.
                                var waitBuildInfos = new List<WaitBuildInfo>();
                                waitBuildInfos.Add(new WaitBuildInfo
                                {
                                    Version = version,
                                    ModuleName = moduleName,
                                    Now = DateTime.Now
                                });

                                await HandleWaitProcess(waitBuildInfos)
                                    .ConfigureAwait(false); // 等待下载 跟主线程公用一个信号量，因此不会并发
                            }
                            else
                            {
                                _logger.Info($"主动请求增量文件返回状态码{fileTypeAndVersion.ResultCode}没有对应实现");
                            }
                        }
                    }
                    else if (version > incrInfo.latestVersion)
                    {
                        _logger.Info($"iot出现了不应该的逻辑，本地比增量文件大，Version :{version}，latest={incrInfo.latestVersion}");
                        continue;
                    }
                }

                // Files already imported by HandleWaitProcess do not count here. When nothing else
                // is queued, the call ends without the refresh events ImportData would publish.
                if (dic.Count == 0)
                {
                    _logger.Info($"iot推送的列表中没有符合条件的数据");
                    return;
                }

                // Emptying the folder first matters because ImportData imports every file it finds
                // there.
                ClearDownLoads();
                await _fileDownloader.DownloadFilesAsync(dic).ConfigureAwait(false);
                stopWatch.Stop();
                ImportData();
            }
            catch (Exception e)
            {
                _logger.Error(e, $"iot下载商品数据失败，" + e.Message);
            }
            finally
            {
                _semaphore.Release();
            }
        }

        #endregion
    }
}
