/*
 * Deserialises abstract contract types by reading a type discriminator from the JSON object and
 * creating the matching nested class of the declared type. The object is loaded first, so the
 * discriminator can be read before the serializer fills the new instance. The converter only
 * reads; writing throws.
 */
using System;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Melvidex.Mobile.Services.Http
{
    public class MelvidexApiAbstractTypeConverter : JsonConverter
    {
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            JObject jsonObject = JObject.Load(reader);
            // "_type" is used when present; otherwise the value of "type" is used.
            var targetType = jsonObject.Property("_type") == null ? jsonObject.Property("type").Value : jsonObject.Property("_type").Value;

            // For declared type Shape and discriminator "Circle", this resolves the nested type
            // "Full.Namespace.Shape+Circle" in the named contract assembly.
            var instance = Activator.CreateInstance(Type.GetType($"{objectType.FullName}+{targetType}, WelneRa.Api.Contract"));

            // A fresh reader over the loaded object is used, because the original reader has
            // already been consumed.
            serializer.Populate(jsonObject.CreateReader(), instance);

            return instance;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }

        public override bool CanConvert(Type objectType)
        {
            // Only types whose namespace starts with this prefix are handled.
            if (!objectType.Namespace.StartsWith("WelneRa.Api.Contract"))
            {
                return false;
            }

            var typeInfo = objectType.GetTypeInfo();

            var isMainType = typeInfo.BaseType != null && typeInfo.IsAbstract;
            var isSubType = typeInfo.IsAbstract;

            // Any abstract type in that namespace qualifies, because isSubType alone already
            // covers isMainType.
            return isMainType || isSubType;
        }
    }
}
