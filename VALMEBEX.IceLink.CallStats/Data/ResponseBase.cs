using System.Collections.Generic;
namespace VALMEBEX.IceLink.CallStats.Data
{
	/// <summary>
	/// Base class for all backend request responses
	/// </summary>
	internal abstract class ResponseBase
	{
		/// <summary>
		/// Status response
		/// </summary>
		internal string Status { get; set; }

		/// <summary>
		/// Serialize the necessary properties in the JSON Object
		/// </summary>
		/// <param name="jsonObject">The json object representation</param>
		protected virtual void SerializeProperties(Dictionary<string, string> jsonObject)
		{
			// The status is left out when null.
			if (Status != null)
				jsonObject["status"] = JsonSerializer.SerializeString(Status);
		}

		/// <summary>
		/// Deserialize a JSON property from JSON object to response base obejct
		/// </summary>
		/// <param name="key">Which JSON property name</param>
		/// <param name="valueJson">The JSON value corresponding to the property name</param>
		protected virtual void DeserializeProperties(string key, string valueJson)
		{
			// Only "status" is read here; subclasses handle other keys.
			if (key == "status")
				Status = JsonSerializer.DeserializeString(valueJson);
		}
	}
}
