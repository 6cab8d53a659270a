/*
 * Describes one media stream entry, keyed by its SSRC, with naming, type and label strings and a
 * local start time, and converts it to and from JSON singly or as arrays. It has no base class,
 * unlike the report classes, so its serialize and deserialize methods are plain internal methods
 * that the JsonSerializer callbacks call directly. The array helpers run each element through
 * ToJson and FromJson, and the SSRC request uses them to nest stream entries.
 */
using System;
using System.Collections.Generic;

namespace VALMEBEX.IceLink.CallStats.Data.Special
{
	internal class SsrcData
	{
		public string Ssrc { get; set; }

		public string CName { get; set; }

		public string StreamType { get; set; }

		public string ReportType { get; set; }

		public string MediaType { get; set; }

		public string UserId { get; set; }

		public string MSid { get; set; }

		public string MSlabel { get; set; }

		public string Label { get; set; }

		public DateTime LocalStartTime { get; set; }

		#region Json

		internal string ToJson()
		{
			return ToJson(this);
		}

		internal static string ToJson(SsrcData ssrcData)
		{
			return JsonSerializer.SerializeObject<SsrcData>(ssrcData, (obj, jsonObject) =>
			{
				obj.SerializeProperties(jsonObject);
			});
		}

		internal static SsrcData FromJson(string ssrcDataJson)
		{
			return JsonSerializer.DeserializeObject<SsrcData>(ssrcDataJson, () =>
			{
				return new SsrcData();
			}, (obj, key, valueJson) =>
			{
				obj.DeserializeProperties(key, valueJson);
			});
		}

		internal static string ToJsonArray(SsrcData[] ssrcData)
		{
			return JsonSerializer.SerializeObjectArray<SsrcData>(ssrcData, (ssrcDataEntry) => ToJson(ssrcDataEntry));
		}

		internal static SsrcData[] FromJsonArray(string ssrcDataJson)
		{
			var ssrcDataList = JsonSerializer.DeserializeObjectArray<SsrcData>(ssrcDataJson, (ssrcDataEntryJson) => FromJson(ssrcDataEntryJson));
			// A null list from the array deserializer is returned as null, not as an empty array.
			return ssrcDataList == null ? null : ssrcDataList.ToArray();
		}

		internal void SerializeProperties(Dictionary<string, string> jsonObject)
		{
			if ((Ssrc != null))
			jsonObject["ssrc"] = JsonSerializer.SerializeString(Ssrc);
			if ((CName != null))
			jsonObject["cname"] = JsonSerializer.SerializeString(CName);
			if ((StreamType != null))
			jsonObject["streamType"] = JsonSerializer.SerializeString(StreamType);
			if ((ReportType != null))
			jsonObject["reportType"] = JsonSerializer.SerializeString(ReportType);
			if ((MediaType != null))
			jsonObject["mediaType"] = JsonSerializer.SerializeString(MediaType);
			if ((UserId != null))
			jsonObject["userId"] = JsonSerializer.SerializeString(UserId);
			if ((MSid != null))
			jsonObject["msid"] = JsonSerializer.SerializeString(MSid);
			if ((MSlabel != null))
			jsonObject["mslabel"] = JsonSerializer.SerializeString(MSlabel);
			if ((Label != null))
			jsonObject["label"] = JsonSerializer.SerializeString(Label);
			// LocalStartTime is a non-nullable DateTime, so it is always written. If it was never
			// set it holds default(DateTime). Utility.DateTimeToCallStatsMillis supplies the value
			// string directly rather than going through JsonSerializer.
			jsonObject["localStartTime"] = Utility.DateTimeToCallStatsMillis(LocalStartTime);
		}

		internal void DeserializeProperties(string key, string valueJson)
		{
			// Keys are matched case-sensitively, so cname and CName differ, and unknown keys are
			// ignored.
			switch (key)
			{
				case "ssrc":
				Ssrc = JsonSerializer.DeserializeString(valueJson);
				break;

				case "cname":
				CName = JsonSerializer.DeserializeString(valueJson);
				break;

				case "streamType":
				StreamType = JsonSerializer.DeserializeString(valueJson);
				break;

				case "reportType":
				ReportType = JsonSerializer.DeserializeString(valueJson);
				break;

				case "mediaType":
				MediaType = JsonSerializer.DeserializeString(valueJson);
				break;

				case "userId":
				UserId = JsonSerializer.DeserializeString(valueJson);
				break;

				case "msid":
				MSid = JsonSerializer.DeserializeString(valueJson);
				break;

				case "mslabel":
				MSlabel = JsonSerializer.DeserializeString(valueJson);
				break;

				case "label":
				Label = JsonSerializer.DeserializeString(valueJson);
				break;

				case "localStartTime":
				// The raw JSON value goes to Utility.CallStatsMillisToDateTime without first
				// passing through a JsonSerializer call, matching how it was written.
				LocalStartTime = Utility.CallStatsMillisToDateTime(valueJson);
				break;
			}
		}

		#endregion
	}
}
