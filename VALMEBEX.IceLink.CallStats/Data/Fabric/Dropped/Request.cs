/*
 * Holds identifier strings, a candidate pair, two ICE connection state strings and a delay for a
 * request, and converts them to and from JSON. ToJson gives JsonSerializer a callback that fills a
 * key/value dictionary through SerializeProperties. FromJson gives it a factory for an empty
 * Request and a callback that runs DeserializeProperties once per key. Both overrides call the
 * RequestBase version first, so the inherited fields are handled before this class's own keys.
 */
using System.Collections.Generic;

namespace VALMEBEX.IceLink.CallStats.Data.Fabric.Dropped
{
    internal class Request : RequestBase
    {
        public string OriginId { get; set; }
        public string RemoteId { get; set; }
        public string ConnectionId { get; set; }
        public CandidatePair CurrentIceCandidatePair { get; set; }
        public string CurrentIceConnectionState { get; set; }
        public string PreviousIceConnectionState { get; set; }
        public long delay { get; set; }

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
        /// Null strings and a null pair are left out of the dictionary rather than written as null,
        /// so those keys are absent from the JSON. Delay has no null check and is always written,
        /// even when it is 0.
        /// </summary>
        protected override void SerializeProperties(Dictionary<string, string> jsonObject)
        {
            base.SerializeProperties(jsonObject);

            if (OriginId != null)
            {
                jsonObject["originID"] = JsonSerializer.SerializeString(OriginId);
            }
            if (RemoteId != null)
            {
                jsonObject["remoteID"] = JsonSerializer.SerializeString(RemoteId);
            }
            if (ConnectionId != null)
            {
                jsonObject["connectionID"] = JsonSerializer.SerializeString(ConnectionId);
            }
            if (CurrentIceCandidatePair != null)
            {
                // The pair is nested as the JSON text that CandidatePair.ToJson returns, and
                // CandidatePair.FromJson reads it back.
                jsonObject["currIceCandidatePair"] = CandidatePair.ToJson(CurrentIceCandidatePair);
            }
            if (CurrentIceConnectionState != null)
            {
                jsonObject["currIceConnectionState"] = JsonSerializer.SerializeString(CurrentIceConnectionState);
            }
            if (PreviousIceConnectionState != null)
            {
                jsonObject["prevIceConnectionState"] = JsonSerializer.SerializeString(PreviousIceConnectionState);
            }
            jsonObject["delay"] = JsonSerializer.SerializeLong(delay);
        }

        /// <summary>
        /// Keys that match none of the branches below are left to the base call. A key missing from
        /// the JSON leaves its property at its default: null for the strings and the pair, 0 for
        /// delay.
        /// </summary>
        protected override void DeserializeProperties(string key, string valueJson)
        {
            base.DeserializeProperties(key, valueJson);

            if (key == "originID")
            {
                OriginId = JsonSerializer.DeserializeString(valueJson);
            }
            else if (key == "remoteID")
            {
                RemoteId = JsonSerializer.DeserializeString(valueJson);
            }
            else if (key == "connectionID")
            {
                ConnectionId = JsonSerializer.DeserializeString(valueJson);
            }
            else if (key == "currIceCandidatePair")
            {
                CurrentIceCandidatePair = CandidatePair.FromJson(valueJson);
            }
            else if (key == "currIceConnectionState")
            {
                CurrentIceConnectionState = JsonSerializer.DeserializeString(valueJson);
            }
            else if (key == "prevIceConnectionState")
            {
                PreviousIceConnectionState = JsonSerializer.DeserializeString(valueJson);
            }
            else if (key == "delay")
            {
                // Calling .Value on the nullable result throws InvalidOperationException whenever
                // DeserializeLong returns null.
                delay = JsonSerializer.DeserializeLong(valueJson).Value;
            }
        }

        #endregion
    }
}
