using System.Collections.Generic;

namespace VALMEBEX.IceLink.CallStats.Data.User.Details
{
	/// <summary>
	/// Represents a response from the details request.
	/// </summary>
	internal class Response : ResponseBase
	{
		/// <summary>
		/// OPTIONAL message returned if any errors exist
		/// </summary>
		internal string Message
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
		/// <returns>The details response object.</returns>
		internal static Response FromJson(string responseJson)
		{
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
			if (Message != null)
			{
				jsonObject ["msg"] = JsonSerializer.SerializeString(Message);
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
			if (key == "msg")
			{
				Message = JsonSerializer.DeserializeString (valueJson);
			}
		}
	}
}
