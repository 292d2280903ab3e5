/*
 * Prepares a local database file. A missing file gets its folder created and is then built from
 * the init SQL script. An existing file is passed to the subclass's Upgrade. Subclasses supply the
 * init, upgrade, backup, version and upgrade-file steps.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Infrastructure.IO;

namespace MiveDor.Cashier.Infrastructure.Business
{
    public abstract class DatabaseVersionBaseService : IDatabaseVersionService
    {
        protected abstract void InitDataBase(string SqlPath);

        protected abstract void Upgrade();

        protected abstract void Backup();

        protected abstract int GetDbVersion();

        protected abstract List<string> GetSqlFilesForUpgrade(string path);

        public virtual void PrepareDb(string databasePath, string InitSqlPath)
        {
            try
            {
                //数据库不存在
                if (FileUtil.NotExists(databasePath))
                {
                    // SQLite creates the file but not its folder.
                    FileUtil.EnsureDirectory(Path.GetDirectoryName(databasePath));
                    InitDataBase(InitSqlPath);
                    // A freshly initialized database returns here without running Upgrade.
                    return;
                }

                //数据库存在
                Upgrade();
            }
            catch (Exception ex)
            {
                // Errors are reported through ExceptionHandler and not rethrown, so the caller
                // carries on after a failed preparation.
                ExceptionHandler.Handle(ex, "准备" + databasePath + "数据库出错");
            }
        }
    }
}
