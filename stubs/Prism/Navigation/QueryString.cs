// Stand-in for Prism (Prism.Core): reading navigation targets of the form "Name?key=value&key=value".
using System;
using System.Collections.Generic;

namespace Prism.Navigation
{
    internal static class QueryString
    {
        /// <summary>
        /// The pairs of a query (with or without its leading '?'), unescaped.
        /// </summary>
        public static IEnumerable<KeyValuePair<string, string>> Parse(string query)
        {
            if (string.IsNullOrEmpty(query))
            {
                yield break;
            }

            foreach (var part in query.TrimStart('?').Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var separator = part.IndexOf('=');
                var key = separator < 0 ? part : part.Substring(0, separator);
                var value = separator < 0 ? string.Empty : part.Substring(separator + 1);
                yield return new KeyValuePair<string, string>(Uri.UnescapeDataString(key), Uri.UnescapeDataString(value));
            }
        }

        /// <summary>
        /// Splits a navigation target into the name of the view and its query ("" when none).
        /// </summary>
        public static string SplitTarget(Uri target, out string query)
        {
            var text = target.IsAbsoluteUri ? target.AbsolutePath.TrimStart('/') + target.Query : target.OriginalString;
            var separator = text.IndexOf('?');
            query = separator < 0 ? string.Empty : text.Substring(separator + 1);
            var name = separator < 0 ? text : text.Substring(0, separator);
            return Uri.UnescapeDataString(name.Trim('/'));
        }
    }
}
