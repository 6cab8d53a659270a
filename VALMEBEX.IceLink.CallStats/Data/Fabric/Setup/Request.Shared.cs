/*
 * Models the setup report for a fabric connection and maps it to and from a flat JSON object.
 * ToJson hands JsonSerializer a callback that lets the base class write its keys first, then adds
 * this class's own keys. FromJson supplies a factory for an empty Request, then feeds each key and
 * raw value to DeserializeProperties, which gives the base class the first look. Candidate and
 * candidate pair arrays are nested as JSON arrays through their own ToJsonArray and FromJsonArray
 * helpers.
 */
using System.Collections.Generic;
using VALMEBEX.IceLink.CallStats.Data.Fabric;

namespace VALMEBEX.IceLink.CallStats.Data.Fabric.Setup
{
	internal class Request : RequestBase
	{
		internal string OriginId { get; set; }

		internal string RemoteId { get; set; }

		internal long Delay { get; set; }

		internal string ConnectionId { get; set; }

		internal long IceGatheringDelay { get; set; }

		internal long IceConnectivityDelay { get; set; }

		internal string FabricTransmissionDirection { get; set; }

		internal string RemoteEndpointType { get; set; }

		internal Candidate[] LocalIceCandidates { get; set; }

		internal Candidate[] RemoteIceCandidates { get; set; }

		internal CandidatePair[] CandidatePairs { get; set; }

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
		/// Reference-typed members are written only when non-null, so an absent key on read leaves
		/// them null. The three long delays are always written, with 0 when unset.
		/// </summary>
		protected override void SerializeProperties(Dictionary<string, string> jsonObject)
		{
			base.SerializeProperties(jsonObject);
			if ((OriginId != null))
			jsonObject["originID"] = JsonSerializer.SerializeString(OriginId);
			if ((RemoteId != null))
			jsonObject["remoteID"] = JsonSerializer.SerializeString(RemoteId);
			// Delay needs no null check because a long cannot be null.
			jsonObject["delay"] = JsonSerializer.SerializeLong(Delay);
			if ((ConnectionId != null))
			jsonObject["connectionID"] = JsonSerializer.SerializeString(ConnectionId);
			jsonObject["iceGatheringDelay"] = JsonSerializer.SerializeLong(IceGatheringDelay);
			jsonObject["iceConnectivityDelay"] = JsonSerializer.SerializeLong(IceConnectivityDelay);
			if ((FabricTransmissionDirection != null))
			jsonObject["fabricTransmissionDirection"] = JsonSerializer.SerializeString(FabricTransmissionDirection);
			if ((RemoteEndpointType != null))
			jsonObject["remoteEndpointType"] = JsonSerializer.SerializeString(RemoteEndpointType);
			if ((LocalIceCandidates != null))
			jsonObject["localIceCandidates"] = Candidate.ToJsonArray(LocalIceCandidates);
			if ((RemoteIceCandidates != null))
			jsonObject["remoteIceCandidates"] = Candidate.ToJsonArray(RemoteIceCandidates);
			// The property CandidatePairs goes out under the key iceCandidatePairs, and the switch
			// below must use the same key for a round trip.
			if ((CandidatePairs != null))
			jsonObject["iceCandidatePairs"] = CandidatePair.ToJsonArray(CandidatePairs);
		}

		protected override void DeserializeProperties(string key, string valueJson)
		{
			base.DeserializeProperties(key, valueJson);
			// Keys not matched here are ignored by this class once the base class has seen them.
			switch (key)
			{
				case "originID":
				OriginId = JsonSerializer.DeserializeString(valueJson);
				break;

				case "remoteID":
				RemoteId = JsonSerializer.DeserializeString(valueJson);
				break;

				case "delay":
				// DeserializeLong returns a nullable here; if it has no value, .Value throws
				// InvalidOperationException and deserialization stops.
				Delay = JsonSerializer.DeserializeLong(valueJson).Value;
				break;

				case "connectionID":
				ConnectionId = JsonSerializer.DeserializeString(valueJson);
				break;

				case "iceGatheringDelay":
				IceGatheringDelay = JsonSerializer.DeserializeLong(valueJson).Value;
				break;

				case "iceConnectivityDelay":
				IceConnectivityDelay = JsonSerializer.DeserializeLong(valueJson).Value;
				break;

				case "fabricTransmissionDirection":
				FabricTransmissionDirection = JsonSerializer.DeserializeString(valueJson);
				break;

				case "remoteEndpointType":
				RemoteEndpointType = JsonSerializer.DeserializeString(valueJson);
				break;

				case "localIceCandidates":
				LocalIceCandidates = Candidate.FromJsonArray(valueJson);
				break;

				case "remoteIceCandidates":
				RemoteIceCandidates = Candidate.FromJsonArray(valueJson);
				break;

				case "iceCandidatePairs":
				CandidatePairs = CandidatePair.FromJsonArray(valueJson);
				break;
			}
		}

		#endregion
	}
}
