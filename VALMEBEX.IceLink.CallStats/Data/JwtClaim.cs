using System;
using System.Collections.Generic;

namespace VALMEBEX.IceLink.CallStats.Data
{
	/// <summary>
	/// The claims that must be made by all JWT tokens
	/// </summary>
	internal class JwtClaim
	{
		/// <summary>
		/// The userID whom this JWT is being created for
		/// </summary>
		internal string UserId { get; set; }
		/// <summary>
		/// appID as obtained from CallStats
		/// </summary>
		internal string ApplicationId { get; set; }
		/// <summary>
		/// ECDSA key pair registerd with CallStats
		/// </summary>
		internal string EcdsaPublicKeyId { get; set; }
		/// <summary>
		/// JWT ID
		/// </summary>
		internal string JwtId { get; set; }
		/// <summary>
		/// The issued time
		/// </summary>
		internal long IssuedAt { get; set; }
		/// <summary>
		/// Not Before time
		/// </summary>
		internal long NotBefore { get; set; }
		/// <summary>
		/// Expiry time
		/// </summary>
		internal long Expiry { get; set; }

		/// <summary>
		/// Method to convert this JwtClaim object to JSON format.
		/// </summary>
		/// <returns>Returns the JSON string</returns>
		internal string ToJson()
		{
			// This gives the same output as the static overload.
			return ToJson(this);
		}

		/// <summary>
		/// Convert this JWT Claim object to JSON.
		/// </summary>
		/// <param name="request">JwtClaim object that needs to convert</param>
		/// <returns>Returns the JSON string</returns>
		internal static string ToJson(JwtClaim request)
		{
			return JsonSerializer.SerializeObject(request, (JwtClaim obj, Dictionary<string, string> jsonObject) =>
			{
				obj.SerializeProperties(jsonObject);
			});
		}

		/// <summary>
		/// Parse an authentication response and return its representation in an object
		/// </summary>
		/// <param name="requestJson">its JSON representation as string</param>
		/// <returns>Return the JwtClaim Object</returns>
		internal static JwtClaim FromJson(string requestJson)
		{
			return JsonSerializer.DeserializeObject(requestJson, () =>
			{
				return new JwtClaim();
			}, (JwtClaim obj, string key, string valueJson) =>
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
			// "jti", "iat", "nbf" and "exp" are standard JWT claim names; the others are CallStats
			// names. Null strings are left out.
			if (UserId != null)
				jsonObject["userID"] = JsonSerializer.SerializeString(UserId);

			if (ApplicationId != null)
				jsonObject["appID"] = JsonSerializer.SerializeString(ApplicationId);

			if (EcdsaPublicKeyId != null)
				jsonObject["keyID"] = JsonSerializer.SerializeString(EcdsaPublicKeyId);

			if (JwtId != null)
				jsonObject["jti"] = JsonSerializer.SerializeString(JwtId);

			// The times are always written, so an unset time is sent as 0.
			jsonObject["iat"] = JsonSerializer.SerializeLong(IssuedAt);

			jsonObject["nbf"] = JsonSerializer.SerializeLong(NotBefore);

			// IsExpired compares this with UnixTimestamp.DateTimeToUnix(DateTime.UtcNow), so it
			// must use that same unit.
			jsonObject["exp"] = JsonSerializer.SerializeLong(Expiry);
		}

		/// <summary>
		/// Deserialize a property value in json format
		/// </summary>
		/// <param name="key">The property key</param>
		/// <param name="valueJson">JSON value of the value</param>
		internal void DeserializeProperties(string key, string valueJson)
		{
			// Claims not listed here are ignored.
			switch (key)
			{
				case "userID":
					UserId = JsonSerializer.DeserializeString(valueJson);
					break;
				case "appID":
					ApplicationId = JsonSerializer.DeserializeString(valueJson);
					break;
				case "keyID":
					EcdsaPublicKeyId = JsonSerializer.DeserializeString(valueJson);
					break;
				case "jti":
					JwtId = JsonSerializer.DeserializeString(valueJson);
					break;
				case "iat":
					// .Value throws if a time key is present but yields no value.
					IssuedAt = JsonSerializer.DeserializeLong(valueJson).Value;
					break;
				case "nbf":
					NotBefore = JsonSerializer.DeserializeLong(valueJson).Value;
					break;
				case "exp":
					Expiry = JsonSerializer.DeserializeLong(valueJson).Value;
					break;
			}
		}
	}
}
