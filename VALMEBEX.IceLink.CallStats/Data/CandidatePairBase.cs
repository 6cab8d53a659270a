using System.Collections.Generic;

namespace VALMEBEX.IceLink.CallStats.Data
{
	/// <summary>
	/// Base class for candidate pairs
	/// </summary>
	internal abstract class CandidatePairBase
	{
		/// <summary>
		/// The pair Id
		/// </summary>
		internal string Id { get; set; }
		/// <summary>
		/// Local Candidate Id. It should match with the underlying candidates on both side.
		/// </summary>
		internal string LocalCandidateId { get; set; }
		/// <summary>
		/// Remote CandidateId. It should match with the underlying candidates
		/// </summary>
		internal string RemoteCandidateId { get; set; }
		/// <summary>
		/// State of the pair
		/// </summary>
		internal CandidatePairState State { get; set; }
		/// <summary>
		/// Priority
		/// </summary>
		internal long Priority { get; set; }
		/// <summary>
		/// Whether the pair is nominated
		/// </summary>
		internal bool Nominated { get; set; }

		/// <summary>
		/// Serialize the property in JSON format
		/// </summary>
		/// <param name="jsonObject">The JSON object to include the property</param>
		protected virtual void SerializeProperties(Dictionary<string, string> jsonObject)
		{
			// Null ids are left out rather than written as null.
			if (Id != null)
				jsonObject["id"] = JsonSerializer.SerializeString(Id);

			if (LocalCandidateId != null)
				jsonObject["localCandidateId"] = JsonSerializer.SerializeString(LocalCandidateId);

			if (RemoteCandidateId != null)
				jsonObject["remoteCandidateId"] = JsonSerializer.SerializeString(RemoteCandidateId);

			// State, priority and nominated are always written, even when unset.
			jsonObject["state"] = JsonSerializer.SerializeString(CandidatePairStateToString(State));

			jsonObject["priority"] = JsonSerializer.SerializeLong(Priority);

			jsonObject["nominated"] = JsonSerializer.SerializeBoolean(Nominated);
		}

		/// <summary>
		/// Deserialize the JSON property
		/// </summary>
		/// <param name="key">Which property to deserialize</param>
		/// <param name="valueJson">The value in JSON format</param>
		protected virtual void DeserializeProperties(string key, string valueJson)
		{
			// Keys not listed here are ignored.
			switch (key)
			{
				case "id":
					Id = JsonSerializer.DeserializeString(valueJson);
					break;
				case "localCandidateId":
					LocalCandidateId = JsonSerializer.DeserializeString(valueJson);
					break;
				case "remoteCandidateId":
					RemoteCandidateId = JsonSerializer.DeserializeString(valueJson);
					break;
				case "state":
					State = CandidatePairStateFromString(JsonSerializer.DeserializeString(valueJson));
					break;
				case "priority":
					// .Value throws if the deserializer yields no value; the same applies to
					// Nominated below.
					Priority = JsonSerializer.DeserializeLong(valueJson).Value;
					break;
				case "nominated":
					Nominated = JsonSerializer.DeserializeBoolean(valueJson).Value;
					break;
			}
		}

		/// <summary>
		/// Convert enum to it's corresponding string value
		/// </summary>
		/// <param name="state">The state which needed conversion</param>
		/// <returns>Returns the corresponding string value</returns>
		private string CandidatePairStateToString(CandidatePairState state)
		{
			switch (state)
			{
				// New has no string of its own. It is sent as "waiting" and reads back as Waiting.
				case CandidatePairState.New:
				case CandidatePairState.Waiting:
					return "waiting";
				case CandidatePairState.InProgress:
					return "inprogress";
				case CandidatePairState.Succeeded:
					return "succeeded";
				case CandidatePairState.Failed:
					return "failed";
				case CandidatePairState.Cancelled:
					return "cancelled";
				case CandidatePairState.Frozen:
					return "frozen";
				default:
					// Any other value also becomes "waiting".
					return "waiting";
			}
		}

		/// <summary>
		/// Convert string value to its corresponding enum value
		/// </summary>
		/// <param name="stateString">The string value of the state</param>
		/// <returns>Returns the corresponding constant for stats</returns>
		private CandidatePairState CandidatePairStateFromString(string stateString)
		{
			switch (stateString)
			{
				case "waiting":
					return CandidatePairState.Waiting;
				case "inprogress":
					return CandidatePairState.InProgress;
				case "succeeded":
					return CandidatePairState.Succeeded;
				case "failed":
					return CandidatePairState.Failed;
				case "cancelled":
					return CandidatePairState.Cancelled;
				case "frozen":
					return CandidatePairState.Frozen;
				default:
					// Unrecognised or null strings fall back to Waiting rather than failing.
					return CandidatePairState.Waiting;
			}
		}
	}
}
