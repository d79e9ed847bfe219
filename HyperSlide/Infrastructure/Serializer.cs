/*
 * Converts objects to and from JSON with Json.NET's default settings; Serialize ignores its type
 * parameter and writes the runtime type of value.
 */
using HyperSlide.Core.Services;
using Newtonsoft.Json;

namespace HyperSlide.Infrastructure
{
    public class Serializer : ISerializer
    {
        public string Serialize<T>(object value)
        {
            return JsonConvert.SerializeObject(value);
        }

        public T Deserialize<T>(string value)
        {
            return JsonConvert.DeserializeObject<T>(value);
        }
    }
}
