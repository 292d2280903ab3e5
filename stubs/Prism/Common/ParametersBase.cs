// Stand-in for Prism (Prism.Core): Prism.Common.ParametersBase, the ordered key/value store behind
// NavigationParameters and DialogParameters, readable from a query string ("a=1&b=2").
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Text;
using Prism.Navigation;

namespace Prism.Common
{
    public abstract class ParametersBase : IEnumerable<KeyValuePair<string, object>>
    {
        private readonly List<KeyValuePair<string, object>> _entries = new List<KeyValuePair<string, object>>();

        protected ParametersBase()
        {
        }

        /// <summary>
        /// Reads the pairs of a query string; the values are strings.
        /// </summary>
        protected ParametersBase(string query)
        {
            foreach (var pair in QueryString.Parse(query))
            {
                AddEntry(pair.Key, pair.Value);
            }
        }

        public int Count => _entries.Count;

        public IEnumerable<string> Keys => _entries.Select(e => e.Key);

        /// <summary>
        /// The first value stored under <paramref name="key"/>, or null.
        /// </summary>
        public object this[string key] => _entries.FirstOrDefault(e => e.Key == key).Value;

        /// <summary>
        /// Adds a value; a key may be added more than once (GetValue reads the first, GetValues all).
        /// </summary>
        public virtual void Add(string key, object value)
        {
            AddEntry(key, value);
        }

        public bool ContainsKey(string key)
        {
            return _entries.Any(e => e.Key == key);
        }

        /// <summary>
        /// The value under <paramref name="key"/> as <typeparamref name="T"/>, converted when it is
        /// stored as another type (a query string value, say); default when the key is absent.
        /// </summary>
        public T GetValue<T>(string key)
        {
            foreach (var entry in _entries)
            {
                if (entry.Key == key)
                {
                    return Convert<T>(entry.Value);
                }
            }

            return default;
        }

        public IEnumerable<T> GetValues<T>(string key)
        {
            return _entries.Where(e => e.Key == key).Select(e => Convert<T>(e.Value)).ToList();
        }

        public bool TryGetValue<T>(string key, out T value)
        {
            foreach (var entry in _entries)
            {
                if (entry.Key == key)
                {
                    value = Convert<T>(entry.Value);
                    return true;
                }
            }

            value = default;
            return false;
        }

        public IEnumerator<KeyValuePair<string, object>> GetEnumerator()
        {
            return _entries.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// The pairs as a query string, starting with '?' when there are any.
        /// </summary>
        public override string ToString()
        {
            var builder = new StringBuilder();
            foreach (var entry in _entries)
            {
                builder.Append(builder.Length == 0 ? '?' : '&');
                builder.Append(Uri.EscapeDataString(entry.Key)).Append('=').Append(Uri.EscapeDataString(entry.Value?.ToString() ?? string.Empty));
            }

            return builder.ToString();
        }

        /// <summary>
        /// Adds a pair (query pairs, merged parameters).
        /// </summary>
        internal void AddEntry(string key, object value)
        {
            _entries.Add(new KeyValuePair<string, object>(key, value));
        }

        private static T Convert<T>(object value)
        {
            if (value == null)
            {
                return default;
            }

            if (value is T typed)
            {
                return typed;
            }

            var target = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            if (target.IsEnum)
            {
                return value is string text ? (T)Enum.Parse(target, text, true) : (T)Enum.ToObject(target, value);
            }

            if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(target))
            {
                return (T)System.Convert.ChangeType(value, target, CultureInfo.CurrentCulture);
            }

            return (T)TypeDescriptor.GetConverter(target).ConvertFrom(null, CultureInfo.CurrentCulture, value);
        }
    }
}
