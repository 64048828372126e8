// Stand-in for Prism 7.2 (Prism.Core): ParametersBase (query-string backed key/value list) and
// ParametersExtensions (typed lookups over key/value sequences).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace Prism.Common
{
    public abstract class ParametersBase : IEnumerable<KeyValuePair<string, object>>
    {
        private readonly List<KeyValuePair<string, object>> _entries = new List<KeyValuePair<string, object>>();

        protected ParametersBase()
        {
        }

        protected ParametersBase(string query)
        {
            if (string.IsNullOrWhiteSpace(query)) return;
            foreach (var pair in query.TrimStart('?').Split('&'))
            {
                if (pair.Length == 0) continue;
                var equalIndex = pair.IndexOf('=');
                var key = equalIndex >= 0 ? pair.Substring(0, equalIndex) : pair;
                var value = equalIndex >= 0 ? pair.Substring(equalIndex + 1) : string.Empty;
                Add(Uri.UnescapeDataString(key), Uri.UnescapeDataString(value));
            }
        }

        public object this[string key]
        {
            get
            {
                foreach (var entry in _entries)
                {
                    if (string.Equals(entry.Key, key, StringComparison.Ordinal)) return entry.Value;
                }
                return null;
            }
        }

        public int Count => _entries.Count;

        public IEnumerable<string> Keys => _entries.Select(x => x.Key);

        public void Add(string key, object value) => _entries.Add(new KeyValuePair<string, object>(key, value));

        public bool ContainsKey(string key) => _entries.Any(x => string.Equals(x.Key, key, StringComparison.Ordinal));

        public IEnumerator<KeyValuePair<string, object>> GetEnumerator() => _entries.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public T GetValue<T>(string key) => _entries.GetValue<T>(key);

        public bool TryGetValue<T>(string key, out T value) => _entries.TryGetValue(key, out value);

        public override string ToString()
        {
            var queryBuilder = new StringBuilder();
            foreach (var entry in _entries)
            {
                queryBuilder.Append(queryBuilder.Length == 0 ? '?' : '&');
                queryBuilder.Append(Uri.EscapeDataString(entry.Key)).Append('=')
                            .Append(Uri.EscapeDataString(entry.Value?.ToString() ?? string.Empty));
            }
            return queryBuilder.ToString();
        }
    }

    public static class ParametersExtensions
    {
        public static T GetValue<T>(this IEnumerable<KeyValuePair<string, object>> parameters, string key)
        {
            foreach (var entry in parameters)
            {
                if (string.Equals(entry.Key, key, StringComparison.Ordinal))
                {
                    if (TryConvert(entry.Value, typeof(T), out var value)) return (T)value;
                    throw new InvalidCastException($"Unable to convert the value of Type '{entry.Value?.GetType().FullName}' to '{typeof(T).FullName}' for the key '{key}'");
                }
            }
            return default;
        }

        public static bool TryGetValue<T>(this IEnumerable<KeyValuePair<string, object>> parameters, string key, out T value)
        {
            foreach (var entry in parameters)
            {
                if (string.Equals(entry.Key, key, StringComparison.Ordinal))
                {
                    var success = TryConvert(entry.Value, typeof(T), out var converted);
                    value = success ? (T)converted : default;
                    return success;
                }
            }
            value = default;
            return false;
        }

        private static bool TryConvert(object source, Type type, out object value)
        {
            value = null;
            var targetType = Nullable.GetUnderlyingType(type) ?? type;
            if (source == null)
            {
                value = type.IsValueType && Nullable.GetUnderlyingType(type) == null ? Activator.CreateInstance(type) : null;
                return true;
            }
            if (type.IsInstanceOfType(source))
            {
                value = source;
                return true;
            }
            try
            {
                if (targetType.IsEnum)
                {
                    value = source is string text ? Enum.Parse(targetType, text) : Enum.ToObject(targetType, source);
                    return true;
                }
                if (source is IConvertible && typeof(IConvertible).IsAssignableFrom(targetType))
                {
                    value = Convert.ChangeType(source, targetType, CultureInfo.CurrentCulture);
                    return true;
                }
            }
            catch (Exception)
            {
            }
            return false;
        }
    }
}

namespace System.Collections.ObjectModel
{
    using System.Collections.Generic;

    public static class CollectionExtensions
    {
        public static Collection<T> AddRange<T>(this Collection<T> collection, IEnumerable<T> items)
        {
            foreach (var item in items)
            {
                collection.Add(item);
            }
            return collection;
        }
    }
}
