using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

/// <summary>
/// In the global namespace so that every response class sees it whatever its own namespace and
/// using lines.
/// </summary>
public static class JTokenExtensions
{
    /// <summary>
    /// Converts the token to T. A string token holding JSON (the data field sent as a JSON string)
    /// is parsed first; an empty string or null token gives default(T).
    /// </summary>
    public static T ToDynamicObject<T>(this JToken token)
    {
        if (token == null || token.Type == JTokenType.Null || token.Type == JTokenType.Undefined)
        {
            return default;
        }
        if (token.Type == JTokenType.String)
        {
            var text = token.Value<string>();
            return string.IsNullOrWhiteSpace(text) ? default : JsonConvert.DeserializeObject<T>(text);
        }
        return token.ToObject<T>();
    }
}
