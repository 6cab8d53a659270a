using System.Collections.Generic;

namespace VALMEBEX.IceLink.CallStats.Data.User.JoinConference
{
	/// <summary>
	/// Represents a response from the join-conference request.
	/// </summary>
	internal class Response : ResponseBase
	{
		/// <summary>
		/// An unique identifier that identifies the user in the current session.
		/// </summary>
		public string UcId
		{
			get;
			set;
		}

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
		/// <param name="response">The response to serialize.</param>
		/// <returns>The serialized JSON object.</returns>
		internal static string ToJson(Response response)
		{
			return JsonSerializer.SerializeObject(response, delegate(Response obj, Dictionary<string, string> jsonObject) {
				obj.SerializeProperties(jsonObject);
			});
		}

		/// <summary>
		/// Deserialize from a JSON string.
		/// </summary>
		/// <param name="responseJson">The JSON to deserialize from.</param>
		/// <returns>The join-conference response object.</returns>
		internal static Response FromJson(string responseJson)
		{
			// The factory starts from an empty Response, so UcId stays null when "ucID" is absent.
			return JsonSerializer.DeserializeObject<Response> (responseJson, delegate {
				return new Response ();
			}, delegate (Response obj, string key, string valueJson) {
				obj.DeserializeProperties(key, valueJson);
			});
		}

		/// <summary>
		/// Serialize the response properties.
		/// </summary>
		/// <param name="jsonObject">The JSON object to serialize into.</param>
		protected override void SerializeProperties(Dictionary<string, string> jsonObject)
		{
			// Base fields are written first, and the key below overwrites a same-named base key.
			base.SerializeProperties (jsonObject);

			// ucID is left out when null, so serializing a fresh Response emits only the base
			// fields.
			if (UcId != null)
			{
				jsonObject ["ucID"] = JsonSerializer.SerializeString(UcId);
			}
		}

		/// <summary>
		/// Deserialize a response property.
		/// </summary>
		/// <param name="key">The JSON property name.</param>
		/// <param name="valueJson">The JSON property value.</param>
		protected override void DeserializeProperties(string key, string valueJson)
		{
			base.DeserializeProperties (key, valueJson);

			// Only "ucID" is handled here, with that exact spelling. Any other key is left to the
			// base class.
			if (key == "ucID")
			{
				UcId = JsonSerializer.DeserializeString(valueJson);
			}
		}
	}

}
