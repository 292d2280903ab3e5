// Stand-in for DapperExtensions (DapperExtensions.Mapper): the class maps that tell which table an
// entity lives in, which property is its key and of what kind, which properties are left out, and
// that every other plain property is a column of its own name.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace DapperExtensions.Mapper
{
    /// <summary>
    /// How a mapped property takes part in the key.
    /// </summary>
    public enum KeyType
    {
        /// <summary>Not part of the key.</summary>
        NotAKey,
        /// <summary>The database gives the value when the insert leaves it at its default; the entity then gets it back.</summary>
        Identity,
        /// <summary>The code gives the value before the insert.</summary>
        Assigned
    }

    /// <summary>
    /// One property of a class map.
    /// </summary>
    public interface IPropertyMap
    {
        string Name { get; }
        string ColumnName { get; }
        bool Ignored { get; }
        KeyType KeyType { get; }
        PropertyInfo PropertyInfo { get; }
    }

    /// <summary>
    /// The map of an entity type: its table and its properties.
    /// </summary>
    public interface IClassMapper
    {
        Type EntityType { get; }
        string TableName { get; }
        List<IPropertyMap> Properties { get; }
    }

    /// <summary>
    /// A property of a class map; the column has the property's name.
    /// </summary>
    public class PropertyMap : IPropertyMap
    {
        public PropertyMap(PropertyInfo propertyInfo)
        {
            PropertyInfo = propertyInfo;
            ColumnName = propertyInfo.Name;
        }

        public string Name
        {
            get { return PropertyInfo.Name; }
        }

        public string ColumnName { get; private set; }

        public bool Ignored { get; private set; }

        public KeyType KeyType { get; private set; }

        public PropertyInfo PropertyInfo { get; private set; }

        /// <summary>
        /// Makes the property the key, of the given kind.
        /// </summary>
        public PropertyMap Key(KeyType keyType)
        {
            KeyType = keyType;
            return this;
        }

        /// <summary>
        /// Leaves the property out of every statement: it is no column.
        /// </summary>
        public PropertyMap Ignore()
        {
            Ignored = true;
            return this;
        }
    }

    /// <summary>
    /// Base of the project's class mappers: the constructor names the table, maps the key and the
    /// ignored properties, then AutoMap takes the rest.
    /// </summary>
    public class ClassMapper<T> : IClassMapper where T : class
    {
        public ClassMapper()
        {
            TableName = typeof(T).Name;
            Properties = new List<IPropertyMap>();
        }

        public Type EntityType
        {
            get { return typeof(T); }
        }

        public string TableName { get; protected set; }

        public List<IPropertyMap> Properties { get; private set; }

        public virtual void Table(string tableName)
        {
            TableName = tableName;
        }

        /// <summary>
        /// The map of the property the expression reads (o => o.Id); a property mapped twice keeps
        /// one map.
        /// </summary>
        protected PropertyMap Map(Expression<Func<T, object>> expression)
        {
            var propertyInfo = ReflectionHelper.GetProperty(expression);
            var existing = Properties.OfType<PropertyMap>().FirstOrDefault(p => p.Name == propertyInfo.Name);
            if (existing != null)
            {
                return existing;
            }
            var map = new PropertyMap(propertyInfo);
            Properties.Add(map);
            return map;
        }

        /// <summary>
        /// Maps every readable and writable property of a plain type (number, text, date, enum...)
        /// not mapped yet. If no key is mapped by then, a property named Id (in any case) becomes
        /// an assigned key.
        /// </summary>
        protected virtual void AutoMap()
        {
            bool hasKey = Properties.Any(p => p.KeyType != KeyType.NotAKey);
            foreach (var propertyInfo in typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (propertyInfo.GetIndexParameters().Length > 0 || !propertyInfo.CanRead || propertyInfo.GetSetMethod(true) == null
                    || !ReflectionHelper.IsPlainType(propertyInfo.PropertyType)
                    || Properties.Any(p => string.Equals(p.Name, propertyInfo.Name, StringComparison.OrdinalIgnoreCase)))
                {
                    continue;
                }
                var map = new PropertyMap(propertyInfo);
                if (!hasKey && string.Equals(propertyInfo.Name, "id", StringComparison.OrdinalIgnoreCase))
                {
                    map.Key(KeyType.Assigned);
                    hasKey = true;
                }
                Properties.Add(map);
            }
        }
    }

    /// <summary>
    /// The map of a type that has no class mapper of its own: the table has the type's name and
    /// every plain property is a column.
    /// </summary>
    public class AutoClassMapper<T> : ClassMapper<T> where T : class
    {
        public AutoClassMapper()
        {
            Table(typeof(T).Name);
            AutoMap();
        }
    }

    /// <summary>
    /// As AutoClassMapper, with the type's name in the plural as the table name (Order -> Orders,
    /// Category -> Categories, Box -> Boxes).
    /// </summary>
    public class PluralizedAutoClassMapper<T> : AutoClassMapper<T> where T : class
    {
        public override void Table(string tableName)
        {
            base.Table(Pluralize(tableName));
        }

        private static string Pluralize(string name)
        {
            if (name.EndsWith("y", StringComparison.OrdinalIgnoreCase) && name.Length > 1
                && "aeiou".IndexOf(char.ToLowerInvariant(name[name.Length - 2])) < 0)
            {
                return name.Substring(0, name.Length - 1) + "ies";
            }
            if (name.EndsWith("s", StringComparison.OrdinalIgnoreCase) || name.EndsWith("x", StringComparison.OrdinalIgnoreCase)
                || name.EndsWith("ch", StringComparison.OrdinalIgnoreCase) || name.EndsWith("sh", StringComparison.OrdinalIgnoreCase))
            {
                return name + "es";
            }
            return name + "s";
        }
    }

    internal static class ReflectionHelper
    {
        /// <summary>
        /// The property of o => o.Name; a value-typed property comes wrapped in a conversion to object.
        /// </summary>
        public static PropertyInfo GetProperty(LambdaExpression expression)
        {
            var body = expression.Body;
            if (body is UnaryExpression unary)
            {
                body = unary.Operand;
            }
            var member = body as MemberExpression;
            var propertyInfo = member == null ? null : member.Member as PropertyInfo;
            if (propertyInfo == null)
            {
                throw new ArgumentException("The expression must read a property, as in o => o.Id: " + expression, "expression");
            }
            return propertyInfo;
        }

        /// <summary>
        /// Types a column can hold and Dapper can bind as one parameter.
        /// </summary>
        public static bool IsPlainType(Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal)
                || type == typeof(DateTime) || type == typeof(DateTimeOffset) || type == typeof(TimeSpan)
                || type == typeof(Guid) || type == typeof(byte[]);
        }
    }
}
