// Stand-in for the JsonFx library (JsonFx.Json), which no package registry serves: its reader and
// writer over public fields, handing the work on to System.Text.Json. See README.
using System.Text.Json;

namespace JsonFx.Json
{
    public class JsonReader
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        /// <summary>Empty input gives the type's default.</summary>
        public static T Deserialize<T>(string value)
        {
            return string.IsNullOrWhiteSpace(value) ? default(T) : JsonSerializer.Deserialize<T>(value, options);
        }
    }

    public class JsonWriter
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        public static string Serialize(object value)
        {
            return JsonSerializer.Serialize(value, value == null ? typeof(object) : value.GetType(), options);
        }
    }
}
