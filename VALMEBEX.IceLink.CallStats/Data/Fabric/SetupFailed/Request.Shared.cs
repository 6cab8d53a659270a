/*
 * Models a report that fabric setup failed, carrying the origin, a reason and error details, and
 * maps it to and from a flat JSON object. Serialization lets the base class write its keys before
 * these five strings. Deserialization gives each key to the base class and then to a switch on the
 * JSON key names.
 */
using System.Collections.Generic;
using VALMEBEX.IceLink.CallStats.Data.Fabric.Setup;

namespace VALMEBEX.IceLink.CallStats.Data.Fabric.SetupFailed
{
	internal class Request : RequestBase
	{
		public string OriginId { get; set; }

		public string Reason { get; set; }

		public string Name { get; set; }

		public string Message { get; set; }

		public string Stack { get; set; }

		#region Json

		internal string ToJson()
		{
			return ToJson(this);
		}

		internal static string ToJson(Request request)
		{
			return JsonSerializer.SerializeObject<Request>(request, (obj, jsonObject) =>
			{
				obj.SerializeProperties(jsonObject);
			});
		}

		internal static Request FromJson(string requestJson)
		{
			return JsonSerializer.DeserializeObject<Request>(requestJson, () =>
			{
				return new Request();
			}, (obj, key, valueJson) =>
			{
				obj.DeserializeProperties(key, valueJson);
			});
		}

		/// <summary>
		/// Each string is written only when non-null, so a null property produces no key and reads
		/// back as null.
		/// </summary>
		protected override void SerializeProperties(Dictionary<string, string> jsonObject)
		{
			base.SerializeProperties(jsonObject);
			if ((OriginId != null))
			jsonObject["originID"] = JsonSerializer.SerializeString(OriginId);
			if ((Reason != null))
			jsonObject["reason"] = JsonSerializer.SerializeString(Reason);
			if ((Name != null))
			jsonObject["name"] = JsonSerializer.SerializeString(Name);
			if ((Message != null))
			jsonObject["message"] = JsonSerializer.SerializeString(Message);
			if ((Stack != null))
			jsonObject["stack"] = JsonSerializer.SerializeString(Stack);
		}

		protected override void DeserializeProperties(string key, string valueJson)
		{
			base.DeserializeProperties(key, valueJson);
			// Matching is by exact, case-sensitive key, and unknown keys fall through without
			// effect.
			switch (key)
			{
				case "originID":
				OriginId = JsonSerializer.DeserializeString(valueJson);
				break;

				case "reason":
				Reason = JsonSerializer.DeserializeString(valueJson);
				break;

				case "name":
				Name = JsonSerializer.DeserializeString(valueJson);
				break;

				case "message":
				Message = JsonSerializer.DeserializeString(valueJson);
				break;

				case "stack":
				Stack = JsonSerializer.DeserializeString(valueJson);
				break;
			}
		}

		#endregion
	}
}
