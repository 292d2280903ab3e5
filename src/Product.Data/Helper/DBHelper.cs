/*
 * Runs Dapper queries and commands against a SQLite file under the local app data folder. Outside
 * a transaction, each call creates its own connection and closes it afterwards. ExecuteTransaction
 * sets per-thread state (_useTransaction, _conn, _xid), so calls routed through ExecuteFunc on the
 * same thread share one open connection and its transaction until the action ends. SelectList,
 * SelectListAsync and ExecuteNonQueryAsync always use a fresh connection, log failures and return
 * null or -1. The ExecuteFunc-based methods let exceptions propagate. Table names come from a
 * [Table] attribute or a DapperExtensions mapping.
 */
using Dapper;
using NLog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Product.Infrastructure.Extensions;
using Product.Infrastructure;
using MiveDor.Cashier.Common.Enums;
using System.Reflection;
using System.ComponentModel.DataAnnotations.Schema;
using MiveDor.Cashier.Common.Dapper;
using DapperExtensions;
using MiveDor.Cashier.Common.Global;

namespace Product.Data.Helper
{
    public class DBHelper
    {
        /// <summary>
        /// Built once when the type initializes. Backslashes become forward slashes in the path,
        /// and the string turns on WAL journaling and connection pooling.
        /// </summary>
        private static string ConnectionString = "Data Source=" + Global.LocalAppDataPath.Replace("\\", "/")
        + "/data/db/product.db;Journal Mode=Wal;Pooling=True;";
        private readonly ILogger _logger;


        public DBHelper(ILogger logger)
        {
            _logger = logger;
        }
        /// <summary>
        /// Returns a new, unopened connection. Callers either open it through OpenConnection or
        /// hand it to Dapper, which opens a closed connection for the call and closes it again.
        /// </summary>
        private SQLiteConnection GetConnection()
        {
            return new SQLiteConnection(ConnectionString);
        }
        /// <summary>
        /// The lock object belongs to the instance, while the state below belongs to the thread.
        /// </summary>
        private readonly object _locker = new object();

        /// <summary>
        /// ThreadStatic fields start at false or null on every thread, so each thread has its own
        /// transaction flag, connection and transaction id.
        /// </summary>
        [ThreadStatic] private static bool _useTransaction = false;
        [ThreadStatic] private static IDbConnection _conn = null;
        [ThreadStatic] private static string _xid = null;

        /// <summary>
        /// In transaction mode, the thread's _conn is reused, and a connection and xid are created
        /// only on the first call. Otherwise _conn is overwritten with a fresh connection on every
        /// call. Either way, the connection is opened if needed before it is returned.
        /// </summary>
        private IDbConnection OpenConnection()
        {
            lock (_locker)
            {
                if (_useTransaction)
                {
                    if (_conn == null)
                    {
                        _conn = GetConnection();
                        _xid = Guid.NewGuid().ToString("N");
                        if (_logger.IsDebugEnabled)
                        {
                            _logger.Debug("开启新事务[xid=" + _xid + "]");
                        }
                    }
                }
                else
                {
                    _conn = GetConnection();
                }

                if (_conn.State != ConnectionState.Open)
                {
                    _conn.Open();
                }
                return _conn;
            }
        }

        public void ExecuteOptimize()
        {
            IDbConnection conn = null;

            try
            {
                conn = OpenConnection();
                conn.Execute("PRAGMA optimize;");
            }
            finally
            {
                try
                {
                    CloseConnection(conn);
                }
                catch (Exception ex)
                {
                    _logger.Error(ex, "ExecuteOptimize关闭连接出错");
                }
            }

        }

        /// <summary>
        /// Opens a connection and then calls CloseConnection(), which closes it only outside a
        /// transaction.
        /// </summary>
        public void SetPwd(string pwd)
        {
            try
            {
                OpenConnection();
            }
            finally
            {
                CloseConnection();
            }
        }

        /// <summary>
        /// Inside a transaction the shared connection is left open, because ExecuteTransaction
        /// closes it itself when the action ends.
        /// </summary>
        private void CloseConnection()
        {
            lock (_locker)
            {
                if (!_useTransaction)
                {
                    CloseConnectionInternal();
                }
            }
        }

        /// <summary>
        /// A null connection is ignored. Dispose runs even when Close throws, and an
        /// ObjectDisposedException from Close is swallowed.
        /// </summary>
        private void CloseConnection(IDbConnection conn)
        {
            if (conn == null)
            {
                return;
            }

            try
            {
                conn.Close();
            }
            catch (ObjectDisposedException e)
            {
            }
            finally
            {
                conn.Dispose();
            }
        }

        /// <summary>
        /// Acts only on an open connection, so a closed but non-null _conn stays assigned.
        /// </summary>
        private void CloseConnectionInternal()
        {
            if (_conn?.State == ConnectionState.Open)
            {
                _conn.Close();
                _conn.Dispose();
                _conn = null;
            }
        }

        /// <summary>
        /// Wraps the action as a function returning null, so the same connection rules as
        /// ExecuteFunc apply.
        /// </summary>
        public void ExecuteAction(Action<IDbConnection> action)
        {
            ExecuteFunc<object>((conn) =>
            {
                action(conn);
                return null;
            });
        }

        /// <summary>
        /// buffered: true reads every row before the connection is closed. On failure this returns
        /// null rather than an empty list, so callers must check for null.
        /// </summary>
        public List<T> SelectList<T>(string sql, object param = null)
        {
            IDbConnection conn = null;

            try
            {
                conn = GetConnection();
                return conn.Query<T>(sql, param, buffered: true).ToList();
            }
            catch (Exception e)
            {
                _logger.Error(e, "SelectList执行出错");
                return null;
            }
            finally
            {
                try
                {
                    CloseConnection(conn);
                }
                catch (Exception e)
                {
                    _logger.Error(e, "SelectList关闭连接出错");
                }
            }

        }

        /// <summary>
        /// Uses a fresh connection, so the per-thread transaction state is never consulted, even
        /// though the continuation after await may run on another thread.
        /// </summary>
        public async Task<List<T>> SelectListAsync<T>(string sql, object param = null)
        {
            IDbConnection conn = null;

            try
            {
                conn = GetConnection();
                var r = await conn.QueryAsync<T>(sql, param);
                return r.AsList();
            }
            catch (Exception e)
            {
                _logger.Error(e, "SelectListAsync 执行出错");
                return null;
            }
            finally
            {
                try
                {
                    CloseConnection(conn);
                }
                catch (Exception e)
                {
                    _logger.Error(e, "SelectListAsync 关闭连接出错");
                }
            }

        }


        /// <summary>
        /// Returns the first row mapped to T, or default(T) when the query returns no rows.
        /// </summary>
        public T SelectOne<T>(string sql, object param = null)
        {
            return ExecuteFunc<T>((conn) =>
            {
                return conn.QueryFirstOrDefault<T>(sql, param);
            });
        }

        /// <summary>
        /// The action gets the thread's transaction connection or a new unopened one. Exceptions
        /// from the action propagate to the caller. The finally block closes only a non-transaction
        /// connection that is still open.
        /// </summary>
        public R ExecuteFunc<R>(Func<IDbConnection, R> action)
        {

            IDbConnection conn = null;

            try
            {
                // Inside ExecuteTransaction's action this is the connection that already carries
                // the open transaction, which is how nested calls join it.
                if (_useTransaction)
                {
                    conn = _conn;
                }
                else
                {
                    conn = GetConnection();
                }
                return action(conn);
            }
            finally
            {

                try
                {
                    if (!_useTransaction && conn != null && conn.State == ConnectionState.Open)
                        CloseConnection(conn);
                }
                catch (ObjectDisposedException e) {}
                catch (Exception e)
                {
                    _logger.Error(e, "ExecuteFunc关闭连接出错");
                }
            }
        }

        /// <summary>
        /// Sets transaction mode, discards any leftover connection, opens a new connection with a
        /// new xid, begins a transaction, runs the action and commits. Any exception rolls back and
        /// is rethrown. Because the state is per thread, only calls made on the calling thread join
        /// the transaction.
        /// </summary>
        public void ExecuteTransaction(Action action)
        {
            IDbTransaction trans = null;

            try
            {
                _useTransaction = true;

                try
                {
                    if (_conn != null && _conn.State == ConnectionState.Open)
                    {
                        _conn.Close();
                        _conn.Dispose();
                    }
                }
                catch (Exception e)
                {
                    _logger.Error("尝试关闭连接异常", e);
                }
                // Clearing _conn makes OpenConnection create a new connection and a new xid.
                _conn = null;

                //  开启事务
                OpenConnection();
                trans = _conn.BeginTransaction();

                action();

                trans.Commit();

                if (_logger.IsDebugEnabled)
                {
                    _logger.Debug("事务[xid=" + _xid + "]已成功提交");
                }
            }
            catch
            {
                if (trans != null)
                {
                    trans.Rollback();
                }

                if (_logger.IsDebugEnabled)
                {
                    _logger.Debug("事务[xid=" + _xid + "]执行失败，已回滚");
                }

                throw;
            }
            finally
            {
                try
                {
                    CloseConnectionInternal();
                    if (_logger.IsDebugEnabled)
                    {
                        _logger.Debug("事务[xid=" + _xid + "]执行完毕，关闭连接");
                    }
                }
                catch (Exception e)
                {
                    _logger.Error(e, "关闭事务连接出错");
                }

                // The reset sits in finally so this thread returns to per-call connections even
                // after a failed transaction.
                _useTransaction = false;
                _xid = null;
            }
        }

        /// <summary>
        /// The lambda always assigns r, so the result is Dapper's affected-row count. Failures
        /// surface as exceptions, not as -1.
        /// </summary>
        public int ExecuteNonQuery(string sql, object param = null)
        {
            int r = -1;
            ExecuteAction((conn) =>
            {
                r = conn.Execute(sql, param);
            });

            return r;
        }
        /// <summary>
        /// Uses the thread's _conn directly, so this is meant for use inside ExecuteTransaction's
        /// action on the same thread. Outside one, _conn may be null.
        /// </summary>
        public int ExecuteNonQueryTransaction(string sql, object param = null)
        {
            int r = -1;
            r = _conn.Execute(sql, param);
            return r;
        }

        /// <summary>
        /// Uses a fresh connection even during a transaction. Errors are logged and reported as -1.
        /// </summary>
        public async Task<int> ExecuteNonQueryAsync(string sql, object param = null)
        {
            int r = -1;
            IDbConnection conn = null;
            try
            {
                conn = GetConnection();
                return await conn.ExecuteAsync(sql, param);
            }
            catch (Exception e)
            {
                _logger.Error(e, "SelectList执行出错");
                return r;
            }
            finally
            {
                try
                {
                    CloseConnection(conn);
                }
                catch (Exception e)
                {
                    _logger.Error(e, "关闭连接出错");
                }
            }

        }

        /// <summary>
        /// Returns the first column of the first row through ExecuteFunc, and so follows the same
        /// transaction rules.
        /// </summary>
        public object ExecuteScalar(string sql)
        {

            object r = null;
            ExecuteAction((conn) =>
            {
                r = conn.ExecuteScalar(sql);
            });

            return r;
        }

        /// <summary>
        /// The cast requires a SQLiteConnection. Fill opens a closed connection itself and closes
        /// it again afterwards.
        /// </summary>
        public DataTable GetDataTable(string sql)
        {
            return ExecuteFunc<DataTable>(conn =>
            {
                var dr = new DataTable();
                var adapter = new SQLiteDataAdapter(new SQLiteCommand(sql, (SQLiteConnection)conn));
                adapter.Fill(dr);
                return dr;
            });

        }

        public int SelectCount(string countSql)
        {
            return ExecuteScalar(countSql).ToInt(0, NumberStyles.Integer);
        }


        /// <summary>
        /// A [Table] attribute on T takes precedence, and otherwise the DapperExtensions class map
        /// supplies the name.
        /// </summary>
        public string GetTableName<T>() where T : class, new()
        {
            TableAttribute tableAttri = typeof(T).GetCustomAttribute<TableAttribute>();
            if (tableAttri != null)
            {
                return tableAttri.Name;
            }
            else
            {
                return DapperExtensions.DapperExtensions.GetMap<T>().TableName;
            }
        }

        /// <summary>
        /// Same lookup for a runtime Type, but the fallback reads the map from
        /// DapperConfig.Configuration.
        /// </summary>
        public string GetTableName(Type entityType)
        {
            TableAttribute tableAttri = entityType.GetCustomAttribute<TableAttribute>();
            if (tableAttri != null)
            {
                return tableAttri.Name;
            }
            else
            {
                return DapperConfig.Configuration.GetMap(entityType).TableName;
            }
        }
        /// <summary>
        /// Returns a new, unopened connection with the same settings. It is independent of
        /// transaction state, and the caller must open and dispose it.
        /// </summary>
        public SQLiteConnection CreteConnection()
        {
            return new SQLiteConnection(ConnectionString);
        }
    }
}
