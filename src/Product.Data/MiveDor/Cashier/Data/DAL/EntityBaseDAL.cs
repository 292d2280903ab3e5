/*
 * Generic data access for one mapped entity type T. It uses DapperExtensions for key-based and
 * object-based operations, and plain Dapper for SQL text built from the table templates and
 * SqlClause. Every public operation hands a lambda to ExecuteFunc, which runs it on the connection
 * DBHelper.ExecuteAction supplies and carries the lambda's result back. Inserts first find the
 * mapped key property and fill a missing long or string key from IdWorker, so callers may pass
 * entities without an id. Write failures in Insert and BatchInsert are logged with the serialized
 * data and then rethrown.
 */
using Dapper;
using DapperExtensions;
using Newtonsoft.Json;
using NLog;
using Product.Data;
using Product.Data.Helper;
using Product.Data.Sql;
using Product.Infrastructure.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using static DapperExtensions.DapperExtensions;

namespace MiveDor.Cashier.Data.DAL
{
    /// <summary>
    /// T must be a class with a parameterless constructor and a DapperExtensions map; the table
    /// name is resolved through DBHelper and the key through GetMap.
    /// </summary>
    public class EntityBaseDAL<T> where T : class, new()
    {
        /// <summary>
        /// GetPagedList returns this in count when it skips the count query; the condition and
        /// predicate deletes also return it from their lambdas.
        /// </summary>
        private const int NoneInt = -1;
        /// <summary>
        /// Insert and BatchInsert write their error entries to the logger named sqlPerf.
        /// </summary>
        private static readonly Logger _logger = LogManager.GetLogger("sqlPerf");
        private readonly DBHelper _db;

        public EntityBaseDAL(DBHelper db)
        {
            _db = db;
        }

        #region 通用自定义SQL方式
        public string DeleteTemplate { get { return "delete from " + GetTableName() + " /**where**/"; } }
        public string SelectTemplate { get { return "select * from " + GetTableName() + " /**where**/"; } }
        public string CountTemplate { get { return "select count(*) from " + GetTableName() + " /**where**/"; } }
        public string ExistsTemplate { get { return "select 1 from " + GetTableName() + " /**where**/"; } }
        #endregion

        #region 写入数据

        /// <summary>
        /// 增加记录，如果Id（设置了IsKey）属性为null或类型默认值，则自动分配，否则直接插入
        /// 主键类型仅支持string和long
        /// </summary>
        /// <param name="entity">增加的实体</param>
        /// <returns></returns>
        public bool Insert(T entity)
        {
            try
            {
                // The key lookup happens before anything is written, so an entity map with no key
                // property fails here and nothing reaches the database.
                var primaryKey = GetKeyProperty();//获取主属性 在这个实体model类对象属性中 是否有 主属性 的标记
                // This changes the caller's entity: after the call, a long key of 0 or an empty
                // string key holds the generated id.
                GenerateIdWhenMissing(entity, primaryKey);
                ExecuteFunc(SqlOperation.Insert, conn =>
                {
                    conn.Insert(entity);
                    return 1;
                });
                return true;
            }
            catch (Exception)
            {
                // Any exception, not only a SQL error, is logged with the table name and the
                // entity as JSON. throw; keeps the original stack, so a true return only means
                // that no exception occurred.
                var error = $@"数据库Insert发生错误，表名：{GetTableName()}，写入的数据为：{JsonConvert.SerializeObject(entity)}";
                _logger.Error(error);
                throw;
            }
        }

        /// <summary>
        /// 批量写入
        /// </summary>
        /// <param name="entities">要写入的实体们</param>
        public void BatchInsert(IEnumerable<T> entities)
        {
            if (entities == null)
            {
                throw (new ArgumentNullException(nameof(entities)));
            }
            try
            {
                var primaryKey = GetKeyProperty();
                // The sequence is walked here to assign ids and again by conn.Insert, so it must
                // yield the same object instances both times or the generated ids will not reach
                // the insert.
                foreach (var entity in entities)
                {
                    GenerateIdWhenMissing(entity, primaryKey);
                }
                ExecuteFunc(SqlOperation.Insert, conn =>
                {
                    conn.Insert(entities);//Insert扩展方法中，添加列表
                    return true;
                });
            }
            catch (System.Data.SqlClient.SqlException)
            {
                // Only SqlException is caught and logged here, without the table name; other
                // exceptions pass up unlogged.
                var error = $@"批量写入数据库发生错误，写入的数据为：{JsonConvert.SerializeObject(entities)}";
                _logger.Error(error);
                throw;
            }
        }
        #endregion

        #region 更新数据

        /// <summary>
        /// 根据Id更新Entity
        /// </summary>
        /// <param name="entity"></param>
        public void UpdateById(T entity)
        {
            // The row is matched by the mapped key; whether any row changed is not reported to the
            // caller.
            ExecuteFunc(SqlOperation.Update, conn =>
            {
                return conn.Update(entity) ? 1 : 0;
            });
        }
        #endregion

        #region 删除数据

        /// <summary>
        /// 根据Id删除
        /// </summary>
        /// <param name="entity"></param>
        public bool DeleteById(T entity)
        {
            if (entity == null)
            {
                throw (new ArgumentNullException(nameof(entity)));
            }

            var result = ExecuteFunc(SqlOperation.Delete, conn =>
            {
                return conn.Delete(entity) ? 1 : 0;
            });
            // Returns true only when DapperExtensions reports that the keyed row was deleted.
            return result > 0;
        }

        /// <summary>
        /// 根据Ids删除
        /// </summary>
        /// <param name="ids"></param>
        public void DeleteByIds(IEnumerable<long> ids)
        {
            // A null or empty id list is a silent no-op, whereas DeleteByWhere throws on empty
            // input.
            if (ids.IsNullOrEmpty())
                return;

            // The ids are joined into a literal in-list against a column named id; for example,
            // ids 3 and 5 give a condition like id in (3,5).
            DeleteByWhere("id in (" + ids.ToCommaSeparatedString() + ")");
        }

        /// <summary>
        /// 根据任意对象删除，会自动翻译为AND数据库字段 = 参数值，多个参数条件AND组合
        /// </summary>
        /// <param name="condition"></param>     
        public bool DeleteByCondition(object condition)
        {
            if (condition == null)
            {
                throw (new ArgumentNullException(nameof(condition)));
            }

            var result = false;
            ExecuteFunc(SqlOperation.Delete, conn =>
            {
                // The delete result leaves through the captured local result; the value handed
                // back to ExecuteFunc is not used.
                result = conn.Delete<T>(condition);
                return result ? NoneInt : 0;
            });
            return result;
        }

        /// <summary>
        /// 自定义SQL条件删除，效率较高但无法发挥父类SQL动态生成的优势
        /// </summary>
        /// <param name="predicate">自定义Predicate对象</param>
        public bool DeleteByPredicate(IPredicate predicate)
        {
            if (predicate == null)
            {
                throw (new ArgumentNullException(nameof(predicate)));
            }

            var result = false;
            ExecuteFunc(SqlOperation.Delete, conn =>
            {
                // This uses the same pattern as DeleteByCondition: the bool travels through the
                // captured local, not through ExecuteFunc's return value.
                result = conn.Delete<T>(predicate);
                return result ? NoneInt : 0;
            });
            return result;
        }
        /// <summary>
        /// 自定义SQL条件删除，效率较高但无法发挥父类SQL动态生成的优势
        /// </summary>
        /// <param name="where">可自定义的，包含附加的条件限定，如 id = 1475220106578677760 </param>
        public bool DeleteByWhere(string where)
        {
            // Empty text is rejected as well as null, so this method never builds a delete without
            // a condition; DeleteAll is the route for clearing the table.
            if (where.IsNullOrEmpty())
            {
                throw (new ArgumentNullException(nameof(where)));
            }

            // The condition becomes a single AND term inside DeleteTemplate, and the method
            // returns true when affectedRows is greater than 0.
            var completeSql = new SqlClause().And(where).BuildFromTemplate(DeleteTemplate);
            var result = ExecuteFunc(SqlOperation.Delete, conn =>
            {
                var affectedRows = conn.Execute(completeSql);
                return affectedRows;
            });
            return result > 0;
        }      

        /// <summary>
        /// 删除所有记录
        /// </summary>
        public bool DeleteAll()
        {
            var result = ExecuteFunc(SqlOperation.Delete, conn =>
            {
                // The condition is an object with no properties, so no field filter can come from
                // it.
                return conn.Delete<T>(new object());
            });

            return result;
        }
        #endregion

        #region 数据查询

        #region 获取单条记录

        /// <summary>
        /// 根据Id查询，此函数不适用于具有复合主键的情况
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public T GetById(long id)
        {
            // Looks up a single long key through the DapperExtensions map.
            return ExecuteFunc(SqlOperation.Select, conn =>
            {
                return conn.Get<T>(id);
            });
        }

        /// <summary>
        /// 根据自定义Where查询
        /// </summary>
        /// <param name="where">附加查询条件，如 Id = 1475220106578677760 </param>
        /// <param name="columns">需要查询的字段，当为空时，获取所以字段</param>
        /// <returns></returns>
        public T GetByWhere(string where, params string[] columns)
        {
            if (where.IsNullOrEmpty())
            {
                throw (new ArgumentNullException(nameof(where)));
            }

            // With columns given, the ' * ' in SelectTemplate is replaced by them, so only those
            // properties of the returned T are filled; with none, every column is selected. Only
            // the first row is returned, or null when none match.
            var completeSql = new SqlClause().And(where).Columns(columns).BuildFromTemplate(SelectTemplate);
            var result = ExecuteFunc(SqlOperation.Select, conn =>
            {
                return conn.QueryFirstOrDefault<T>(completeSql);
            });
            return result;
        }

        /// <summary>
        /// 根据任意对象查询，会自动翻译为AND数据库字段 = 参数值，多个参数条件AND组合
        /// </summary>
        /// <param name="condition"></param>
        /// <returns></returns>
        public T GetByCondition(object condition)
        {
            if (condition == null)
            {
                throw (new ArgumentNullException(nameof(condition)));
            }

            return ExecuteFunc(SqlOperation.Select, conn =>
            {
                // Every matching row is loaded and the first is taken in memory, so this reads the
                // whole match set even though it returns one entity.
                return conn.GetList<T>(condition).FirstOrDefault();
            });
        }

        /// <summary>
        /// 根据自定义SQL语句查询，可充分发挥Dapper的便利与优势
        /// </summary>
        /// <param name="sql">包括部分：字段，条件，排序等。为了相对通用，字段必须为*；需包括完整where关键字。不用处理分页。</param>
        /// <param name="param"></param>
        public T GetBySql(string sql, object param = null)
        {
            // BuildSelectSql merges the caller's text into SelectTemplate, and param supplies the
            // Dapper parameters for that text.
            var completeSql = sql.BuildSelectSql(SelectTemplate);
            var result = ExecuteFunc(SqlOperation.Select, conn =>
            {
                return conn.QueryFirstOrDefault<T>(completeSql, param);
            }, completeSql);
            return result;
        }

        /// <summary>
        /// 根据Predicate获取Entity
        /// </summary>
        /// <param name="predicate">可以是基于当前Entity任意字段的，也可为Where不为空的自定义Predicate</param>
        /// <returns></returns>
        public T GetByPredicate(IPredicate predicate)
        {
            if (predicate != null)
            {
                return ExecuteFunc(SqlOperation.Select, connection =>
                {
                    // As in GetByCondition, the full matching list is fetched and only its first
                    // element is kept.
                    return connection.GetList<T>(predicate).FirstOrDefault();
                });
            }
            throw new ArgumentNullException(nameof(predicate));
        }

        #endregion

        #region 获取多条记录

        /// <summary>
        /// 获取所有记录
        /// </summary>
        /// <returns></returns>
        public List<T> GetAll()
        {
            return ExecuteFunc(SqlOperation.Select, conn =>
            {
                // Reads every row of the table with no limit.
                return conn.GetList<T>().AsList();
            });
        }

        /// <summary>
        /// 根据自定义Where获取多条记录
        /// </summary>
        /// <param name="where">可自定义的，包含条件限定，不含order by等</param>
        /// <returns></returns>
        public List<T> GetListByWhere(string where)
        {
            // This takes the same BuildSelectSql path as GetList, and neither method accepts
            // parameters, so values must already be in the text.
            var completeSql = where.BuildSelectSql(SelectTemplate);
            return ExecuteFunc(SqlOperation.Select, conn =>
            {
                return conn.Query<T>(completeSql).AsList();
            }, completeSql);
        }

        /// <summary>
        /// 根据自定义SQL获取多条记录
        /// </summary>
        /// <param name="sql">返回所有记录的SQL语句，注意包含必须的where关键字</param>
        /// <returns></returns>
        public List<T> GetList(string sql)
        {
            var fullSql = sql.BuildSelectSql(SelectTemplate);
            return ExecuteFunc(SqlOperation.Select, conn =>
            {
                return conn.Query<T>(fullSql).AsList();
            }, fullSql);
        }


        /// <summary>
        /// 根据SQL获取多条记录
        /// </summary>
        /// <param name="sql">完整的带where条件限定的查询语句，可带order by等，也可直接作为一个IN语句执行查询，不支持查询时剪裁表名和where关键字</param>
        /// <param name="param">参数</param>
        /// <returns></returns>
        public List<T> GetListBySql(string sql, object param = null)
        {
            // Unlike the other list queries, this runs the text as given with no template, so it
            // must be a complete statement.
            return ExecuteFunc(SqlOperation.Select, conn =>
            {
                return conn.Query<T>(sql, param).ToList();
            });
        }

        /// <summary>
        /// 根据对象条件获取所有记录，只支持AND条件
        /// </summary>
        /// <param name="condition">支持Expando类型和匿名对象等方式</param>
        /// <returns></returns>
        public List<T> GetListByCondition(object condition)
        {
            if (condition == null)
            {
                throw (new ArgumentNullException(nameof(condition)));
            }

            return ExecuteFunc(SqlOperation.Select, conn =>
            {
                return conn.GetList<T>(condition).ToList();
            });
        }

        /// <summary>
        /// 根据Ids获取多条记录
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public List<T> GetListByIds(IEnumerable<long> ids)
        {
            // Delegates to GetList with an id in-list; GetListWithEmptyDefault decides the result
            // for a null or empty id set.
            return ids.GetListWithEmptyDefault<T, long>(idList =>
            {
                return GetList("id in (" + idList.ToCommaSeparatedString() + ")");
            });
        }
        #endregion

        #region 分页、Top查询

        /// <summary>
        /// 获取分页记录
        /// </summary>
        /// <param name="pageSize">每页记录数</param>
        /// <param name="pageIndex">当前页面</param>
        /// <param name="where">条件，如果传string.Empty或null则无条件获取所有分页记录，如： IsDelete = 0 and Rank in（1,2,3）</param>
        /// <param name="orderBy">排序条件，如果传string.Empty或null则不排序，如： Id Desc</param>
        /// <param name="count">满足条件的总记录数</param>
        /// <param name="onlyCountWhenFirstPage">只有pageIndex = 1时才返回totalCount，默认true </param>
        /// <returns></returns>
        public List<T> GetPagedList(int pageSize, int pageIndex, string where, string orderBy, out int count, bool onlyCountWhenFirstPage = true)
        {
            // One clause object feeds both queries. The count SQL is built before OrderBy and
            // Limit are set on it, so the count carries only the condition.
            var clause = new SqlClause().And(where);
            // The count runs when counting is not restricted to the first page, or when this is
            // page 1. For example, pageIndex 3 with the default flag skips the count and sets
            // count to -1.
            if ((onlyCountWhenFirstPage && pageIndex == 1) || !onlyCountWhenFirstPage)
            {
                var countSql = clause.BuildFromTemplate(CountTemplate);
                count = ExecuteFunc(SqlOperation.Count, conn =>
                {
                    return conn.ExecuteScalar<int>(countSql);
                }, countSql);
            }
            else
            {
                count = NoneInt;
            }

            // Pages start at 1: pageSize 20 and pageIndex 3 give LIMIT 20 OFFSET 40.
            var listSql = clause.OrderBy(orderBy).Limit(pageSize, pageIndex).BuildFromTemplate(SelectTemplate);
            var result = ExecuteFunc(SqlOperation.Select, conn =>
            {
                return conn.Query<T>(listSql).AsList();
            }, listSql);

            return result;
        }

        /// <summary>
        /// 获取Top N 个对象
        /// </summary>
        /// <param name="topN">top </param>
        /// <param name="where">条件，如果传string.Empty或null则无条件获取所有分页记录，如： IsDelete = 0 and Rank in（1,2,3）</param>
        /// <param name="orderBy">排序条件，如果传string.Empty或null则不排序，如： Id Desc</param>
        /// <returns></returns>
        public List<T> GetTopList(int topN, string where, string orderBy)
        {
            // Top N is page 1 of size topN, which gives LIMIT topN OFFSET 0.
            var listSql = new SqlClause().And(where).OrderBy(orderBy).Limit(topN, 1).BuildFromTemplate(SelectTemplate);
            var result = ExecuteFunc(SqlOperation.Select, conn =>
            {
                return conn.Query<T>(listSql).AsList();
            }, listSql);

            return result;
        }
        #endregion

        #region 其他
        /// <summary>
        /// 根据Predicate获取结果列表
        /// </summary>
        /// <param name="predicate">外部传入的Predicate</param>
        /// <returns></returns>
        public List<T> GetListByPredicate(IPredicate predicate)
        {
            if (predicate != null)
            {
                return ExecuteFunc(SqlOperation.Select, connection =>
                {
                    return connection.GetList<T>(predicate).ToList();
                });
            }
            throw new ArgumentNullException(nameof(predicate));
        }
        #endregion

        #endregion

        #region 存在与获取数量

        /// <summary>
        /// 获取数量
        /// </summary>
        /// <param name="where">查询条件</param>
        public int GetCount(string where)
        {
            // The string Build extension merges the condition into CountTemplate, and the scalar
            // is read as an int.
            var completeSql = CountTemplate.Build(where);
            return ExecuteFunc(SqlOperation.Count, conn =>
            {
                return conn.ExecuteScalar<int>(completeSql);
            }, completeSql);
        }

        /// <summary>
        /// ExistsAny
        /// </summary>
        public bool ExistsAny()
        {
            // Runs select 1 with no condition and maps the first row to T only to test it against
            // null, so any row at all makes the result true.
            var completeSql = ExistsTemplate.Build("");
            return ExecuteFunc(SqlOperation.Select, conn =>
            {
                return conn.QueryFirstOrDefault<T>(completeSql);
            }, completeSql) != null;
        }
        #endregion

        #region 执行非查询语句（插入、删除、修改用）

        /// <summary>
        /// 执行非查询语句（插入、删除、修改数据时使用，如果遇到查询条数很多，请使用此方法）
        /// </summary>
        /// <param name="sql">要执行的语句</param>
        /// <returns>影响的行数</returns>
        public int ExecuteNonQuery(string sql)
        {
            // Forwards to the overload below with no parameters.
            return ExecuteNonQuery(sql, null);
        }

        /// <summary>
        /// 执行非查询语句（插入、删除、修改数据时使用，如果遇到查询条数很多，请使用此方法）
        /// </summary>
        /// <param name="sql">要执行的语句</param>
        /// <param name="param">参数</param>
        /// <returns>影响的行数</returns>
        public int ExecuteNonQuery(string sql, object param)
        {
            // Null or empty text is rejected before any connection is used.
            if (sql.IsNullOrEmpty())
            {
                throw (new ArgumentNullException(nameof(sql)));
            }

            return ExecuteFunc(SqlOperation.Unspecified, conn =>
            {
                // Returns the affected-row count that Dapper reports.
                return conn.Execute(sql, param);
            }, sql);
        }
        #endregion

        #region 内部方法

        /// <summary>
        /// 获取表名称
        /// </summary>
        /// <returns></returns>
        private string GetTableName()
        {
            return _db.GetTableName<T>();
        }

        /// <summary>
        /// 执行带结果返回值且不含参数的方法
        /// </summary>
        /// <typeparam name="R"></typeparam>
        /// <param name="operation">SQL操作类型</param>
        /// <param name="func">Func.</param>
        /// <param name="sql">SQL语句</param>
        /// <returns></returns>
        private R ExecuteFunc<R>(SqlOperation operation, Func<System.Data.IDbConnection, R> func, string sql = null)
        {
            // The result starts as default(R) and is set inside the callback, so it stays default
            // if ExecuteAction never invokes the callback.
            var result = default(R);
            _db.ExecuteAction(conn =>
            {
                result = func(conn);
            });
            return result;
        }

        /// <summary>
        /// 唯一ID的生成方式
        /// </summary>
        private void GenerateIdWhenMissing(T entity, PropertyInfo keyProperty)
        {
            // Only long and string keys are filled; a key of any other type is left as it is. A
            // long key counts as missing when it is 0. For example, Id 42 is kept and Id 0 gets
            // IdWorker's next id.
            if (keyProperty.PropertyType == typeof(long))
            {
                var id = (long)keyProperty.GetValue(entity, null);
                if (id == 0L)
                {
                    keyProperty.SetValue(entity, MiveDor.Cashier.Common.Share.IdWorker.Instance.nextId(), null);
                }
            }
            else if (keyProperty.PropertyType == typeof(string))
            {
                var id = (string)keyProperty.GetValue(entity, null);
                // A string key counts as missing when it is null or empty, and it receives the
                // same kind of numeric id in text form.
                if (id.IsNullOrEmpty())
                {
                    keyProperty.SetValue(entity, MiveDor.Cashier.Common.Share.IdWorker.Instance.nextId().ToString(), null);
                }
            }
        }

        /// <summary>
        /// 获取主属性(只支持单组件主键)
        /// </summary>
        /// <returns></returns>
        private PropertyInfo GetKeyProperty()
        {
            // Takes the first mapped property whose KeyType is anything but NotAKey, so with a
            // composite key only that first member is used for id generation.
            return GetMap<T>().Properties.Find(o => o.KeyType != DapperExtensions.Mapper.KeyType.NotAKey).PropertyInfo;
        }
        #endregion

    }
}
