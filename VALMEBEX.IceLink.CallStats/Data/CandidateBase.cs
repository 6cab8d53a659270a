using System.Collections.Generic;

namespace VALMEBEX.IceLink.CallStats.Data
{
	/// <summary>
	/// Base class for candidates
	/// </summary>
	internal abstract class CandidateBase
	{
		/// <summary>
		/// The candidate Id
		/// </summary>
		public string Id { get; set; }
		/// <summary>
		/// Transportation type of candidate
		/// </summary>
		public string Type { get; set; }
		/// <summary>
		/// IP of the candidate
		/// </summary>
		public string IP { get; set; }
		/// <summary>
		/// Port of the candidate
		/// </summary>
		public int Port { get; set; }
		/// <summary>
		/// Candidate Type
		/// </summary>
		public CandidateType CandidateType { get; set; }

		/// <summary>
		/// Serialize Candidate properties to JSON Object
		/// </summary>
		/// <param name="jsonObject">The json object to inlcude the property</param>
		protected virtual void SerializeProperties(Dictionary<string, string> jsonObject)
		{
			// Null strings are left out of the JSON; port and candidateType are always written.
			if (Id != null)
				jsonObject["id"] = JsonSerializer.SerializeString(Id);

			if (Type != null)
				jsonObject["type"] = JsonSerializer.SerializeString(Type);

			if (IP != null)
				jsonObject["ip"] = JsonSerializer.SerializeString(IP);

			// An unset port is written as 0.
			jsonObject["port"] = JsonSerializer.SerializeInteger(Port);

			// This uses the native names, for example "serverreflexive" rather than "srflx".
			jsonObject["candidateType"] = JsonSerializer.SerializeString(CandidateTypeToString(CandidateType));
		}

		/// <summary>
		/// Deserialize a property from JSON representation
		/// </summary>
		/// <param name="key">Property to be deserialized</param>
		/// <param name="valueJson">Value of the JSON property</param>
		protected virtual void DeserializeProperties(string key, string valueJson)
		{
			// Keys not listed here are ignored.
			switch (key)
			{
				case "id":
					Id = JsonSerializer.DeserializeString(valueJson);
					break;
				case "type":
					Type = JsonSerializer.DeserializeString(valueJson);
					break;
				case "ip":
					IP = JsonSerializer.DeserializeString(valueJson);
					break;
				case "port":
					// If the deserializer yields no value, .Value throws
					// InvalidOperationException.
					Port = JsonSerializer.DeserializeInteger(valueJson).Value;
					break;
				case "candidateType":
					CandidateType = CandidateTypeFromString(JsonSerializer.DeserializeString(valueJson));
					break;
			}
		}

		/// <summary>
		/// Convert candidateType to string format
		/// </summary>
		/// <param name="type">Candidate Type value of the candidate</param>
		/// <returns>Returns the corresponding string value of the CandidateType</returns>
		private string CandidateTypeToString(CandidateType type)
		{
			switch (type)
			{
				case CandidateType.Host:
					return Constant.Request.Fabric.CandidateType.Host;
				case CandidateType.ServerReflexive:
					return Constant.Request.Fabric.CandidateType.ServerReflexive;
				case CandidateType.Relayed:
					return Constant.Request.Fabric.CandidateType.Relayed;
				case CandidateType.PeerReflexive:
					return Constant.Request.Fabric.CandidateType.PeerReflexive;
				case CandidateType.Unknown:
					return "unknown";
				default:
					// Enum values outside the listed cases map to null.
					return null;
			}
		}

		/// <summary>
		/// Convert string representation of CandidateType to it's corresponding enum value
		/// </summary>
		/// <param name="typeString">String representation of the candidate type</param>
		/// <returns>Returns the enum value of the candidate type</returns>
		private CandidateType CandidateTypeFromString(string typeString)
		{
			switch (typeString)
			{
				case Constant.Request.Fabric.CandidateType.Host:
					return CandidateType.Host;
				case Constant.Request.Fabric.CandidateType.ServerReflexive:
					return CandidateType.ServerReflexive;
				case Constant.Request.Fabric.CandidateType.Relayed:
					return CandidateType.Relayed;
				case Constant.Request.Fabric.CandidateType.PeerReflexive:
					return CandidateType.PeerReflexive;
				// Both "unknown" and any unrecognised or null string become Unknown, so such
				// values do not round-trip.
				case "unknown":
					return CandidateType.Unknown;
				default:
					return CandidateType.Unknown;
			}
		}
	}
}
