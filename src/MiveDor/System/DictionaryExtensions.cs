/*
 * Builds a query-style key=value string joined by '&', in the dictionary's enumeration order.
 */
using System.Collections.Generic;
using System.Text;
using System.Web;

namespace System;

public static class DictionaryExtensions
{
    /// <summary>
    /// Null or empty input gives "", and pairs with a null key or value are skipped; only values
    /// are URL-encoded, so {a:"x y", b:null} gives "a=x+y".
    /// </summary>
    public static string ToHttpKeyValueString(this IDictionary<string, string> self, bool urlEncode = true)
    {
        if (self == null || self.Count == 0)
            return string.Empty;
        var builder = new StringBuilder();
        foreach (var item in self)
        {
            if (item.Key == null || item.Value == null)
                continue;

            // The separator goes before every pair after the first written one, so skipped pairs
            // leave no stray '&'.
            if (builder.Length > 0)
                builder.Append('&');

            builder.Append(item.Key);
            builder.Append('=');
            builder.Append(urlEncode ? HttpUtility.UrlEncode(item.Value) : item.Value);
        }
        return builder.ToString();
    }
}
