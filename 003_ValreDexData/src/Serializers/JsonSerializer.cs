/*
 * Wraps Newtonsoft JsonConvert for the repositories and resources, and accepts null on both sides.
 */
using Newtonsoft.Json;
using ValreDex.Data.Abstractions.Serializers;

namespace ValreDex.Data.Serializers
{
    internal sealed class JsonSerializer : IJsonSerializer
    {
        public T Deserialize<T>(string item)
        {
            // Null or empty text returns default(T), which is null for reference types, instead of
            // reaching the parser.
            if (string.IsNullOrEmpty(item))
            {
                return default(T);
            }

            return JsonConvert.DeserializeObject<T>(item);
        }

        public string Serialize(object item)
        {
            // A null object serializes to a null string, not to the JSON text null.
            if (item == null)
            {
                return null;
            }

            return JsonConvert.SerializeObject(item);
        }
    }
}
