using System;
using System.Collections.Generic;

namespace VALMEBEX.IceLink.CallStats.Data
{
	/// <summary>
	/// The claims that must be made by all JWT tokens header
	/// </summary>
	internal class JwtHeader
	{
		/// <summary>
		/// The signing algorithm
		/// </summary>
		internal string Algorithm { get; set; }
		/// <summary>
		/// Type. This is generally set to JWT
		/// </summary>
		internal string Type { get; set; }

		/// <summary>
		/// Method to convert this JwtHeader object to JSON format.
		/// </summary>
		/// <returns>Returns the JSON string</returns>
		internal string ToJson()
		{
			return ToJson(this);
		}

		/// <summary>
		/// Convert this JWT header object to JSON.
		/// </summary>
		/// <param name="request">JwtHeader object that needs to convert</param>
		/// <returns>Returns the JSON string</returns>
		internal static string ToJson(JwtHeader request)
		{
			return JsonSerializer.SerializeObject(request, (JwtHeader obj, Dictionary<string, string> jsonObject) =>
			{
				obj.SerializeProperties(jsonObject);
			});
		}

		/// <summary>
		/// Parse an authentication response header and return its representation in an object
		/// </summary>
		/// <param name="requestJson">its JSON representation as string</param>
		/// <returns>Return the JwtHeader Object</returns>
		internal static JwtHeader FromJson(string requestJson)
		{
			// A new header is created for each call, and unknown keys are skipped.
			return JsonSerializer.DeserializeObject(requestJson, () =>
			{
				return new JwtHeader();
			}, (JwtHeader obj, string key, string valueJson) =>
			{
				obj.DeserializeProperties(key, valueJson);
			});
		}

		/// <summary>
		/// Serialize JSON properties. Insert the properties in the given JSON object.
		/// </summary>
		/// <param name="jsonObject">The JSON object to include the property</param>
		internal void SerializeProperties(Dictionary<string, string> jsonObject)
		{
			// SignJWT sets these to "ES256" and "JWT"; changing the value here alone does not
			// change how the token is signed.
			if (Algorithm != null)
				jsonObject["alg"] = JsonSerializer.SerializeString(Algorithm);

			// Null values are left out.
			if (Type != null)
				jsonObject["typ"] = JsonSerializer.SerializeString(Type);
		}

		/// <summary>
		/// Deserialize a JSON property value
		/// </summary>
		/// <param name="key">The property key</param>
		/// <param name="valueJson">JSON value of the value</param>
		internal void DeserializeProperties(string key, string valueJson)
		{
			// Other header fields are ignored.
			switch (key)
			{
				case "alg":
					Algorithm = JsonSerializer.DeserializeString(valueJson);
					break;
				case "typ":
					Type = JsonSerializer.DeserializeString(valueJson);
					break;
			}
		}
	}
}
