using System;
using System.Collections.Generic;

namespace VALMEBEX.IceLink.CallStats.Data
{
	/// <summary>
	/// The access token returned by the authentication service
	/// </summary>
	internal class JwtToken
	{
		/// <summary>
		/// The Access Token String
		/// </summary>
		internal string AccessToken { get; set; }
		/// <summary>
		/// Type of Token
		/// </summary>
		internal string TokenType { get; set; }
		/// <summary>
		/// Expiry information.
		/// </summary>
		internal int Expiry { get; set; }

		/// <summary>
		/// Method to convert this JwtToken object to JSON format.
		/// </summary>
		/// <returns>Returns the JSON string</returns>
		internal string ToJson()
		{
			return ToJson(this);
		}

		/// <summary>
		/// Convert this JWT token object to JSON.
		/// </summary>
		/// <param name="request">JwtToken object that needs to convert</param>
		/// <returns>Returns the JSON string</returns>
		internal static string ToJson(JwtToken request)
		{
			return JsonSerializer.SerializeObject(request, (JwtToken obj, Dictionary<string, string> jsonObject) =>
			{
				obj.SerializeProperties(jsonObject);
			});
		}

		/// <summary>
		/// Parse an authentication response and return its representation in an object
		/// </summary>
		/// <param name="requestJson">its JSON representation as string</param>
		/// <returns>Return the JwtToken Object</returns>
		internal static JwtToken FromJson(string requestJson)
		{
			return JsonSerializer.DeserializeObject(requestJson, () =>
			{
				return new JwtToken();
			}, (JwtToken obj, string key, string valueJson) =>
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
			// Null strings are left out of the JSON.
			if (AccessToken != null)
				jsonObject["access_token"] = JsonSerializer.SerializeString(AccessToken);

			if (TokenType != null)
				jsonObject["token_type"] = JsonSerializer.SerializeString(TokenType);

			// This is always written, so an unset Expiry is sent as 0.
			jsonObject["expires_in"] = JsonSerializer.SerializeInteger(Expiry);
		}

		/// <summary>
		/// Deserialize a property value in json format
		/// </summary>
		/// <param name="key">The property key</param>
		/// <param name="valueJson">JSON value of the value</param>
		internal void DeserializeProperties(string key, string valueJson)
		{
			switch (key)
			{
				// The key names follow the authentication response: "access_token", "token_type"
				// and "expires_in".
				case "access_token":
					AccessToken = JsonSerializer.DeserializeString(valueJson);
					break;
				case "token_type":
					TokenType = JsonSerializer.DeserializeString(valueJson);
					break;
				case "expires_in":
					// expires_in is read as an int; .Value throws if the deserializer yields no
					// value.
					Expiry = JsonSerializer.DeserializeInteger(valueJson).Value;
					break;
			}
		}
	}
}
