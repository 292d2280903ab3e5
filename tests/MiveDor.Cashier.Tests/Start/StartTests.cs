using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using Dapper;
using DapperExtensions.Mapper;
using MiveDor.Cashier.Common.Dapper;
using MiveDor.Cashier.Client;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Data.Dapper;
using MiveDor.Cashier.Tests.Support;
using MiveDor.Cashier.Update;
using Prism.Modularity;
using Product.Core.DapperMapper;
using Product.Data.Helper;
using Product.Main;
using Product.Service;
using Xunit;

namespace MiveDor.Cashier.Tests.Start
{
    /// <summary>
    /// Job 1: what the start does without WPF. The module catalog App.CreateModuleCatalog makes
    /// (a DirectoryModuleCatalog on the program's Omni folder), and the databases prepared at start
    /// (the fixture runs MainVersionService.PrepareDb and ProductDatabaseService.PrepareDb on the
    /// run's fresh data folder, as App.CreateShell and the login screen do).
    /// </summary>
    /// <remarks>
    /// The product modules' RegisterTypes can't run here: its first statement already names the
    /// module's WPF views (RegisterForNavigation&lt;ProductListView&gt;...), whose types need
    /// PresentationFramework to load.
    /// </remarks>
    [Collection("Program")]
    public class StartTests : IDisposable
    {
        private readonly string _omni = Path.Combine(TestDataFolder.Root, "program", "Omni");

        public void Dispose()
        {
            if (Directory.Exists(_omni))
            {
                Directory.Delete(Path.GetDirectoryName(_omni), true);
            }
        }

        [Fact]
        public void The_module_catalog_finds_the_product_modules_in_the_Omni_folder()
        {
            // the build copies Product.Modules.dll and Product.Controls.dll into the Omni folder
            Directory.CreateDirectory(_omni);
            var buildFolder = Path.GetDirectoryName(typeof(ProductMainModule).Assembly.Location);
            foreach (var file in new[] { "Product.Modules.dll", "Product.Controls.dll" })
            {
                File.Copy(Path.Combine(buildFolder, file), Path.Combine(_omni, file));
            }

            var catalog = new DirectoryModuleCatalog { ModulePath = _omni };
            catalog.Initialize();

            var modules = catalog.Modules.ToDictionary(m => m.ModuleName);
            Assert.Equal(new[] { "ProductDetailModule", "ProductMainModule" }, modules.Keys.OrderBy(k => k));
            Assert.Equal(typeof(ProductMainModule).AssemblyQualifiedName, modules["ProductMainModule"].ModuleType);
            Assert.EndsWith("/Omni/Product.Modules.dll", modules["ProductDetailModule"].Ref);
        }

        [Fact]
        public void A_fresh_data_folder_gets_both_databases_with_the_tables_and_columns_the_program_maps()
        {
            var dbFolder = Path.Combine(Global.LocalAppDataPath, "data", "db");
            Assert.StartsWith(TestDataFolder.Root, dbFolder);

            using (var pos = Open(Path.Combine(dbFolder, "pos.db")))
            using (var product = Open(Path.Combine(dbFolder, "product.db")))
            {
                // the pos schema's version, which MainVersionService upgrades from
                Assert.Equal(1002000001L, pos.ExecuteScalar<long>("PRAGMA user_version"));

                // every entity the DAL maps has its table and columns: the cashier's in pos.db,
                // the product module's in product.db
                var missing = MissingColumns(pos, typeof(ActivityItemClassMapper).Namespace)
                    .Concat(MissingColumns(product, typeof(PosProductClassMapper).Namespace))
                    .ToList();
                Assert.Empty(missing);
                Assert.True(MappedTables(typeof(ActivityItemClassMapper).Namespace).Count() > 40);
                Assert.True(MappedTables(typeof(PosProductClassMapper).Namespace).Count() > 10);
            }
        }

        [Fact]
        public void Compressing_a_folder_with_a_sub_folder_packs_the_sub_folders_files_under_its_name()
        {
            var folder = Path.Combine(TestDataFolder.Root, "compress", "logs");
            Directory.CreateDirectory(Path.Combine(folder, "2024"));
            File.WriteAllText(Path.Combine(folder, "pos.log"), "a");
            File.WriteAllText(Path.Combine(folder, "2024", "old.log"), "b");
            var zip = Path.Combine(TestDataFolder.Root, "compress", "logs.zip");

            UpgradeDecompression.CompressionFile(folder, zip);

            using (var archive = ZipFile.OpenRead(zip))
            {
                Assert.Equal(new[] { "2024/old.log", "pos.log" }, archive.Entries.Select(e => e.FullName).OrderBy(n => n, StringComparer.Ordinal));
            }
        }

        [Fact]
        public void Product_db_upgrade_scripts_are_taken_in_version_order_when_a_part_has_two_digits()
        {
            var scripts = new UpgradeScripts(GlobalContainer.Resolve<NLog.ILogger>(), GlobalContainer.Resolve<DBHelper>());
            var newer = "Product.Infrastructure.Resources.upgrade.product_v1.1.0.sql";
            var older = "Product.Infrastructure.Resources.upgrade.product_v1.0.10.sql";

            Assert.Equal(new[] { older, newer }, scripts.InOrder(new List<string> { newer, older }));
        }

        /// <summary>
        /// The upgrade scripts ProductDatabaseService.Upgrade runs, in the order it runs them.
        /// </summary>
        private class UpgradeScripts : ProductDatabaseService
        {
            public UpgradeScripts(NLog.ILogger logger, DBHelper dbHelper)
                : base(logger, dbHelper, null)
            {
            }

            public List<string> InOrder(List<string> files)
            {
                return GetSqlFilesForUpgrade(files);
            }
        }

        private static SQLiteConnection Open(string path)
        {
            Assert.True(File.Exists(path), path);
            var connection = new SQLiteConnection("Data Source=" + path + ";Read Only=True");
            connection.Open();
            return connection;
        }

        /// <summary>
        /// The class maps of one namespace of the program's mappers.
        /// </summary>
        private static IEnumerable<IClassMapper> MappedTables(string mapperNamespace)
        {
            Type[] types;
            try
            {
                types = typeof(PosProductClassMapper).Assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                // the program's WPF types don't load here; the mappers do
                types = e.Types.Where(t => t != null).ToArray();
            }

            foreach (var mapper in types.Where(t => IsMapperIn(t, mapperNamespace)))
            {
                IClassMapper map;
                try
                {
                    map = DapperConfig.Configuration.GetMap(mapper.BaseType.GetGenericArguments().Single());
                }
                catch (TargetInvocationException e) when (e.InnerException is FileNotFoundException)
                {
                    // an entity with a WPF-typed property
                    continue;
                }

                yield return map;
            }
        }

        private static bool IsMapperIn(Type type, string mapperNamespace)
        {
            try
            {
                return type.Namespace == mapperNamespace && !type.IsAbstract && typeof(IClassMapper).IsAssignableFrom(type);
            }
            catch (FileNotFoundException)
            {
                // a type nested in a WPF type
                return false;
            }
        }

        private static IEnumerable<string> MissingColumns(SQLiteConnection connection, string mapperNamespace)
        {
            foreach (var map in MappedTables(mapperNamespace))
            {
                var columns = connection.Query<string>("SELECT name FROM pragma_table_info(@table)", new { table = map.TableName })
                    .ToList();
                if (columns.Count == 0)
                {
                    yield return Path.GetFileName(connection.FileName) + ": no table " + map.TableName;
                    continue;
                }

                foreach (var property in map.Properties.Where(p => !p.Ignored))
                {
                    if (!columns.Contains(property.ColumnName, StringComparer.OrdinalIgnoreCase))
                    {
                        yield return Path.GetFileName(connection.FileName) + ": " + map.TableName + "." + property.ColumnName;
                    }
                }
            }
        }
    }
}
