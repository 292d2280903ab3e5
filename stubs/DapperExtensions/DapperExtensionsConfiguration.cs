// Stand-in for DapperExtensions (DapperExtensionsConfiguration): which class mapper each entity
// type has (found in the given assemblies, else the default mapper) and the SQL dialect.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DapperExtensions.Mapper;
using DapperExtensions.Sql;

namespace DapperExtensions
{
    public interface IDapperExtensionsConfiguration
    {
        ISqlDialect Dialect { get; }

        /// <summary>
        /// The class map of the entity type, made once.
        /// </summary>
        IClassMapper GetMap(Type entityType);
    }

    public class DapperExtensionsConfiguration : IDapperExtensionsConfiguration
    {
        private readonly Type _defaultMapper;
        private readonly IList<Assembly> _mappingAssemblies;
        private readonly ConcurrentDictionary<Type, IClassMapper> _maps = new ConcurrentDictionary<Type, IClassMapper>();
        private readonly Lazy<Dictionary<Type, Type>> _mapperTypes;

        /// <param name="defaultMapper">open generic mapper for types without a class mapper, e.g. typeof(AutoClassMapper&lt;&gt;)</param>
        /// <param name="mappingAssemblies">assemblies that hold the ClassMapper&lt;T&gt; classes</param>
        /// <param name="sqlDialect">dialect of the generated SQL</param>
        public DapperExtensionsConfiguration(Type defaultMapper, IList<Assembly> mappingAssemblies, ISqlDialect sqlDialect)
        {
            _defaultMapper = defaultMapper;
            _mappingAssemblies = mappingAssemblies ?? new List<Assembly>();
            Dialect = sqlDialect;
            _mapperTypes = new Lazy<Dictionary<Type, Type>>(FindMapperTypes);
        }

        public ISqlDialect Dialect { get; private set; }

        public IClassMapper GetMap(Type entityType)
        {
            return _maps.GetOrAdd(entityType, type =>
            {
                Type mapperType;
                if (!_mapperTypes.Value.TryGetValue(type, out mapperType))
                {
                    mapperType = _defaultMapper.MakeGenericType(type);
                }
                return (IClassMapper)Activator.CreateInstance(mapperType);
            });
        }

        /// <summary>
        /// Entity type to mapper type, for every concrete ClassMapper&lt;T&gt; subclass in the
        /// mapping assemblies. Types of an assembly that cannot be loaded are passed over.
        /// </summary>
        private Dictionary<Type, Type> FindMapperTypes()
        {
            var result = new Dictionary<Type, Type>();
            foreach (var assembly in _mappingAssemblies.Distinct())
            {
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    types = e.Types.Where(t => t != null).ToArray();
                }
                foreach (var type in types)
                {
                    if (type.IsAbstract || type.IsGenericTypeDefinition)
                    {
                        continue;
                    }
                    // The constructor is looked at only on mappers: reading the constructors of
                    // other types loads their parameter types, which need not be loadable here.
                    for (var baseType = type.BaseType; baseType != null; baseType = baseType.BaseType)
                    {
                        if (baseType.IsGenericType && baseType.GetGenericTypeDefinition() == typeof(ClassMapper<>))
                        {
                            if (type.GetConstructor(Type.EmptyTypes) != null)
                            {
                                result[baseType.GetGenericArguments()[0]] = type;
                            }
                            break;
                        }
                    }
                }
            }
            return result;
        }
    }
}
