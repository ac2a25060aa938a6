using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace Valtanix.Serialization.Json
{
    /// <summary>
    /// Reads JSON into the public fields of a class, or into plain values: an untyped value becomes a
    /// string, double, bool, null, Dictionary&lt;string, object&gt; or List&lt;object&gt;.
    /// </summary>
    public static class Json
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        public static T DeserializeFromString<T>(string json)
        {
            if (typeof(T) == typeof(Dictionary<string, object>) || typeof(T) == typeof(object))
            {
                using (var doc = JsonDocument.Parse(json)) return (T)Plain(doc.RootElement);
            }
            return JsonSerializer.Deserialize<T>(json, options);
        }

        static object Plain(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object: return e.EnumerateObject().ToDictionary(p => p.Name, p => Plain(p.Value));
                case JsonValueKind.Array: return e.EnumerateArray().Select(Plain).ToList();
                case JsonValueKind.String: return e.GetString();
                case JsonValueKind.Number: return e.GetDouble();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                default: return null;
            }
        }
    }
}
