using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Linq;
using System.Text;
using Dapper;
using DapperExtensions;
using DapperExtensions.Mapper;
using MiveDor.Cashier.Common.Config;
using MiveDor.Cashier.Common.Share;
using MiveDor.Cashier.Data.Provider;
using MiveDor.Cashier.Data.Sql;
using MiveDor.Cashier.Infrastructure.Extensions;
using MiveDor.Cashier.Infrastructure.Invocation;
using MiveDor.Cashier.Infrastructure.Logging;
using System.Reflection;
using MiveDor.Cashier.Model;
using Newtonsoft.Json;
using NLog;
using DBHelper = Product.Data.Helper.DBHelper;

namespace MiveDor.Cashier.Data.DAL
{
    /// <summary>
    /// 包含Dapper规范样板SQL的实体基础DAL
    /// </summary>
    public class EntityBaseDAL<T>
        where T : class, new()
    {
        /// <summary>
        /// 用于性能分析的Logger
        /// </summary>
        private static readonly Logger _logger = NLog.LogManager.GetLogger("sqlPerf");

        /// <summary>
        /// 商品库（product.db）的DBHelper；为null时走收银库（pos.db）的静态DbHelper
        /// </summary>
        private readonly DBHelper _db;

        /// <summary>
        /// 收银库（pos.db）的实体DAL
        /// </summary>
        public EntityBaseDAL()
        {
        }

        /// <summary>
        /// 商品模块的实体DAL，表名与连接都取自给定的DBHelper
        /// </summary>
        /// <param name="db">商品库DBHelper</param>
        public EntityBaseDAL(DBHelper db)
        {
            // Once set, this helper decides both the table name in GetTableName and the connection
            // in ExecuteFunc, so one DAL instance never mixes the two databases.
            _db = db;
        }

        #region SQL模板
        /// <summary>
        /// DELETE语句样板，sql形如：delete from Table where id in (1,2)。其中Table为实际表名，带where条件
        /// </summary>
        /// <example>
        /// DeleteTemplate = "delete from Table /**where**/"
        /// </example>
        public string DeleteTemplate
        {
            get
            {
                return "delete from " + GetTableName() + " /**where**/";
            }
        }

        /// <summary>
        /// SELECT语句样板，sql形如：select * from Table where id = 1。其中Table为实际表名，带where条件，可以添加字段选择子句
        /// </summary>
        /// <example>
        /// SelectTemplate = "select * from Table /**where**/"
        /// SelectTemplate = "select top 10 id from Table /**where**/ /**orderby**/"
        /// </example>
        public string SelectTemplate
        {
            get
            {
                // This is the base for every templated read here, paging included, where SqlClause
                // adds the order-by and limit before the template is filled.
                return "select * from " + GetTableName() + " /**where**/";
            }
        }

        /// <summary>
        /// SELECT COUNT语句模板
        /// </summary>
        /// <example>
        /// CountTemplate = "select count(*) from Table /**where**/"
        /// </example>
        public string CountTemplate
        {
            get
            {
                // GetPagedList and GetCount read this query with ExecuteScalar<int>, so the single
                // count(*) value becomes their result.
                return "select count(*) from " + GetTableName() + " /**where**/";
            }
        }

        /// <summary>
        /// 用于判断是否有数据的语句模板，取出第一行的第一列
        /// </summary>
        /// <example>
        /// ExistsTemplate = "select 1 from Table"
        /// ExistsTemplate = "select 1 from Table /**where**/"
        /// </example>
        public string ExistsTemplate
        {
            get
            {
                // ExistsAny reads the first row of this query and only checks whether anything
                // came back.
                return "select 1 from " + GetTableName() + " /**where**/";
            }
        }
        #endregion

        #region 写
        /// <summary>
        /// 新增实体，如果本主键未设置，则默认设置为雪花算法算得的值
        /// </summary>
        /// <param name="entity">实体</param>
        /// <returns>是否成功</returns>
        public bool Insert(T entity)
        {
            try
            {
                // The key property is resolved before the database call, so a generated id is
                // already on the entity when DapperExtensions writes it.
                var keyProperty = GetKeyProperty();
                GenerateIdWhenMissing(entity, keyProperty);
                ExecuteFunc(SqlOperation.Insert, conn =>
                {
                    // The delegate returns 1 rather than Insert's own result, so the debug log
                    // shows one affected row. Insert's return value does not depend on it.
                    conn.Insert(entity);
                    return 1;
                });
                // Reaching here means nothing was thrown. Any failure goes to the catch and is
                // rethrown, so false is never returned.
                return true;
            }
            catch
            {
                // Any exception type is caught. The entity is serialized to JSON for both the
                // local log and ErrorUpload, then the bare throw rethrows the original exception
                // with its stack intact.
                string errorContent = "数据库Insert发生错误，表名：" + GetTableName() + "，写入的数据为：" + JsonConvert.SerializeObject(entity);
                _logger.Error(errorContent);
                ErrorUpload.Upload(errorContent);
                throw;
            }
        }

        /// <summary>
        /// 批量新增
        /// </summary>
        /// <param name="entities"></param>
        /// <exception cref="ArgumentNullException">entities为null</exception>
        public void BatchInsert(IEnumerable<T> entities)
        {
            if (entities == null)
            {
                throw new ArgumentNullException("entities");
            }

            try
            {
                var keyProperty = GetKeyProperty();
                // Every entity gets its missing key filled before the single Insert call, so the
                // ids are set in memory even if the batch write then fails.
                foreach (var entity in entities)
                {
                    GenerateIdWhenMissing(entity, keyProperty);
                }
                ExecuteFunc(SqlOperation.Insert, conn =>
                {
                    conn.Insert(entities);
                    return true;
                });
            }
            catch (SqlException)
            {
                // Only SqlException reaches this log line, and it serializes the whole batch.
                // Other exception types pass through unlogged.
                _logger.Error("批量写入数据库发生错误，写入的数据为：" + JsonConvert.SerializeObject(entities));
                throw;
            }
        }

        /// <summary>
        /// 根据id更新实体
        /// </summary>
        /// <param name="entity"></param>
        public void UpdateById(T entity)
        {
            ExecuteFunc(SqlOperation.Update, conn =>
            {
                // Update's bool is mapped to 1 or 0 so ExecuteFunc can log it as an affected-row
                // count. The value is not returned to the caller.
                if (!conn.Update(entity, null, null, false))
                {
                    return 0;
                }
                return 1;
            });
        }

        /// <summary>
        /// 根据id删除
        /// </summary>
        /// <param name="entity">实体</param>
        /// <returns>删除了记录时返回true，没有匹配的记录时返回false</returns>
        /// <exception cref="ArgumentNullException">entity为null</exception>
        public bool DeleteById(T entity)
        {
            if (entity == null)
            {
                throw new ArgumentNullException("entity");
            }
            // Delete's bool is turned into 1 or 0 so that ExecuteFunc's int? logging sees it and
            // the comparison below can use it.
            var result = ExecuteFunc(SqlOperation.Delete, conn =>
            {
                if (!conn.Delete(entity))
                {
                    return 0;
                }
                return 1;
            });
            // True only when a row matched and was deleted.
            return result > 0;
        }

        /// <summary>
        /// 根据ids删除
        /// </summary>
        /// <param name="ids">要删除的记录的id列表</param>
        public void DeleteByIds(IEnumerable<long> ids)
        {
            // Null or empty id lists return before any SQL is built, so no statement with an empty
            // id list is ever sent.
            if (ids.IsNullOrEmpty())
            {
                return;
            }

            // This delegates to DeleteByWhere, so the ids are written into the SQL text of the
            // DeleteTemplate's where slot rather than passed as parameters.
            DeleteByWhere("id in (" + ids.ToCommaSeparatedString() + ")");
        }

        /// <summary>
        /// 根据条件删除
        /// </summary>
        /// <param name="condition">sql条件对象，如：new {Id = 1}</param>
        /// <returns>是否成功（至少删除了一条记录）</returns>
        /// <exception cref="ArgumentNullException">condition为null</exception>
        public bool DeleteByCondition(object condition)
        {
            if (condition == null)
            {
                throw new ArgumentNullException("condition");
            }
            bool result = false;
            // The bool from Delete<T> is captured in the outer variable because ExecuteFunc's own
            // return value is not used here.
            ExecuteFunc(SqlOperation.Delete, conn =>
            {
                result = conn.Delete<T>(condition);
                if (result)
                {
                    return -1;
                }
                return 0;
            });
            return result;
        }

        /// <summary>
        /// 使用Dapper封装的IPredicate条件删除
        /// </summary>
        /// <param name="predicate">IPredicate谓词，如：Predicates.Field&lt;Blog&gt;(f =&gt; f.Id, Operator.Eq, 1)</param>
        /// <returns>是否成功（至少删除了一条记录）</returns>
        /// <exception cref="ArgumentNullException">predicate为null</exception>
        public bool DeleteByPredicate(IPredicate predicate)
        {
            if (predicate == null)
            {
                throw new ArgumentNullException("predicate");
            }
            bool result = false;
            ExecuteFunc(SqlOperation.Delete, conn =>
            {
                result = conn.Delete<T>(predicate);
                if (result)
                {
                    return -1;
                }
                return 0;
            });
            return result;
        }

        /// <summary>
        /// 根据where条件删除
        /// </summary>
        /// <param name="where">where条件，如：id = 1，为空不删除</param>
        public bool DeleteByWhere(string where)
        {
            // Unlike DeleteByIds, an empty condition throws instead of returning, so a blank
            // string cannot become a delete with no where clause.
            if (where.IsNullOrEmpty())
            {
                throw new ArgumentNullException("where");
            }

            var sql = SqlClause.New().And(where).BuildFromTemplate(DeleteTemplate);
            // Execute returns the affected row count, so true means at least one row was removed.
            return ExecuteFunc(SqlOperation.Delete, conn => conn.Execute(sql)) > 0;
        }

        /// <summary>
        /// 删除该实体所对应的表中的所有数据
        /// </summary>
        public bool DeleteAll()
        {
            // An anonymous object with no properties supplies no condition fields, which is how
            // the whole table is targeted. The bool from DapperExtensions is passed straight
            // through.
            return ExecuteFunc(SqlOperation.Delete, conn => conn.Delete<T>(new { }));
        }
        #endregion

        #region 读
        /// <summary>
        /// 根据id取实体
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public T GetById(long id)
        {
            // Get<T> looks the row up by the mapped key, so id must be a key value. When no row
            // matches, the result is the default, which is null for a class T.
            return ExecuteFunc(SqlOperation.Select, conn => conn.Get<T>(id));
        }

        /// <summary>
        /// 根据where条件取实体
        /// 示例：GetByWhere(where = "id = 1")
        /// </summary>
        /// <param name="where">where条件</param>
        /// <param name="columns">需要选择的列名</param>
        /// <returns>入参无误且查询出结果时返回查询结果实体，否则返回null</returns>
        public T GetByWhere(string where, params string[] columns)
        {
            if (where.IsNullOrEmpty())
            {
                throw new ArgumentNullException("where");
            }

            // The condition and the column list are both added before SelectTemplate is filled.
            // When no columns are passed, the params array is empty.
            var sql = SqlClause.New()
                .And(where)
                .Columns(columns)
                .BuildFromTemplate(SelectTemplate);
            // QueryFirstOrDefault yields null when no row matches, which is the null case the doc
            // comment describes.
            return ExecuteFunc(SqlOperation.Select, conn => conn.QueryFirstOrDefault<T>(sql));
        }

        /// <summary>
        /// 根据condition对象取实体，condition对象的属性解释为等于，如new {Name, Remark}解释为Name=XX and Remark=XX
        /// </summary>
        /// <param name="condition">sql条件对象，如：new {Id = 1}</param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException">condition为null</exception>
        public T GetByCondition(object condition)
        {
            if (condition == null)
            {
                throw new ArgumentNullException("condition");
            }
            // GetList fetches every matching row and FirstOrDefault keeps only the first, so a
            // broad condition still reads all of its matches.
            return ExecuteFunc(SqlOperation.Select, conn => conn.GetList<T>(condition).FirstOrDefault());
        }

        /// <summary>
        /// 根据任意的SQL语句取得结果的第一条记录（query first）
        /// </summary>
        /// <param name="sql">要执行的sql模板，可包含/**where**/或/**orderby**/替换语句，如：select id,name from Table /**where**/</param>
        /// <param name="param">sql参数</param>
        /// <returns>入参无误且查询出结果时返回查询结果实体，否则返回null</returns>
        /// <exception cref="ArgumentNullException">sql为null</exception>
        public T GetBySql(string sql, object param = null)
        {
            // TemplatedSqlBuilder merges the caller's sql with SelectTemplate. The resulting text
            // is also handed to ExecuteFunc so the debug log can show it.
            var rightSql = TemplatedSqlBuilder.BuildSelectSql(sql, SelectTemplate);
            return ExecuteFunc(SqlOperation.Select, conn => conn.QueryFirstOrDefault<T>(rightSql, param), rightSql);
        }

        /// <summary>
        /// 根据Dapper的IPredicate读取实体
        /// </summary>
        /// <param name="predicate"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException">predicate为null</exception>
        public T GetByPredicate(IPredicate predicate)
        {
            if (predicate != null)
            {
                // This follows the same pattern as GetByCondition: every match is listed and only
                // the first is kept.
                return ExecuteFunc(SqlOperation.Select, connection => connection.GetList<T>(predicate).FirstOrDefault());
            }
            throw new ArgumentNullException("predicate");
        }

        /// <summary>
        /// 无条件取出表中全部数据（请注意数据量！）
        /// </summary>
        public List<T> GetAll()
        {
            // A null predicate gives no where clause, so every row in the table is loaded into the
            // list.
            return ExecuteFunc(SqlOperation.Select, conn => conn.GetList<T>(null).AsList());
        }

        /// <summary>
        /// 根据where条件取记录列表
        /// </summary>
        /// <param name="where">where条件条件，如：id=1</param>
        /// <returns>记录列表</returns>
        /// <exception cref="ArgumentNullException">where为null</exception>
        public List<T> GetListByWhere(string where)
        {
            // The SQL is built exactly as in GetList; the two methods differ only in the name of
            // their argument.
            var sql = TemplatedSqlBuilder.BuildSelectSql(where, SelectTemplate);
            return ExecuteFunc(SqlOperation.Select, conn => conn.Query<T>(sql, buffered: true).AsList(), sql);
        }

        /// <summary>
        /// 根据新样板的条件SQL语句取得列表，注意，模板必须是为GetListByCondition(new { Sql = arg, Template = 模板SQL })设计的
        /// </summary>
        /// <param name="sql">要执行的sql模板，可包含/**where**/或/**orderby**/替换语句，如：select id,name from Table /**where**/</param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException">condition为null</exception>
        public List<T> GetList(string sql)
        {
            var fullSql = TemplatedSqlBuilder.BuildSelectSql(sql, SelectTemplate);
            return ExecuteFunc(SqlOperation.Select, conn => conn.Query<T>(fullSql, buffered: true).AsList(), fullSql);
        }

        /// <summary>
        /// 根据任意SQL语句取得列表
        /// </summary>
        /// <param name="sql">要执行的sql语句</param>
        /// <param name="param">sql参数</param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException">sql为null</exception>
        public List<T> GetListBySql(string sql, object param = null)
        {
            // The sql and param go to Dapper unchanged, with no template step. Because no sql is
            // handed to ExecuteFunc, the debug log carries the row count but not the statement.
            return ExecuteFunc(SqlOperation.Select, conn => conn.Query<T>(sql, param, buffered: true).ToList());
        }

        /// <summary>
        /// 根据condition对象取记录列表，condition是匿名对象，如new {Name, Remark}解释为Name=XX and Remark=XX，如GetListByCondition(new {Id=1, Name="张三"})
        /// </summary>
        /// <param name="condition">实体对应的的数据库表达式，用于where</param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException">condition为null</exception>
        public List<T> GetListByCondition(object condition)
        {
            if (condition == null)
            {
                throw new ArgumentNullException("condition");
            }

            return ExecuteFunc(SqlOperation.Select, conn => conn.GetList<T>(condition).ToList());
        }

        /// <summary>
        /// 根据id数组取记录列表
        /// </summary>
        /// <param name="ids">id数组；空表示不查询</param>
        /// <returns></returns>
        public List<T> GetListByIds(IEnumerable<long> ids)
        {
            // GetList receives a where text built from the ids, so these lookups also go through
            // TemplatedSqlBuilder with SelectTemplate. InvocationHelper handles the empty-input
            // case.
            return InvocationHelper.GetListWithEmptyDefault<T, long>(ids, idList => GetList("id in (" + idList.ToCommaSeparatedString() + ")"));
        }

        /// <summary>
        /// DB分页
        /// </summary>
        /// <param name="pageSize">每页记录数</param>
        /// <param name="pageIndex">1开始的页码</param>
        /// <param name="where">where条件</param>
        /// <param name="orderBy">排序方式</param>
        /// <param name="count">符合条件总记录数</param>
        /// <param name="onlyCountWhenFirstPage">是否只在第一页返回总数记录数（其他页返回的是-1）</param>
        /// <returns>自1开始的pageIndex页的记录列表</returns>
        /// <exception cref="ArgumentNullException">pageIndex不在有效范围</exception>
        public List<T> GetPagedList(int pageSize, int pageIndex, string where,
            string orderBy, out int count, bool onlyCountWhenFirstPage = true)
        {
            // One SqlClause carries the where for both the count query and the page query. The
            // count SQL is built before OrderBy and Limit are added, so it counts every matching
            // row, not just one page.
            var sql = SqlClause.New().And(where);
            //如果要求总数
            if ((onlyCountWhenFirstPage && (pageIndex == 1)) || (!onlyCountWhenFirstPage))
            {
                //求总数
                var countSql = sql.BuildFromTemplate(CountTemplate);
                // Example: with the default flag, pageIndex 1 runs this count query, while
                // pageIndex 2 skips it and reports -1. With the flag set to false, every page runs
                // it.
                count = ExecuteFunc(SqlOperation.Count, conn => conn.ExecuteScalar<int>(countSql), countSql);
            }
            else
            {
                count = -1;
            }

            //查数据
            var listSql = sql.OrderBy(orderBy)
                .Limit(pageSize, pageIndex)
                .BuildFromTemplate(SelectTemplate);
            // pageIndex is passed to Limit exactly as given, so Limit receives the 1-based
            // numbering the doc comment describes.
            return ExecuteFunc(SqlOperation.Select, conn => conn.Query<T>(listSql, buffered: true).AsList(), listSql);
        }

        /// <summary>
        /// 分页获取Top
        /// </summary>
        /// <param name="topN">Top N</param>
        /// <param name="where">where条件</param>
        /// <param name="orderBy">排序方式</param>
        /// <returns></returns>
        public List<T> GetTopList(int topN, string where, string orderBy = null)
        {
            //查数据
            var listSql = SqlClause.New().And(where)
                .OrderBy(orderBy)
                .Limit(topN, 1)
                .BuildFromTemplate(SelectTemplate);
            // Limit(topN, 1) asks for the first page of size topN. For example, topN 5 returns at
            // most 5 rows, in orderBy order when one is given.
            return ExecuteFunc(SqlOperation.Select, conn => conn.Query<T>(listSql, buffered: true).AsList(), listSql);
        }

        /// <summary>
        /// 根据Dapper的IPredicate条件读取记录列表
        /// </summary>
        /// <param name="predicate">IPredicate谓词，如：Predicates.Field&lt;Blog&gt;(f =&gt; f.Id, Operator.Eq, 1)</param>
        /// <returns></returns>
        /// <exception cref="ArgumentNullException">predicate为null</exception>
        public List<T> GetListByPredicate(IPredicate predicate)
        {
            if (predicate != null)
            {
                return ExecuteFunc(SqlOperation.Select, connection => connection.GetList<T>(predicate).ToList());
            }
            throw new ArgumentNullException("predicate");
        }

        /// <summary>
        /// 根据where条件取记录数
        /// </summary>
        /// <param name="where">where条件</param>
        /// <returns></returns>
        public int GetCount(string where)
        {
            // Build takes the template and the where text directly instead of going through
            // SqlClause.
            var sql = TemplatedSqlBuilder.Build(CountTemplate, where);
            return ExecuteFunc(SqlOperation.Count, conn => conn.ExecuteScalar<int>(sql), sql);
        }

        /// <summary>
        /// 判断是否存在记录
        /// </summary>
        /// <returns>是否存在</returns>
        public bool ExistsAny()
        {
            var sql = TemplatedSqlBuilder.Build(ExistsTemplate, "");
            // The single column 1 is read as a T, built with an empty condition passed to Build.
            // Only whether a row came back matters: a null result means no row was found.
            return ExecuteFunc(SqlOperation.Select, conn => conn.QueryFirstOrDefault<T>(sql), sql) != null;
        }
        #endregion

        #region 特殊原生SQL执行
        /// <summary>
        /// 执行sql语句
        /// </summary>
        /// <param name="sql">原生sql</param>
        /// <returns></returns>
        public int ExecuteNonQuery(string sql)
        {
            // This delegates with null parameters. The performance log shows the operation as
            // Unspecified.
            return ExecuteNonQuery(sql, null);
        }

        /// <summary>
        /// 执行sql语句
        /// </summary>
        /// <param name="sql">原生sql</param>
        /// <param name="param">sql参数</param>
        /// <returns></returns>
        public int ExecuteNonQuery(string sql, object param)
        {
            if (sql.IsNullOrEmpty())
            {
                throw new ArgumentNullException("sql");
            }
            // Execute returns the affected row count, which ExecuteFunc also logs through its int?
            // branch.
            return ExecuteFunc(SqlOperation.Unspecified, conn => conn.Execute(sql, param), sql);
        }
        #endregion

        #region 通行方法
        /// <summary>
        /// 根据实体类型获取可用的数据库表名字符串（不带前缀）
        /// </summary>
        /// <returns></returns>
        private string GetTableName()
        {
            // ExecuteFunc makes the same _db check to pick the connection, which keeps the table
            // name and the database aligned.
            return _db != null ? _db.GetTableName<T>() : DbHelper.GetTableName<T>();
        }

        /// <summary>
        /// 执行带返回值的带写错误日志和性能分析功能的数据库访问，执行前必须先打开数据库连接熔断器，不接受ADO.NET事务
        /// </summary>
        /// <returns></returns>
        private R ExecuteFunc<R>(SqlOperation operation, Func<IDbConnection, R> func, string sql = null)
        {
            // The stopwatch exists only when debug logging is on, and the same flag guards the
            // call that stops and logs it.
            Stopwatch sw = null;
            if (_logger.IsDebugEnabled)
            {
                sw = new Stopwatch();
                sw.Start();
            }

            R result = default(R);
            if (_db != null)
            {
                // ExecuteAction takes an action with no return value, so the result is captured
                // into result through the closure. If the helper throws, the exception propagates
                // and nothing is logged.
                _db.ExecuteAction(conn => { result = func(conn); });
            }
            else
            {
                DbHelper.ExecuteAction(conn => { result = func(conn); });
            }

            if (_logger.IsDebugEnabled)
            {
                // The result is probed twice: list results report a row count, and int results
                // report an affected-row count. Other types, such as bool or a single entity,
                // report neither.
                StopPerformanceMonitorAndLog(sw, operation, sql,
                    result as IList<T>, result as int?);
            }
            return result;
        }

        /// <summary>
        /// 停止性能监控并根据相应参数生成性能日志输出
        /// </summary>
        /// <param name="stopwatch"></param>
        /// <param name="operation"></param>
        /// <param name="sql"></param>
        /// <param name="resultList"></param>
        /// <param name="affectedRows"></param>
        private void StopPerformanceMonitorAndLog(Stopwatch stopwatch, SqlOperation operation,
            string sql = null, IList<T> resultList = null, int? affectedRows = null)
        {
            stopwatch.Stop();

            // Debug logging is checked again, and ApplicationConfig.LogSql must also be on, so a
            // call can be timed without a line being written.
            if (_logger.IsDebugEnabled && ApplicationConfig.LogSql)
            {
                //格式：SQL性能分析--耗时：***ms，Select/Insert/Update/Delete XX表，返回记录数：XXX（Select时）/受影响行数：XX（Update/Delete时），sql:XX
                StringBuilder logBuilder = new StringBuilder();
                // Example line: SQL性能分析--耗时：12ms，Select Table，返回记录数：3，sql: select * from Table
                // where id = 1.
                logBuilder.Append("SQL性能分析--耗时：").Append(stopwatch.ElapsedMilliseconds).Append("ms");
                logBuilder.Append("，").Append(operation).Append(" ").Append(GetTableName());
                if (resultList != null)
                {
                    logBuilder.Append("，返回记录数：").Append(resultList.Count);
                }
                if (affectedRows != null)
                {
                    logBuilder.Append("，受影响行数：").Append(affectedRows);
                }
                if (sql.IsNotNullAndEmpty())
                {
                    logBuilder.Append("，sql: ").Append(sql);
                }
                _logger.Debug(logBuilder.ToString());
            }
        }

        /// <summary>
        /// 当主键未设置时，根据主键类型用雪花算法初始化
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="keyProperty"></param>
        private void GenerateIdWhenMissing(T entity, PropertyInfo keyProperty)
        {
            //主键是long
            if (keyProperty.PropertyType == typeof(long))
            {
                // For long keys, 0 counts as unset, and any non-zero value, negatives included, is
                // kept. Keys of any type other than long or string are left untouched.
                if ((long)keyProperty.GetValue(entity, null) == 0)
                {
                    keyProperty.SetValue(entity, IdWorker.Instance.nextId(), null);
                }
            }
            //主键是字符串
            else if (keyProperty.PropertyType == typeof(string))
            {
                // For string keys, null or empty counts as unset, and the generated number is
                // stored as its decimal text.
                if ((keyProperty.GetValue(entity, null) as string).IsNullOrEmpty())
                {
                    keyProperty.SetValue(entity, IdWorker.Instance.nextId().ToString(), null);
                }
            }
        }

        /// <summary>
        /// 获取对象实体类中的主键属性
        /// </summary>
        /// <returns></returns>
        private PropertyInfo GetKeyProperty()
        {
            // This takes the first mapped property whose KeyType is anything other than NotAKey.
            // With several key properties, only that first one is used for id generation.
            return DapperExtensions.DapperExtensions.GetMap<T>().Properties.Find(o => o.KeyType != KeyType.NotAKey).PropertyInfo;
        }
        #endregion
    }
}
