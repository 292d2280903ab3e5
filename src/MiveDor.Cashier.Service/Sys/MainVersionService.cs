using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using MiveDor.Cashier.Data.Provider;
using MiveDor.Cashier.Infrastructure.Business;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Helper;
using MiveDor.Cashier.Infrastructure.IO;
using NLog;

namespace MiveDor.Cashier.Service.Sys
{
    public class MainVersionService : DatabaseVersionBaseService
    {
        /// <summary>
        /// A stored user_version equal to this constant is reported as 1201 by GetDbVersion.
        /// Scripts are then compared against 1201, not against this value.
        /// </summary>
        private const int FirstVersion = 1002000001;
        private readonly ILogger _logger;
        public MainVersionService(ILogger logger)
        {
            _logger = logger;
        }

        protected override void InitDataBase(string SqlPath)
        {
            // A missing creation script leaves the database uncreated, without any error.
            if (!File.Exists(SqlPath)) return;
            _logger.Info("准备执行sql创建数据库");
            using (var reader = new StreamReader(SqlPath, Encoding.UTF8))
            {
                // The whole file is run as one command text. The logged number is whatever
                // ExecuteNonQuery returned.
                var num = DbHelper.ExecuteNonQuery(reader.ReadToEnd());
                _logger.Info($"数据库创建成功，sql执行结果：{num}");
            }
        }

        protected override void Backup()
        {
            try
            {
                var origin = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"data/db/pos.db");
                // The copy is named pos_ plus the local time in yyyy-MM-dd_HHmmss form. Two
                // backups in the same second overwrite each other, because File.Copy is called
                // with overwrite true.
                var target = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, $@"{"data\\backup"}\pos_{DateTime.Now:yyyy-MM-dd_HHmmss}.db");
                var backupDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, @"data\backup");
                if (!Directory.Exists(backupDir))
                    Directory.CreateDirectory(backupDir);
                File.Copy(origin, target, true);
                _logger.Info("成功备份数据库至：" + target);
            }
            catch (Exception ex)
            {
                // Errors are handled here and not rethrown, so Upgrade goes on running scripts
                // even when no backup was made.
                ExceptionHandler.Handle(ex, "备份数据库出错");
            }

        }

        protected override int GetDbVersion()
        {
            var version = DbHelper.ExecuteScalar("PRAGMA USER_VERSION").ToInt(0);
            if (version == FirstVersion)
                return 1201;
            return version;
        }

        protected override List<string> GetSqlFilesForUpgrade(string path)
        {
            var updateDir = FileUtil.GetAppAbsolutePath(@"data\upgrade");
            if (!Directory.Exists(updateDir))
                Directory.CreateDirectory(updateDir);
            var files = Directory.GetFiles(updateDir);
            if (_logger.IsDebugEnabled)
                _logger.Debug($"从升级脚本目录[{updateDir}]共读取到了{files?.Length}个文件");
            var lst = new List<Tuple<string, int>>();
            foreach (var file in files)
            {
                // The version comes from the file name after the last backslash, with ".sql"
                // removed, passed to VersionHelper.GetVersionNum.
                var version = VersionHelper.GetVersionNum(file.Substring(file.LastIndexOf('\\') + 1).Replace(".sql", ""));
                if (_logger.IsTraceEnabled)
                    _logger.Trace($"升级文件[{file}]解析到的版本值为：{version}");
                // GetDbVersion queries the database again for every file. Only scripts strictly
                // newer than the stored version are kept.
                if (version > GetDbVersion())
                    lst.Add(Tuple.Create(file, version));
            }
            // Sorted by version so older scripts run first. Directory.GetFiles gives no order of
            // its own. Equal versions keep their directory order, because OrderBy is stable.
            return lst.OrderBy(o => o.Item2).Select(o => o.Item1).ToList();
        }

        protected override void Upgrade()
        {
            var toDbVersion = GetDbVersion();
            _logger.Info($"准备升级数据库，升级前Db版本：{toDbVersion}");
            var updateDir = FileUtil.GetAppAbsolutePath(@"data\upgrade");
            if (!Directory.Exists(updateDir))
                Directory.CreateDirectory(updateDir);
            var toUpgradeFiles = GetSqlFilesForUpgrade(updateDir);
            // When nothing is newer, the method returns before Backup, so no backup copy is made.
            if (toUpgradeFiles.Count == 0)
            {
                _logger.Info("当前数据库已是最新，无需升级");
                return;
            }

            //备份
            Backup();

            // If a file cannot be opened or read, the outer catch reports it and the loop moves on
            // to the next script.
            foreach (var file in toUpgradeFiles)
            {
                try
                {
                    using (var reader = new StreamReader(file, Encoding.UTF8))
                    {
                        _logger.Info("开始执行数据升级脚本[" + file + "]");
                        var sql = reader.ReadToEnd();
                        try
                        {
                            // A failing script is logged and ends the upgrade, so no later script
                            // runs on a half-upgraded schema.
                            DbHelper.ExecuteNonQuery(sql);
                            _logger.Info("执行数据升级脚本[" + file + "]成功");
                        }
                        catch (Exception ex)
                        {
                            _logger.Error("执行数据升级脚本[" + file + "]失败，原因：" + ex.Message);
                            return;
                        }
                    }
                }
                catch (Exception ex)
                {
                    ExceptionHandler.Handle(ex, "升级数据库，执行升级脚本[" + file + "]出错");
                }
            }
            // Reached only when no script's SQL failed. A failed script returns early, before this
            // log line.
            _logger.Info("数据库升级完毕");
        }
    }
}
