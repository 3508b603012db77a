/*
 * Thin wrappers over System.Text.Json with default options; null or empty text returns default(T),
 * e.g. null for string and 0 for int, without being parsed.
 */
using System.Text.Json;

namespace Engage.Core.Helpers
{
    public static class JsonHelper
    {
        public static string SerializeToJson<T>(T value)
        {
            return JsonSerializer.Serialize(value);
        }

        public static T? DeserializeFromJson<T>(string? json)
        {
            return string.IsNullOrEmpty(json) ? default : JsonSerializer.Deserialize<T>(json);
        }
    }
}
