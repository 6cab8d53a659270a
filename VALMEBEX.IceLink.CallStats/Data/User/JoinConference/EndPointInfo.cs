using System;
using System.Collections.Generic;

namespace VALMEBEX.IceLink.CallStats.Data.User.JoinConference
{
	/// <summary>
	/// The EndPointInfo datatype, to be used with the join-conference request.
	/// </summary>
	internal class EndPointInfo
	{
		/// <summary>
		/// OPTIONAL - The type of the device (hmd, desktop, mobile, unknown)
		/// </summary>
		internal string Type
		{
			get;
			set;
		}

		/// <summary>
		/// REQUIRED - The OS of the device (android, ios, linux, macos, tvos, watchos, windows, unknown)
		/// </summary>
		internal OperatingSystem Os
		{
			get;
			set;
		}

		/// <summary>
		/// OPTIONAL - The version of the OS for the device
		/// </summary>
		internal string OsVersion
		{
			get;
			set;
		}

		/// <summary>
		/// OPTIONAL - The name of the build for the browser/app
		/// </summary>
		internal string BuildName
		{
			get;
			set;
		}

		/// <summary>
		/// OPTIONAL - The build version for the browser/app
		/// </summary>
		internal string BuildVersion
		{
			get;
			set;
		}

		/// <summary>
		/// OPTIONAL - The version of the app using CallStats.io (if it is an app
		/// and not a mobile or desktop browser session)
		/// </summary>
		internal string AppVersion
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
		/// <param name="endpointInfo">The endpoint information.</param>
		/// <returns>The JSON object.</returns>
		internal static string ToJson(EndPointInfo endpointInfo)
		{
			return JsonSerializer.SerializeObject<EndPointInfo>(endpointInfo, delegate(EndPointInfo obj, Dictionary<string, string> jsonObject)
			{
				obj.SerializeProperties (jsonObject);
			});
		}

		/// <summary>
		/// Deserialize from a JSON string.
		/// </summary>
		/// <param name="endpointInfoJson">The endpoint information JSON string.</param>
		/// <returns>The endpoint information object.</returns>
		internal static EndPointInfo FromJson(string endpointInfoJson)
		{
			// Each property is read through DeserializeProperties. A missing "os" leaves Os at the
			// enum's default value.
			return JsonSerializer.DeserializeObject<EndPointInfo> (endpointInfoJson, delegate {
				return new EndPointInfo ();
			}, delegate(EndPointInfo obj, string key, string valueJson) {
				obj.DeserializeProperties(key, valueJson);
			});
		}

		/// <summary>
		/// Serialize the endpoint information properties.
		/// </summary>
		/// <param name="jsonObject">The JSON object to serialize into.</param>
		internal void SerializeProperties(Dictionary<string, string> jsonObject)
		{
			// Type is free text, not an enum, so it is sent as given and not checked against the
			// listed device kinds.
			if (Type != null)
			{
				jsonObject ["type"] = JsonSerializer.SerializeString(Type);
			}

			// os is always written, since Os cannot be null. A value without a case goes out as
			// "unknown".
			jsonObject ["os"] = JsonSerializer.SerializeString(OperatingSystemToString(Os));

			if (OsVersion != null)
			{
				jsonObject ["osVersion"] = JsonSerializer.SerializeString(OsVersion);
			}

			if (BuildName != null)
			{
				jsonObject ["buildName"] = JsonSerializer.SerializeString(BuildName);
			}

			if (BuildVersion != null)
			{
				jsonObject ["buildVersion"] = JsonSerializer.SerializeString(BuildVersion);
			}

			if (AppVersion != null)
			{
				jsonObject ["appVersion"] = JsonSerializer.SerializeString(AppVersion);
			}
		}

		/// <summary>
		/// Deserialize an endpoint information property.
		/// </summary>
		/// <param name="key">The JSON property name.</param>
		/// <param name="valueJson">The JSON property value.</param>
		internal void DeserializeProperties(string key, string valueJson)
		{
			// Unrecognised keys are ignored.
			switch (key)
			{
			case "type":
				Type = JsonSerializer.DeserializeString (valueJson);
				break;
			case "os":
				// A string switch is ordinal and case-sensitive. "windows" maps to Windows, but
				// "Windows", a null string or any unlisted text all become Unknown.
				Os = OperatingSystemFromString(JsonSerializer.DeserializeString (valueJson));
				break;
			case "osVersion":
				OsVersion = JsonSerializer.DeserializeString (valueJson);
				break;
			case "buildName":
				BuildName = JsonSerializer.DeserializeString (valueJson);
				break;
			case "buildVersion":
				BuildVersion = JsonSerializer.DeserializeString (valueJson);
				break;
			case "appVersion":
				AppVersion = JsonSerializer.DeserializeString (valueJson);
				break;
			}
		}

		/// <summary>
		/// Keep this mapping the exact inverse of OperatingSystemFromString. For example, MacOS →
		/// "macos" → MacOS survives a round trip.
		/// </summary>
		private string OperatingSystemToString(OperatingSystem state)
		{
			switch (state)
			{
			case OperatingSystem.Android:
				return "android";
			case OperatingSystem.iOS:
				return "ios";
			case OperatingSystem.Linux:
				return "linux";
			case OperatingSystem.MacOS:
				return "macos";
			case OperatingSystem.tvOS:
				return "tvos";
			case OperatingSystem.watchOS:
				return "watchos";
			case OperatingSystem.Windows:
				return "windows";
			case OperatingSystem.Unknown:
				return "unknown";
			default:
				return "unknown";
			}
		}

		/// <summary>
		/// Unknown and unlisted strings both map to OperatingSystem.Unknown, so the original text
		/// is not kept.
		/// </summary>
		private OperatingSystem OperatingSystemFromString(string stateString)
		{
			switch (stateString)
			{
			case "android":
				return OperatingSystem.Android;
			case "ios":
				return OperatingSystem.iOS;
			case "linux":
				return OperatingSystem.Linux;
			case "macos":
				return OperatingSystem.MacOS;
			case "tvos":
				return OperatingSystem.tvOS;
			case "watchos":
				return OperatingSystem.watchOS;
			case "windows":
				return OperatingSystem.Windows;
			case "unknown":
				return OperatingSystem.Unknown;
			default:
				return OperatingSystem.Unknown;
			}
		}
	}
}
