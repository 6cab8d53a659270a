/*
 * Lets Json.NET read RecipientForConversation JSON into a concrete subtype. The generic base loads
 * each object into a JObject and asks the subclass which instance to create. It then populates
 * that instance from the same JObject. RecipientConverter picks the patient variant when a
 * "PatientInfo" field exists and the direct-message variant otherwise. Writing is turned off.
 */
using System;
using Newtonsoft.Json;
using Melvidex.Mobile.Services.Converter;
using Melvidex.Mobile.Models.User;
using Newtonsoft.Json.Linq;

namespace Melvidex.Mobile.Services.Converter
{
    public abstract class JsonCreationConverter<T> : JsonConverter
    {
        /// <summary>
        /// Matches only the exact type T. Properties declared as a subtype are not routed through
        /// this converter.
        /// </summary>
        public override bool CanConvert(Type objectType)
        {
            return typeof(T).Equals(objectType);
        }

        /// <summary>
        /// Returning false makes Json.NET serialize normally, so WriteJson is never reached through
        /// the serializer.
        /// </summary>
        public override bool CanWrite
        {
            get { return false; }
        }

        /// <summary>
        /// The reader must sit on a JSON object; a JSON null or an array makes JObject.Load throw.
        /// Loading into a JObject first lets Create inspect fields before any property is read into
        /// the target.
        /// </summary>
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // Load JObject from stream
            JObject jObject = JObject.Load(reader);

            // Create target object based on JObject
            T target = Create(objectType, jObject);

            // Populate the object properties
            serializer.Populate(jObject.CreateReader(), target);

            return target;
        }

        protected abstract T Create(Type objectType, JObject jObject);
    }



    public class RecipientConverter : JsonCreationConverter<RecipientForConversation>
    {

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }

        protected override RecipientForConversation Create(Type objectType, JObject jObject)
        {
            if (FieldExists("PatientInfo", jObject))
            {
                return new RecipientForPatientConversation();
            }
            else
            {
                return new RecipientForDirectMessageConversation();
            }
        }
        private bool FieldExists(string fieldName, JObject jObject)
        {
            // The lookup is case-sensitive, so "patientInfo" does not count. A field present with
            // a JSON null, as in {"PatientInfo": null}, is a non-null token, so it still selects
            // the patient variant.
            return jObject[fieldName] != null;
        }
    }

}
