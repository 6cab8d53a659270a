/*
 * Holds the reply to a setup report, a single message, and converts it to and from JSON through
 * JsonSerializer callbacks that create the instance and route each key.
 */
using System.Collections.Generic;
using VALMEBEX.IceLink.CallStats.Data.Fabric;

namespace VALMEBEX.IceLink.CallStats.Data.Fabric.Setup
{
	internal class Response : ResponseBase
	{
		internal string Message { get; set; }

		#region Json

		internal string ToJson()
		{
			return ToJson(this);
		}

		internal static string ToJson(Response response)
		{
			return JsonSerializer.SerializeObject<Response>(response, (obj, jsonObject) =>
			{
				obj.SerializeProperties(jsonObject);
			});
		}

		internal static Response FromJson(string responseJson)
		{
			return JsonSerializer.DeserializeObject<Response>(responseJson, () =>
			{
				return new Response();
			}, (obj, key, valueJson) =>
			{
				obj.DeserializeProperties(key, valueJson);
			});
		}

		/// <summary>
		/// Writes only the msg key, and only when Message is non-null; nothing is added from the
		/// base class here.
		/// </summary>
		protected override void SerializeProperties(Dictionary<string, string> jsonObject)
		{
			if ((Message != null))
			jsonObject["msg"] = JsonSerializer.SerializeString(Message);
		}

		protected override void DeserializeProperties(string key, string valueJson)
		{
			base.DeserializeProperties(key, valueJson);
			switch (key)
			{
				case "msg":
				Message = JsonSerializer.DeserializeString(valueJson);
				break;
			}
		}

		#endregion
	}
}
