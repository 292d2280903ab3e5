/*
 * Dictionary helpers for several tasks: filling a new object's writable public properties from a
 * string-keyed map by property name, converting object values to strings, testing for emptiness,
 * and looking up values. Lookups either throw ServiceException on a missing key or fall back to a
 * default. TryAdd, AddOrReplace and AddRange return the same Dictionary, so calls can be chained.
 * GetNotNullAndEmptyEnsured builds on GetEnsured, and the object-valued ToHttpKeyValueString goes
 * through ToStringDictionary.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MiveDor.Cashier.Infrastructure.ExceptionHandling;
using MiveDor.Cashier.Infrastructure.Validation;

namespace MiveDor.Cashier.Infrastructure.Extensions
{
    /// <summary>
    /// IDictionary扩展方法
    /// </summary>
    public static class DictionaryExtensions
    {
        public static T ToModelStrict<T>( this IDictionary<string, object> keyValues) where T : new()
        {


            if (keyValues == null)
            {
                // Null input returns default(T), which is null for a reference type, rather than
                // an empty model.
                return default(T);
            }
            T model = new T();
            Type type = typeof(T);
            // Only public instance properties are considered, and read-only ones are skipped. A
            // dictionary entry with no property of the same name is ignored, and name matching
            // follows the dictionary's own key comparer.
            foreach (PropertyInfo p in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (!p.CanWrite)
                {
                    continue;
                }
                try
                {
                    object value;
                    if (keyValues.TryGetValue(p.Name, out value))
                    {
                        // The stored value is assigned without conversion here. If reflection
                        // rejects it, for example a string for an int property, the exception goes
                        // to ExceptionHandler.Handle and the remaining properties are still
                        // filled.
                        p.SetValue(model, value, null);
                    }
                }
                catch (Exception ex)
                {
                    ExceptionHandling.ExceptionHandler.Handle(ex);
                }
            }
            return model;
        }

        /// <summary>
        /// 将 Dictionary{string, object} 转为 Dictionary{string, string}
        /// </summary>
        /// <param name="self"></param>
        /// <returns></returns>
        public static IDictionary<string, string> ToStringDictionary(this IDictionary<string, object> self)
        {
            if (self == null)
            {
                // Null input returns null, not an empty dictionary.
                return null;
            }

            // Builds a new Dictionary. Convert.ToString turns a null value into an empty string
            // and any other value into its string form.
            return self.ToDictionary(o => o.Key, o => Convert.ToString(o.Value));
        }

        public static string ToHttpKeyValueString(this IDictionary<string, object> self, bool urlEncode = true)
        {
            // Converts the values to strings first, then defers to the string-valued overload with
            // the same urlEncode flag.
            return self.ToStringDictionary().ToHttpKeyValueString(urlEncode);
        }

        /// <summary>
        /// 字典是否为空
        /// </summary>
        /// <param name="self"></param>
        /// <returns></returns>
        public static bool IsEmpty(this IDictionary<string, string> self)
        {
            // Null counts as empty, so IsNotEmpty is false for null.
            return self == null || !self.Any();
        }

        /// <summary>
        /// 字典是否非空
        /// </summary>
        /// <param name="self"></param>
        /// <returns></returns>
        public static bool IsNotEmpty(this IDictionary<string, string> self)
        {
            return !self.IsEmpty();
        }

        /// <summary>
        /// 添加非空字符型值对到字典
        /// </summary>
        /// <param name="self"></param>
        /// <param name="key"></param>
        /// <param name="value"></param>
        public static void AddIfValueNotEmpty(this IDictionary<string, string> self,
            string key, string value)
        {
            // Null, empty and whitespace-only values are skipped. Otherwise the dictionary's own
            // Add is used, so a duplicate key behaves as that Add does (Dictionary<,> throws).
            if (!string.IsNullOrWhiteSpace(value))
            {
                self.Add(key, value);
            }
        }

        /// <summary>
        /// 取出一个值，如果值不存在，则抛出异常
        /// </summary>
        /// <typeparam name="TKey"></typeparam>
        /// <typeparam name="TValue"></typeparam>
        /// <param name="self"></param>
        /// <param name="key"></param>
        /// <param name="errorMessage">没找到值时抛出的错误信息如果为null则会自动拼接错误信息</param>
        /// <returns></returns>
        public static TValue GetEnsured<TKey, TValue>(this IDictionary<TKey, TValue> self, TKey key,
            string errorMessage = null)
        {
            if (self == null)
            {
                // A null dictionary returns default(TValue) without throwing, so the missing-key
                // check applies only to a real dictionary.
                return default(TValue);
            }
            if (!self.ContainsKey(key))
            {
                // errorMessage counts as absent when null or empty; a whitespace-only message is
                // kept. Example: key "id" with no message gives "[id]不存在字典中".
                throw new ServiceException(!errorMessage.IsNotNullAndEmpty() ? $"[{key}]不存在字典中" : errorMessage);
            }
            return self[key];
        }

        /// <summary>
        /// 取出一个值，如果值不存在或者值为空，则抛出异常
        /// </summary>
        /// <param name="self"></param>
        /// <param name="key"></param>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        public static string GetNotNullAndEmptyEnsured(this IDictionary<string, string> self, string key,
            string errorMessage = null)
        {
            string v = self.GetEnsured(key, errorMessage);
            // Runs only after GetEnsured found the key, or after a null dictionary gave null. The
            // fallback message is passed as a lambda, so it is built only if Assert invokes it.
            Assert.NotNullAndEmpty(v, () => errorMessage.IsNotNullAndEmpty() ? errorMessage : $"[{key}]的值不能为空");
            return v;
        }

        /// <summary>
        /// 添加一个元素到字典。如果存在，则不添加
        /// </summary>
        /// <typeparam name="TKey"></typeparam>
        /// <typeparam name="TValue"></typeparam>
        /// <param name="dict"></param>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static Dictionary<TKey, TValue> TryAdd<TKey, TValue>(this Dictionary<TKey, TValue> dict, TKey key, TValue value)
        {
            // An existing key keeps its old value.
            if (!dict.ContainsKey(key))
            {
                dict.Add(key, value);
            }
            return dict;
        }

        /// <summary>
        /// 添加一个元素到字典。如果存在，则替换
        /// </summary>
        /// <typeparam name="TKey"></typeparam>
        /// <typeparam name="TValue"></typeparam>
        /// <param name="dict"></param>
        /// <param name="key"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public static Dictionary<TKey, TValue> AddOrReplace<TKey, TValue>(this Dictionary<TKey, TValue> dict, TKey key, TValue value)
        {
            // The indexer adds a new key or overwrites an existing one.
            dict[key] = value;
            return dict;
        }


        /// <summary>
        /// 取字典值
        /// </summary>
        /// <typeparam name="TKey"></typeparam>
        /// <typeparam name="TValue"></typeparam>
        /// <param name="dict"></param>
        /// <param name="key"></param>
        /// <param name="defaultValue">如果取不到值 则取默认值 如果是引用类型那就是Null  值类型的零值</param>
        /// <returns></returns>
        public static TValue GetValue<TKey, TValue>(this Dictionary<TKey, TValue> dict, TKey key, TValue defaultValue = default)
        {
            // Uses two lookups, ContainsKey then the indexer. A missing key returns defaultValue.
            if (!dict.ContainsKey(key)) return defaultValue;
            return dict[key];
        }

        /// <summary>
        /// 添加范围内的值到字典
        /// </summary>
        /// <typeparam name="TKey"></typeparam>
        /// <typeparam name="TValue"></typeparam>
        /// <param name="dict"></param>
        /// <param name="values"></param>
        /// <param name="replaceExisted">如果值存在是否替换已存在的那一项</param>
        /// <returns></returns>
        public static Dictionary<TKey, TValue> AddRange<TKey, TValue>(this Dictionary<TKey, TValue> dict, IEnumerable<KeyValuePair<TKey, TValue>> values, bool replaceExisted)
        {
            foreach (var item in values)
            {
                // With replaceExisted false, the dictionary's existing values and the first
                // occurrence of a key within values win. With true, every item is written, so the
                // last occurrence wins. Example: dict {a:1} with values [a:2, b:3, b:4] gives
                // {a:1, b:3} for false and {a:2, b:4} for true.
                if (!dict.ContainsKey(item.Key) || replaceExisted)
                {
                    dict[item.Key] = item.Value;
                }
            }
            return dict;
        }
    }
}
