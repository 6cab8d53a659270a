/*
 * Candidate adds a transport protocol to CandidateBase and converts candidates to and from JSON.
 * The single-object methods pass callbacks to JsonSerializer: writing calls SerializeProperties on
 * the instance, and reading builds a new Candidate and feeds each key to DeserializeProperties.
 * The array methods reuse the single-object methods for each entry.
 */
using System.Collections.Generic;

namespace VALMEBEX.IceLink.CallStats.Data.Fabric
{
	internal class Candidate : CandidateBase
	{
		internal ProtocolType ProtocolType { get; set; }

		#region Json

		internal string ToJson()
		{
			return ToJson(this);
		}

		internal static string ToJson(Candidate candidate)
		{
			return JsonSerializer.SerializeObject<Candidate>(candidate, (obj, jsonObject) =>
			{
				obj.SerializeProperties(jsonObject);
			});
		}

		internal static Candidate FromJson(string candidateJson)
		{
			return JsonSerializer.DeserializeObject<Candidate>(candidateJson, () =>
			{
				// The factory supplies an empty Candidate, which the per-key callback then fills.
				return new Candidate();
			}, (obj, key, valueJson) =>
			{
				obj.DeserializeProperties(key, valueJson);
			});
		}

		internal static string ToJsonArray(Candidate[] candidates)
		{
			return JsonSerializer.SerializeObjectArray<Candidate>(candidates, (candidateEntry) => ToJson(candidateEntry));
		}

		internal static Candidate[] FromJsonArray(string candidatesJson)
		{
			var candidateList = JsonSerializer.DeserializeObjectArray<Candidate>(candidatesJson, (candidateEntryJson) => FromJson(candidateEntryJson));
			// A null result from the array parser is returned as null, not as an empty array.
			return candidateList == null ? null : candidateList.ToArray();
		}

		protected override void SerializeProperties(Dictionary<string, string> jsonObject)
		{
			base.SerializeProperties(jsonObject);
			// The transport key is written only when Id is non-null, so a candidate without an Id
			// gets only the base properties.
			if ((Id != null))
			jsonObject["transport"] = JsonSerializer.SerializeString(ProtocolTypeToString(this.ProtocolType));
		}

		protected override void DeserializeProperties(string key, string valueJson)
		{
			// Every key is offered to the base class first. Only "transport" is handled here, and
			// any other key is ignored at this level.
			base.DeserializeProperties(key, valueJson);
			switch (key)
			{
				case "transport":
				this.ProtocolType = ProtocolTypeFromString(JsonSerializer.DeserializeString(valueJson));
				break;
			}
		}

		private string ProtocolTypeToString(ProtocolType type)
		{
			switch (type)
			{
				case global::VALMEBEX.IceLink.ProtocolType.UDP:
					{
						return "udp";
					}
				case global::VALMEBEX.IceLink.ProtocolType.TCP:
					{
						return "tcp";
					}
				case global::VALMEBEX.IceLink.ProtocolType.TLS:
					{
						return "tls";
					}
				case global::VALMEBEX.IceLink.ProtocolType.Unknown:
					{
						return "unknown";
					}
			}
			return null;
		}

		private ProtocolType ProtocolTypeFromString(string typeString)
		{
			switch (typeString)
			{
				case "udp":
					{
						return global::VALMEBEX.IceLink.ProtocolType.UDP;
					}
				case "tcp":
					{
						return global::VALMEBEX.IceLink.ProtocolType.TCP;
					}
				case "tls":
					{
						return global::VALMEBEX.IceLink.ProtocolType.TLS;
					}
				case "unknown":
					{
						return global::VALMEBEX.IceLink.ProtocolType.Unknown;
					}
			}
			// Any unmatched string, including null, maps to Unknown, the same result as "unknown".
			return global::VALMEBEX.IceLink.ProtocolType.Unknown;
		}

		#endregion
	}
}
