using System.Collections.Generic;

namespace VALMEBEX.IceLink.CallStats.Data.User.Alive
{
	/// <summary>
	/// The Request datatype, to be used with the alive request.
	/// </summary>
	internal class Request : RequestBase
	{

		/// <summary>
		/// Serialize to a JSON string.
		/// </summary>
		/// <returns>The JSON object.</returns>
		internal string ToJson()
		{
			return ToJson (this);
		}

		/// <summary>
		/// Serialize to a JSON string.
		/// </summary>
		/// <param name="request">The request to serialize.</param>
		/// <returns>The serialized JSON object.</returns>
		internal static string ToJson(Request request)
		{
			return JsonSerializer.SerializeObject(request, delegate(Request obj, Dictionary<string, string> jsonObject) {
				obj.SerializeProperties(jsonObject);
			});
		}

		/// <summary>
		/// Deserialize from a JSON string.
		/// </summary>
		/// <param name="requestJson">The JSON to deserialize from.</param>
		/// <returns>The alive request object.</returns>
		internal static Request FromJson(string requestJson)
		{
			// The factory supplies an empty Request, then each key/value pair of the JSON is
			// handed to DeserializeProperties.
			return JsonSerializer.DeserializeObject<Request> (requestJson, delegate {
				return new Request ();
			}, delegate (Request obj, string key, string valueJson) {
				obj.DeserializeProperties(key, valueJson);
			});
		}

		/// <summary>
		/// Serialize the request properties.
		/// </summary>
		/// <param name="jsonObject">The JSON object to serialize into.</param>
		protected override void SerializeProperties(Dictionary<string, string> jsonObject)
		{
			// This type has no fields of its own, so the JSON holds only what RequestBase writes.
			base.SerializeProperties (jsonObject);
		}

		/// <summary>
		/// Deserialize a request property.
		/// </summary>
		/// <param name="key">The JSON property name.</param>
		/// <param name="valueJson">The JSON property value.</param>
		protected override void DeserializeProperties (string key, string valueJson)
		{
			// Every key is left to the base class. Keys it does not handle are ignored here.
			base.DeserializeProperties (key, valueJson);
		}
	}
}
