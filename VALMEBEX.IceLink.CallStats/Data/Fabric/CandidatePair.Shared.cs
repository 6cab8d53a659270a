/*
 * Converts CandidatePair values to and from JSON, singly and as arrays, by handing JsonSerializer
 * callbacks that build an instance and read or write its keys. The array methods run each entry
 * through the single-object methods, and the base class overrides handle every property key,
 * because this class passes both calls straight through.
 */
using System.Collections.Generic;

namespace VALMEBEX.IceLink.CallStats.Data.Fabric
{
	internal class CandidatePair : CandidatePairBase
	{
		#region Json

		internal static string ToJson(CandidatePair candidatePair)
		{
			return JsonSerializer.SerializeObject<CandidatePair>(candidatePair, (obj, jsonObject) =>
			{
				obj.SerializeProperties(jsonObject);
			});
		}

		internal static CandidatePair FromJson(string candidatePairJson)
		{
			return JsonSerializer.DeserializeObject<CandidatePair>(candidatePairJson, () =>
			{
				return new CandidatePair();
			}, (obj, key, valueJson) =>
			{
				obj.DeserializeProperties(key, valueJson);
			});
		}

		internal static string ToJsonArray(CandidatePair[] candidatePairs)
		{
			return JsonSerializer.SerializeObjectArray<CandidatePair>(candidatePairs, (candidatePairEntry) => ToJson(candidatePairEntry));
		}

		internal static CandidatePair[] FromJsonArray(string candidatePairsJson)
		{
			var candidatePairList = JsonSerializer.DeserializeObjectArray<CandidatePair>(candidatePairsJson, (candidatePairEntryJson) => FromJson(candidatePairEntryJson));
			// A null list from the array deserializer stays null rather than becoming an empty
			// array, so callers must check for null.
			return candidatePairList == null ? null : candidatePairList.ToArray();
		}

		protected override void SerializeProperties(Dictionary<string, string> jsonObject)
		{
			base.SerializeProperties(jsonObject);
		}

		protected override void DeserializeProperties(string key, string valueJson)
		{
			base.DeserializeProperties(key, valueJson);
		}

		#endregion
	}
}
