/*
 * Models a report carrying the local and remote session descriptions for a connection, with its
 * origin, remote and connection IDs, and converts it to and from a flat JSON object. Both SDP
 * strings travel as ordinary JSON strings through SerializeString and DeserializeString. The base
 * class writes and reads its keys before this class handles its own.
 */
using System.Collections.Generic;
using VALMEBEX.IceLink.CallStats.Data.Special.SSRC;

namespace VALMEBEX.IceLink.CallStats.Data.Special.SDP
{
	internal class Request : RequestBase
	{
		public string OriginId { get; set; }

		public string RemoteId { get; set; }

		public string ConnectionId { get; set; }

		public string LocalSDP { get; set; }

		public string RemoteSDP { get; set; }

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
		/// All five properties are optional on output: a null value omits its key, and an omitted
		/// key leaves the property null after FromJson.
		/// </summary>
		protected override void SerializeProperties(Dictionary<string, string> jsonObject)
		{
			base.SerializeProperties(jsonObject);
			if ((OriginId != null))
			jsonObject["originID"] = JsonSerializer.SerializeString(OriginId);
			if ((RemoteId != null))
			jsonObject["remoteID"] = JsonSerializer.SerializeString(RemoteId);
			if ((ConnectionId != null))
			jsonObject["connectionID"] = JsonSerializer.SerializeString(ConnectionId);
			if ((LocalSDP != null))
			jsonObject["localSDP"] = JsonSerializer.SerializeString(LocalSDP);
			if ((RemoteSDP != null))
			jsonObject["remoteSDP"] = JsonSerializer.SerializeString(RemoteSDP);
		}

		protected override void DeserializeProperties(string key, string valueJson)
		{
			base.DeserializeProperties(key, valueJson);
			switch (key)
			{
				case "originID":
				OriginId = JsonSerializer.DeserializeString(valueJson);
				break;

				case "remoteID":
				RemoteId = JsonSerializer.DeserializeString(valueJson);
				break;

				case "connectionID":
				ConnectionId = JsonSerializer.DeserializeString(valueJson);
				break;

				// The spellings localSDP and remoteSDP must match the keys written above for
				// values to survive a round trip.
				case "localSDP":
				LocalSDP = JsonSerializer.DeserializeString(valueJson);
				break;

				case "remoteSDP":
				RemoteSDP = JsonSerializer.DeserializeString(valueJson);
				break;
			}
		}

		#endregion
	}
}
