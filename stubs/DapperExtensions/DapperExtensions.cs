// Stand-in for DapperExtensions (the DapperExtensions class): insert, update, delete, get and
// get-list of mapped entities on a connection. The SQL is built from the entity's class map in the
// configured dialect and run through Dapper, every value a parameter.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using Dapper;
using DapperExtensions.Mapper;
using DapperExtensions.Sql;

namespace DapperExtensions
{
    public static class DapperExtensions
    {
        private static IDapperExtensionsConfiguration _configuration =
            new DapperExtensionsConfiguration(typeof(AutoClassMapper<>), new List<Assembly>(), new SqliteDialect());

        /// <summary>
        /// Sets the class mappers and the dialect every later call uses.
        /// </summary>
        public static void Configure(IDapperExtensionsConfiguration configuration)
        {
            _configuration = configuration;
        }

        /// <summary>
        /// The class map of T.
        /// </summary>
        public static IClassMapper GetMap<T>() where T : class
        {
            return _configuration.GetMap(typeof(T));
        }

        internal static IClassMapper GetMap(Type entityType)
        {
            return _configuration.GetMap(entityType);
        }

        /// <summary>
        /// Inserts the entity. An identity key that holds a value is written as it is; one left at
        /// its default (0, null, empty) is left to the database and the entity gets the value it was
        /// given.
        /// </summary>
        public static void Insert<T>(this IDbConnection connection, T entity, IDbTransaction transaction = null, int? commandTimeout = null) where T : class
        {
            Insert<T>(connection, new[] { entity }, transaction, commandTimeout);
        }

        /// <summary>
        /// Inserts the entities one by one, as Insert of one entity does.
        /// </summary>
        public static void Insert<T>(this IDbConnection connection, IEnumerable<T> entities, IDbTransaction transaction = null, int? commandTimeout = null) where T : class
        {
            var map = GetMap<T>();
            var dialect = _configuration.Dialect;
            var identity = map.Properties.FirstOrDefault(p => !p.Ignored && p.KeyType == KeyType.Identity);
            var sql = InsertSql(map, dialect, Columns(map));
            var sqlWithoutIdentity = InsertSql(map, dialect, Columns(map).Where(p => p.KeyType != KeyType.Identity));
            // The identity query must run on the connection of the insert, so a closed connection
            // stays open across both and is closed again after.
            var wasClosed = connection.State == ConnectionState.Closed;
            if (wasClosed)
            {
                connection.Open();
            }
            try
            {
                foreach (var entity in entities)
                {
                    if (identity == null || !IsDefault(identity.PropertyInfo.GetValue(entity, null)))
                    {
                        connection.Execute(sql, entity, transaction, commandTimeout);
                        continue;
                    }
                    connection.Execute(sqlWithoutIdentity, entity, transaction, commandTimeout);
                    var id = connection.ExecuteScalar<long>(dialect.IdentitySql, null, transaction, commandTimeout);
                    var keyType = Nullable.GetUnderlyingType(identity.PropertyInfo.PropertyType) ?? identity.PropertyInfo.PropertyType;
                    identity.PropertyInfo.SetValue(entity, Convert.ChangeType(id, keyType), null);
                }
            }
            finally
            {
                if (wasClosed)
                {
                    connection.Close();
                }
            }
        }

        /// <summary>
        /// Updates the row of the entity's key with the entity's columns; an identity key is never
        /// set, and with ignoreAllKeyProperties no key is.
        /// </summary>
        /// <returns>whether a row was updated</returns>
        public static bool Update<T>(this IDbConnection connection, T entity, IDbTransaction transaction = null, int? commandTimeout = null, bool ignoreAllKeyProperties = false) where T : class
        {
            var map = GetMap<T>();
            var dialect = _configuration.Dialect;
            var columns = Columns(map).Where(p => p.KeyType == KeyType.NotAKey || (p.KeyType == KeyType.Assigned && !ignoreAllKeyProperties));
            var sql = "UPDATE " + dialect.QuoteName(map.TableName)
                + " SET " + string.Join(", ", columns.Select(p => dialect.QuoteName(p.ColumnName) + " = @" + p.Name))
                + " WHERE " + KeyCondition(map, dialect);
            return connection.Execute(sql, entity, transaction, commandTimeout) > 0;
        }

        /// <summary>
        /// Deletes the row of the entity's key.
        /// </summary>
        /// <returns>whether a row was deleted</returns>
        public static bool Delete<T>(this IDbConnection connection, T entity, IDbTransaction transaction = null, int? commandTimeout = null) where T : class
        {
            var map = GetMap<T>();
            var dialect = _configuration.Dialect;
            var sql = "DELETE FROM " + dialect.QuoteName(map.TableName) + " WHERE " + KeyCondition(map, dialect);
            return connection.Execute(sql, entity, transaction, commandTimeout) > 0;
        }

        /// <summary>
        /// Deletes the rows the predicate selects: an IPredicate, or an object whose properties
        /// are each equal to the column of their name (new { OrderId = 1 }); an object without
        /// properties deletes every row.
        /// </summary>
        /// <returns>whether a row was deleted</returns>
        public static bool Delete<T>(this IDbConnection connection, object predicate, IDbTransaction transaction = null, int? commandTimeout = null) where T : class
        {
            var map = GetMap<T>();
            var dialect = _configuration.Dialect;
            var parameters = new DynamicParameters();
            var sql = "DELETE FROM " + dialect.QuoteName(map.TableName) + Where(typeof(T), predicate, dialect, parameters);
            return connection.Execute(sql, parameters, transaction, commandTimeout) > 0;
        }

        /// <summary>
        /// The entity of the key value, or the first the IPredicate selects; null if none.
        /// </summary>
        public static T Get<T>(this IDbConnection connection, object id, IDbTransaction transaction = null, int? commandTimeout = null) where T : class
        {
            var map = GetMap<T>();
            var predicate = id as IPredicate;
            if (predicate == null)
            {
                var key = map.Properties.First(p => !p.Ignored && p.KeyType != KeyType.NotAKey);
                predicate = new FieldPredicate(typeof(T), key.Name, Operator.Eq, id);
            }
            return GetList<T>(connection, predicate, transaction, commandTimeout).FirstOrDefault();
        }

        /// <summary>
        /// The entities the predicate selects (as for Delete); all of them when it is null.
        /// </summary>
        public static IEnumerable<T> GetList<T>(this IDbConnection connection, object predicate = null, IDbTransaction transaction = null, int? commandTimeout = null) where T : class
        {
            var map = GetMap<T>();
            var dialect = _configuration.Dialect;
            var parameters = new DynamicParameters();
            var sql = "SELECT " + string.Join(", ", Columns(map).Select(p => dialect.QuoteName(p.ColumnName)))
                + " FROM " + dialect.QuoteName(map.TableName) + Where(typeof(T), predicate, dialect, parameters);
            return connection.Query<T>(sql, parameters, transaction, true, commandTimeout);
        }

        private static string InsertSql(IClassMapper map, ISqlDialect dialect, IEnumerable<IPropertyMap> columns)
        {
            var list = columns.ToList();
            return "INSERT INTO " + dialect.QuoteName(map.TableName)
                + " (" + string.Join(", ", list.Select(p => dialect.QuoteName(p.ColumnName))) + ")"
                + " VALUES (" + string.Join(", ", list.Select(p => "@" + p.Name)) + ")";
        }

        private static bool IsDefault(object value)
        {
            if (value == null)
            {
                return true;
            }
            if (value is string text)
            {
                return text.Length == 0;
            }
            return value.GetType().IsValueType && value.Equals(Activator.CreateInstance(value.GetType()));
        }

        /// <summary>
        /// The mapped properties that are columns.
        /// </summary>
        private static IEnumerable<IPropertyMap> Columns(IClassMapper map)
        {
            return map.Properties.Where(p => !p.Ignored);
        }

        /// <summary>
        /// "key" = @Key for each key, the values taken from the entity passed as parameters.
        /// </summary>
        private static string KeyCondition(IClassMapper map, ISqlDialect dialect)
        {
            var keys = Columns(map).Where(p => p.KeyType != KeyType.NotAKey).ToList();
            if (keys.Count == 0)
            {
                throw new ArgumentException(map.EntityType.Name + " has no key in its class map");
            }
            return string.Join(" AND ", keys.Select(p => dialect.QuoteName(p.ColumnName) + " = @" + p.Name));
        }

        /// <summary>
        /// " WHERE ..." of the predicate, or nothing when there is no condition.
        /// </summary>
        private static string Where(Type entityType, object predicate, ISqlDialect dialect, DynamicParameters parameters)
        {
            if (predicate == null)
            {
                return string.Empty;
            }
            var condition = predicate as IPredicate;
            if (condition == null)
            {
                var fields = predicate.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                    .Select(p => (IPredicate)new FieldPredicate(entityType, p.Name, Operator.Eq, p.GetValue(predicate, null)))
                    .ToArray();
                if (fields.Length == 0)
                {
                    return string.Empty;
                }
                condition = new PredicateGroup(GroupOperator.And, fields);
            }
            return " WHERE " + condition.GetSql(dialect, parameters);
        }
    }
}
