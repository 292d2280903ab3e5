/*
 * Keeps two kinds of product relation between a master spec and slave specs, box packs and
 * multi-spec groups, both in the local SQLite tables and on the remote goods service. The local
 * methods build SQL text and run it with DBHelper. Each write keeps the flags in pos_product_extra
 * (packageType for packs, specType for multi-spec) in step with the rows in pos_product_contact,
 * and each paged list comes with a count query that must share its joins and filters. Multi-spec
 * rows are written in two steps: the flag updates first, then a reflection-driven parameterised
 * batch insert on a separate connection. The remote methods all send the same signed envelope as a
 * POST with the login token in the Authorization header. Tenant, store, account and token are read
 * from Global.UserInfo at each call, so a logged-in user must be in place first.
 */
using Product.Data;
using Product.Data.Helper;
using Product.Infrastructure.Extensions;
using Product.Model;
using Product.Model.Pack;
using Product.Model.Product;
using Product.Model.Request.PackReq;
using Product.Model.Response;
using Product.Model.Response.PackReq;
using Product.Model.Response.PackRes;
using Product.Service.Http;
using MiveDor.Cashier.Common.Config;
using MiveDor.Cashier.Common.Global;
using MiveDor.Cashier.Common.Http;
using MiveDor.Cashier.Common.Model;
using MiveDor.Cashier.Common.Share;
using MiveDor.Cashier.Common.Util;
using MiveDor.Cashier.Dtos.Product;
using NLog;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SQLite;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;

namespace Product.Service
{
    /// <summary>
    /// 商品箱单关系服务
    /// </summary>
    public class ProductPackService : IProductPackService
    {
        /// <summary>
        /// Used only by AutoUnpackSwitch and MultiSpecCreateOrUpdate. The other remote calls go
        /// through the static MiveDorHttpClient.
        /// </summary>
        private readonly HttpRequest _httpRequest;

        /// <summary>
        /// Runs every local read and write, and also supplies the table name and a fresh connection
        /// for the two batch-insert methods.
        /// </summary>
        private readonly DBHelper _db;
        private readonly ILogger _logger;

        /// <summary>
        /// Stores the three dependencies as given, with no null checks, so a missing one fails only
        /// when a method first uses it.
        /// </summary>
        public ProductPackService(Product.Service.Http.HttpRequest httpRequest, ILogger logger, DBHelper db)
        {
            this._httpRequest = httpRequest;
            _logger = logger;
            _db = db;
        }

        /// <summary>
        /// 获取商品箱单
        /// </summary>
        /// <param name="totalCount"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <returns></returns>
        public List<PackProductInfo> GetProductPack(out int totalCount, int pageSize, int pageIndex)
        {
            totalCount = 0;
            // The total comes from a separate query with the same FROM and WHERE but no LIMIT, so
            // it counts every matching relation, not just this page. The two queries must be
            // changed together or the pager will disagree with the rows.
            totalCount = GetProductPackCount();
            // The WHERE clause requires pe.specId and pe2.specId to match, so a relation is listed
            // only when its master spec has packageType 2 and its slave spec has packageType 1 in
            // pos_product_extra. Those are the values BuildSQL type 0 sets. The page index is
            // 1-based: pageSize 20 and pageIndex 3 give OFFSET 40.
            string sql = $@"SELECT
				ppc.id,
				ppc.type,
			-- 主商品信息
				ppc.masterId,
				ppc.MasterSpecId,
				p.pName AS MasterName,
				p.barCode AS MasterBarCode,
				ps.salePrice AS MasterSalePrice,
				p.coverImageAddress AS MasterGoodsImage,
				pu.puName AS MasterUnit,
				pe.packageType AS MasterPackageType,
                ppi.invQuantity As MasterNum,
			--子商品信息
				ppc.SlaveNum,
				ppc.SlaveId,
				ppc.SlaveSpecId,
				p2.pName AS SlaveName,
				p2.barCode AS SlaveBarCode,
                p2.weightWay as SlaveWeightWay,
				ps2.salePrice AS SlaveSalePrice,
				p2.coverImageAddress AS SlaveGoodsImage,
				pu2.puName AS SlaveUnit,
				pe2.packageType as SlavePackageType,
                ppi2.invQuantity As SlaveInvQuanity 
			FROM
				pos_product_contact ppc 
				-- 主商品关联
				LEFT JOIN pos_product_store_relation ps ON ps.specId = ppc.masterSpecId
				LEFT JOIN pos_product p ON ppc.masterId = p.id
				LEFT JOIN pos_product_unit pu ON pu.id = p.unitId 
                Left JOIN pos_product_inventory ppi on ps.specId = ppi.productSpecId
				LEFT JOIN pos_product_extra pe ON ps.specId = pe.specId and pe.packageType=2 
				--子商品关联
				LEFT JOIN pos_product_store_relation ps2 ON ps2.specId = ppc.slaveSpecId
				LEFT JOIN pos_product p2 ON ppc.slaveId = p2.id
				LEFT JOIN pos_product_unit pu2 ON pu2.id = p2.unitId 
                Left JOIN pos_product_inventory ppi2 on ps2.specId = ppi2.productSpecId
				LEFT JOIN pos_product_extra pe2 ON ps2.specId = pe2.specId AND pe2.packageType = 1
				where ppc.masterSpecId = pe.specId and ppc.slaveSpecId = pe2.specId and ppc.dataStatus!=99 and ps.storeId={Global.UserInfo.user_info.storeId} 
                order by ppc.modifyDate desc 
                LIMIT {pageSize} OFFSET {(pageIndex - 1) * pageSize}";
            // The column aliases in the query (MasterName, SlaveUnit, SlaveInvQuanity and so on)
            // are the names the rows are read back under as PackProductInfo.
            return _db.SelectList<PackProductInfo>(sql);
        }

        private int GetProductPackCount()
        {
            // Mirrors the joins of GetProductPack, including the packageType conditions on pe and
            // pe2 that the WHERE clause depends on, so the count matches the listed rows.
            string sql = $@"select count(*)
                FROM
				pos_product_contact ppc 
				-- 主商品关联
				LEFT JOIN pos_product_store_relation ps ON ps.specId = ppc.masterSpecId
				LEFT JOIN pos_product p ON ppc.masterId = p.id
				LEFT JOIN pos_product_unit pu ON pu.id = p.unitId 
                Left JOIN pos_product_inventory ppi on ps.specId = ppi.productSpecId
				LEFT JOIN pos_product_extra pe ON ps.specId = pe.specId and pe.packageType=2 
				--子商品关联
				LEFT JOIN pos_product_store_relation ps2 ON ps2.specId = ppc.slaveSpecId
				LEFT JOIN pos_product p2 ON ppc.slaveId = p2.id
				LEFT JOIN pos_product_unit pu2 ON pu2.id = p2.unitId 
                Left JOIN pos_product_inventory ppi2 on ps2.specId = ppi2.productSpecId
				LEFT JOIN pos_product_extra pe2 ON ps2.specId = pe2.specId AND pe2.packageType = 1
				where ppc.masterSpecId = pe.specId and ppc.slaveSpecId = pe2.specId and ppc.dataStatus!=99 and ps.storeId={Global.UserInfo.user_info.storeId}  ";
            return _db.SelectCount(sql);
        }

        /// <summary>
        /// Inserts one pack relation and flags both specs in a single ExecuteNonQuery call. If
        /// anything throws, the error is logged and 0 is returned instead.
        /// </summary>
        public int AddPackInfo(PackProductInfo packProductInfo)
        {
            string sql = string.Empty;
            try
            {
                // Type 0 is the insert case. The old spec ids are ignored for it.
                sql = BuildSQL(packProductInfo, type: 0, oldMasterSpecId: 0, oldSlaveSpecId: 0);
                // The SQL is logged only when the debug flag is on, because it contains the raw
                // values.
                if (ApplicationConfig.Debug.IsPrintSql)
                {
                    _logger.Info("新增箱单关系sql: " + sql);
                }
                return _db.ExecuteNonQuery(sql);
            }
            catch (Exception ex)
            {
                _logger.Error("新增箱单关系数据出错", ex);
            }
            return 0;
        }

        /// <summary>
        /// Works in two modes. Changing only the quantity updates the row in place. Any other edit
        /// deletes the old row and inserts a new one with the same Id.
        /// </summary>
        public int EditPackInfo(PackProductInfo packProductInfo, long oldMasterSpecId, long oldSlaveSpecId, bool IsUpdateSlaveNum = false)
        {
            try
            {
                // The UPDATE matches on Id and both spec ids together, and leaves the packageType
                // flags alone. If the passed spec ids differ from the stored ones, nothing is
                // updated.
                if (IsUpdateSlaveNum)
                {
                    string updateSql = $"update {DBTabels.PosProductContact} set slaveNum={packProductInfo.SlaveNum} where masterSpecId={packProductInfo.MasterSpecId} and slaveSpecId={packProductInfo.SlaveSpecId} and id={packProductInfo.Id} ";
                    if (ApplicationConfig.Debug.IsPrintSql)
                    {
                        _logger.Info("编辑箱单关系sql: " + updateSql);
                    }
                    return _db.ExecuteNonQuery(updateSql);
                }
                else
                {
                    // The delete (type 1, using the old spec ids) comes before the insert (type 0)
                    // in one string, and the order matters. Deleting first frees
                    // packProductInfo.Id for the new row. Clearing flags before setting them lets
                    // an unchanged spec end up flagged: with old and new master spec 10, spec 10
                    // goes to packageType 0 and then back to 2.
                    string delSql = BuildSQL(packProductInfo, type: 1, oldMasterSpecId: oldMasterSpecId, oldSlaveSpecId: oldSlaveSpecId);
                    // Unlike the add and delete paths, this path does not log its SQL.
                    return _db.ExecuteNonQuery(delSql + BuildSQL(packProductInfo, type: 0));
                }
            }
            catch (Exception ex)
            {
                _logger.Error("编辑箱单关系数据出错", ex);
            }

            return 0;
        }

        /// <summary>
        /// Type 99 removes the row by Id and clears packageType on the spec ids carried in the info
        /// itself, not on separately passed old ids.
        /// </summary>
        public int DeletePackInfo(PackProductInfo packProductInfo)
        {
            try
            {
                string sql = BuildSQL(packProductInfo, type: 99);
                if (ApplicationConfig.Debug.IsPrintSql)
                {
                    _logger.Info("删除箱单关系sql: " + sql);
                }
                return _db.ExecuteNonQuery(sql);
            }
            catch (Exception ex)
            {
                _logger.Error("删除箱单关系数据出错", ex);
            }
            return 0;
        }

        /// <summary>
        /// Returns SQL for one pack relation. Type 0 gives an insert plus the flag updates, type 1
        /// gives a delete that clears the old spec ids, type 99 gives a delete that clears the
        /// current spec ids, and any other value gives an empty string. Every statement ends in a
        /// semicolon so that results can be joined, as EditPackInfo does.
        /// </summary>
        private string BuildSQL(PackProductInfo packProductInfo, int type, long oldMasterSpecId = 0, long oldSlaveSpecId = 0)
        {
            string sql = string.Empty;
            switch (type)
            {
                case 0:
                    string add = "INSERT INTO pos_product_contact (id,tenantId,storeId,masterId,masterSpecId,masterType,slaveId,slaveSpecId,slaveType,slaveNum,dataStatus,type,createUser,version) VALUES (#values#) ;";
                    // The fixed values are masterType 1, slaveType 1, dataStatus 1, type 1 (pack,
                    // as opposed to type 2 for multi-spec) and version 0. Only createUser is
                    // quoted, with its single quotes doubled (a'b becomes 'a''b'). The numbers are
                    // interpolated directly.
                    string values = $"{packProductInfo.Id},{Global.UserInfo.user_info.tenantId},{Global.UserInfo.user_info.storeId},{packProductInfo.MasterId},{packProductInfo.MasterSpecId},1,{packProductInfo.SlaveId},{packProductInfo.SlaveSpecId},1,{packProductInfo.SlaveNum},1,1,'{EscapeSqlText(Global.UserInfo.accountName)}',0";
                    sql += add.Replace("#values#", values);
                    // Marks the master spec as packageType 2 and the slave spec as packageType 1,
                    // limited to the current store. GetProductPack lists the new relation only if
                    // both updates hit an extra row.
                    sql += $"update {DBTabels.PosProductExtra} set packageType=2 where specId={packProductInfo.MasterSpecId} and storeId={Global.UserInfo.user_info.storeId}; ";
                    sql += $"update {DBTabels.PosProductExtra} set packageType=1 where specId={packProductInfo.SlaveSpecId} and storeId={Global.UserInfo.user_info.storeId}; ";
                    break;
                case 1:
                    // The contact row is removed by Id alone. Only the flag updates are restricted
                    // to the current store.
                    sql += $"Delete From {DBTabels.PosProductContact} Where Id={packProductInfo.Id};";
                    sql += $"update {DBTabels.PosProductExtra} set packageType=0 where specId={oldMasterSpecId} and storeId={Global.UserInfo.user_info.storeId}; ";
                    sql += $"update {DBTabels.PosProductExtra} set packageType=0 where specId={oldSlaveSpecId} and storeId={Global.UserInfo.user_info.storeId}; ";
                    break;
                case 99:
                    sql += $"Delete From {DBTabels.PosProductContact} Where Id={packProductInfo.Id};";
                    sql += $"update {DBTabels.PosProductExtra} set packageType=0 where specId={packProductInfo.MasterSpecId} and storeId={Global.UserInfo.user_info.storeId}; ";
                    sql += $"update {DBTabels.PosProductExtra} set packageType=0 where specId={packProductInfo.SlaveSpecId} and storeId={Global.UserInfo.user_info.storeId}; ";
                    break;
                default: break;
            }
            return sql;
        }

        /// <summary>
        /// Flattens possibly comma-joined strings into one comma list of numeric tokens. Null
        /// entries are skipped, each string is split on commas and trimmed, and only tokens that
        /// parse as long are kept. For example, ["12, 34", null, "x,56"] gives "12,34,56". A null
        /// input, or one where no token survives, gives an empty string, so the caller's IN () list
        /// is empty.
        /// </summary>
        private static string ToSafeIdList(IEnumerable<string> ids)
        {
            if (ids == null) return string.Empty;
            return string.Join(",", ids
                .Where(s => s != null)
                .SelectMany(s => s.Split(','))
                .Select(s => s.Trim())
                .Where(s => long.TryParse(s, out _)));
        }

        /// <summary>
        /// Doubles single quotes so the text can sit inside a quoted SQL literal. A null input
        /// stays null, and interpolation then renders it as empty text.
        /// </summary>
        private static string EscapeSqlText(string value)
        {
            return value?.Replace("'", "''");
        }

        /// <summary>
        /// Deletes many pack rows and resets packageType on the given spec ids in one
        /// ExecuteNonQuery call. The flag resets are driven by the spec id lists, not by the rows
        /// actually deleted.
        /// </summary>
        public int BatchDeletePack(List<string> packIds, List<long> masterSpecIds, List<long> slaveSpecIds)
        {
            // The pack ids pass through ToSafeIdList, while the spec id lists are already longs
            // and are joined as they are. For example, masters [10] and slaves [20, 21] give
            // in(10) and in(20,21). A null spec list throws in string.Join here, before the try
            // block, so the exception reaches the caller.
            string ids = ToSafeIdList(packIds);
            string masterIds = string.Join(",", masterSpecIds);
            string slaveIds = string.Join(",", slaveSpecIds);
            string sql = string.Empty;
            try
            {
                sql += "Delete From pos_product_contact Where Id in(" + ids + ");";
                sql += $"update {DBTabels.PosProductExtra} set packageType=0 where specId in({masterIds}) and storeId={Global.UserInfo.user_info.storeId}; ";
                sql += $"update {DBTabels.PosProductExtra} set packageType=0 where specId in({slaveIds}) and storeId={Global.UserInfo.user_info.storeId}; ";

                if (ApplicationConfig.Debug.IsPrintSql)
                {
                    _logger.Info("批量删除箱单关系sql: " + sql);
                }

                return _db.ExecuteNonQuery(sql);
            }
            catch (Exception ex)
            {
                _logger.Error("删除箱单关系数据出错", ex);
            }
            return 0;
        }

        /// <summary>
        /// Inserts all rows in one transaction. If any row fails, the whole batch is rolled back,
        /// logged and the error is rethrown, so the caller can tell that the rows were not
        /// written. A null list throws at the Count check.
        /// </summary>
        public void BatchInsert<T>(IList<T> datas) where T : class
        {
            // An empty list returns before any connection is opened.
            if (datas.Count == 0) return;

            Type type = typeof(T);
            // The table name comes from DBHelper and the columns from GetInsertableProperties, so
            // every insertable property name must be a column of that table.
            string tableName = _db.GetTableName(type);
            var properties = GetInsertableProperties(type);
            this._logger.Info($"开始批量插入{tableName}，共{datas.Count}条记录");

            using (var connection = _db.CreteConnection())
            {
                connection.Open();
                // One transaction covers every row, so the batch is written completely or not at
                // all.
                using var transaction = connection.BeginTransaction();
                try
                {
                    // The same command text is reused for every row, and only the parameter values
                    // change.
                    var (commandText, _) = BuildInsertCommand(type, properties);
                    using var cmd = new SQLiteCommand(commandText, connection, transaction);
                    foreach (var data in datas)
                    {
                        // Clearing the parameters first keeps the previous row's values from
                        // staying on the reused command.
                        cmd.Parameters.Clear();
                        foreach (var prop in properties)
                        {
                            // Null property values are bound as DBNull so that they are stored as
                            // SQL NULL.
                            var value = prop.GetValue(data) ?? DBNull.Value;
                            cmd.Parameters.AddWithValue("@" + prop.Name, value);
                        }
                        cmd.ExecuteNonQuery();
                    }

                    transaction.Commit();
                }
                catch (Exception ex)
                {
                    transaction.Rollback();
                    this._logger.Error(ex, $"批量插入{tableName}失败");
                    throw;
                }
                finally
                {
                    // The connection is closed on both success and failure, before the using block
                    // disposes it.
                    connection.Close();
                }
            }
        }

        private (string SQL, IEnumerable<PropertyInfo> Properties) BuildInsertCommand(Type type, List<PropertyInfo> properties)
        {
            var colBuilder = new System.Text.StringBuilder();
            var valBuilder = new System.Text.StringBuilder();

            foreach (var prop in properties)
            {
                colBuilder.Append(prop.Name + ",");
                valBuilder.Append("@" + prop.Name + ",");
            }
            // Drops the trailing comma that the loop leaves after the last column and parameter.
            colBuilder.Length--;
            valBuilder.Length--;

            return (
                $"INSERT OR REPLACE INTO {_db.GetTableName(type)} ({colBuilder}) VALUES ({valBuilder})",
                properties
            );
        }

        /// <summary>
        /// Picks the public instance properties that map to columns. Collection types are skipped,
        /// but string is kept even though it implements IEnumerable. For example, a
        /// List&lt;long&gt; property and a byte[] property are both left out, while a string
        /// property is included.
        /// </summary>
        private List<PropertyInfo> GetInsertableProperties(Type type)
        {
            return type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => !typeof(System.Collections.IEnumerable).IsAssignableFrom(p.PropertyType) || p.PropertyType == typeof(string))
                .ToList();
        }

        /// <summary>
        /// 获取所有多规格信息
        /// </summary>
        /// <param name="totalCount"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <returns></returns>
        public List<MultiSpecProductInfo> GetAllMultiSpecInfos(out int totalCount, int pageSize, int pageIndex)
        {
            totalCount = 0;
            // Counts groups (master specs), not contact rows, so the total agrees with the grouped
            // page.
            totalCount = GetProductMultiSpecCount();

            // Returns one row per master spec. The derived table s aggregates, per masterSpecId,
            // the live type-2 rows of this store: the slave count, the comma-joined slave spec ids
            // and the sum of slaveNum. For master 10 with slaves 20 and 21 at slaveNum 0, this
            // gives SlaveCount 2, SlaveSpecIds "20,21" and SlaveSumCount 0. The outer GROUP BY
            // folds the master's contact rows into one row. The specType condition sits on the
            // join and not in the WHERE clause, so an unflagged master is still listed, with a
            // null MasterSpecType.
            string sql = $@"SELECT ppc.id,ppc.storeId,ppc.type,
                            -- 主商品信息
                            ppc.masterId,ppc.MasterSpecId,p.pName AS MasterName,p.barCode AS MasterBarCode,p.coverImageAddress AS MasterGoodsImage,p.WeightWay as MasterWeightWay,p.pType AS MasterPType,
                            ps.salePrice AS MasterSalePrice,pu.puName AS MasterUnit,pe.specType AS MasterSpecType,
                            s.slaveCount AS SlaveCount,s.slaveSpecIds AS SlaveSpecIds,s.totalSlaveNum AS SlaveSumCount
                        FROM
                            pos_product_contact ppc
                            -- 主商品关联
                            LEFT JOIN pos_product_store_relation ps ON ps.specId = ppc.masterSpecId
                            LEFT JOIN pos_product p ON ppc.masterId = p.id
                            LEFT JOIN pos_product_unit pu ON pu.id = p.unitId
                            LEFT JOIN pos_product_extra pe ON ps.specId = pe.specId AND pe.specType = 2
                            JOIN (
                                SELECT  masterSpecId,COUNT(slaveSpecId) AS slaveCount,GROUP_CONCAT(slaveSpecId) AS slaveSpecIds, -- 所有子商品规格ID列表
                                    SUM(slaveNum) AS totalSlaveNum -- 子商品总数量
                                FROM
                                    pos_product_contact
                                WHERE
                                    dataStatus != 99 AND storeId={Global.UserInfo.user_info.storeId} 
                                    AND type = 2 -- 只查询状态正常的记录
                                GROUP BY masterSpecId
                            ) s ON s.masterSpecId = ppc.masterSpecId
                        WHERE
                            ppc.dataStatus != 99 AND ps.storeId={Global.UserInfo.user_info.storeId} AND ppc.type = 2 
                        GROUP BY
                            ppc.storeId,ppc.masterId, ppc.MasterSpecId
                        order by ppc.modifyDate desc LIMIT {pageSize} OFFSET {(pageIndex - 1) * pageSize}";
            return _db.SelectList<MultiSpecProductInfo>(sql);
        }

        /// <summary>
        /// Wraps the grouped query in COUNT(*), so a master with several slave rows counts once:
        /// the example above with two contact rows counts as 1.
        /// </summary>
        public int GetProductMultiSpecCount()
        {
            string sql = $@"SELECT COUNT(*) from (select ppc.id
                        FROM
                            pos_product_contact ppc
                            -- 主商品关联
                            LEFT JOIN pos_product_store_relation ps ON ps.specId = ppc.masterSpecId
                            LEFT JOIN pos_product p ON ppc.masterId = p.id
                            LEFT JOIN pos_product_unit pu ON pu.id = p.unitId
                            LEFT JOIN pos_product_extra pe ON ps.specId = pe.specId AND pe.specType = 2
                            JOIN (
                                SELECT  masterSpecId,COUNT(slaveSpecId) AS slaveCount,GROUP_CONCAT(slaveSpecId) AS slaveSpecIds, -- 所有子商品规格ID列表
                                    SUM(slaveNum) AS totalSlaveNum -- 子商品总数量
                                FROM
                                    pos_product_contact
                                WHERE
                                    dataStatus != 99 AND storeId={Global.UserInfo.user_info.storeId} 
                                    AND type = 2 -- 只查询状态正常的记录
                                GROUP BY masterSpecId
                            ) s ON s.masterSpecId = ppc.masterSpecId
                        WHERE
                            ppc.dataStatus != 99 AND ps.storeId={Global.UserInfo.user_info.storeId} AND ppc.type = 2 
                        GROUP BY
                            ppc.storeId,ppc.masterId, ppc.MasterSpecId) ";
            return _db.SelectCount(sql);
        }

        /// <summary>
        /// 多规格新增
        /// </summary>
        /// <param name="info"></param>
        /// <param name="concatIds"></param>
        /// <returns></returns>
        public int AddMultiSpecInfo(MultiSpecProductInfo info, List<SpecCreateOrUpdateResp> concatIds)
        {
            // A null info does nothing and returns 0, without running any SQL.
            if (info == null)
            {
                return 0;
            }

            string sql = string.Empty;
            // Flags the master spec as specType 2 and every slave spec as specType 1 for the
            // current store. SlaveSpecIds is a single comma-joined string, which ToSafeIdList
            // reduces to numeric ids.
            sql += $"update {DBTabels.PosProductExtra} set specType=2 where specId={info.MasterSpecId} and storeId={Global.UserInfo.user_info.storeId}; ";
            sql += $"update {DBTabels.PosProductExtra} set specType=1 where specId in({ToSafeIdList(new[] { info.SlaveSpecIds })}) and storeId={Global.UserInfo.user_info.storeId}; ";

            // The flags are written first, and the contact rows are inserted only when this update
            // reports more than zero affected rows.
            int result = _db.ExecuteNonQuery(sql);
            if (result > 0)
            {
                List<PosProductContact> posProductContacts = new List<PosProductContact>();
                // With a null or empty slave list no rows are built, BatchAdd returns early, and
                // only the flags change.
                if (info.SlaveProductList != null && info.SlaveProductList.Any())
                {
                    foreach (SelectProductModelDto slaveProduct in info.SlaveProductList)
                    {
                        PosProductContact posProductContact = new PosProductContact();
                        posProductContact.TenantId = Global.UserInfo.user_info.tenantId;
                        posProductContact.StoreId = Global.UserInfo.user_info.storeId;
                        posProductContact.MasterId = info.MasterId;
                        posProductContact.MasterSpecId = info.MasterSpecId;
                        posProductContact.MasterType = 3; // 多规格
                        posProductContact.CreateUser = Global.UserInfo.accountName;
                        posProductContact.CreateDate = DateTime.Now;
                        posProductContact.ModifyDate = DateTime.Now;
                        posProductContact.DataStatus = 1;
                        posProductContact.Type = 2; // 表示多规格
                        posProductContact.Version = 0;
                        // A slave with Id 0 is matched by its ProductId instead. The stored
                        // SlaveId below uses the same resolved id.
                        long slaveId = slaveProduct.Id == 0 ? slaveProduct.ProductId : slaveProduct.Id;
                        // A concatIds entry whose SlaveId matches supplies the contact Id, so the
                        // local row carries the same id as the service's record. Otherwise
                        // IdWorker generates a new one. concatIds must not be null whenever there
                        // are slaves, because Find is called on it.
                        SpecCreateOrUpdateResp conctact = concatIds.Find(i => i.SlaveId.ToLong() == slaveId);
                        if (conctact != null)
                        {
                            posProductContact.Id = conctact.Id.ToLong();
                        }
                        else
                        {
                            posProductContact.Id = IdWorker.Instance.nextId();
                        }
                        posProductContact.SlaveId = slaveId;
                        posProductContact.SlaveSpecId = slaveProduct.SpecId;
                        posProductContact.SlaveType = 3; // 多规格
                        // Multi-spec rows are stored with slaveNum 0, so SlaveSumCount in the list
                        // sums these zeros.
                        posProductContact.SlaveNum = Decimal.Zero;
                        posProductContacts.Add(posProductContact);
                    }
                }

                // BatchAdd runs on its own connection and transaction, separate from the flag
                // update above. If it fails, the flags stay set while the rows are missing, and
                // the error is passed on to the caller.
                this.BatchAdd<PosProductContact>(posProductContacts);
            }

            // The result is the flag update's count, not the number of contact rows inserted.
            return result;
        }

        /// <summary>
        /// 简化的泛型批量插入方法
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="datas"></param>
        private void BatchAdd<T>(List<T> datas) where T : class
        {
            // Same pattern as BatchInsert: one transaction, and on failure a rollback that is
            // logged and rethrown. Null or empty input is skipped.
            if (datas == null || datas?.Count <= 0) return;

            // The table name and the columns come from the element type, as in BatchInsert, so
            // PosProductContact's property names must match the contact table's columns.
            Type type = typeof(T);
            string tableName = _db.GetTableName(type);
            var properties = GetInsertableProperties(type);
            _logger.Info($"开始插入多规格关系数据，共{datas.Count}条记录");

            using (var connection = _db.CreteConnection())
            {
                connection.Open();
                using var transaction = connection.BeginTransaction();
                try
                {
                    var (commandText, _) = BuildInsertCommand(type, properties);
                    using var cmd = new SQLiteCommand(commandText, connection, transaction);
                    foreach (var data in datas)
                    {
                        cmd.Parameters.Clear();
                        foreach (var prop in properties)
                        {
                            var value = prop.GetValue(data) ?? DBNull.Value;
                            cmd.Parameters.AddWithValue("@" + prop.Name, value);
                        }
                        cmd.ExecuteNonQuery();
                    }

                    transaction.Commit();
                }
                catch (Exception ex)
                {
                    transaction.Rollback();
                    this._logger.Error(ex, $"多规格关系数据批量插入{tableName}失败");
                    throw;
                }
                finally
                {
                    connection.Close();
                }
            }
        }

        /// <summary>
        /// 编辑多规格信息
        /// </summary>
        /// <param name="multiSpecInfo"></param>
        /// <param name="concatIds"></param>
        /// <param name="oldMasterSpecId"></param>
        /// <param name="oldSlaveSpecId"></param>
        /// <returns></returns>
        public int EditMultiSpecInfo(MultiSpecProductInfo multiSpecInfo, List<SpecCreateOrUpdateResp> concatIds, long oldMasterSpecId, string oldSlaveSpecId)
        {
            // Replaces a multi-spec group: all type-2 rows of the old master are deleted, specType
            // is cleared on the old master and slave ids, and AddMultiSpecInfo then writes the new
            // state. The add runs only if the delete step reports affected rows, and the return
            // value is that delete count. An exception from the add, including a rethrow from
            // BatchAdd, is caught here, logged, and turned into 0, while the delete that already
            // ran stays in effect.
            try
            {
                string delSql = BuildMultiSpecSQL(multiSpecInfo, 1, oldMasterSpecId, oldSlaveSpecId);
                int result = _db.ExecuteNonQuery(delSql);
                if (result > 0)
                {
                    AddMultiSpecInfo(multiSpecInfo, concatIds);
                }
                return result;
            }
            catch (Exception ex)
            {
                _logger.Error("编辑箱单关系数据出错", ex);
            }

            return 0;
        }

        /// <summary>
        /// 单个删除
        /// </summary>
        /// <param name="multiSpecProductInfo"></param>
        /// <returns></returns>
        public int DeleteMultiSpec(MultiSpecProductInfo multiSpecProductInfo)
        {
            // Type 99 removes the group using the info's own MasterSpecId and SlaveSpecIds, not
            // separately passed old values.
            try
            {
                string sql = BuildMultiSpecSQL(multiSpecProductInfo, type: 99);
                if (ApplicationConfig.Debug.IsPrintSql)
                {
                    _logger.Info("删除多规格关系sql: " + sql);
                }
                return _db.ExecuteNonQuery(sql);
            }
            catch (Exception ex)
            {
                _logger.Error("删除多规格关系数据出错", ex);
            }
            return 0;
        }

        /// <summary>
        /// Type 1 uses the passed old ids and type 99 uses the info's current ids. Any other type
        /// gives an empty string. The delete is keyed by master spec with type=2, so pack rows
        /// (type 1) on the same master are left untouched. One update clears specType on the master
        /// and all slaves through the OR.
        /// </summary>
        private string BuildMultiSpecSQL(MultiSpecProductInfo info, int type, long oldMasterSpecId = 0, string oldSlaveSpecId = null)
        {
            string sql = string.Empty;
            switch (type)
            {
                case 1:
                    sql += $"Delete From {DBTabels.PosProductContact} Where masterSpecId = {oldMasterSpecId} and type=2 and storeId={Global.UserInfo.user_info.storeId};";
                    sql += $"update {DBTabels.PosProductExtra} set specType=0 where (specId={oldMasterSpecId} or specId in({ToSafeIdList(new[] { oldSlaveSpecId })})) and storeId={Global.UserInfo.user_info.storeId}; ";
                    break;
                case 99:
                    sql += $"Delete From {DBTabels.PosProductContact} Where masterSpecId = {info.MasterSpecId} and type=2 and storeId={Global.UserInfo.user_info.storeId};";
                    sql += $"update {DBTabels.PosProductExtra} set specType=0 where (specId={info.MasterSpecId} or specId in({ToSafeIdList(new[] { info.SlaveSpecIds })})) and storeId={Global.UserInfo.user_info.storeId}; ";
                    break;
                default: break;
            }
            return sql;
        }

        /// <summary>
        /// 批量删除
        /// </summary>
        /// <param name="multiSpecProductIds"></param>
        /// <param name="masterSpecIds"></param>
        /// <param name="slaveSpecIds"></param>
        /// <returns></returns>
        public int BatchDeleteMultiSpec(List<string> multiSpecProductIds, List<long> masterSpecIds, List<string> slaveSpecIds)
        {
            // Deletion and the flag resets are keyed by spec ids. Each slave string may itself be
            // comma-joined and is flattened: ["20,21","30"] gives "20,21,30". A null masterSpecIds
            // throws in string.Join before the try block.
            string masterIds = string.Join(",", masterSpecIds);
            string slaveIds = ToSafeIdList(slaveSpecIds);
            string sql = string.Empty;
            try
            {
                sql += $"Delete From {DBTabels.PosProductContact} Where masterSpecId in({masterIds}) and type=2 and storeId={Global.UserInfo.user_info.storeId};";
                sql += $"update {DBTabels.PosProductExtra} set specType=0 where specId in({masterIds}) and storeId={Global.UserInfo.user_info.storeId}; ";
                sql += $"update {DBTabels.PosProductExtra} set specType=0 where specId in({slaveIds}) and storeId={Global.UserInfo.user_info.storeId}; ";

                if (ApplicationConfig.Debug.IsPrintSql)
                {
                    _logger.Info("批量删除多规格关系sql: " + sql);
                }

                return _db.ExecuteNonQuery(sql);
            }
            catch (Exception ex)
            {
                _logger.Error("批量删除多规格关系数据出错", ex);
            }
            return 0;
        }

        #region 商品箱单关系
        /// <summary>
        /// 开启/关闭分包
        /// </summary>
        /// <returns></returns>
        public async Task<ProductResBase<string>> AutoUnpackSwitch(OpenProductAutoPackSwitchReq model)
        {
            // The model is sent as JSON under data, with a new 32-character hyphen-free trace_no
            // on every call. UnifySignTool signs the dictionary, which is then serialised as the
            // request body.
            var newObj = UnifySignTool.UnifyAddSign(new Dictionary<string, string>()
            {
                { "api_ver","131" },
                { "data",model.ToJson() },
                { "sign_type","2" },
                { "terminal_no", PosInfo.TerminalNo },
                { "trace_no", Guid.NewGuid().ToString("N")},
                { "user_id",Global.UserInfo.userId.ToString()},
            });
            // The login token goes in the Authorization header as it is, with no scheme prefix
            // added here.
            var headers = new Dictionary<string, string>
            {
                {"Authorization",Global.UserInfo.loginToken }
            };
            var json = Newtonsoft.Json.JsonConvert.SerializeObject(newObj);

            // Goes through the injected HttpRequest wrapper instead of MiveDorHttpClient, so
            // empty-response handling is whatever that wrapper does.
            return await _httpRequest.RequestAsync<ProductResBase<string>>(HttpMethod.Post,
                UrlHelper.CreateUrl(ApplicationConfig.GoodsAddress, "/open/product/contact/autoUnpackSwitch"), json, headers);
        }

        /// <summary>
        /// 发送列表查询请求并解析响应
        /// </summary>
        /// <typeparam name="TRequest">请求模型类型</typeparam>
        /// <typeparam name="TResult">结果类型</typeparam>
        /// <param name="apiPath">API路径</param>
        /// <param name="model">请求模型</param>
        /// <param name="responseParser">响应解析函数</param>
        /// <returns>解析后的结果</returns>
        private async Task<TResult> SendListRequest<TRequest, TResult>(
           string apiPath,
           TRequest model,
           Func<string, ProductResBase, TResult> responseParser)
        {
            // Sends the same signed envelope as the other remote calls and hands the raw JSON to a
            // caller-supplied parser. An empty response returns default(TResult), which is null
            // for the reference result types used here. Callers therefore get null rather than a
            // failure object, unlike SendPackRequest.
            var signedParams = UnifySignTool.UnifyAddSign(
                new Dictionary<string, string>
                {
                    { "api_ver","131"},
                    { "data",model.ToJson()},
                    { "sign_type", "2" },
                    { "terminal_no", PosInfo.TerminalNo },
                    { "trace_no", Guid.NewGuid().ToString("N") },
                    { "user_id", Global.UserInfo.userId.ToString() }
                }
            );

            var headers = new Dictionary<string, string>
                {
                    {"Authorization", Global.UserInfo.loginToken}
                };

            string jsonRequest = Newtonsoft.Json.JsonConvert.SerializeObject(signedParams);
            string url = UrlHelper.CreateUrl(ApplicationConfig.GoodsAddress, apiPath);

            string jsonResult = await MiveDorHttpClient.SendAsync(HttpMethod.Post, url, jsonRequest, headers);
            if (string.IsNullOrEmpty(jsonResult))
            {
                return default(TResult);
            }

            // The body is parsed twice: once here into the base type for the shared Code, Success,
            // Message and trace_no fields, and once in the parser for the typed payload. A body
            // that is not a JSON object makes Parse throw, and the exception reaches the caller
            // uncaught.
            var baseRes = Newtonsoft.Json.Linq.JObject.Parse(jsonResult).ToObject<ProductResBase>();
            return responseParser(jsonResult, baseRes);
        }

        /// <summary>
        /// 发送箱单请求并解析响应
        /// </summary>
        /// <typeparam name="T">请求模型类型</typeparam>
        /// <param name="apiPath">API路径</param>
        /// <param name="requestModel">请求模型</param>
        /// <returns>箱单响应结果</returns>
        private async Task<ProductResBase<string>> SendPackRequest<T>(string apiPath, T requestModel)
        {
            // Used by the endpoints whose payload is a string. It sends the same signed envelope
            // as SendListRequest but turns an empty response into an unsuccessful result with a
            // message, so callers always get an object.
            var signedParams = UnifySignTool.UnifyAddSign(
             new Dictionary<string, string>
                {
                    { "api_ver","131"},
                    { "data",requestModel.ToJson() },
                    { "sign_type", "2" },
                    { "terminal_no", PosInfo.TerminalNo },
                    { "trace_no", Guid.NewGuid().ToString("N") },
                    { "user_id", Global.UserInfo.userId.ToString() }
                }
            );

            var headers = new Dictionary<string, string>
                {
                    { "Authorization", Global.UserInfo.loginToken}
                };
            string jsonRequest = Newtonsoft.Json.JsonConvert.SerializeObject(signedParams);
            string url = UrlHelper.CreateUrl(ApplicationConfig.GoodsAddress, apiPath);
            string jsonResult = await MiveDorHttpClient.SendAsync(HttpMethod.Post, url, jsonRequest, headers);
            if (string.IsNullOrEmpty(jsonResult))
            {
                return new ProductResBase<string>()
                {
                    Success = false,
                    Message = "响应内容为空，请检查服务"
                };
            }
            // A non-empty body is deserialised directly as ProductResBase<string>, with no parser
            // step.
            return Newtonsoft.Json.Linq.JObject.Parse(jsonResult).ToObject<ProductResBase<string>>();
        }
        #endregion

        #region 箱单关系维护
        /// <summary>
        /// 箱单列表
        /// </summary>
        /// <returns></returns>
        public  async Task<ProductResBase<List<PackageRecordListResp>>> ListOfPackingList(ProductRelationListReq model)
        {
            // The parser copies the shared status fields and takes Records from the typed payload.
            // When ActualData is missing it uses an empty list, so Data is never null once a body
            // has arrived.
            return await SendListRequest(
                apiPath: "/open/product/contact/contractList",
                model: model,
                responseParser: (jsonResult, baseRes) =>
                {
                    var resp = jsonResult.GetObject<RecordListResp>();
                    return new ProductResBase<List<PackageRecordListResp>>()
                    {
                        Code = baseRes.Code,
                        Success = baseRes.Success,
                        Message = baseRes.Message,
                        trace_no = baseRes.trace_no,
                        Data = resp.ActualData?.Records ?? new List<PackageRecordListResp>()
                    };
                });
        }

        /// <summary>
        /// 多规格列表
        /// </summary>
        /// <returns></returns>
        public async Task<ProductResBase<List<SpecRecordListResp>>> MultiSpecificationList(ProductRelationListReq model)
        {
            // Same shape as ListOfPackingList, but with the spec-list endpoint and record type.
            return await SendListRequest(
                apiPath: "/open/product/contact/specList",
                model: model,
                responseParser: (jsonResult, baseRes) =>
                {
                    var resp = jsonResult.GetObject<MultiSpecificationModel>();
                    return new ProductResBase<List<SpecRecordListResp>>()
                    {
                        Code = baseRes.Code,
                        Success = baseRes.Success,
                        Message = baseRes.Message,
                        trace_no = baseRes.trace_no,
                        Data = resp.ActualData?.Records ?? new List<SpecRecordListResp>()
                    };
                });
        }

        /// <summary>
        /// 新建箱单
        /// </summary>
        /// <returns></returns>
        public async Task<ProductResBase<string>> AddProductPack(AddProductPackReq model)
        {
            // Creating and updating a pack share one endpoint, so the request model alone tells
            // the service which one is meant.
            return await SendPackRequest("/open/product/contact/createOrUpdate", model);
        }

        /// <summary>
        /// 手动拆包
        /// </summary>
        /// <returns></returns>
        public async Task<ProductResBase<string>> ManualUnpacking(OpenProductPackReq model)
        {
            return await SendPackRequest("/open/product/contact/unpack", model);
        }

        /// <summary>
        /// 删除箱单
        /// </summary>
        /// <returns></returns>
        public async Task<ProductResBase<string>> DeletePacking(DeleteContractReq model)
        {
            return await SendPackRequest("/open/product/contact/deleteContact", model);
        }

        /// <summary>
        /// 分包并售卖商品
        /// </summary>
        /// <returns></returns>
        public async Task<ProductResBase<OpenProductUnPackResp>> UnboxingAndSellingGoods(OpenProductUnPackToSaleReq model)
        {
            // The result is a single object rather than a list, but it still goes through
            // SendListRequest. An empty response therefore yields null, and a missing payload
            // yields an empty OpenProductUnPackResp.
            return await SendListRequest(
                apiPath: "/open/product/contact/unpackToSale",
                model: model,
                responseParser: (obj, baseRes) =>
                {
                    var resp = obj.GetObject<SellingGoodsModel>();
                    return new ProductResBase<OpenProductUnPackResp>()
                    {
                        Code = baseRes.Code,
                        Success = baseRes.Success,
                        Message = baseRes.Message,
                        trace_no = baseRes.trace_no,
                        Data = resp.ActualData ?? new OpenProductUnPackResp()
                    };
                });
        }

        /// <summary>
        /// 多规格维护-删除
        /// </summary>
        /// <returns></returns>
        public async Task<ProductResBase<string>> DeleteMultiSpec(DeleteSpecReq model)
        {
            return await SendPackRequest("/open/product/contact/deleteSpec", model);
        }

        /// <summary>
        /// 整箱上柜
        /// </summary>
        /// <returns></returns>
        public async Task<ProductResBase<string>> ContainerConsolidation(OpenProductPackReq model)
        {
            return await SendPackRequest("/open/product/contact/pack", model);
        }

        /// <summary>
        /// Uses the same signed envelope but goes through the injected HttpRequest and reads a
        /// ProductStockResBase. Its SpecCreateOrUpdateResp is the type AddMultiSpecInfo and
        /// EditMultiSpecInfo match by SlaveId to reuse contact ids.
        /// </summary>
        public async Task<ProductStockResBase<SpecCreateOrUpdateResp>> MultiSpecCreateOrUpdate(SpecCreateOrUpdateReq model)
        {
            var signedParams = UnifySignTool.UnifyAddSign(
           new Dictionary<string, string>
           {
                    { "api_ver","131" },
                    { "data",model.ToJson() },
                    { "sign_type", "2" },
                    { "terminal_no", PosInfo.TerminalNo },
                    { "trace_no", Guid.NewGuid().ToString("N") },
                    { "user_id", Global.UserInfo.userId.ToString() }
           }
        );

            var headers = new Dictionary<string, string>
           {
                    {"Authorization", Global.UserInfo.loginToken}
           };
            string jsonRequest = Newtonsoft.Json.JsonConvert.SerializeObject(signedParams);
            return await _httpRequest.RequestAsync<ProductStockResBase<SpecCreateOrUpdateResp>>(HttpMethod.Post,
                UrlHelper.CreateUrl(ApplicationConfig.GoodsAddress, "/open/product/contact/specCreateOrUpdate"), jsonRequest, headers);
        }
        #endregion
    }
}
