/*
 * Creates implementations of T by loading a named assembly and instantiating a type whose name is
 * built from a prefix, then caches the instances. The cache is static for each T, so all factories
 * of the same T share instances keyed by full type name, and repeat calls return the same object.
 */
using System;
using System.Collections.Concurrent;
using System.Reflection;

namespace MiveDor.Cashier.Infrastructure.DesignPatterns
{
    public abstract class FactoryBase<T>
    {
        private static readonly ConcurrentDictionary<string, T> _cachedTypes = new ConcurrentDictionary<string, T>();

        protected abstract string AssemblyName { get; }

        protected abstract string TypeNamespace { get; }

        private string TypeNameBase
        {
            get
            {
                var typeName = typeof(T).Name;
                if (typeName.StartsWith("I"))
                {
                    typeName = typeName.Substring(1);
                }
                return typeName;
            }
        }

        public T Create(string typePrefix)
        {
            var objName = $"{TypeNamespace}.{typePrefix}{TypeNameBase}";
            if (_cachedTypes.ContainsKey(objName))
                return _cachedTypes[objName];

            var ret = (T)Assembly.Load(AssemblyName).CreateInstance(objName);
            if (ret == null)
                throw new MissingMemberException("类型[" + objName + "]不存在");

            _cachedTypes[objName] = ret;
            return ret;
        }
    }

}
