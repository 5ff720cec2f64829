// Stand-in for FullInspector's serialization helpers: content is JSON written and read by Json.NET
// (public fields and properties).
using System;
using Newtonsoft.Json;

namespace FullInspector
{
    public class JsonNetSerializer
    {
        // Replace: a list or dictionary that the constructor made is swapped for the stored one
        // instead of having the stored items added to it.
        static readonly JsonSerializerSettings s_settings = new JsonSerializerSettings
        {
            ObjectCreationHandling = ObjectCreationHandling.Replace
        };

        public string Serialize(object value, Type storageType)
        {
            return JsonConvert.SerializeObject(value, storageType, s_settings);
        }

        /// <summary>
        /// Throws on empty or broken content.
        /// </summary>
        public object Deserialize(string content, Type storageType)
        {
            if (string.IsNullOrWhiteSpace(content))
            {
                throw new JsonReaderException("No content to deserialize.");
            }
            return JsonConvert.DeserializeObject(content, storageType, s_settings);
        }
    }

    public static class SerializationHelpers
    {
        public static string SerializeToContent<T, TSerializer>(T value) where TSerializer : JsonNetSerializer, new()
        {
            return new TSerializer().Serialize(value, typeof(T));
        }

        public static T DeserializeFromContent<T, TSerializer>(string content) where TSerializer : JsonNetSerializer, new()
        {
            return (T)new TSerializer().Deserialize(content, typeof(T));
        }
    }
}
