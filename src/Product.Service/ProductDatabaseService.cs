using Product.Core.Interfaces;
using Product.Data.Helper;
using Product.Infrastructure.Extensions;
using Product.Infrastructure.Utils;
using MiveDor.Cashier.Common.Global;
using NLog;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace Product.Service
{
    public class ProductDatabaseService : IDatabaseVersionService
    {
        //数据库路径
        public const string ProductDataFilePath = "data/db/product.db";
        /// <summary>
        /// 资源路径
        /// </summary>
        public const string ResourceModule = "Product.Infrastructure";
        /// <summary>
        /// 产品数据库sql路径
        /// </summary>
        public const string ProductDataSqlPath = "Resources.init.product_init.sql";
        /// <summary>
        /// 升级sql文件夹路径
        /// </summary>
        public const string UpgradeSqlPath = "Resources.upgrade";
        /// <summary>
        /// 备份文件夹
        /// </summary>
        public const string BackupPath = @"data\backup";

        private readonly ILogger _logger;
        private readonly DBHelper _dBHelper;
        private readonly IResourceService _resourceService;
        /// <summary>
        /// The constructor only stores the injected services and does no I/O; DBHelper runs every
        /// statement, scalar query and OPTIMIZE in this class.
        /// </summary>
        public ProductDatabaseService(ILogger logger,
                                      DBHelper dBHelper,
                                      IResourceService resourceService)
        {
            _logger = logger;
            _dBHelper = dBHelper;
            _resourceService = resourceService;
        }
        public void PrepareDb()
        {
            try
            {
                // The path is resolved under the per-user app data folder, the same file that
                // Backup later copies.
                var filepath = Path.Combine(Global.LocalAppDataPath, ProductDataFilePath);
                // An existing file is upgraded on the calling thread. A missing file is created on
                // a background task that is waited for, so the OPTIMIZE below runs on the finished
                // database and a failed creation reaches the catch.
                if (!FileUtil.NotExists(filepath))
                {
                    Upgrade();
                }
                else
                {
                    Task.Run(() =>
                    {
                        InitDataBase();
                    }).Wait();
                }
            }
            catch (Exception ex)
            {
                // This catch covers both branches; an exception thrown inside the background task
                // comes out of Wait wrapped in an AggregateException and is logged the same way.
                _logger.Error($"准备{ProductDataFilePath}数据库出错", ex);
            }
            finally
            {
                //执行OPTIMIZE，优化查询性能
                _dBHelper.ExecuteOptimize();
            }
        }

        private int GetVersionNum(string versionName)
        {
            if (string.IsNullOrWhiteSpace(versionName))
                return 0;

            // Every "v" and "V" is removed and each dot-separated part counts three digits, so
            // "v1.0.2" becomes 1000002 and "v1.0.10" (1000010) stays below "v1.1.0" (1001000). A
            // blank name gives 0, and 0 is never above the current version.
            versionName = versionName.Replace("v", "").Replace("V", "");

            // Each part must stay below 1000 to keep its place: "1.1000" gives 1*1000+1000 = 2000,
            // the same as "2.0". ToInt turns a non-numeric part into 0, so "v1.x" gives 1000.
            return versionName.Split('.').Aggregate(0, (version, part) => version * 1000 + TypeConversionExtensions.ToInt(part, 0, NumberStyles.Integer));
        }
        /// <summary>
        /// 初始化数据库：创建数据库及相关表
        /// </summary>
        protected void InitDataBase()
        {

            var sql = _resourceService.ReadTextResource(ResourceModule, ProductDataSqlPath);
            _logger.Info("准备执行sql创建数据库");
            // The whole init script goes to the database in a single ExecuteNonQuery call, and the
            // returned value is only logged.
            var res = _dBHelper.ExecuteNonQuery(sql, null);
            _logger.Info($"数据库创建成功，sql执行结果：{res}");
        }
        protected void Backup()
        {
            try
            {
                var filepath = Path.Combine(Global.LocalAppDataPath, ProductDataFilePath);
                //带日期格式精确到秒
                string formattedDate = $"{BackupPath}\\product_{DateTime.Now:yyyy-MM-dd_HHmmss}";
                // formattedDate already holds the relative backup folder, so the copy lands inside
                // BackupPath with a name of the form product_yyyy-MM-dd_HHmmss.db.
                var backupFilePath = Path.Combine(Global.LocalAppDataPath, $@"{formattedDate}.db");

                // 创建backup文件夹
                var backupFolder = Path.Combine(Global.LocalAppDataPath, BackupPath);
                if (!Directory.Exists(backupFolder))
                {
                    Directory.CreateDirectory(backupFolder);
                }
                // Overwrite is allowed, so two backups made within the same second leave only the
                // later copy.
                File.Copy(filepath, backupFilePath, true);
                _logger.Info("成功备份数据库至：" + backupFilePath);
            }
            catch (Exception ex)
            {
                // A failed backup is only logged, and Upgrade still goes on to run the scripts.
                _logger.Error("备份数据库出错：" + ex.Message);
            }
        }

        protected int GetDbVersion()
        {
            var dbVersion = _dBHelper.ExecuteScalar("PRAGMA USER_VERSION");
            // A null or non-numeric result becomes 0, which makes every script with a positive
            // version count as pending.
            return TypeConversionExtensions.ToInt(dbVersion, 0, NumberStyles.Integer);
        }

        /// <summary>
        /// 获取需要升级的sql集合
        /// </summary>
        /// <returns></returns>
        protected List<string> GetSqlFilesForUpgrade(List<string> list)
        {
            _logger.Debug($"从升级脚本目录[{UpgradeSqlPath}]共读取到了{list.Count}个文件");
            var dic = new List<Tuple<string, int>>();
            foreach (var item in list)
            {
                // Resource names have no backslash, so LastIndexOf returns -1 and the whole name
                // is kept. For example,
                // "Product.Infrastructure.Resources.upgrade.product_v1.0.2.sql" reduces to
                // "v1.0.2", which is version 1000002.
                var filename = item.Substring(item.LastIndexOf('\\') + 1)
                                   .Replace(".sql", "")
                                   .Replace("Product.Infrastructure.Resources.upgrade", "")
                                   .Replace(".product_", "");
                var version = GetVersionNum(filename);
                _logger.Info($"升级文件[{item}]解析到的版本值为：{version}");
                // The database version is read again for each resource; a script whose version
                // equals it counts as applied and is left out.
                if (version > GetDbVersion())
                {
                    dic.Add(Tuple.Create(item, version));
                }
            }
            // The ascending sort runs older scripts first, and since OrderBy is stable, equal
            // versions keep their list order.
            return dic.OrderBy(o => o.Item2)
                      .Select(o => o.Item1)
                      .ToList();
        }
        protected void Upgrade()
        {
            var versionNow = GetDbVersion();
            _logger.Info($"准备升级数据库，升级前Db版本：{versionNow}");
            // GetFileList yields full resource names, which GetSqlFilesForUpgrade parses; an empty
            // list ends the upgrade before any backup is taken.
            var list = _resourceService.GetFileList(ResourceModule, UpgradeSqlPath);
            if (list.Count == 0)
            {
                _logger.Info("当前数据库已是最新，无需升级");
                return;
            }
            var files = GetSqlFilesForUpgrade(list);

            if (files.Count > 0)
            {
                // The backup is taken once, before the first script, and only when at least one
                // script is pending.
                Backup();
                foreach (var file in files)
                {
                    try
                    {
                        // Dropping the module prefix leaves a name relative to ResourceModule,
                        // such as "Resources.upgrade.product_v1.0.2.sql", the same form
                        // ProductDataSqlPath uses.
                        var operateFilePath = file.Replace("Product.Infrastructure.", "");
                        var sql = _resourceService.ReadTextResource(ResourceModule, operateFilePath);
                        _logger.Info("开始执行数据升级脚本[" + operateFilePath + "]");
                        try
                        {
                            _dBHelper.ExecuteNonQuery(sql, null);
                            _logger.Info("执行数据升级脚本[" + file + "]成功");
                        }
                        catch (Exception ex)
                        {
                            // A failing script is logged and ends the upgrade, so no later script
                            // runs on a half-upgraded schema.
                            _logger.Error("以ADO方式执行升级脚本[" + operateFilePath + "]失败", ex);
                            return;
                        }

                    }
                    catch (Exception ex)
                    {
                        // Only a failure before execution, such as reading the script, lands here;
                        // it is logged and the loop goes on to the next script.
                        _logger.Error("升级数据库，执行升级脚本[" + file + "]出错", ex);
                    }
                }
                // This is reached only when no script failed to execute.
                _logger.Info("数据库升级完毕");
            }
        }
    }
}
