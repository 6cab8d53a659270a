using System;
using System.Collections.Generic;

namespace VALMEBEX.IceLink.CallStats.Data
{
	/// <summary>
	/// Base class for all requests from client
	/// </summary>
	internal abstract class RequestBase
	{
		/// <summary>
		/// The local ID of the device
		/// </summary>
		internal string LocalId { get; set; }
		/// <summary>
		/// The device ID
		/// </summary>
		public string DeviceId { get; set; }
		/// <summary>
		/// The timestamp of the event
		/// </summary>
		internal DateTime Timestamp { get; set; }

		/// <summary>
		/// Serialize the necessary properties in the JSON Object
		/// </summary>
		/// <param name="jsonObject">The json object representation</param>
		protected virtual void SerializeProperties(Dictionary<string, string> jsonObject)
		{
			if (LocalId != null)
				jsonObject["localID"] = JsonSerializer.SerializeString(LocalId);

			if (DeviceId != null)
				jsonObject["deviceID"] = JsonSerializer.SerializeString(DeviceId);

			// The value is inserted unquoted, so it is a JSON number with a ".000" suffix; for
			// example, 1500000000000 ms becomes 1500000000000.000. It is always written.
			jsonObject["timestamp"] = Utility.DateTimeToCallStatsMillis(Timestamp);
		}

		/// <summary>
		/// Deserialize a JSON property from JSON object to request base obejct
		/// </summary>
		/// <param name="key">Which JSON property name</param>
		/// <param name="valueJson">The JSON value corresponding to the property name</param>
		protected virtual void DeserializeProperties(string key, string valueJson)
		{
			switch (key)
			{
				case "localID":
					LocalId = JsonSerializer.DeserializeString(valueJson);
					break;
				case "deviceID":
					DeviceId = JsonSerializer.DeserializeString(valueJson);
					break;
				case "timestamp":
					// Any fractional part is dropped on read.
					Timestamp = Utility.CallStatsMillisToDateTime(valueJson);
					break;
			}
		}
	}
}
