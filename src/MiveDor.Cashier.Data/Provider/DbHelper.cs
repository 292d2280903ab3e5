/*
 * Runs SQL against the cashier SQLite database through Dapper. Each query helper goes through
 * ExecuteFunc, which opens a connection, runs the callback and closes the connection again. The
 * connection, the transaction flag and the transaction id are thread-static. ExecuteTransaction
 * sets the flag, so OpenConnection reuses one connection and CloseConnection leaves it open until
 * the transaction finishes. GetTableName reads table names from the class mappers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Dapper;
using DapperExtensions;
using MiveDor.Cashier.Common.Dapper;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Infrastructure.Logging;
using NLog;
using MiveDor.Cashier.Infrastructure.Extensions;



namespace MiveDor.Cashier.Data.Provider
{
    public static class DbHelper
    {
        private static readonly Logger _logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// 收银库文件（相对应用数据目录）
        /// </summary>
        public const string SQLITE_FILE_NAME = DbConstants.DbFilePath;

        /// <summary>
        /// 收银库初始化脚本（相对程序目录），库文件不存在时执行它建库
        /// </summary>
        public const string I18N_FILE_NAME = @"data/init/pos_init.sql";
        /// <summary>
        /// Holds the current connection of this thread: a new one for each call outside a
        /// transaction, or one shared by all statements inside a transaction.
        /// </summary>
        [ThreadStatic]
        private static IDbConnection _conn;
        /// <summary>
        /// True only while ExecuteTransaction runs on this thread; false is also the value each new
        /// thread starts with.
        /// </summary>
        [ThreadStatic]
        private static bool _useTransaction = false;
        [ThreadStatic]
        private static string _xid;

        /// <summary>
        /// Shared by all threads, so opening and closing connections is serialised across the whole
        /// process.
        /// </summary>
        private static readonly object _locker = new object();


        public static void CheckEncryption() {

        }
        /// <summary>
        /// NET线程与数据库连接的关系：
        /// 每个线程一个连接
        /// 不同线程可以使用同一个连接,但是不要这么做，因为里面有事物，如果一个事物失败，另外一个也跟着回滚了。
        /// 同一线程只能有有一个连接
        /// </summary>
        private static IDbConnection OpenConnection() {
            lock (_locker) {
                // In a transaction the connection and a new xid are created once, and the same
                // connection is then returned to every later call.
                if (_useTransaction) {
                    if (_conn == null) {
                        _conn = DbConnectionFactory.GetConnection();
                        _xid = Guid.NewGuid().ToString("N");
                        if (_logger.IsDebugEnabled) {
                            _logger.Debug("开启新事务[xid=" + _xid + "]");
                        }
                    }
                } else {
                    // Outside a transaction each call gets a new connection, which CloseConnection
                    // disposes afterwards.
                    _conn = DbConnectionFactory.GetConnection();
                }

                if (_conn.State != ConnectionState.Open) {
                    _conn.Open();
                }

                return _conn;
            }
        }

        public static void SetPwd(string pwd) {

            try {
                OpenConnection();


            } finally {
                CloseConnection();
            }

        }

        private static void CloseConnection() {
            lock (_locker) {
                if (!_useTransaction) {
                    CloseConnectionInternal();
                }
            }
        }

        private static void CloseConnectionInternal() {
            // Only an open connection is closed, disposed and cleared; a connection in any other
            // state stays in _conn.
            if (_conn?.State == ConnectionState.Open) {
                _conn.Close();
                _conn.Dispose();
                _conn = null;
            }
        }

        public static void ExecuteAction(Action<IDbConnection> action) {
            ExecuteFunc(conn => {
                action.Invoke(conn);
                return default(object);
            });
        }

        public static List<T> SelectList<T>(string sql, object param = null) {
            return ExecuteFunc(conn => conn.Query<T>(sql, param).ToList());
        }
        public static T SelectOne<T>(string sql, object param = null) {
            return ExecuteFunc(conn => conn.QueryFirstOrDefault<T>(sql, param));
        }
        /// <summary>
        /// Closes in finally, so the close also runs when the callback throws. Inside a transaction
        /// that close does nothing, and the callback runs on the transaction's connection.
        /// </summary>
        public static R ExecuteFunc<R>(Func<IDbConnection, R> action) {
            try {
                OpenConnection();
                return action(_conn);
            } finally {
                try {
                    CloseConnection();

                } catch (Exception e) {
                    // A failure while closing goes to ExceptionHandler and is not rethrown, so it
                    // never replaces the callback's result or exception.
                    ExceptionHandler.Handle(e);
                }
            }

        }

        /// <summary>
        /// Statements in the action must go through DbHelper on the same thread to be part of the
        /// transaction; work on other threads uses its own connections. A nested call runs inside
        /// the outer transaction and leaves the flag and the shared connection to it.
        /// </summary>
        public static void ExecuteTransaction(Action action) {
            // An exception from the nested action reaches the outer call, which then rolls back
            // the outer call's earlier statements too.
            if (_useTransaction) {
                action();
                return;
            }
            IDbTransaction trans = null;
            try {
                // Set before OpenConnection so that OpenConnection creates the shared connection
                // and xid rather than a per-call connection.
                _useTransaction = true;
                OpenConnection();
                trans = _conn.BeginTransaction();
                action();
                trans.Commit();
                if (_logger.IsDebugEnabled) {
                    _logger.Debug("事务[xid=" + _xid + "]已成功提交");
                }

            } catch (Exception e) {
                // trans is null if opening the connection or BeginTransaction failed; the original
                // exception is rethrown either way.
                if (trans != null) {
                    trans.Rollback();
                }

                if (_logger.IsDebugEnabled) {
                    _logger.Debug("事务[xid=" + _xid + "]执行失败，已回滚");
                }

                throw;
            } finally {
                try {
                    // Called directly because CloseConnection would skip closing while
                    // _useTransaction is still true.
                    CloseConnectionInternal();
                    if (_logger.IsDebugEnabled) {
                        _logger.Debug("事务[xid=" + _xid + "]执行完毕，关闭连接");
                    }
                } catch (Exception e) {
                    ExceptionHandler.Handle(e);
                }

                // Reset in finally so the next call on this thread starts outside a transaction,
                // whether this one succeeded or failed.
                _useTransaction = false;
                _xid = null;
            }
        }

        public static int ExecuteNonQuery(string sql, object param = null) {
            int result = -1;
            DbHelper.ExecuteAction((conn) => {
                result = conn.Execute(sql, param: param);
            });
            return result;
        }
        public static object ExecuteScalar(string sql) {
            object result = null;
            DbHelper.ExecuteAction((conn) => {
                result = conn.ExecuteScalar(sql);
            });
            return result;
        }

        public static int SelectCount(string countSql) {
            return DbHelper.ExecuteScalar(countSql).ToInt();
        }

        /// <summary>
        /// 返回实体映射的TableName。
        /// 具体方法详见ClassMapper
        /// </summary>
        public static string GetTableName<T>() where T : class, new() {
            // Reads the TableName set by the entity's ClassMapper, e.g. pos_order for PosOrder.
            return DapperExtensions.DapperExtensions.GetMap<T>().TableName;
        }
        /// <summary>
        /// 返回实体映射的TableName。
        /// </summary>
        public static string GetTableName(Type entityType) {
            return DapperConfig.Configuration.GetMap(entityType).TableName;
        }
    }
}
