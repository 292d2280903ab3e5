// Stand-in for the SaaS back end: one HTTP request as the server received it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace SaasBackEnd
{
    public sealed class BackEndRequest
    {
        public BackEndRequest(string method, string path, IDictionary<string, string> query,
            IDictionary<string, string> headers, string body)
        {
            Method = method;
            Path = path;
            Query = new Dictionary<string, string>(query, StringComparer.OrdinalIgnoreCase);
            Headers = new Dictionary<string, string>(headers, StringComparer.OrdinalIgnoreCase);
            Body = body ?? string.Empty;
        }

        public string Method { get; }

        /// <summary>
        /// The path without the query string, with no doubled slashes, e.g. "/saas/login".
        /// </summary>
        public string Path { get; }

        public IReadOnlyDictionary<string, string> Query { get; }

        public IReadOnlyDictionary<string, string> Headers { get; }

        public string Body { get; }

        /// <summary>
        /// The JSON body; an empty object when the body is empty or not a JSON object.
        /// </summary>
        public JsonObject Json
        {
            get
            {
                try
                {
                    return JsonNode.Parse(Body) as JsonObject ?? new JsonObject();
                }
                catch (System.Text.Json.JsonException)
                {
                    return new JsonObject();
                }
            }
        }

        /// <summary>
        /// A value from the query string, or from a form (key=value&amp;...) body.
        /// </summary>
        public string Param(string name)
        {
            if (Query.TryGetValue(name, out var value))
            {
                return value;
            }

            return BackEndServer.ParseQuery(Body).TryGetValue(name, out value) ? value : null;
        }

        /// <summary>
        /// A top-level value of the JSON body as text (strings unquoted), or null.
        /// </summary>
        public string JsonValue(string name)
        {
            var node = Json[name];
            return node == null ? null : node is JsonValue v && v.TryGetValue<string>(out var s) ? s : node.ToJsonString();
        }

        public string Header(string name)
        {
            return Headers.TryGetValue(name, out var value) ? value : null;
        }

        public override string ToString()
        {
            return Method + " " + Path + (Query.Any() ? "?" + string.Join("&", Query.Select(q => q.Key + "=" + q.Value)) : "");
        }
    }
}
