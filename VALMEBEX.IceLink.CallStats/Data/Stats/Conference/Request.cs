using System;
using System.Collections.Generic;

namespace VALMEBEX.IceLink.CallStats.Data.Stats.Conference
{
	/// <summary>
	/// The Request datatype, to be used with the conference request.
	/// </summary>
	internal class Request : RequestBase
	{
		/// <summary>
		/// REQUIRED A unique identifier for the current session of the originator of the request.
		/// </summary>
		public string OriginId
		{
			get;
			set;
		}

		/// <summary>
		/// OPTIONAL A unique identifier for the session of other participants. 
		/// This should normally be set for Mesh architectures where it makes sense to specify the peer for whom these stats are being reported.
		/// </summary>
		public string RemoteId
		{
			get;
			set;
		}

		/// <summary>
		/// OPTIONAL A unique identifier of a connection
		/// </summary>
		public string ConnectionId
		{
			get;
			set;
		}

		/// <summary>
		/// OPTIONAL Array of Statistics, each Statistic is of the following format.
		/// </summary>
		public CSStatistics[] Statistics
		{
			get;
			set;
		}

		/// <summary>
		/// Serialize to a JSON string.
		/// </summary>
		/// <returns>The JSON object.</returns>
		internal string ToJson()
		{
			return ToJson (this);
		}

		/// <summary>
		/// Serialize to a JSON string.
		/// </summary>
		/// <param name="request">The request to serialize.</param>
		/// <returns>The serialized JSON object.</returns>
		internal static string ToJson(Request request)
		{
			return JsonSerializer.SerializeObject(request, delegate(Request obj, Dictionary<string, string> jsonObject) {
				obj.SerializeProperties(jsonObject);
			});
		}

		/// <summary>
		/// Serialize the request properties.
		/// </summary>
		/// <param name="jsonObject">The JSON object to serialize into.</param>
		protected override void SerializeProperties(Dictionary<string, string> jsonObject)
		{
			// The base keys are written first. A key assigned below with the same name replaces
			// the base value, because the dictionary indexer overwrites.
			base.SerializeProperties (jsonObject);

			// originID is written without a null check, unlike the optional fields below, so it is
			// present in every conference request.
			jsonObject ["originID"] = JsonSerializer.SerializeString(OriginId);

			if (RemoteId != null)
			{
				jsonObject ["remoteID"] = JsonSerializer.SerializeString(RemoteId);
			}

			if (ConnectionId != null)
			{
				jsonObject ["connectionID"] = JsonSerializer.SerializeString(ConnectionId);
			}

			// A null Statistics leaves out "stats", while an empty array is still passed to
			// ToJsonArray.
			if (Statistics != null)
			{
				// The value is the array text from ToJsonArray, nested as it is under "stats".
				jsonObject ["stats"] = CSStatistics.ToJsonArray (Statistics);
			}
		}
	}
}
